/*
 * Animates a sprite sheet by stepping the main texture through grid cells. A System.Timers timer,
 * built in Awake and hooked up in OnEnable, runs AniT every speed milliseconds off the main thread
 * to compute scale and offset fields that Update applies to the material.
 */
using System.Timers;
using UnityEngine;

public partial class BramevelSpeedIAC : MonoBehaviour {
  public int uvAnimationTileX = 4;//how many columns
    //how many rows
  public int uvAnimationTileY = 4;
  public int endframe_SET=4;
    //動畫速度
  public double speed=40; //動畫
    //影格
  public int endframe=4; //動畫
  private void Awake()
  {
    indexCout = 0;
    addTime = 0.0f;
    indexCout_X = indexCout - (indexCout_Y * uvAnimationTileX);
    indexCout_Y = indexCout / uvAnimationTileX; 
	index = 0;
    t = new Timer(speed);
    ste = new ElapsedEventHandler(AniT);
    t.AutoReset = true;
    t.Enabled = true;	
  }
    void OnDestory()
  {
    t.Enabled = false;
  }
  void OnDisable()
  {
   t.Elapsed -= ste;
   t.Enabled = false;
  }
   void OnEnable()
   {
    indexCout = 0;
    addTime = 0.0f;
    indexCout_X = indexCout - (indexCout_Y * uvAnimationTileX);
    indexCout_Y = indexCout / uvAnimationTileX; 
    index = 0;	
    t.Elapsed += ste;
    t.Enabled = true;
  }

  private  void AniT(object source, ElapsedEventArgs e)
   {
    moveX = 1.0f / uvAnimationTileX;
    moveY = 1.0f / uvAnimationTileY;
    index++;
    startframe = startframe_SET; 
    endframe = endframe_SET;
    indexCout = index + startframe;
    // Past endframe the count restarts and the old cell stays: with startframe 0 and endframe 4,
    // cell 4 holds for two ticks, then cell 1 follows.
    if (indexCout > endframe) { 

      index=0;
      addTime = 0.0f;
    }else{
      indexCout_Y = indexCout / uvAnimationTileX; 
      indexCout_X = indexCout - (indexCout_Y * uvAnimationTileX);
    }
    setTextureScale = new Vector2(moveX, moveY);
    // In a 4x4 grid, cell 3 gives column 3, row 0 and offset (0.75, 0.75); rows run down from the
    // top.
    setTextureOffset = new Vector2(moveX * indexCout_X, 1.0f - moveY * (indexCout_Y + 1));
  }
  void Update() {
    // Editing sharedMaterial changes every renderer that uses this material.
    GetComponent<Renderer>().sharedMaterial.SetTextureScale("_MainTex", setTextureScale);
    GetComponent<Renderer>().sharedMaterial.SetTextureOffset ("_MainTex", setTextureOffset);
  }
} 
