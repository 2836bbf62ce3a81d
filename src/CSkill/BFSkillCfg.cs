/*
 * Holds the parsed skill configuration and builds an animated tip that shows a role avatar, plays
 * audio and shows a title. CondInfoFactory turns a numeric condition type and an XML reader into a
 * CondInfo. SkillInfo holds a skill's conditions and actions and answers questions by level:
 * cooldown, action parameters, buff values and the formatted description text. CSkillAudio and
 * CSkillRoleAppearCfg each read one pipe-separated XML attribute into fixed fields.
 * CSkillRoleAppear builds and plays the tip from a CSkillRoleAppearCfg, reports the clip length
 * through OnTipStart, then fires OnTipComplete and destroys its own game object when the clip
 * ends.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using System.Collections;
using System.IO;


namespace CSkill {
	#region 条件info	

	/// <summary>
	/// Lazily created singleton that maps condition type ids to constructors. The table is filled
	/// in the private constructor, so it is complete before the first lookup.
	/// </summary>
	public class CondInfoFactory {
		static private CondInfoFactory s_instance = null;

		private Dictionary<int, CreateFunc> mTab = new Dictionary<int, CreateFunc>();

		private delegate CondInfo CreateFunc();

		private CondInfoFactory() {
			Init ();
		}

		public static CondInfoFactory instance {
			get {
				if( s_instance == null ) {
					s_instance = new CondInfoFactory();
				}
				return s_instance;
			}
		}

		/// <summary>
		/// Returns null both for an unregistered type id and when the new condition rejects its
		/// XML, so a caller cannot tell the two apart. A fresh instance is built on every call.
		/// </summary>
		public CondInfo ReadXml( int type, XmlTextReader rd ) {
			CreateFunc xx = null;
			if( !mTab.TryGetValue( type, out xx ) ) {
				return null;
			}
			CondInfo item = xx();
			if( !item.ReadXml( rd ) ) {
				return null;
			}
			return item;
		}

		/// <summary>
		/// Ids go into a Dictionary through Add, so registering the same id twice throws
		/// ArgumentException when the singleton is first created.
		/// </summary>
		private void Init() {
			mTab.Add( 1, CondInfoSelfKingHp.Create );
			mTab.Add( 2, CondInfoProbability.Create );
			mTab.Add( 3, CondInfoIsChasing.Create );
			mTab.Add( 4, CondInfoAroundEnemyNum.Create );
		}
	}
	#endregion

	/// <summary>
	/// One placeholder value in a skill description. type picks the source. index selects the
	/// action or the condition. subIdx selects the buff inside that action's buff list. fmt is the
	/// numeric format.
	/// </summary>
	public class DescParamInfo  {
		/// <summary>
		/// In GetDescValue each Buff, Param and Cond member maps to parameter number 1, 2 or 3,
		/// following its suffix. kCd and kRadius use no index.
		/// </summary>
		public enum Type {
			kCd = 1,
			kRadius = 2,
			kBuff1 = 3,
			kBuff2 = 4,
			kParam1 = 21,
			kParam2 = 22,
			kParam3 = 23,
			kCond1 = 41,
			kCond2 = 42,
			kCond3 = 43,
		}

		public Type type;
		public int index;
		public int subIdx;
		public string fmt;

		public DescParamInfo( Type type, int index, string fmt, int childIdx ) {
			this.type = type;
			this.index = index;
			this.fmt = fmt;
			this.subIdx = childIdx;
		}
	}

	/// <summary>
	/// Static data for one skill, shared by every SkillData built from it. Level-dependent values
	/// are computed on each call, not stored.
	/// </summary>
	public class SkillInfo {
		public int id;
		public string name;
		public string description;
		public float cd; 	// 基础CD
		public int fillNum;	// 填充次数
		public float fillCd;
		/// <summary>
		/// Per-level cooldown steps that GetCD applies on top of cd.
		/// </summary>
		public LvUpInfo lpCd = new LvUpInfo();
		public DescParamInfo[] descParam;

		public CEvent triggerEvent;

		public bool stopMove;
		public string spriteName;
		public int spriteLevel;
		public string audio;

		public SkillInfluenceTarget influenceTarget;
		public float influenceRadius;
		public SkillType1 skillType;
		public SkillType2 skillType2;

		/* 需要满足的条件 */
		public List<CondInfo> conds;

		public List<ActionInfo> acts;

		/**
		 * 返回技能相关的资源
		 * @return 返回子弹资源或者特效资源
		 */
		public ArrayList GetAssets() {
			ArrayList assetList = new ArrayList();

			int cnt = acts.Count;
			for( int i = 0; i < cnt; ++i ) {
				ArrayList effAssetList = acts[i].GetAssets();
				if( effAssetList != null ) {
					assetList.AddRange( effAssetList );
				}
			}
			return assetList;
		}

		/// <summary>
		/// description is used as a composite format string, with descParam[i] filling placeholder
		/// {i}. For example, "Lasts {0}s, radius {1}" takes the two formatted values in that order.
		/// With no params the raw text is returned unformatted, so any braces in it stay as
		/// written.
		/// </summary>
		public string GetDesc( int lv ) {
			if( descParam == null ) {
				return this.description;
			} else if( descParam.Length == 0 ) {
				return this.description;
			}

			string[] arglist = new string[descParam.Length];
			for( int i = 0, imax = arglist.Length; i < imax; ++i ) {
				arglist[i] = ParseDescItem( descParam[i], lv );
			}

			return string.Format( this.description, arglist );
		}

		// 获取技能效果表中设置的参数，具体参数有哪些由act的type决定
		public float GetParam( int paramIdx, int lv, int index ) {
			// An out-of-range action index yields 0 instead of throwing, so a wrong index in the
			// description shows 0.
			if( index < 0 || index >= acts.Count ) {
				return 0;
			}
			ActionInfo act = acts[index];
			return act.GetParam( paramIdx, lv );
		}

		/// <summary>
		/// Base cd plus the level steps from lpCd; see LvUpInfo.Calc for the arithmetic.
		/// </summary>
		public float GetCD( int lv ) {
			float val = lpCd.Calc( lv, this.cd );
			return val;
		}

		public float GetCondVal( int paramIdx, int lv, int condIdx ) {
			// Same bounds rule as GetParam, applied to the condition list.
			if( condIdx<0 || condIdx>=conds.Count ) {
				return 0;
			}
			CondInfo cond = conds[condIdx];
			return cond.GetCondVal( paramIdx, lv );
		}


		// Buff暂时必须要配置为表BFBuff.txt的ID
		public float GetBuffVal( int paramIdx, int lv, int effIdx, int buffIdx ) {
			// effIdx selects the action and buffIdx selects a buff id in its list. Either index
			// out of range gives 0.
			if( effIdx < 0 || effIdx >= acts.Count ) {
				return 0;
			}
			List<int> buffs = acts[effIdx].buffs;
			if( buffIdx < 0 || buffIdx >= buffs.Count ) {
				return 0;
			}

			int id = buffs[buffIdx];
			var cfgItem = BFCfgMgr.instance.buffCfg.GetCfg( id );
			if( buffs == null ) {
				return 0;
			}
			// paramIdx 1 returns the buff duration. paramIdx 2 returns its attribute value,
			// divided by 100 when valueType is 1, so 25 becomes 0.25. Any other index gives 0.
			if( paramIdx == 1 ) {
				return cfgItem.duration;
			} else if( paramIdx == 2 ) {
				if( cfgItem.valueType==1 ) {
					return cfgItem.atrValue * 0.01f;
				} else {
					return cfgItem.atrValue;
				}
			}
			return 0;
		}

		/// <summary>
		/// Logical AND of all conditions in list order, stopping at the first false one. A skill
		/// without conditions always passes.
		/// </summary>
		public bool CalcCond( CEventInfo info, SkillData skillData ) {
			if( conds==null || conds.Count==0 ) {
				return true;
			}

			int idx = 0, len = conds.Count;
			for( ; idx<len; ++idx ) {
				CondInfo it = conds[idx];
				if( !it.CalcRes( info, skillData ) ) {
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Maps a placeholder type to its getter. A type not listed here leaves the value at 0.
		/// </summary>
		float GetDescValue( DescParamInfo it, int lv ) {
			float val = 0;
			switch( it.type ) {
				case DescParamInfo.Type.kCd:
				val = GetCD( lv );
				break;

				case DescParamInfo.Type.kRadius:
				val = this.influenceRadius;
				break;

				case DescParamInfo.Type.kBuff1:
				val = GetBuffVal( 1, lv, it.index, it.subIdx );
				break;

				case DescParamInfo.Type.kBuff2:
				val = GetBuffVal( 2, lv, it.index, it.subIdx );
				break;

				case DescParamInfo.Type.kCond1:
				val = GetCondVal( 1, lv, it.index );
				break;

				case DescParamInfo.Type.kCond2:
				val = GetCondVal( 2, lv, it.index );
				break;

				case DescParamInfo.Type.kCond3:
				val = GetCondVal( 3, lv, it.index );
				break;

				case DescParamInfo.Type.kParam1:
				val = GetParam( 1, lv, it.index );
				break;

				case DescParamInfo.Type.kParam2:
				val = GetParam( 2, lv, it.index );
				break;

				case DescParamInfo.Type.kParam3:
				val = GetParam( 3, lv, it.index );
				break;
			}

			return val;
		}

		/// <summary>
		/// Without a format, the absolute value is printed with the default ToString. A format
		/// starting with '-' keeps the sign: for -3.5, "-0.0" gives "-3.5" while "0.0" gives "3.5".
		/// </summary>
		string ParseDescItem( DescParamInfo it, int lv ) {
			float val = GetDescValue( it, lv );

			string fmt = it.fmt;
			if( string.IsNullOrEmpty( fmt ) ) {
				val = Mathf.Abs( val );
				return val.ToString();
			}

			if( fmt.StartsWith( "-" ) ) {
				fmt = fmt.Substring( 1 );
				return val.ToString( fmt );
			}

			val = Mathf.Abs( val );
			return val.ToString( fmt );
		}

	}


	public class CSkillAudio {
		string m_ready;
		string m_fire;
		string m_end;

		public CSkillAudio() {

		}

		/// <summary>
		/// Expects ready|fire|end. Fewer than three fields fails; any extra fields are ignored.
		/// </summary>
		public bool ReadXml( XmlTextReader rd ) {
			string ctx = rd.GetAttribute( "CSkillAudio" );
			string[] arr = ctx.Split( '|' );
			if( arr.Length<3 ) {
				return false;
			}

			m_ready = arr[0];
			m_fire = arr[1];
			m_end = arr[2];

			return true;
		}

		public string ready {
			get {
				return m_ready;
			}
		}
		public string fire {
			get {
				return m_fire;
			}
		}
		public string end {
			get {
				return m_end;
			}
		}
	}

	/// <summary>
	/// 角色出招介绍，包括角色出招音效，技能名称，角色底色，以及角色头像
	/// </summary>
	public class CSkillRoleAppear : MonoBehaviour {
		private GameObject m_gameObject;
		private GameObject m_skillPreAni;

		private CSkillRoleAppearCfg m_roleAppearCfg;

		/// <summary>
		/// Tip开始事件
		/// </summary>
		public RegisterFunc OnTipStart;
		/// <summary>
		/// Tip结束事件
		/// </summary>
		public DelegateFunc OnTipComplete;

		public CSkillRoleAppear() {
		}

		/// <summary>
		/// Caches the host object. ShowSkillPreAni does nothing while this is null.
		/// </summary>
		protected void Awake() {
			m_gameObject = gameObject;
		}

		/// <summary>
		/// Stops the pending WaitToDestory, so destroying the host early skips OnTipComplete.
		/// </summary>
		protected void OnDestroy() {
			StopAllCoroutines();
		}

		/// <summary>
		/// Stores the config that OnShowSkillPreAni reads, then builds the tip.
		/// </summary>
		public void RoleAppear(CSkillRoleAppearCfg cfg) {
			m_roleAppearCfg = cfg;
			ShowSkillPreAni();
		}

		/// <summary>
		/// The instance stays inactive while it is parented and placed at the host's origin. It
		/// takes the next unused NGUI panel depth so it draws above existing panels. It is
		/// activated only after OnShowSkillPreAni has filled it.
		/// </summary>
		private void ShowSkillPreAni() {
			if( m_gameObject==null ) {
				return;
			}
			m_skillPreAni = ResourceManager.instance.Instantiate<GameObject>( 20818 );
			if( m_skillPreAni == null ) {
				return;
			}

			m_skillPreAni.SetActive( false );
			m_skillPreAni.transform.parent = m_gameObject.transform;
			m_skillPreAni.transform.localScale = Vector3.one;
			m_skillPreAni.transform.localPosition = Vector3.zero;
			m_skillPreAni.GetComponent<UIPanel>().depth = UIPanel.nextUnusedDepth;


			OnShowSkillPreAni();
		}

		private void OnShowSkillPreAni() {
			GameObject rolePrefab = ResourceManager.instance.Instantiate<GameObject>( m_roleAppearCfg.rolePrefabId );
			// These child paths must exist in the instantiated prefab.
			Transform avatarParent = m_skillPreAni.transform.Find( "avatar_node/H_ny" );
			rolePrefab.transform.parent = avatarParent;
			rolePrefab.transform.localPosition = Vector3.zero;

			AudioManager.instance.Play( m_roleAppearCfg.skillAudio, false, false, 1, 1.0f, true );
			AudioManager.instance.Play( m_roleAppearCfg.roleAudio, false, false, 1, 1.0f, true );

			GameObject bg = m_skillPreAni.transform.Find( "bgRoot/bianyuanguang" ).gameObject;
			// The same parsed colour tints both the border sprite and the particle start colour.
			Color color = NGUIText.ParseColor( m_roleAppearCfg.bgColor, 0 );
			bg.GetComponent<UISprite>().color = color;

			GameObject ganstuff = m_skillPreAni.transform.Find( "SFX_GuangSu" ).gameObject;
			ganstuff.GetComponent<ParticleSystem>().startColor = color;

			GameObject skillTitle = m_skillPreAni.transform.Find( "skillTitlePanel/skillTitle" ).gameObject;
			// nameSpr names both the atlas to load and the sprite inside it.
			skillTitle.GetComponent<UISprite>().atlas = SpriteAtlasManager.instance.getAtlas( m_roleAppearCfg.nameSpr );
			skillTitle.GetComponent<UISprite>().spriteName = m_roleAppearCfg.nameSpr;

			m_skillPreAni.SetActive( true );
			Animation tipAni = m_skillPreAni.GetComponent<Animation>();
			AnimationClip clip = tipAni.clip;
			tipAni.Play();
			// Listeners receive the clip length, which also times the teardown below.
			if( OnTipStart != null ) {
				OnTipStart( clip.length );
			}

			StartCoroutine( WaitToDestory( clip.length ) );
		}

		/// <summary>
		/// After the clip length has passed, notifies listeners and destroys the host object, which
		/// also removes the tip parented under it.
		/// </summary>
		IEnumerator WaitToDestory( float time ) {
			yield return new WaitForSeconds( time );
			if( OnTipComplete != null ) {
				OnTipComplete();
			}

			Destroy( gameObject );
		}
	}

	/// <summary>
	/// Read from the roleAppear attribute. isNeedRoleAppear stays false when that attribute is
	/// absent.
	/// </summary>
	public class CSkillRoleAppearCfg {
		public bool m_isNeedRoleAppear;
		private int m_rolePrefabId;
		private string m_skillAudio;
		private string m_roleAudio;
		private string m_bgColor;
		private string m_nameSpr;

		public CSkillRoleAppearCfg() {

		}

		/// <summary>
		/// Format is prefabId|skillAudio|roleAudio|bgColor|nameSpr. A missing attribute returns
		/// true. Fewer than five fields returns false. A non-integer prefab id makes
		/// XmlConvert.ToInt32 throw.
		/// </summary>
		public bool ReadXml( XmlTextReader rd ) {
			if( rd.GetAttribute( "roleAppear" ) == null ) {
				return true;
			}

			m_isNeedRoleAppear = true;
			string ctx = rd.GetAttribute( "roleAppear" );
			string[] arr = ctx.Split( '|' );
			if( arr.Length<5 ) {
				return false;
			}

			m_rolePrefabId = XmlConvert.ToInt32( arr[0] );
			m_skillAudio = arr[1];
			m_roleAudio = arr[2];
			m_bgColor = arr[3];
			m_nameSpr = arr[4];

			return true;
		}

		public bool isNeedRoleAppear {
			get {
				return m_isNeedRoleAppear;
			}
		}
		public int rolePrefabId {
			get {
				return m_rolePrefabId;
			}
		}
		public string skillAudio {
			get {
				return m_skillAudio;
			}
		}
		public string roleAudio {
			get {
				return m_roleAudio;
			}
		}
		public string bgColor {
			get {
				return m_bgColor;
			}
		}
		public string nameSpr {
			get {
				return m_nameSpr;
			}
		}
	}
}
