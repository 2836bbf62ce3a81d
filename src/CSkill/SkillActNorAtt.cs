/*
 * Melee action with optional attack and hit particle ids. Its runtime data finds the BFFish behind
 * a FishSkillOwner. Run and OnTrigger play the attack animation and attach the attack particle.
 * Hit plays the hit particle on the struck entity and starts a bite for follow groups, and End
 * finishes that bite.
 */
using UnityEngine;
using CSkill;
using System.Xml;

namespace CSkill
{
	/// <summary>
	/// 近战攻击
	/// </summary>
	public class SkillActNorAtt : ActionInfo
	{
		public int attParticleId;
		public int hitParticleId;

		public SkillActNorAtt(){
			type = ActionType.NorAtt;
		}

		public override float GetParam(int i,int lv)
		{
			return 0;
		}

		public static ActionInfo Create()
		{
			return new SkillActNorAtt ();
		}

		public override bool ReadXml (XmlTextReader rd)
		{
			if (!base.ReadXml (rd))
				return false;

			attParticleId = XmlConvert.ToInt32 (rd.GetAttribute ("att_particle"));
			hitParticleId = XmlConvert.ToInt32 (rd.GetAttribute ("hit_particle"));

			return true;
		}

		public override ActionInfo.ActionData CreateActionData (ISkillOwner skillOwner, ISkill skill)
		{
			return new ActNorAttData (this, skillOwner, skill);
		}

		public class ActNorAttData : ActionInfo.ActionData
		{
			SkillActNorAtt m_attInfo;
			BFFish m_fish;

			GameObject m_attParticle = null;
			GameObject m_hitParticle = null;

			public ActNorAttData (SkillActNorAtt info, ISkillOwner skillOwner, ISkill skill) : base(info, skillOwner, skill)
			{
				m_attInfo = info;
				mDuration = info.duration;
				mDelay = info.delay;

				// An owner that is not a FishSkillOwner, or whose fishItf is not a BFFish, leaves
				// m_fish null, and the attack effects then do nothing.
				FishSkillOwner fishOwner = mOwner as FishSkillOwner;
				if (fishOwner != null) {
					m_fish = fishOwner.fishItf as BFFish;
				}
			}

			public override void OnTrigger (int localTag, params object[] param)
			{
				PlayAttEff ();
			}

			public override void Run (CEventInfo evInfo)
			{
				base.Run (evInfo);

				PlayAttEff();
			}

			public override void End ()
			{
				BFFollowGroup follow = m_fish as BFFollowGroup;
				if (follow == null || follow.isDestroyed) {
					return;
				}
				follow.BiteEnd ();
			}

			public override void Hit (params object[] param)
			{
				// A particle id of zero or below means none. param[0] must be the hit entity's tag
				// as a boxed int, which is looked up in the world.
				if (m_attInfo.hitParticleId > 0) {
					int hitTag = (int)param [0];
					BFFish fish = BFLogicMgr.instance.world.GetEntity (hitTag) as BFFish;
					if (fish != null && !fish.isDestroyed) {
						ParticleManager.instance.PlayParticle (m_attInfo.hitParticleId, fish.hips, 0.5f);
					}
				}


				// Only a live BFFollowGroup starts a bite; any other fish just gets the particle.
				BFFollowGroup follow = m_fish as BFFollowGroup;
				if (follow == null || follow.isDestroyed) {
					return;
				}
				follow.BiteStart ((int)param [0]);
			}

			void PlayAttEff(){
				if (m_fish != null) {
					m_fish.PlayNorAttAni ();

					// Unity's null check becomes true once the particle is destroyed after 0.5 s,
					// so a new one is attached only after the previous one is gone.
					if (m_attInfo.attParticleId > 0 && m_attParticle == null) {
						m_attParticle = PlayParticle (m_attInfo.attParticleId,0.5f);
					}

				}
			}

			GameObject PlayParticle(int particleId,float period){
				GameObject attPe = ParticleManager.instance.PlayParticle (particleId);
				// The particle is parented to the fish's hips with zero local position and
				// rotation so that it follows the fish. A positive period destroys it after that
				// many seconds.
				Transform tr = attPe.transform;
				tr.SetParent (m_fish.hips);
				tr.localPosition = Vector3.zero;
				tr.localEulerAngles = Vector3.zero;
				if (period > 0) {
					MonoBehaviour.Destroy(attPe, period);
				}
				return attPe;
			}
		}

	}
}
