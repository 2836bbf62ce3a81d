/*
 * Straight ranged shot. OnTrigger fires a local bullet at once with server tag -1, aimed at a
 * passed target position or else along the fish's facing. Run plays the attack animation. For
 * kAction events it fires a bullet carrying the event's server and client tags; for other trigger
 * types it passes those tags to SetBulletTag instead.
 */
using UnityEngine;
using System.Collections.Generic;
using CSkill;

namespace CSkill
{
	/// <summary>
	/// 远程攻击
	/// </summary>
	public class SkillActFarAttNormal : SkillActFarAttBase
	{
		public SkillActFarAttNormal(){
			type = ActionType.FarAtt;
		}

		public override float GetParam(int i,int lv)
		{
			return 0;
		}

		public static ActionInfo Create()
		{
			return new SkillActFarAttNormal ();
		}
		public override ActionData CreateActionData (ISkillOwner skillOwner, ISkill skill)
		{
			return new ActFarAttData (this, skillOwner, skill);
		}

		public class ActFarAttData : ActData{
			public ActFarAttData(SkillActFarAttNormal info,ISkillOwner skillOwner,ISkill skill):base(info, skillOwner, skill){
			}

			public override void OnTrigger (int localTag, params object[] param)
			{
				if (m_fish != null) {
					m_fish.PlayFarAttAni ();

					Vector3 startPos = m_fish.moveNow.pos;
					Vector3 startRot = m_fish.moveNow.forward;
					// The direction is normalized because it is multiplied by attackRange to find
					// the end point.
					if (param != null && param.Length > 0) {
						Vector3 tgPos = (Vector3)param [0];
						startRot = (tgPos - startPos).normalized;
					}

					CreateLocalBullet (startPos, startRot, -1, localTag);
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
							CreateLocalBullet (m_fish.moveNow.pos, m_fish.moveNow.forward, evInfo.act.servertag, evInfo.act.clientTag);
						}
					}else {
						SetBulletTag (evInfo.act.servertag, evInfo.act.clientTag);
					}
				}
			}

			private void CreateLocalBullet(Vector3 startPos,Vector3 rot,int serverTag,int clientTag){
				if (!IsFishAlive ()) {
					return;
				}

				GameObject go = CreateBulletObj ();
				if (go == null) {
					return;
				}
				// Bullet speed includes the fish's speed gain over its base. For example,
				// bulletSpd 10, syncSpeed 3 and baseSpeed 2 give 11, so an attackRange of 22 gives
				// a period of 2 and Init receives a rate of 0.5 per second.
				float spd = bulletSpd + m_fish.syncSpeed - m_fish.baseSpeed;
				Vector3 endPos = startPos + rot*attackRange;
				float period = attackRange / spd;
				BFLocalBulletNormal bullet = go.AddComponent<BFLocalBulletNormal> ();
				bullet.Init (startPos, endPos, 1.0f/period, m_bulletCfg, m_info.blastParticle, m_info.blastRange, delegate(List<int> hitTags) {
					OnBulletHit(serverTag,clientTag,hitTags);
				},m_info.blastAudio);

				// Only bullets without a positive server tag, such as OnTrigger's -1, are kept in
				// m_bullets.
				if( serverTag <= 0){
					m_bullets.Add (new BulletCache(serverTag,clientTag,bullet));
				}
			}
		}


	}
}
