/*
 * Ranged shot aimed at a point. OnTrigger records the end point, either from a passed position or
 * attackRange straight ahead, then plays the animation and fires a local bullet there. Run plays
 * the animation and, for kAction events, fires another bullet at the end point stored by the last
 * OnTrigger. An extra "range_particle" id is read on top of the base attributes.
 */
using UnityEngine;
using CSkill;
using System.Xml;

namespace CSkill
{
	/// <summary>
	/// 定向远程攻击
	/// </summary>
	public class SkillActFarAttPoint : SkillActFarAttBase
	{
		public int attRangeParticle;

		public SkillActFarAttPoint(){
			type = ActionType.FarAttPoint;
		}

		public override float GetParam(int i,int lv)
		{
			return 0;
		}

		public static ActionInfo Create()
		{
			return new SkillActFarAttPoint ();
		}

		public override bool ReadXml (XmlTextReader rd)
		{
			if (!base.ReadXml (rd))
				return false;

			attRangeParticle = XmlConvert.ToInt32 (rd.GetAttribute ("range_particle"));

			return true;
		}

		public override ActionData CreateActionData (ISkillOwner skillOwner, ISkill skill)
		{
			return new ActFarAttPointData (this, skillOwner, skill);
		}

		public class ActFarAttPointData : ActData{
			BFVector3 m_bulletEndPos;

			public ActFarAttPointData(SkillActFarAttPoint info,ISkillOwner skillOwner,ISkill skill):base(info, skillOwner, skill){
			}


			public override void OnTrigger (int localTag, params object[] param)
			{
				if (param != null && param.Length > 0) {
					// The value is cast through Vector3 to BFVector3, so param[0] must be a boxed
					// Vector3.
					m_bulletEndPos = (BFVector3)(Vector3)param [0];
				} else if (m_fish != null) {
					// With no target given, the shot lands at full attack range straight ahead.
					m_bulletEndPos = (BFVector3)(m_fish.moveNow.pos + m_fish.moveNow.forward * attackRange);
				}

				if (m_fish != null) {
					m_fish.PlayFarAttAni ();

					Vector3 startPos = m_fish.moveNow.pos;

					CreateLocalBullet (true, startPos, (Vector3)m_bulletEndPos);
				}
			}

			public override void Run (CEventInfo evInfo)
			{
				base.Run (evInfo);

				if (m_fish != null) {
					m_fish.PlayFarAttAni ();
				}

				// This reuses m_bulletEndPos, so it depends on an earlier OnTrigger having set the
				// point.
				if (m_fish != null && evInfo.act != null && evInfo.act.triggerType == BFFishAction.kAction) {
					CreateLocalBullet (false, m_fish.moveNow.pos, (Vector3)m_bulletEndPos);
				}
			}

			private void CreateLocalBullet(bool activeTrigger, Vector3 startPos,Vector3 endPos){
				if (!IsFishAlive ()) {
					return;
				}

				GameObject go = CreateBulletObj ();
				if (go == null) {
					return;
				}
				float spd = bulletSpd + m_fish.syncSpeed - m_fish.baseSpeed;
				// Flight time depends on the real distance: a 15-unit shot at speed 5 gives a
				// period of 3 and a rate of 1/3. These bullets get no hit callback and are not
				// cached.
				float period = (endPos - startPos).magnitude / spd;
				BFLocalBulletPoint bullet = go.AddComponent<BFLocalBulletPoint> ();
				bullet.Init (startPos, endPos, 1.0f/period, m_bulletCfg, m_info.blastParticle, m_info.blastRange,m_info.blastAudio);

			}

		}
	}
}
