/*
 * Runs a carousel of a fixed set of transforms laid out in slots given by postitions and scales,
 * with the middle slot showing the current data entry. Clicking a side item, or dragging
 * horizontally more than 50 pixels, calls ShiftItem. ShiftItem rotates the trans array by the
 * interval, tweens each moved active transform through the slot positions it passes using HOTween,
 * and snaps inactive ones into place. Each slot is then reported to func with its offset from the
 * middle and its wrapped data index, and isTween blocks new shifts until an update with isEnd true
 * arrives.
 */
using LuaInterface;
using UnityEngine;

public class CirClicItem : MonoBehaviour
{
    [NoToLuaAttribute]
    public Transform[] trans;
    [NoToLuaAttribute]
    public Vector3[] postitions;
    [NoToLuaAttribute]
    public Vector3[] scales;
    [NoToLuaAttribute]
    public int displayCnt;

    private int middle_index;       // item的正中间位置
    private Vector3 mPosVec;
    private int cur_index;
    private int max_index;    // 数据的最大索引
    private RegisterFunc func;
    private bool isTween;

    public void Init(RegisterFunc func, int cur_index, int max_index)
    {
        // trans, postitions and scales need one entry per slot. middle_index is (Length - 1) / 2,
        // for example 2 for five slots, and ShiftItem(0) fills every slot without moving it.
        if (this.trans == null)
        {
            return;
        }

        this.cur_index = cur_index;
        this.max_index = max_index;
        this.func = func;
        middle_index = (trans.Length - 1) / 2;
        isTween = false;

        RegisterButton();
        ShiftItem(0);
    }


    private void RegisterButton()
    {
        for (int i = 0, max = trans.Length; i < max; ++i)
        {
            UIEventListener.Get(trans[i].gameObject).onClick = BtnClick;
        }
    }

    private void BtnClick(GameObject go)
    {
        int cur_i = -1;
        for (int i = 0, max = trans.Length; i < max; ++i)
        {
            GameObject itemGo = trans[i].gameObject;
            if (itemGo == go)
            {
                cur_i = i;
                break;
            }
        }

        // 点击中间的item 无效
        if (cur_i == -1 || cur_i == middle_index)
        {
            return;
        }

        // Shifts by the clicked slot's distance from the middle; for example, slot 4 of five
        // shifts by 2.
        int interval = cur_i - middle_index;
        ShiftItem(interval);
    }

    // 将移位计算入口 interval 正表示右移动，负值左移动
    public void ShiftItem(int interval)
    {
        if (isTween)
        {
            return;
        }

        // With fewer data entries than half of displayCnt rounded up (3 for displayCnt 5), the
        // carousel does not move past either end.
        int min_cnt = (this.displayCnt + 1) / 2;
        if (this.cur_index == 0 && this.max_index < min_cnt && interval < 0)
        {
            return;
        }

        if (this.cur_index == this.max_index && this.max_index < min_cnt && interval > 0)
        {
            return;
        }
        isTween = true;

        // cur_index wraps over max_index + 1 entries; for example, 0 shifted by -1 over 10 entries
        // gives 9.
        cur_index = GetIndex(cur_index + interval, max_index + 1);

        // 这个用来控制移动的方向
        int symbol = 1;
        if (interval < 0)
        {
            symbol = -1;
        }

        if (max_index == 0)
        {
            interval = 0;
        }
        Transform firstTmp = trans[0];
        // origin keeps the old order, so each slot takes the transform that was interval slots
        // further on. With five slots and interval 1, slot 0 takes the old slot 1 and slot 4 takes
        // the old slot 0.
        Transform[] origin = (Transform[])trans.Clone();
        // shiftIndex steps by symbol, so a negative interval visits slots 0, len-1, len-2 and so
        // on.
        for (int i = 0, len = trans.Length, shiftIndex = 0; i < len; i++)
        {
            int newIndex = GetIndex(shiftIndex + interval, len);
            Transform target = null;
            if (newIndex == 0)
            {
                target = firstTmp;
            }
            else
            {
                target = origin[newIndex];
            }

            trans[shiftIndex] = target;
            if (newIndex != shiftIndex)
            {
                if (target.gameObject.activeSelf)
                {
                    int currIndex = newIndex;
                    int len2 = Mathf.Abs(interval) + 1;
                    Vector3[] trajectory = new Vector3[len2];
                    Vector3[] sca = new Vector3[len2];
                    int shiftCount = 0;

                    // The path steps from the old slot to the new one and collects |interval| + 1
                    // points; for interval 1 into slot 2, it uses the positions of slots 3 and 2.
                    while (currIndex != shiftIndex)
                    {
                        trajectory[shiftCount] = postitions[currIndex];
                        sca[shiftCount] = scales[currIndex];
                        currIndex = GetIndex(currIndex - symbol, len);
                        shiftCount++;
                    }
                    trajectory[shiftCount] = postitions[currIndex];
                    sca[shiftCount] = scales[currIndex];

                    Holoville.HOTween.TweenParms tweenParms = new Holoville.HOTween.TweenParms();
                    tweenParms.Prop("localPosition", new Holoville.HOTween.Plugins.PlugVector3Path(trajectory, Holoville.HOTween.PathType.Linear));
                    tweenParms.Prop("localScale", new Holoville.HOTween.Plugins.PlugVector3Path(sca, Holoville.HOTween.PathType.Linear));
                    // Every finished tween reports its slot with isEnd true, which clears isTween.
                    tweenParms.OnComplete(OnComplete, new object[] { target, shiftIndex });
                    Holoville.HOTween.HOTween.To(target, 0.2f, tweenParms);
                } 
                else
                {
                    target.localPosition = postitions[shiftIndex];
                    target.localScale = scales[shiftIndex];
                    UpdateItem(target.gameObject, shiftIndex, false);
                }
            }
            else
            {
                // Unmoved slots are refreshed in place, and the last loop pass ends the shift.
                UpdateItem(target.gameObject, i, i == len - 1);
            }
            shiftIndex = GetIndex(shiftIndex + symbol, len);
        }
    }

    private void OnComplete(Holoville.HOTween.TweenEvent e)
    {
        GameObject go = ((e.parms as object[])[0] as Transform).gameObject;
        int shiftIndex = (int)(e.parms as object[])[1];
        UpdateItem(go, shiftIndex, true);
    }

    private void UpdateItem(GameObject go, int wrapIndex, bool isEnd)
    {
        // wrapIndex becomes an offset from the middle, -2 to 2 for five slots. With fewer than 3
        // data entries, the data index is not wrapped and can fall outside 0 to max_index.
        wrapIndex -= middle_index;
        int targetIndex = 0;

        int cnt = max_index + 1;

        if (cnt < 3)
        {
            targetIndex = cur_index + wrapIndex;
        }
        else
        {
            targetIndex = GetIndex(cur_index + wrapIndex, cnt);
        }

        if (isEnd)
        {
            isTween = false;
        }

        if (func != null)
        {
            func.Invoke(go, wrapIndex, targetIndex);
        }
    }

    // 计算环绕索引
    private int GetIndex(int target_index, int len)
    {
        // Wraps by a single length, so input must lie from -len to 2 * len - 1; for example, -1
        // with len 5 gives 4.
        if (target_index >= len)
        {
            target_index -= len;
        }
        else if (target_index < 0)
        {
            target_index += len;
        }
        return target_index;
    }

    private void OnDragStart(GameObject obj)
    {
        this.mPosVec = Input.mousePosition;

    }

    private void OnDragEnd(GameObject obj)
    {
        Vector3 endPos = Input.mousePosition;
        // If the start x minus the end x is above 50 pixels (a leftward drag), it shifts by 1; if
        // below -50, it shifts by -1.
        Vector2 vec = this.mPosVec - endPos;
        float len = vec.x;
        if (len > 50f)
        {
            this.ShiftItem(1);
        }
        else if (len < -50f)
        {
            this.ShiftItem(-1);
        }
    }

    // 以下为UICamera注册事件
    protected void OnEnable()
    {
        // These are UICamera's global drag callbacks, so any drag reaches this carousel while it
        // is enabled, and disabling clears them for every listener.
        UICamera.onDragStart = OnDragStart;
        UICamera.onDragEnd = OnDragEnd;
    }


    protected void OnDisable()
    {
        UICamera.onDragStart = null;
        UICamera.onDragEnd = null;
    }
}
