/*
 * Singleton entry point for skills. It loads the skill list once from the bfSkillCfg XML and looks
 * skills up by id. It forwards event registration and emission to a CEventCenter, owns the effect
 * and UI root objects, and hands out increasing local tags. EmitEvent reuses one CEventInfo, so
 * its contents hold only during the callbacks of that call.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using UnityEngine;

namespace CSkill {
	public class CSkillMgr {
		private List<SkillInfo> mSkillInfoLs;

		static private CSkillMgr s_instance = null;

		private GameObject m_skillEffectRoot;
		private GameObject m_skillUIRoot;

		/// <summary>
		/// Overwritten by every EmitEvent; a callback that keeps it will later see another event's
		/// data.
		/// </summary>
		private CEventInfo mCurEvent = new CEventInfo();
		private CEventCenter mEvCtr = new CEventCenter();

		/// localTag only for node one Fish.
        /// Local Skill and Net Skill messages will use same localTag.
		private int m_localTag = 0;

		public CSkillMgr() {
		}

		static public CSkillMgr instance {
			get {
				if( s_instance == null ) {
					s_instance = new CSkillMgr();
				}
				return s_instance;
			}
		}

		public GameObject skillLogicRoot {
			get {
				return m_skillEffectRoot;
			}
		}

		public GameObject skillUIRoot {
			get {
				return m_skillUIRoot;
			}
		}

		public void Init() {
			m_localTag = 0;
		}

		public void EmitEvent( CEvent event_, EntityType fromType, object fromObj,
			EntityType toType, object toObj ) {
			// act is always null for events emitted through this path.
			mCurEvent.Set( event_, fromType, toType, fromObj, toObj, null );
			mEvCtr.EmitEvent( event_, mCurEvent );
		}

		public void Register( CEvent event_, CEventCallback cb ) {
			mEvCtr.Register( event_, cb );
		}

		public void UnRegister( CEvent event_, CEventCallback cb ) {
			mEvCtr.UnRegister( event_, cb );
		}

		/// <summary>
		/// Loads at most once: a non-empty list returns early, so a second call never re-reads the
		/// file.
		/// </summary>
		public bool ReadCfg() {
			if( mSkillInfoLs != null && mSkillInfoLs.Count > 0 ) {
				return true;
			}
			XmlTextReader rd = XMLUtil.GetUnessentialXmlCfgByReader("bfSkillCfg" );
			return ReadCfg(rd);
		}
		    
		/// <summary>
		/// On a parse error the previous list is kept and the error is logged.
		/// </summary>
		private bool ReadCfg( XmlTextReader rd ) {
			CfgReader mgr = new CfgReader();
			if( !mgr.Parse( rd ) ) {
				GameLogger.LogError( "技能配置解析错误！" );
				return false;
			}

			mSkillInfoLs = mgr.GetData();

			return true;
		}

		/// <summary>
		/// Linear scan that returns the first match or null. ReadCfg must have succeeded first,
		/// since the list starts unset.
		/// </summary>
		public SkillInfo FindSkillById( int id ) {
			int idx=0, len = mSkillInfoLs.Count;
			for( ; idx<len; ++idx ) {
				SkillInfo it = mSkillInfoLs[idx];
				if( it.id == id ) {
					return it;
				}
			}
			return null;
		}

		/// <summary>
		/// Each root is created only when missing, so repeated calls reuse the existing roots.
		/// </summary>
		public void InitSkillRoot() {
			if( m_skillEffectRoot == null ) {
				m_skillEffectRoot = new GameObject( "CSkillRoot" );

				m_skillEffectRoot.transform.position = Vector3.zero;
				m_skillEffectRoot.transform.localScale = Vector3.one;
				m_skillEffectRoot.transform.localEulerAngles = Vector3.zero;
			}

			if( m_skillUIRoot == null ) {
				m_skillUIRoot = NGUIComponentFactory.createPanel( GlobalObjs.s_curMainPanel, "CSkillUIRoot", Vector3.zero );
			}
		}

		/// <summary>
		/// Clears the fields so a later InitSkillRoot builds fresh roots.
		/// </summary>
		public void DestroySkillRoot() {
			if( m_skillEffectRoot != null ) {
				UnityEngine.Object.Destroy( m_skillEffectRoot );
				m_skillEffectRoot = null;
			}

			if( m_skillUIRoot != null ) {
				UnityEngine.Object.Destroy( m_skillUIRoot );
				m_skillUIRoot = null;
			}
		}

		/// <summary>
		/// Increments before returning, so the first tag after Init is 1.
		/// </summary>
		public int GetNextLocalTag() {
			++m_localTag;
			return m_localTag;
		}
	}
}
