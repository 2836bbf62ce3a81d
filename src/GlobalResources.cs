/*
 * Static holders for shared NGUI atlases and fonts. Each class has an Init that loads its assets
 * by the ids in GameResDef, through SpriteAtlasManager or ResourceManager.
 */
using UnityEngine;
public class GlobalAtlas
{
	public static UIAtlas commonNewAtlas1;
	public static UIAtlas commonNewAtlas2;
	public static UIAtlas commonNewAtlas3;
	public static UIAtlas playerHeadAtlas;
	public static UIAtlas newNumberAtlas;
	public static UIAtlas loadingAtlas;
	public static UIAtlas updateAtlas;

	/// <summary>
	/// Only the two common atlases are loaded here; the other atlas fields stay null unless
	/// assigned elsewhere.
	/// </summary>
	public static void Init()
	{
		commonNewAtlas1 = SpriteAtlasManager.instance.getAtlas(GameResDef.ATLAS_COMMON_1);
		commonNewAtlas2 = SpriteAtlasManager.instance.getAtlas(GameResDef.ATLAS_COMMON_2);
	}
}

public class GlobalFont
{
	public static UIFont font;
	public static UIFont fontB;
	
	public static UIFont aFont;
	public static UIFont gFont;
	public static UIFont iFont;
	public static UIFont iiFont;
	public static UIFont lFont;
	public static UIFont sFont;
	public static UIFont uFont;
	public static UIFont wFont;
	
	public static UIFont coBlueFont;
	public static UIFont coLittleFont;
	public static UIFont coYelloFont;
	public static UIFont txtFont;
	
	public static UIFont cabjFont;
	public static UIFont captFont;
	public static UIFont cashFont;
	
	public static UIFont cahfFont;

	/// <summary>
	/// Loads font from FONT_ZHUN_YUAN, fontB from FONT_CUO_YUAN and the blue number font. The
	/// remaining font fields stay null unless assigned elsewhere.
	/// </summary>
	public static void Init()
	{
		font = ResourceManager.instance.Instantiate<UIFont>(GameResDef.FONT_ZHUN_YUAN);
		fontB = ResourceManager.instance.Instantiate<UIFont>(GameResDef.FONT_CUO_YUAN);
		
		coBlueFont = ResourceManager.instance.Instantiate<UIFont>(GameResDef.NUM_FONT_BLUE);
	}
}
