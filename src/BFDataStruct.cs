/*
 * Plain data holders for movement and attack groups. BFClientMoveData is a world-space target with
 * a direction vector, BFClientMove is a current pose with a rotation, BFServerMoveData holds plane
 * coordinates and speed as exchanged with the server, and BFBeAttGroupInfo pairs an attacker id
 * and group with a list of fish ids.
 */
using UnityEngine;
using System.Collections.Generic;

public class BFClientMoveData
{
	public BFSyncMoveType type;
    public Vector3 pos;
    public Vector3 rot;

    /// <summary>
    /// Sets the type to FrameMove.
    /// </summary>
    public BFClientMoveData(Vector3 pos, Vector3 rot)
    {
        type = BFSyncMoveType.FrameMove;
        this.pos = pos;
        this.rot = rot;
    }

    public BFClientMoveData(BFSyncMoveType type, Vector3 pos, Vector3 rot)
    {
        this.type = type;
        this.pos = pos;
        this.rot = rot;
    }
}

public class BFClientMove
{
    public Vector3 pos;
    public Quaternion rot;

    public BFClientMove(Vector3 pos, Quaternion rot)
    {
        this.pos = pos;
        this.rot = rot;
    }
    /// <summary>
    /// Rotates local +Z into world space, giving the direction this pose faces.
    /// </summary>
    public Vector3 forward
    {
        get
        {
            return rot * Vector3.forward;
        }
    }
    public Vector3 upward
    {
        get
        {
            return rot * Vector3.up;
        }
    }
}

public class BFServerMoveData
{
    public BFSyncMoveType type;
	public Vector2 pos;
	public Vector2 rot;
    public float speed;
    public float costTime; //用于过渡的动作时间计算（比如拉力）
    /// <summary>
    /// Chains to the full constructor with costTime 0.
    /// </summary>
    public BFServerMoveData(BFSyncMoveType type, Vector2 pos, Vector2 rot, float speed) :
        this(type, pos, rot, speed, 0f)
    {
        
    }
    public BFServerMoveData(BFSyncMoveType type, Vector2 pos, Vector2 rot, float speed, float costTime)
    {
        this.type = type;
        this.pos = pos;
        this.rot = rot;
        this.speed = speed;
        this.costTime = costTime;
    }
}

public class BFBeAttGroupInfo
{
    public int attId;
    public int ownerGroup;
    public List<int> beAttFishes;

    public BFBeAttGroupInfo(int attId, int ownerGroup,List<int> beAttFishes)
    {
        this.attId = attId;
        this.ownerGroup = ownerGroup;
        this.beAttFishes = beAttFishes;
    }
}
