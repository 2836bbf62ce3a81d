/*
 * Shared game constants: depth values, the in-room camera field of view and a 1280x720 reference
 * screen size, plus two mutable static settings.
 */
using UnityEngine;

public class GameDef
{
	public const int REFERENCE_Z = 3;
	public const int MONSTER_PLAY_Z = 10;
	public const float CAMERA_FOV_IN_ROOM = 36.04507f;
	public const int STANDAR_SCREEN_WIDTH = 1280;
	public const int STANDAR_SCREEN_HEIGHT = 720;

	public static int APP_PLATFORM = 1;
	public static bool USE_RESOURCES_LOAD = true;
}
