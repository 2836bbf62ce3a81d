/*
 * Describes one skill action read from XML. The base class reads the timing, the follow flag, the
 * level-up duration and the buff ids from attributes. Subclasses override ReadXml, GetParam and
 * CreateActionData to add their own fields. CreateActionData turns this shared, parsed description
 * into a runtime ActionData for one owner, and that object's Run stores the triggering event
 * before a subclass acts on it.
 */
using System.Xml;
using System.Collections.Generic;
using UnityEngine;
using CSkill;

namespace CSkill
{
	public class ActionInfo
	{
		public ActionType type {
			get;
			protected set;
		}

		public float duration {
			get;
			protected set;
		}

		public float delay {
			get;
			protected set;
		}

		public bool isFollow {
			get;
			protected set;
		}

		public LvUpInfo lpDuration = new LvUpInfo ();

		public List<int> buffs = new List<int> ();

		public ActionInfo ()
		{
		}

		public virtual System.Collections.ArrayList GetAssets ()
		{
			return null;
		}

		public virtual float GetParam(int i,int lv)
		{
			return 0;
		}

		public virtual bool ReadXml (XmlTextReader rd)
		{
			duration = XmlConvert.ToSingle (rd.GetAttribute ("duration"));
			delay = XmlConvert.ToSingle (rd.GetAttribute ("delay"));
			// isFollow defaults to true. Only an explicit value other than "1", such as "0", turns
			// it off; an absent or empty attribute leaves it true.
			isFollow = true;
			string isFollowStr = rd.GetAttribute ("isFollow");
			if (!string.IsNullOrEmpty (isFollowStr))
				isFollow = isFollowStr == "1" ? true : false;

			string str = rd.GetAttribute ("lpDuration");
			if (!string.IsNullOrEmpty (str)) {
				lpDuration.ReadString (str);
			}

			string buffStr = rd.GetAttribute ("buffs");
			if (!string.IsNullOrEmpty (buffStr)) {
				// "buffs" is a comma-separated list of ints: "3,7" adds 3 and then 7. ReadXml
				// appends to the list, so a second call on the same instance adds the ids again.
				string[] ss = buffStr.Split (new char[]{ ',' });
				for (int i = 0, imax = ss.Length; i < imax; i++) {
					buffs.Add (int.Parse (ss [i]));
				}
			}
			return true;
		}

		public virtual ActionData CreateActionData (ISkillOwner skillOwner, ISkill skill)
		{
			return null;
		}

		/// <summary>
		/// Holds the per-cast state of one action for one owner and skill. Its hooks do nothing
		/// here and are filled in by subclasses.
		/// </summary>
		public class ActionData
		{
			protected ActionInfo mInfo;
			protected float mDuration;
			protected float mDelay;
			protected CEventInfo m_eventInfo;

			protected ISkillOwner mOwner;
			protected ISkill mSkill;

			public ActionData (ActionInfo info,ISkillOwner owner,ISkill skill)
			{
				mInfo = info;
				mOwner = owner;
				mSkill = skill;
			}

			public ActionInfo info {
				get {
					return mInfo;
				}
			}

			public virtual void SetLvUpInfo (int lv,int buffIdx){}

			public virtual void Run (CEventInfo evInfo)
			{
				m_eventInfo = evInfo;
			}

			public virtual void End ()
			{
			}

			public virtual void Hit (params object[] param)
			{
			}

			public virtual void OnTrigger (int localTag, params object[] param)
			{
			}

			public virtual void AddParam (int i, float value)
			{
			}

			public virtual void AddParamPercent (int i, float percent)
			{
			}

			public virtual void Dispose ()
			{
			}
		}
	}
}
