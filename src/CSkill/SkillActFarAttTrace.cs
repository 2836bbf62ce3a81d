/*
 * Homing ranged shot. OnTrigger takes an optional target position and target fish from its
 * parameters, remembers the fish, and fires a local bullet with server tag -1. Run plays the
 * animation; for kAction events it fires a bullet at the remembered fish with the event's tags,
 * and otherwise it passes the tags to SetBulletTag. The bullet gets a speed and a range instead of
 * an end point.
 */
using UnityEngine;
using System.Collections.Generic;
using CSkill;

namespace CSkill
{
	/// <summary>
	/// 跟踪远程攻击
	/// </summary>
	public class SkillActFarAttTrace : SkillActFarAttBase
	{
		public SkillActFarAttTrace(){
			type = ActionType.FarAttTrace;
		}

		public override float GetParam(int i,int lv)
		{
			return 0;
		}

		public static ActionInfo Create()
		{
			return new SkillActFarAttTrace ();
		}
		public override ActionData CreateActionData (ISkillOwner skillOwner, ISkill skill)
		{
			return new ActFarAttTraceData (this, skillOwner, skill);
		}

		public class ActFarAttTraceData : ActData{
			BFFish m_target;

			public ActFarAttTraceData(SkillActFarAttTrace info,ISkillOwner skillOwner,ISkill skill):base(info, skillOwner, skill){
			}

			public override void OnTrigger (int localTag, params object[] param)
			{
				if (m_fish != null) {
					m_fish.PlayFarAttAni ();

					Vector3 startPos = m_fish.moveNow.pos;
					Vector3 startRot = m_fish.moveNow.forward;
					// param must not be null here. A zero Vector3 in param[0] keeps the facing
					// direction, and the direction is not normalized.
					if (param.Length > 0) {
						Vector3 tgPos = (Vector3)param [0];
						if (tgPos != Vector3.zero) {
							startRot = tgPos - startPos;
						}
					}

					// m_target is cleared on each trigger, so a call without a second parameter
					// does not reuse the previous fish. Run later reads this same field.
					m_target = null;
					if (param.Length > 1) {
						m_target = (BFFish)param [1];
					}

					CreateLocalBullet (startPos, startRot, m_target, -1, localTag);
				}
			}

			public override void Run (CEventInfo evInfo)
			{
				base.Run (evInfo);

				if (m_fish != null) {
					m_fish.PlayFarAttAni ();
				}

				if (evInfo.act != null) {
					if (evInfo.act.triggerType == BFFishAction.kAction) {
						if (m_fish != null) {
							CreateLocalBullet (m_fish.moveNow.pos, m_fish.moveNow.forward, m_target, evInfo.act.servertag, evInfo.act.clientTag);
						}
					}else {
						SetBulletTag (evInfo.act.servertag, evInfo.act.clientTag);
					}
				}
			}

			private void CreateLocalBullet(Vector3 startPos,Vector3 startRot,BFFish target,int serverTag,int clientTag){
				if (!IsFishAlive ()) {
					return;
				}

				GameObject go = CreateBulletObj ();
				if (go == null) {
					return;
				}
				// Uses the same speed rule as the other shots: bulletSpd plus syncSpeed minus
				// baseSpeed, passed to Init together with attackRange.
				float spd = bulletSpd + m_fish.syncSpeed - m_fish.baseSpeed;
				BFLocalBulletTrace bullet = go.AddComponent<BFLocalBulletTrace> ();
				bullet.Init (startPos, startRot, target, spd, attackRange, m_bulletCfg, m_info.blastParticle, delegate(List<int> hitTags) {
					OnBulletHit(serverTag, clientTag, hitTags);
				},m_info.blastAudio);

				// As with the straight shot, bullets without a positive server tag are cached in
				// m_bullets.
				if(serverTag <= 0){
					m_bullets.Add (new BulletCache(serverTag,clientTag,bullet));
				}
			}

		}


	}
}
