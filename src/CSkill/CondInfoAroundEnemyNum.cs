/*
 * Condition holding a search range and an enemy count, read from the "range" and "num" attributes.
 * GetCondVal exposes them as parameters 1 and 2, and any other index gives 0. CalcRes always
 * reports false.
 */
using UnityEngine;
using System.Xml;

namespace CSkill
{
	/// <summary>
	/// 周围敌人个数条件
	/// </summary>
	public class CondInfoAroundEnemyNum : CondInfo
	{
		/// <summary>
		/// Search range, read from "range" and returned by GetCondVal for index 1.
		/// </summary>
		public float range;

		/// <summary>
		/// Required enemy count, read from "num" and returned by GetCondVal for index 2.
		/// </summary>
		public int num;

		public CondInfoAroundEnemyNum (){
			mType = CondType.kAroundEnemyNum;
		}

		public static CondInfo Create ()
		{
			return new CondInfoAroundEnemyNum ();
		}

		public override bool ReadXml (XmlTextReader rd)
		{
			if (!base.ReadXml (rd))
				return false;

			range = XmlConvert.ToSingle (rd.GetAttribute ("range"));
			num = XmlConvert.ToInt32 (rd.GetAttribute ("num"));

			return true;
		}

		public override float GetCondVal (int paramIdx, int lv)
		{
			if (paramIdx == 1)
				return range;
			else if (paramIdx == 2)
				return num;
			return 0;
		}

		public override bool CalcRes (CEventInfo info, SkillData skillData)
		{
			return false;
		}
	}
}
