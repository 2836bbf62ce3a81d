/*
 * Condition with no attributes of its own. ReadXml only defers to the base, and CalcRes always
 * reports false.
 */
using UnityEngine;
using CSkill;
using System.Xml;

namespace CSkill
{
	/// <summary>
	/// 是否被追击
	/// </summary>
	public class CondInfoIsChasing : CondInfo
	{



		public CondInfoIsChasing(){
			mType = CondType.kIsChasing;
		}

		public static CondInfo Create()
		{
			return new CondInfoIsChasing ();
		}

		public override bool ReadXml (XmlTextReader rd)
		{
			if (!base.ReadXml (rd))
				return false;
			return true;
		}

		public override bool CalcRes (CEventInfo info, SkillData skillData)
		{
			return false;
		}



	}
}
