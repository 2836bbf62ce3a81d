/*
 * Halo action that reads a radius, a period and a target. GetParam exposes them as indices 1, 2
 * and 3, and any other index gives 0. CreateActionData returns null, so no runtime data is built.
 */
using UnityEngine;
using CSkill;
using System.Xml;

namespace CSkill
{
	/// <summary>
	/// 光环buff
	/// </summary>
	public class SkillActHalo : ActionInfo
	{
		public float radius;

		public int target;

		/// <summary>
		/// period stays -1 until ReadXml replaces it with the "period" attribute.
		/// </summary>
		public float period = -1;
 
		public SkillActHalo(){
			type = ActionType.Halo;
		}

		public override float GetParam(int i,int lv)
		{
			if (i == 1) {
				return radius;
			} else if (i == 2) {
				return period;
			} else if (i == 3) {
				return target;
			}
			return 0;
		}

		public static ActionInfo Create()
		{
			return new SkillActHalo ();
		}

		public override bool ReadXml (XmlTextReader rd)
		{
			if (!base.ReadXml (rd))
				return false;

			radius = XmlConvert.ToSingle (rd.GetAttribute ("radius"));
			period = XmlConvert.ToSingle (rd.GetAttribute ("period"));
			target = XmlConvert.ToInt32 (rd.GetAttribute ("target"));

			return true;
		}

		public override ActionInfo.ActionData CreateActionData (ISkillOwner skillOwner, ISkill skill)
		{
			return null;
		}




	}
}
