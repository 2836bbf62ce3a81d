/*
 * Static helpers for a 2D play area: a mapZone rectangle centred on the origin, in a plane whose x
 * maps to world z and whose y maps to world y. World x is fixed at fishPosDepth. The conversions,
 * boundary tests and clamps all work in this frame, and server move data is converted and
 * extrapolated with them. cam must be assigned before NGUIPosToWorldPos is used.
 */
using UnityEngine;

public class BFCommon {
	/// <summary>
	/// 游戏场景范围
	/// </summary>
	public static Vector2 mapZone = new Vector2(220f, 110f);
	/// <summary>
	/// Width and height in world units across which the 1280 by 720 reference UI size is spread in
	/// WorldSizeToNGUISize.
	/// </summary>
	public static Vector2 viewRange = new Vector2(100f, 100f);
	public static float fishPosDepth = -30.0f;
	public static float cameraPosDepth = 30.0f;
	public static Camera cam;

	public static float fishDepthToCam {
		get {
			// With the defaults, |-30 - 30| gives 60, the screen depth NGUIPosToWorldPos uses.
			return Mathf.Abs(fishPosDepth - cameraPosDepth);
		}
	}

	public const float SQR2 = 1.414f;

	public static Vector3 PlaneRotToWorldRot(Vector2 rot) {
		return new Vector3(0, rot.y, rot.x);
	}

	public static Vector3 PlanePosToWorldPos(Vector2 pos) {
		return new Vector3(fishPosDepth, pos.y, pos.x);
	}

	public static Vector2 WorldRotToPlaneRot(Vector3 rot) {
		return new Vector2(rot.z, rot.y);
	}

	public static Vector2 WorldPosToPlanePos(Vector3 pos) {
		return new Vector2(pos.z, pos.y);
	}

	public static bool InMapZone(Vector3 pos, float entityRadius) {
		// Only half of entityRadius is used as the margin here and in EnaMove and CheckMapBoarder.
		// Example: half width 110 and entityRadius 10 give a margin of 5, so pos.z 106 fails
		// because 111 exceeds 110.
		float radius = entityRadius * 0.5f;
		float zoneXHalf = mapZone.x * 0.5f;
		float zoneYHalf = mapZone.y * 0.5f;
		if (pos.z - radius < -zoneXHalf || pos.z + radius > zoneXHalf) return false;
        if (pos.y + radius > zoneYHalf || pos.y - radius < -zoneYHalf) return false;
        return true;
	}
  
	public static bool EnaMove(Vector3 pos, Vector3 vec, float entityRadius) {
		float radius = entityRadius * 0.5f;
		float zoneXHalf = mapZone.x * 0.5f;
		float zoneYHalf = mapZone.y * 0.5f;
		// A position past an edge may still move back inward or along the edge; only further
		// outward motion is refused. With radius 0, pos.z -112 and vec.z -1 return false, while
		// vec.z 1 returns true.
		if(pos.z - radius < -zoneXHalf){
			if(vec.z < 0) return false;
		}
		else if(pos.z + radius > zoneXHalf && vec.z > 0) return false;

		if(pos.y + radius > zoneYHalf){
			if(vec.y > 0) return false;
		}
		else if(pos.y - radius < -zoneYHalf && vec.y < 0) return false;

		return true;
	}

	public static BFMapBoarder CheckMapBoarder(Vector3 pos, Vector3 vec, float entityRadius) {
		BFMapBoarder boarder = BFMapBoarder.None;
		float radius = entityRadius * 0.5f;
		float zoneXHalf = mapZone.x * 0.5f;
		float zoneYHalf = mapZone.y * 0.5f;
		// The horizontal test picks Left or Right. The vertical test then turns that into a
		// corner, so crossing two edges outward at once gives TopLeft, TopRight, BottomLeft or
		// BottomRight.
		if(pos.z - radius < -zoneXHalf) {
			if(vec.z < 0) boarder = BFMapBoarder.Left;
		} else if(pos.z + radius > zoneXHalf && vec.z > 0) boarder = BFMapBoarder.Right;

		if(pos.y + radius > zoneYHalf) {
			if(vec.y > 0) {
				if(boarder != BFMapBoarder.None) boarder = (boarder == BFMapBoarder.Left ? BFMapBoarder.TopLeft : BFMapBoarder.TopRight);
				else boarder = BFMapBoarder.Top;
			} 
		} else if(pos.y - radius < -zoneYHalf && vec.y < 0) {
			if(boarder != BFMapBoarder.None) boarder = (boarder == BFMapBoarder.Left ? BFMapBoarder.BottomLeft : BFMapBoarder.BottomRight);
			else boarder = BFMapBoarder.Bottom;
		}

		return boarder;
	}

	public static Vector3 MakePosInMapZone(Vector3 pos, float entityRadius) {
		Vector3 newPos = pos;
		float radius = entityRadius;
		float zoneXHalf = mapZone.x * 0.5f;
		float zoneYHalf = mapZone.y * 0.5f;
		// Uses the full radius so the entity fits inside. With radius 0, as GetClientMoveData and
		// AddSpanMove pass, pos.z 130 becomes 110 and pos.y -60 becomes -55.
		if(pos.z - radius < -zoneXHalf) newPos.z = -zoneXHalf + radius;
		else if(pos.z + radius > zoneXHalf) newPos.z = zoneXHalf - radius;

		if(pos.y + radius > zoneYHalf) newPos.y = zoneYHalf - radius;
		else if(pos.y - radius < -zoneYHalf) newPos.y = -zoneYHalf + radius;

		return newPos;
	}

	public static Vector2 MakePosInMapZone(Vector2 pos, float entityRadius) {
		Vector2 newPos = pos;
		float radius = entityRadius;
		float zoneXHalf = mapZone.x * 0.5f;
		float zoneYHalf = mapZone.y * 0.5f;

		if(pos.x - radius < -zoneXHalf) {
			newPos.x = -zoneXHalf + radius;
		} else if(pos.x + radius > zoneXHalf) {
			newPos.x = zoneXHalf - radius;
		}

		if(pos.y + radius > zoneYHalf) {
			newPos.y = zoneYHalf - radius;
		} else if(pos.y - radius < -zoneYHalf) {
			newPos.y = -zoneYHalf + radius;
		}

		return newPos;
	}

	public static void SetLookRotation(Transform trans, Vector3 targetRot, float t) {
		Vector3 upVec = Vector3.up;
		Quaternion targetQut = Quaternion.LookRotation(targetRot, upVec);
		// Snaps straight to the target whenever the yaw differs even slightly, and interpolates
		// only when the yaw already matches.
		if(targetQut.eulerAngles.y != trans.eulerAngles.y) trans.rotation = targetQut;
		else trans.rotation = Quaternion.Lerp(trans.rotation, targetQut, t);
	}

	public static Quaternion GetLookRotation(Transform trans, Vector3 targetRot, float t) {
		Vector3 upVec = Vector3.up;
		Quaternion targetQut = Quaternion.LookRotation(targetRot, upVec);
		if(targetQut.eulerAngles.y != trans.eulerAngles.y) return targetQut;
		else return Quaternion.Lerp(trans.rotation, targetQut, t * 10f);
	}

	public static Quaternion GetLookRotation(Transform trans, Vector3 targetRot, Quaternion rotNow, float t) {
		Vector3 upVec = Vector3.up;
		Quaternion targetQut = Quaternion.LookRotation(targetRot, upVec);
		if(targetQut.eulerAngles.y != trans.eulerAngles.y) return targetQut;
		else return Quaternion.Slerp(rotNow, targetQut, t);
	}
    
	public static Quaternion GetLookRotation(Vector3 targetRot) {
		return Quaternion.LookRotation(targetRot, Vector3.up);
	}
  
	/// <summary>
	/// Returns randomCnt distinct indices from 0 to listCnt - 1 by drawing from a pool and removing
	/// each pick. randomCnt must not exceed listCnt, or the empty pool makes childList[0] throw.
	/// </summary>
	public static System.Collections.Generic.List<int> GetRandomChildOfList(int listCnt, int randomCnt) {
		System.Collections.Generic.List<int> childList = new System.Collections.Generic.List<int>();
		for(int i = 0; i < listCnt; i++) childList.Add(i);
		System.Collections.Generic.List<int> result = new System.Collections.Generic.List<int>();
		for(int i = 0; i < randomCnt; i++) {
			int index = UnityEngine.Random.Range(0, childList.Count);
			result.Add(childList[index]);
			childList.RemoveAt(index);
		}
		return result;
	}

	public static BFClientMoveData GetClientMoveData(BFServerMoveData move) {
		Vector3 pos = BFCommon.PlanePosToWorldPos(move.pos);
		pos = BFCommon.MakePosInMapZone(pos, 0);
		Vector3 rot = BFCommon.PlaneRotToWorldRot(move.rot);
		return new BFClientMoveData(move.type, pos, rot);
	}

	public static void AddSpanMove(BFServerMoveData move, float spanTime) {
		// Example: pos (0,0), rot (1,0), speed 5 and spanTime 0.2 give (1,0). Skipped for a zero
		// direction, for jumps and for zero span. The result is clamped into mapZone.
		if(move.rot != Vector2.zero && move.type != BFSyncMoveType.Jump && spanTime != 0f) {
			Vector2 newPos = spanTime * move.speed * move.rot + move.pos;
			move.pos = BFCommon.MakePosInMapZone(newPos, 0);
		}
	}

	public static bool IsNaN(Vector3 pos) {
		return float.IsNaN(pos.x) || float.IsNaN(pos.y) || float.IsNaN(pos.z);
	}

	public static bool IsKingFish(BFEntityType type) {
		return type == BFEntityType.KingFish || type == BFEntityType.Robot;
	}

	public static bool IsGlobalVisibledInMiniMap(BFEntityType type) {
		return type == BFEntityType.Vortex;
	}

	public static bool IsGlobalVisibledInScene(BFEntityType type) {
		return type == BFEntityType.Vortex || type == BFEntityType.Wormhole;
	}

	public static Vector2 WorldSizeToNGUISize(Vector3 size) {
		// Example with screen factors of 1: 1280 / 100 gives 12.8, so a size.x of 10 maps to 128.
		// A viewRange that is not positive gives 0.
		int nguiSizeX = (int)(1280f * NGUIUtil.screenFactorX);
		int nguiSizeY = (int)(720f * NGUIUtil.screenFactorY);
		float factorX = viewRange.x > 0 ? nguiSizeX / viewRange.x : 0;
		float factorY = viewRange.y > 0 ? nguiSizeY / viewRange.y : 0;
		float nguiX = size.x * factorX;
		float nguiY = size.y * factorY;
		return new Vector2(nguiX, nguiY);
	}

	public static Vector3 NGUIPosToWorldPos(Vector3 uiPos) {
		// Projects the UI point to screen space with the NGUI camera, then unprojects it with cam
		// at distance fishDepthToCam.
		Vector3 uiScreenPos = GlobalObjs.s_nguiCam.WorldToScreenPoint(uiPos);
		uiScreenPos.z = fishDepthToCam;
		return cam.ScreenToWorldPoint(uiScreenPos);
	}

	public static bool IsPlayerSelfTeam(int teamId) {
		// Reads through the local player's king fish without null checks, so that chain must
		// already be set up.
		BFKingFish localKingFish = BFLogicMgr.instance.playCtrler.localPlayer.kingFish;
		return localKingFish.teamId == teamId;
	}

	public static bool IsEntityAlive(BFEntity et) {
		return et != null && !et.isDestroyed && !et.isDead;
	}
}
