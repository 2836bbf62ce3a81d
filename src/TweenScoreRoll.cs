/*
 * Shows a number on a UILabel, counting it through a TweenLongValue or setting it at once,
 * depending on mRollToggle. The AdaptToData overloads fill in from, to, duration and delay, then
 * call BeginScoreRoll. They start from 0 unless from is passed, and keep the earlier duration and
 * delay when those are not given. One tween is created on first use and then reused, with its
 * settings overwritten and restarted each time. The tween's onChange drives OnValueChange, which
 * writes the current value into the label. The static helpers add the component when it is
 * missing.
 */
using UnityEngine;



public class TweenScoreRoll : MonoBehaviour
{
    protected GameObject mGameObject;
    protected TweenLongValue mTweenLongValue;
    [HideInInspector]
    public UILabel mScoreLabel;	            // 滚动显示的Label
    [HideInInspector]
    public long mFrom;
    [HideInInspector]
    public long mTo;
    [HideInInspector]
    public float mDelay;                    // 滚分延迟
    [HideInInspector]
    public bool mRollToggle = true;         // true - 使用滚动效果  false - 直接变化
    [HideInInspector]
    public float mDuration = 1.0f;          // 滚分时间

    private void Awake()
    {
        mGameObject = gameObject;
    }

    // 基础分数滚动功能
    public void AdaptToData(long toValue)
    {
        // Falls back to a UILabel on the same object. A missing label is only logged, and the roll
        // still starts.
        if (mScoreLabel == null) mScoreLabel = GetComponent<UILabel>();
        if (mScoreLabel == null)
            Debug.LogError(string.Format("Error ! 分数滚动对应的Label没有赋值 {0} ", mGameObject.name));
        // Fields are stored so that later calls of the shorter overloads reuse this duration and
        // delay.
        mFrom = 0;
        mTo = toValue;
        BeginScoreRoll(mFrom, mTo, mDuration, mDelay);
    }

    // 外部配置持续时间
    public void AdaptToData(long toValue, float duration)
    {
        if (mScoreLabel == null) mScoreLabel = GetComponent<UILabel>();
        if (mScoreLabel == null)
            Debug.LogError(string.Format("Error ! 分数滚动对应的Label没有赋值 {0} ", mGameObject.name));
        mFrom = 0;
        mTo = toValue;
        mDuration = duration;
        BeginScoreRoll(mFrom, mTo, mDuration, mDelay);
    }

    // 外部配置持续时间 延迟时间
    public void AdaptToData(long toValue, float duration, float delay)
    {
        if (mScoreLabel == null) mScoreLabel = GetComponent<UILabel>();
        if (mScoreLabel == null)
            Debug.LogError(string.Format("Error ! 分数滚动对应的Label没有赋值 {0} ", mGameObject.name));
        mFrom = 0;
        mTo = toValue;
        mDuration = duration;
        mDelay = delay;
        BeginScoreRoll(mFrom, mTo, mDuration, mDelay);
    }

    // 外部配置持续时间 延迟时间 起始分数终止分数
    public void AdaptToData(long fromValue, long toValue, float duration, float delay)
    {
        if (mScoreLabel == null) mScoreLabel = GetComponent<UILabel>();
        if (mScoreLabel == null)
            Debug.LogError(string.Format("Error ! 分数滚动对应的Label没有赋值 {0} ", mGameObject.name));
        mFrom = fromValue;
        mTo = toValue;
        mDuration = duration;
        mDelay = delay;
        BeginScoreRoll(mFrom, mTo, mDuration, mDelay);
    }


    #region 通用
    protected void BeginScoreRoll(long from, long to, float duation, float delay)
    {
        if (mRollToggle)
        {
            RollToggleOpen(from, to, duation, delay);
        }
        else
        {
            RollToggleClose(from, to, duation, delay);
        }
    }

    protected void RollToggleOpen(long from, long to, float duation, float delay)
    {
        if (mTweenLongValue == null)
        {
            mTweenLongValue = TweenLongValue.Begin(mGameObject, duation, to, from, delay);
            EventDelegate.Set(mTweenLongValue.onChange, OnValueChange);
            // With zero or negative duration, the label is written once immediately from the
            // tween's value.
            if (duation <= 0f) OnValueChange();
        }
        else
        {
            mTweenLongValue.from = from;
            mTweenLongValue.to = to;
            mTweenLongValue.duration = duation;
            mTweenLongValue.delay = delay;
            // Set replaces earlier handlers, so reuse does not stack callbacks. ResetToBeginning
            // before PlayForward restarts the tween from the new from value.
            EventDelegate.Set(mTweenLongValue.onChange, OnValueChange);
            mTweenLongValue.ResetToBeginning();
            mTweenLongValue.PlayForward();
        }
    }

    protected void RollToggleClose(long from, long to, float duation, float delay)
    {
        if (mScoreLabel != null)
        {
            if (mScoreLabel.alpha <= 0)
            {
                // A label hidden with alpha 0 is made visible before the value is shown.
                mScoreLabel.alpha = 1;
            }
            // from, duration and delay are ignored when rolling is off.
            mScoreLabel.text = to.ToString();
        }
        else
            UnityEngine.GameLogger.LogError(string.Format("Error！分数滚动功能 mScoreLabel = null ! prefabName = {0} --TL", mGameObject.name));
    }

    protected void OnValueChange()
    {
        long value = mTweenLongValue.value;
        if (mScoreLabel != null)
        {
            // Alpha is restored only once a positive value appears. For example, rolling 0 to 500,
            // the first update of 0 leaves the label hidden, and an update of 37 shows it.
            if (value > 0 && mScoreLabel.alpha <= 0)
            {
                mScoreLabel.alpha = 1;
            }
            mScoreLabel.text = value.ToString();
        }
        else
            UnityEngine.GameLogger.LogError(string.Format("Error！分数滚动功能 mScoreLabel = null ! prefabName = {0} --TL", mGameObject.name));
    }

    /// <summary>
    /// 判断挂接上组件
    /// </summary>
    public static TweenScoreRoll LinkTweenScoreRoll(GameObject go)
    {
        TweenScoreRoll com = go.GetComponent<TweenScoreRoll>();
        if (com == null) com = go.AddComponent<TweenScoreRoll>();
        return com;
    }

    /// <summary>
    /// 快捷方式
    /// </summary>
    public static TweenScoreRoll AdaptToData(GameObject go, int toValue)
    {
        TweenScoreRoll com = go.GetComponent<TweenScoreRoll>();
        if (com == null) com = go.AddComponent<TweenScoreRoll>();
        com.AdaptToData(toValue);
        return com;
    }

    #endregion
}
