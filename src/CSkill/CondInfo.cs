/*
 * Base for skill trigger conditions. Subclasses set mType in their constructor, read extra
 * attributes in ReadXml and answer CalcRes for an event; this base accepts any input and always
 * passes.
 */
using UnityEngine;
using System.Xml;
using CSkill;

namespace CSkill
{
	public class CondInfo
	{
		protected CondType mType;

		public CondInfo ()
		{
		}

		public CondType type {
			get {
				return mType;
			}
		}

		public virtual bool ReadXml (XmlTextReader rd)
		{
			return true;
		}

		public virtual float GetCondVal (int paramIdx, int lv)
		{
			return 0;
		}

		public virtual bool CalcRes (CEventInfo info, SkillData skillData)
		{
			return true;
		}
	}
}
