using System;
using UnityEngine;

/// <summary>
/// Small helpers on GameObjects, colours and the device.
/// </summary>
public static class UnityUtils
{
    /// <summary>
    /// 0xRRGGBBAA to a Color.
    /// </summary>
    public static Color ParseColorRGBA(uint rgba)
    {
        return new Color32((byte)(rgba >> 24), (byte)(rgba >> 16), (byte)(rgba >> 8), (byte)rgba);
    }

    /// <summary>
    /// 0xAARRGGBB to a Color.
    /// </summary>
    public static Color ParseColorARGB(uint argb)
    {
        return new Color32((byte)(argb >> 16), (byte)(argb >> 8), (byte)argb, (byte)(argb >> 24));
    }

    /// <summary>
    /// Puts the object and everything under it on the layer.
    /// </summary>
    public static void changeAllDescendant(this Transform trans, int layer)
    {
        if (trans == null)
        {
            return;
        }
        trans.gameObject.layer = layer;
        for (int i = 0; i < trans.childCount; i++)
        {
            changeAllDescendant(trans.GetChild(i), layer);
        }
    }

    /// <summary>
    /// Multiplies the start size and speed of every particle system under the object, the inactive
    /// ones too when includeInactive is set.
    /// </summary>
    public static void ScaleParticleInChildren(GameObject go, float scale, bool includeInactive)
    {
        if (go == null)
        {
            return;
        }
        foreach (ParticleSystem ps in go.GetComponentsInChildren<ParticleSystem>(includeInactive))
        {
            ps.startSize *= scale;
            ps.startSpeed *= scale;
        }
    }

    /// <summary>
    /// Makes a slot's button call onClick with the button's object when it is clicked.
    /// </summary>
    public static void SetBtnBhv(PrefabSlot slot, string name, Action<GameObject> onClick)
    {
        slot.SetBtnClicked(name, onClick);
    }

    public static void SetBtnBhv(PrefabSlot slot, string name, Action onClick)
    {
        slot.SetBtnClicked(name, delegate(GameObject go) { onClick(); });
    }

    /// <summary>
    /// Draws the particle effects under go just above (or, with below, just under) the panel:
    /// their render queue becomes the panel's starting queue plus or minus offset.
    /// </summary>
    public static void ChangeParticleRenderQueue(GameObject go, UIPanel panel, bool below, int offset)
    {
        int queue = panel.startingRenderQueue + (below ? -offset : offset);
        foreach (Renderer r in go.GetComponentsInChildren<Renderer>(true))
        {
            foreach (Material m in r.materials)
            {
                if (m != null)
                {
                    m.renderQueue = queue;
                }
            }
        }
    }

    /// <summary>
    /// Devices with a gigabyte of memory or less run with effects off.
    /// </summary>
    public static bool IsLowDevice()
    {
        return SystemInfo.systemMemorySize <= 1024;
    }

    /// <summary>
    /// How much of the scene's light pattern the shaders show, 0 to 1.
    /// </summary>
    public static void SetLightBrightMask(float value)
    {
        Shader.SetGlobalFloat("lightbrightmask", value);
    }
}
