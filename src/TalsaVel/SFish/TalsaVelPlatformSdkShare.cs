/*
 * Sends text, link and picture shares to the Session scene through ST.share, backing
 * PlatformSdkMgr's share methods. Each call passes the title and body in that call's own order,
 * and every call passes null as its last argument.
 */
using UnityEngine;

namespace TalsaVel.SFish
{
    internal class TalsaVelPlatformSdkShare : BasePlatformSdkShare
    {
        public override void ShareTextToSession(string title, string text)
        {
            // Text is passed before title here, while the other two calls take title first.
            ST.share.ShareText(WxShareScene.Session, text, title, null);
        }

        public override void ShareUrlToWXSession(string title, string txt, string url, byte[] icon)
        {
            ST.share.ShareUrl(
                WxShareScene.Session,
                url, title, txt, icon, null);
        }

        public override void SharePicToWXSession(string title, string desc, byte[] picture)
        {
            ST.share.SharePic(
                WxShareScene.Session,
                title, desc, picture, null);
        }
    }
}
