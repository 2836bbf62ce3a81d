/*
 * Multi-stage action carrying a "times" count, which is parsed as an integer but stored as a
 * float. GetParam returns it for every index and level, and CreateActionData returns null.
 */
using UnityEngine;
using CSkill;
using System.Xml;

namespace CSkill
{
	/// <summary>
	/// 多段技能，计入技能时间
	/// </summary>
	public class SkillActMultiSkill : ActionInfo
	{
		public float times;

		public SkillActMultiSkill(){
			type = ActionType.MultiSkill;
		}

		public override float GetParam(int i,int lv)
		{
			return times;
		}

		public override bool ReadXml (XmlTextReader rd)
		{
			if (!base.ReadXml (rd))
				return false;

			times = XmlConvert.ToInt32 (rd.GetAttribute ("times"));

			return true;
		}

		public static ActionInfo Create()
		{
			return new SkillActMultiSkill ();
		}

		public override ActionInfo.ActionData CreateActionData (ISkillOwner skillOwner, ISkill skill)
		{
			return null;
		}
	}
}
