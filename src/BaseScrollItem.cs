/*
 * Base behaviour for one item in a scroll list. Subclasses build their widgets in initUI. On Start
 * the item sets its widget depth, can add a trigger collider and a click button sized to Width and
 * Height, marks itself initialised and applies any data stored earlier. After that, a SpecItemVo
 * swaps in a special child widget, while other data removes that child and calls OnUpdateExc.
 */
using UnityEngine;

/// <summary>
/// this is use for ScrollItem Ctr class
/// </summary>
public abstract class BaseScrollItem : MonoBehaviour
{
    public OnItemClickDelegate OnItemClickHandler = null;
    /// <summary>
    /// Set only in Start; until then updateData just stores the data without applying it.
    /// </summary>
    protected bool m_isInit;
    protected object m_data;
    public int index;
    private GameObject _specItem = null;
    public abstract float Width{get;}
    public abstract float Height{get;}
    /// <summary>
    /// A subclass can clear this before Start to skip adding the collider and the click button.
    /// </summary>
    protected bool createCollider=true;

    public object Data{get{return m_data;}}

    public void Init()
    {
        initUI();
    }

    void Start()
    {
        GetComponent<UIWidget>().depth = 1;
        LateInitUI();
        m_isInit = true;
        // Applies data that arrived through updateData before the item was started.
        updateData(m_data);
    }

    protected abstract void initUI();

    protected virtual void LateInitUI()
    {
        if( createCollider)
        {
            BoxCollider boxColli = gameObject.GetComponent<BoxCollider>();
            if(boxColli==null)
            {
                boxColli= gameObject.AddComponent<BoxCollider>();
            }
            boxColli.isTrigger = true;
            boxColli.size = new Vector3(this.Width,this.Height, 0);

            //设置触摸交互
            UIButtonEx btn= gameObject.AddComponent<UIButtonEx>();
            btn.onBtnClick = OnItemClick;
        }
    }

    protected virtual void OnItemClick(GameObject sender)
    {
        if(OnItemClickHandler!=null) OnItemClickHandler(sender);
    }

    //属性设置
    public void updateData(object data)
    {
        m_data=data;
        if(!m_isInit) return;
        if(data is BaseScrollView.SpecItemVo)
        {
            initPecItem(data as BaseScrollView.SpecItemVo);
            return;
        }
        // Switching from special-item data to normal data destroys the special child, so a reused
        // item shows its normal content again.
        if(_specItem != null) GameObject.Destroy(_specItem);
        _specItem = null;
        OnUpdateExc();
    }
    //设置特殊节点
    private void initPecItem(BaseScrollView.SpecItemVo vo)
    {
        if(_specItem != null) GameObject.Destroy(_specItem);
        // The previous special child is destroyed first, so each item has at most one; the
        // component type in vo.itemType is then attached to the new widget.
        _specItem = NGUIComponentFactory.createWidget(gameObject, "friendsAddBtn", Vector3.zero, UIWidget.Pivot.Center, -1);
        _specItem.AddComponent(vo.itemType);
        GameLogger.Log("initPecItem");
    }

    /// <summary>
    /// 继承类使用的属性变化处理
    /// </summary>
    public virtual void OnUpdateExc()
    {
    }

    public delegate void OnItemClickDelegate(GameObject sender, params object[] args);

}
