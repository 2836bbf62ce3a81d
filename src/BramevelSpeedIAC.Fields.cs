using System.Timers;
using UnityEngine;

/// <summary>
/// The state that BramevelSpeedIAC's timer writes and its Update reads, as bramevel_IAC holds it.
/// </summary>
public partial class BramevelSpeedIAC {
  public int indexCout;
  public int indexCout_X;
  public int indexCout_Y;
  public int startframe_SET;
  public int startframe;
  public float addTime = 0f;
  private int index;
  float moveX, moveY;
  private Timer t;
  private ElapsedEventHandler ste;
  private Vector2 setTextureScale = Vector2.one;
  private Vector2 setTextureOffset = Vector2.zero;
}
