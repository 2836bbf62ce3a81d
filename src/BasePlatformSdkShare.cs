/*
 * Default share interface whose methods do nothing, for platform subclasses to override.
 */
using UnityEngine;

public class BasePlatformSdkShare
{
    public BasePlatformSdkShare()
    {
    }

    public virtual void Init()
    {
    }

    public virtual void ShareTextToSession(string title, string text)
    {

    }


    public virtual void ShareUrlToWXSession(string title, string txt, string url, byte[] icon)
    {

    }

    public virtual void SharePicToWXSession(string title, string desc, byte[] picture)
    {

    }

    /// <summary>
    /// Encodes the texture as JPG and passes it to the byte-array overload, so a subclass
    /// overriding that overload also handles textures.
    /// </summary>
    public virtual void SharePicToWXSession(string title, string desc, Texture2D picture)
    {
        byte[] data = picture.EncodeToJPG();
        SharePicToWXSession(title, desc, data);
    }
}
