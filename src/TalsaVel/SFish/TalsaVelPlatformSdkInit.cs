/*
 * Fills the init step of the platform SDK by calling ST.Init.
 */
using UnityEngine;

namespace TalsaVel.SFish
{
    internal class TalsaVelPlatformSdkInit : BasePlatformSdkInit
    {
        public override void Init()
        {
            ST.Init();
        }
    }
}
