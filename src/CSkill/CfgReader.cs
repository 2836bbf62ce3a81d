/*
 * Reads a skill config XML document into a list of SkillInfo objects. Parse finds the "root"
 * element, ParseRoot walks its children, and ParseItem turns each "item" into a SkillInfo. The
 * item's "eff", "cond" and "desc_param" children are handed to the action and condition factories.
 * Each step returns false at the first element it cannot handle. Items parsed before that failure
 * stay in the list that GetData returns.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;
using CSkill;

namespace CSkill
{
	class CfgReader
	{
		List<SkillInfo> mSkillInfoLs = new List<SkillInfo> ();

		public CfgReader ()
		{
		}

		public List<SkillInfo> GetData ()
		{
			return mSkillInfoLs;
		}

		public bool Parse (XmlTextReader rd)
		{
			//roots
			while (rd.Read ()) {
				// Non-element nodes and elements with other names are skipped until an element
				// named "root" appears. If the reader runs out first, Name is empty and the check
				// below returns false.
				if (rd.NodeType != XmlNodeType.Element)
					continue;
				if (rd.Name == "root")
					break;
			}
			if (rd.Name != "root")
				return false;

			if (!ParseRoot (rd))
				return false;

			return true;
		}

		private bool ParseRoot (XmlTextReader rd)
		{
			// Each non-empty item consumes its own end tag in ReadSubObj, so the first end tag
			// seen here closes root. A self-closing root produces no end tag, so this returns
			// false.
			while (rd.Read ()) {
				if (rd.NodeType == XmlNodeType.Element) {
					if (!ParseItem (rd))
						return false;
				} else if (rd.NodeType == XmlNodeType.EndElement)
					return true;
			}
			return false;
		}

		private bool ParseItem (XmlTextReader rd)
		{
			// Any child of root not named "item" fails the whole parse.
			if (rd.Name != "item")
				return false;

			int skillId = XmlConvert.ToInt32 (rd.GetAttribute ("id"));
			string name = rd.GetAttribute ("name");
			string desc = rd.GetAttribute ("description");
			int eventType = XmlConvert.ToInt32 (rd.GetAttribute ("trigger_event"));
			string iconId = rd.GetAttribute ("sprite_name");
			int level = XmlConvert.ToInt32 (rd.GetAttribute ("sprite_level"));
			int fillNumber = XmlConvert.ToInt32 (rd.GetAttribute ("fill_num"));
			float fillCd = XmlConvert.ToSingle (rd.GetAttribute ("fill_cd"));
			string audio = rd.GetAttribute ("audio");
			int inflTag = XmlConvert.ToInt32 (rd.GetAttribute ("influence_object"));
			float inflRad = XmlConvert.ToSingle (rd.GetAttribute ("influence_radius"));
			int type = XmlConvert.ToInt32 (rd.GetAttribute ("type_1"));
			int type_2 = XmlConvert.ToInt32 (rd.GetAttribute ("type_2"));
			// stop_move counts as true only when its value is exactly 1.
			bool isStopMove = XmlConvert.ToInt32 (rd.GetAttribute ("stop_move")) == 1;
			float cd = XmlConvert.ToSingle (rd.GetAttribute ("cd"));
			string lpcdStr = rd.GetAttribute ("lp_cd");

			SkillInfo skInfo = new SkillInfo ();
			skInfo.id = skillId;
			skInfo.name = name;
			skInfo.description = desc;
			skInfo.triggerEvent = (CEvent)eventType;
			skInfo.spriteName = iconId;
			skInfo.spriteLevel = level;
			skInfo.fillNum = fillNumber;
			skInfo.fillCd = fillCd;
			skInfo.influenceTarget = (SkillInfluenceTarget)inflTag;
			skInfo.influenceRadius = inflRad;
			skInfo.skillType = (SkillType1)type;
			skInfo.skillType2 = (SkillType2)type_2;
			skInfo.audio = audio;
			skInfo.stopMove = isStopMove;
			skInfo.cd = cd;

			if(!string.IsNullOrEmpty(lpcdStr))
				skInfo.lpCd.ReadString(lpcdStr);

			// A self-closing item has no children and keeps SkillInfo's default acts, conds and
			// descParam. Any other item is read up to its end tag.
			if (!rd.IsEmptyElement && !ReadSubObj (rd, skInfo))
				return false;

			mSkillInfoLs.Add (skInfo);
			return true;
		}

		private bool ReadSubObj (XmlTextReader rd, SkillInfo skInfo)
		{
			List<ActionInfo> actLs = new List<ActionInfo> ();
			List<CondInfo> condLs = new List<CondInfo> ();
			List<DescParamInfo> descParamLs = new List<DescParamInfo> ();
			while (rd.Read ()) {
				// The first end tag ends the item, so children are expected to be self-closing.
				// Unknown element names and text nodes are skipped.
				if (rd.NodeType == XmlNodeType.EndElement)
					break;
				if (rd.Name == "desc_param") {
					DescParamInfo dpInfo = ParseDescParam (rd);
					if (dpInfo == null)
						return false;
					descParamLs.Add (dpInfo);
				} else if (rd.Name == "eff") {
					ActionInfo act = ParseAction (rd);
					if (act == null)
						return false;
					actLs.Add (act);
				} else if (rd.Name == "cond") {
					CondInfo cond = ParseCond (rd);
					if (cond == null)
						return false;
					condLs.Add (cond);
				}
			}
			skInfo.acts = actLs;
			skInfo.conds = condLs;
			skInfo.descParam = descParamLs.ToArray ();

			return true;
		}

		private DescParamInfo ParseDescParam (XmlTextReader rd)
		{
			if (rd.Name != "desc_param")
				return null;

			int type = XmlConvert.ToInt32 (rd.GetAttribute ("type"));
			int index = 0;
			string idxStr = rd.GetAttribute ("index");
			if (!string.IsNullOrEmpty (idxStr)) {
				index = int.Parse (idxStr);
			}
			int subIdx = 0;
			idxStr = rd.GetAttribute ("sub_idx");
			if (!string.IsNullOrEmpty (idxStr)) {
				subIdx = int.Parse (idxStr);
			}
			string fmt = rd.GetAttribute ("fmt");
			if (string.IsNullOrEmpty (fmt)) {
				fmt = null;
			}

			// The XML indices are 1-based: index="2" and sub_idx="1" become 1 and 0. An absent
			// attribute becomes -1.
			return new DescParamInfo ((DescParamInfo.Type)type, index - 1, fmt, subIdx - 1);
		}

		private ActionInfo ParseAction (XmlTextReader rd)
		{
			if (rd.Name != "eff")
				return null;

			int t = XmlConvert.ToInt32 (rd.GetAttribute ("type"));
			return ActionInfoFactory.instance.ReadXml (t, rd);
		}

		private CondInfo ParseCond (XmlTextReader rd)
		{
			if (rd.Name != "cond")
				return null;

			int t = XmlConvert.ToInt32 (rd.GetAttribute ("cond_type"));
			return CondInfoFactory.instance.ReadXml (t, rd);
		}

	}
}
