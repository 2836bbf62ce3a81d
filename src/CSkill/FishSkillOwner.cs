/*
 * Turns a fish's skill request into a data-layer request, filling in the start position, a target
 * point and an optional target fish tag.
 */
using UnityEngine;


namespace CSkill {
	public class FishSkillOwner : SkillOwner {
		private IBFFish m_fishItf;

		public FishSkillOwner( IBFFish fishItf )
			: base( EntityType.kFish, fishItf ) {
			m_fishItf = fishItf;
		}

		public override void ReqSkill( int skillId, int localTag, params object[] param ) {
			Vector2 pos = m_fishItf.planePos;
			// The default target lies 10 units along the fish's facing. A non-zero param[0],
			// unboxed as Vector3, replaces it with that world position projected onto the plane.
			Vector2 targetPos = m_fishItf.planePos + m_fishItf.planeRot * 10f;
			if( param.Length > 0 ) {
				Vector3 dir = (Vector3)param[0];
				if( dir != Vector3.zero ) {
					targetPos = BFCommon.WorldPosToPlanePos( dir );
				}
			}
			// -1 means no target fish; param[1] must be a BFFish or null.
			int targetTagId = -1;
			if( param.Length > 1 ) {
				BFFish targetFish = (BFFish)param[1];
				if( targetFish != null ) {
					targetTagId = targetFish.tagId;
				}
			}

			BFDataMgr.instance.ReqSkill( m_fishItf.tagId, skillId, localTag, pos, targetPos, targetTagId );
		}

		public IBFFish fishItf {
			get {
				return m_fishItf;
			}
		}
	}
}
