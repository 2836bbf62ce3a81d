/*
 * Maps ActionType values to constructor delegates, so the config reader can build the ActionInfo
 * subclass named by an "eff" element's type and then let it parse its own attributes. The single
 * instance is created on first access, and its constructor fills the table once.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace CSkill
{
	public class ActionInfoFactory
	{
		delegate ActionInfo CreateFunc();

		private Dictionary<int, CreateFunc> mTab = new Dictionary<int, CreateFunc> ();
		private static ActionInfoFactory s_instance = null;

		private ActionInfoFactory ()
		{
			Init ();
		}

		public static ActionInfoFactory instance {
			get {
				if (s_instance == null)
					s_instance = new ActionInfoFactory ();
				return s_instance;
			}
		}

		public ActionInfo ReadXml (int type, XmlTextReader rd)
		{
			// A type with no registered delegate yields null here, and CfgReader treats that as a
			// parse failure.
			ActionInfo skillAction = Create (type);
			if (skillAction == null) {
				return null;
			}
			if (!skillAction.ReadXml (rd))
				return null;
			return skillAction;
		}

		public ActionInfo Create (int type)
		{
			CreateFunc func = null;
			if (!mTab.TryGetValue (type, out func))
				return null;
			return func ();
		}

		/// <summary>
		/// Each ActionType key can be added once, because Dictionary.Add throws on a duplicate key.
		/// </summary>
		private void Init ()
		{
			mTab.Add ((int)ActionType.NorAtt, SkillActNorAtt.Create);
			mTab.Add ((int)ActionType.Buffer, SkillActBuffer.Create);
			mTab.Add ((int)ActionType.FarAtt, SkillActFarAttNormal.Create);
			mTab.Add ((int)ActionType.FarAttTrace, SkillActFarAttTrace.Create);
			mTab.Add ((int)ActionType.FarAttPoint, SkillActFarAttPoint.Create);
			mTab.Add ((int)ActionType.FarAttCycle, SkillActFarAttCycle.Create);
			mTab.Add ((int)ActionType.Dodge, SkillActDodge.Create);
			mTab.Add ((int)ActionType.MultiSkill, SkillActMultiSkill.Create);
			mTab.Add ((int)ActionType.Halo, SkillActHalo.Create);
			mTab.Add ((int)ActionType.Charm, SkillActCharm.Create);
			mTab.Add ((int)ActionType.Blink, SkillActBlink.Create);
		}

	}
}
