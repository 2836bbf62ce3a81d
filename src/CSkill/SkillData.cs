/*
 * Runtime state of one skill held by an owner: cooldown timer, charges that refill over time,
 * level, and one action data per configured action. Event triggers go through OnEvent, which
 * checks event type, charges, cooldown and conditions before Run. TriggerSkill checks only charges
 * and cooldown, starts the actions locally and sends a request to the owner. Update must run every
 * frame to count the cooldown down and refill charges.
 */
using System;
using UnityEngine;

namespace CSkill {
	public class SkillData : ISkill {
		public int skillId;

		private SkillInfo mInfo;
		/// <summary>
		/// Total cooldown is mBaseCD*(1+mAddCdPercent)+mAddCD, rebuilt by UpdateTotalCd whenever a
		/// part changes.
		/// </summary>
		private float mBaseCD;
		private float mAddCD;
		private float mAddCdPercent;
		private float mTotalCd;
		/// <summary>
		/// Counts down to the next ready moment; at or below zero the cooldown is over.
		/// </summary>
		private float mCDTimer;
		/// <summary>
		/// Current charges. Run spends them; Update and AddFillNum add them back, up to totalTimes.
		/// </summary>
		private int mTimesLeft;
		private float mFillCdTimer;
		private int mAddFillNum;
		private int mLv;
		private CSkillState mState;

		// Skill Action For One Skill
		private ActionInfo.ActionData[] mActData;

		private ISkillOwner mSkillOwner;

		private bool mPauseUpdateCd;

		public SkillData( SkillInfo info, int lv, ISkillOwner skillOwner ) {
			mInfo = info;
			skillId = info.id;
			mSkillOwner = skillOwner;

			// Action data must exist before the level is set below, because the level setter
			// pushes level info into each entry. mLv is preset to lv-1 so the setter's equality
			// check does not skip that work or the baseCD update.
			var ls = info.acts;
			mActData = new ActionInfo.ActionData[ls.Count];
			for( int i = 0, imax = ls.Count; i < imax; ++i ) {
				mActData[i] = ls[i].CreateActionData( mSkillOwner, this );
			}

			// front will update to end state
			mLv = lv - 1;
			// end state
			level = lv;

			mCDTimer = 0f;
			mAddFillNum = 0;
			// Starts with the full set of configured charges.
			mTimesLeft = info.fillNum;
			mFillCdTimer = 0f;
		}

		public bool IsCDOK() {
			// A skill without a total cooldown is always ready.
			return mTotalCd <= 0 || mCDTimer <= 0f;
		}

		public void SetCDOK() {
			mCDTimer = 0f;
		}

		public bool IsTrigger( CEventInfo evInfo ) {
			// The cheap checks run first, so CalcCond is evaluated only when type, charges and
			// cooldown already pass.
			if( info.triggerEvent != evInfo.eventType ) {
				return false;
			}
			if( mTimesLeft == 0 ) {
				return false;
			}
			if( !IsCDOK() ) {
				return false;
			}
			if( !info.CalcCond( evInfo, this ) ) {
				return false;
			}
			return true;
		}

		public bool IsTrigger() {
			if( mTimesLeft == 0 ) {
				return false;
			}
			if( !IsCDOK() ) {
				return false;
			}
			return true;
		}

		public bool TriggerSkill( params object[] param ) {
			// No event or condition check here. The same local tag goes to the actions and to the
			// owner's request, so the two can be matched.
			if( IsTrigger() ) {
				int localTag = CSkillMgr.instance.GetNextLocalTag();
				OnTrigger( localTag, param );
				mSkillOwner.ReqSkill( skillId, localTag, param );
				return true;
			}
			return false;
		}

		void OnTrigger( int localTag, params object[] param ) {
			// Spends no charge; only Run does. The timer is set beyond the total cooldown until a
			// later Run resets it to mTotalCd.
			mState = CSkillState.Trigger;
			mCDTimer = mTotalCd + 2;// avoid pass Saving/Syncdata due to skills trigger often!`

			int idx = 0, len = mActData.Length;
			for( ; idx < len; ++idx ) {
				var it = mActData[idx];
				if( it != null ) {
					it.OnTrigger( localTag, param );
				}
			}
		}

		/// <summary>
		/// 事件触发技能的入口
		/// </summary>
		/// <param name="evInfo"></param>
		public void OnEvent( CEventInfo evInfo ) {
			if( !IsTrigger( evInfo ) ) {
				return;
			}
			Run( evInfo );
		}

		/// <summary>
		/// 每帧更新
		/// </summary>
		public void Update( float dt ) {
			// Pausing freezes both the cooldown countdown and the charge refill.
			if( mTotalCd > 0 && !mPauseUpdateCd ) {
				mCDTimer -= dt;
			}

			if( !mPauseUpdateCd ) {
				if( mTotalCd <= 0 || mCDTimer <= 0 ) {
					mState = CSkillState.Ready;
				}

				// Adds at most one charge per call and keeps the remainder. For example, fillCd 3
				// with 3.2 accumulated gives one charge and carries 0.2. Once charges are full,
				// the carry is discarded.
				if( mTimesLeft < totalTimes ) {
					mFillCdTimer += dt;
					if( mFillCdTimer >= info.fillCd ) {
						mFillCdTimer -= info.fillCd;
						mTimesLeft++;

						if( mTimesLeft == totalTimes ) {
							mFillCdTimer = 0f;
						}
					}
				}
			}
		}


		/// <summary>
		/// 运行技能效果
		/// </summary>
		public void Run( CEventInfo evInfo ) {
			// A charge is spent only on entering Playing, so repeated Run calls during one play
			// consume a single charge. Every call still restarts the cooldown.
			if( mState != CSkillState.Playing ) {
				mState = CSkillState.Playing;
				if( mTimesLeft > 0 ) {
					mTimesLeft--;
				}
			}

			mCDTimer = mTotalCd;

			int idx = 0, len = mActData.Length;
			for( ; idx < len; ++idx ) {
				var it = mActData[idx];
				if( it != null ) {
					it.Run( evInfo );
				}
			}
		}

		public bool Run( CEventInfo evInfo, int idx ) {
			// Runs a single action. An invalid index returns false before any state or charge
			// changes.
			if( idx < 0 || idx >= mActData.Length ) {
				return false;
			}
			if( mState != CSkillState.Playing ) {
				mState = CSkillState.Playing;
				if( mTimesLeft > 0 ) {
					mTimesLeft--;
				}
			}

			mCDTimer = mTotalCd;
			var it = mActData[idx];
			if( it != null ) {
				it.Run( evInfo );
			}

			return true;
		}

		public bool End( int idx ) {
			// Returns false only for an invalid index; a null entry still counts as handled.
			if( idx < 0 || idx >= mActData.Length ) {
				return false;
			}
			var it = mActData[idx];
			if( it != null ) {
				it.End();
			}
			return true;
		}

		public void Hit( int idx, params object[] param ) {
			if( idx < 0 || idx >= mActData.Length ) {
				return;
			}
			var it = mActData[idx];
			if( it != null ) {
				it.Hit( param );
			}
		}

		public bool ContainsEffType( ActionType type ) {
			int idx = 0, len = mActData.Length;
			for( ; idx < len; ++idx ) {
				var it = mActData[idx];
				// Skips null action entries, like the other loops here.
				if( it != null && it.info.type == type ) {
					return true;
				}
			}
			return false;
		}

		public ActionInfo.ActionData GetAction( ActionType type ) {
			int idx = 0, len = mActData.Length;
			for( ; idx < len; ++idx ) {
				var it = mActData[idx];
				if( it != null && it.info.type == type ) {
					return it;
				}
			}
			return null;
		}

		public SkillActFarAttBase.ActData GetFarAttAction() {
			// Returns the first action whose data is a SkillActFarAttBase.ActData; null entries
			// simply fail the cast.
			SkillActFarAttBase.ActData track = null;
			int idx = 0, len = mActData.Length;
			for( ; idx < len; ++idx ) {
				track = mActData[idx] as SkillActFarAttBase.ActData;
				if( track != null ) {
					return track;
				}
			}
			return null;
		}

		public void Dispose() {
			int idx = 0, len = mActData.Length;
			for( ; idx < len; ++idx ) {
				var it = mActData[idx];
				if( it != null ) {
					it.Dispose();
				}
			}
		}

		// Skill Attribute
		public void AddCD( float value ) {
			mAddCD += value;
			UpdateTotalCd();
		}

		/// <summary>
		/// 添加CD百分比
		/// </summary>
		/// <param name="value">0.1表示增加10%</param>
		public void AddCdPercent( float value ) {
			mAddCdPercent += value;
			UpdateTotalCd();
		}

		public void UpdateTotalCd() {
			// Example: base 10, percent 0.2 and flat -1 give 11. A cooldown already counting down
			// is not rescaled.
			mTotalCd = mBaseCD * (1 + mAddCdPercent) + mAddCD;
		}

		public void AddFillNum( int num ) {
			// Raises both the maximum and the current charges, then clamps to 0..totalTimes. For
			// example, fillNum 2 with 1 left and AddFillNum(1) gives 2 of 3.
			mAddFillNum += num;
			mTimesLeft += num;
			mTimesLeft = Mathf.Clamp( mTimesLeft, 0, totalTimes );
		}

		// Effect Attribute
		/// <summary>
		/// 添加参数
		/// </summary>
		public void AddParam( int paramIdx, int buffIdx, int childIdx, float value ) {
			// buffIdx is used as the action index; out-of-range values are ignored.
			if( buffIdx >= 0 && buffIdx < mActData.Length ) {
				var effData = mActData[buffIdx];
				if( effData != null ) {
					effData.AddParam( paramIdx, value );
				}
			}
		}

		public string GetDesc() {
			return info.GetDesc( this.level );
		}

		public void PauseUpdateCd( bool value ) {
			mPauseUpdateCd = value;
		}

		public SkillInfo info {
			get { return mInfo; }
		}

		public CSkillState state {
			get { return mState; }
			set { mState = value; }
		}

		public int timesLeft { get { return mTimesLeft; } }
		public int totalTimes { get { return mInfo.fillNum + mAddFillNum; } }
		public float fillCdTimer { get { return mFillCdTimer; } }

		/// <summary>
		/// A new level is pushed, with each action's index, to every action. baseCD is then
		/// recomputed from SkillInfo.GetCD, which rebuilds the total cooldown.
		/// </summary>
		public int level {
			get {
				return mLv;
			}
			set {
				if( mLv == value ) {
					return;
				}
				mLv = value;
				int idx = 0, len = mActData.Length;
				for( ; idx < len; ++idx ) {
					var it = mActData[idx];
					if( it != null ) {
						it.SetLvUpInfo( mLv, idx );
					}
				}

				baseCD = info.GetCD( mLv );
			}
		}
		public float baseCD {
			get { return mBaseCD; }
			set {
				mBaseCD = value;
				UpdateTotalCd();
			}
		}

		public float totalCd { get { return mTotalCd; } }
		/// <summary>
		/// Remaining share of the cooldown: 1 right after Run and 0 or less once ready. Right after
		/// OnTrigger it exceeds 1.
		/// </summary>
		public float cdProgress { get { return mCDTimer / mTotalCd; } }
	}
}
