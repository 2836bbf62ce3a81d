/*
 * Static registry of scene objects and cameras. Init fills it once from the PrefabSlot on the
 * object named GlobalObjs, and other code reads the fields afterwards, so Init must run before
 * them.
 */
using UnityEngine;

public class GlobalObjs
{
	public static GameObject s_gamePanel;
    public static GameObject s_curMainPanel;

    public static GameObject s_camRoot;
	public static Camera s_mainCam;
	public static Camera s_nguiCam;
	public static Camera s_lightCam;
	public static Camera s_auxCam0;
	public static Camera s_auxCam1;
	public static Camera s_auxCam2;
	public static GameObject s_fishContainer;
	public static GameObject s_foodContainer;
	public static GameObject s_neutralContainer;

	public static void Init()
	{
		GameObject go = GameObject.Find("GlobalObjs");
		PrefabSlot slot = go.GetComponent<PrefabSlot>();
		s_gamePanel = slot.GetObj("GamePanel") as GameObject;
		s_camRoot = slot.GetObj("3DCamRoot") as GameObject;
		// Camera slots use the generic GetObj<Camera>, while the other slots use the plain lookup.
		// In both cases the as cast yields null instead of throwing on a type mismatch.
		s_mainCam = slot.GetObj<Camera>("MainCam") as Camera;
		s_nguiCam = slot.GetObj<Camera>("NguiCam") as Camera;
		s_auxCam0 = slot.GetObj<Camera>("AuxCam0") as Camera;
		s_auxCam1 = slot.GetObj<Camera>("AuxCam1") as Camera;
		s_auxCam2 = slot.GetObj<Camera>("AuxCam2") as Camera;
		s_fishContainer = slot.GetObj("fishContainer") as GameObject;
		s_foodContainer = slot.GetObj("foodContainer") as GameObject;
		s_neutralContainer = slot.GetObj("neutralContainer") as GameObject;
	}
}
