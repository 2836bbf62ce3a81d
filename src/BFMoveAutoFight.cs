/*
 * Server-driven movement labelled AutoFight; its overrides only call the BFMoveServerDrive
 * versions, so it moves exactly as that mode does.
 */
using UnityEngine;

public class BFMoveAutoFight : BFMoveServerDrive
{

    public BFMoveAutoFight(IBFDynamic itf) : base(itf)
    {
        type = BFMoveType.AutoFight;
    }


    public override void Init(RegisterFunc onFinish, params object[] param)
    {
        base.Init(onFinish, param);
    }

    public override void Update()
    {
        base.Update();
    }
}
