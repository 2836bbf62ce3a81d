/*
 * Idle state whose clip follows the sign of the acceleration value: 0 uses aniNor, positive uses
 * aniAcc and negative uses aniMin; SpeedChange switches variant and speed and then replays.
 */
using BFAni;

public class BFFishAniStateIdle : State
{
    public string aniMin;
    public string aniAcc;
    public string aniNor;

    protected int curAcc = 0;

    protected float curAniSpeed = 1;

    public void SpeedChange(int acc ,object aniSpeed)
    {
        // Only a change of acc replays; a new aniSpeed with the same acc is ignored.
        if (curAcc == acc)
            return;
        curAcc = acc;
        if(aniSpeed == null)
        {
            speed = acc > 0 ? 1.6f : 1;
        }
        else
        {
            speed = (float)aniSpeed;
        }
        Play();

    }

    public override void Play()
    {
        if (curAcc == 0)
        {
            aniName = aniNor;
        }
        else if (curAcc > 0)
        {
            aniName = aniAcc;
        }
        else
        {
            aniName = aniMin;
        }
        base.Play();
    }
}
