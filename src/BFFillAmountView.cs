/// <summary>
/// Progress view that shows the current progress as a sprite's fill amount, starting empty at zero.
/// </summary>
public class BFFillAmountView : BFProgressView
{
    protected UISprite m_fillAmountSprite;

    public BFFillAmountView(UISprite fillAmountSprite)
    {
        m_fillAmountSprite = fillAmountSprite;
        m_fillAmountSprite.fillAmount = 0;
    }

    protected override void UpdateProgressView()
    {
        m_fillAmountSprite.fillAmount = m_progressNow;
    }
}
