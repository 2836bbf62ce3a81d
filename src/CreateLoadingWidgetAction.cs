/*
 * Builds a loading indicator under its own GameObject. Start launches a coroutine that can first
 * wait `delay` seconds, then creates a rotating sprite and a tips label. The `text` property can
 * be set before or after the label exists: the value is stored and applied once the label is
 * created, and later sets update the label directly. `lbSize` decides how the label sizes itself.
 */
using UnityEngine;
using System.Collections;

public class CreateLoadingWidgetAction : MonoBehaviour
{
    public float delay = 0.0f;

    public Vector3 position;
    public Vector3 lbSize;

    public string text
    {
        get
        {
            return m_text;
        }
        set{
            m_text = value;
            if(m_tipsLabel != null)
                m_tipsLabel.text = m_text;
        }
    }
    private string m_text = null;

    private UILabel m_tipsLabel;

    void Start() {
        StartCoroutine(CreateLoadingWidget());
    }

    public IEnumerator CreateLoadingWidget() {

        if (delay > 0.0f) {
            yield return new WaitForSeconds(delay);
        }

        // Stops before creating any widgets if the owning object reports null after the wait,
        // since every widget below is parented to it.
        if (gameObject == null) yield break;

        GameObject loadingIcon = NGUIComponentFactory.createSprite(this.gameObject, "fish", "load_pic", new Vector2(120f, 120f), new Vector3(0f, 20f, 0f), -1);
        NGUIUtil.LoopRotate(loadingIcon, new Vector3(0f, 0f, 360f), Vector3.zero, 0.7f);

        // The label is offset 54.3 below `position`, while the icon uses a fixed offset, so
        // `position` moves only the label.
        m_tipsLabel = NGUIComponentFactory.createLabel(this.gameObject, "tipsLabel", 
            GlobalFont.font, new Vector2(268, 25), position - new Vector3(0f, 54.3f, 0f), UIWidget.Pivot.Center, 0xFFFFFFFFu, 
            UILabel.Effect.Outline, 0xFF00578Au, true, 25, -1);

        // A localized default is shown first; a text assigned earlier through `text` replaces it.
        m_tipsLabel.text = I18NS.GetStr(2109u);

        if(m_text != null)
        m_tipsLabel.text = m_text;

        // A zero lbSize lets the label grow to fit its text. Otherwise x and y become width and
        // height, and a y of 0 switches to ResizeHeight. For example, (300,0,0) gives a label 300
        // wide whose height follows its content.
        if (lbSize == Vector3.zero)
            m_tipsLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
        else {
            if (lbSize.y == 0f) {
                m_tipsLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
            }

            m_tipsLabel.width = (int)lbSize.x;
            m_tipsLabel.height = (int)lbSize.y;
        }
    }
}
