/*
 * Buff controller that also keeps its owner as an IBFFish, or null when the owner is not one.
 */
using CSkill;

public class FishBuffCtrler : BuffCtrler
{
    private IBFFish m_fishItf;

    public FishBuffCtrler(object obj)
        : base(obj)
    {
        m_fishItf = obj as IBFFish;
    }

    public IBFFish fishItf
    {
        get { return m_fishItf; }
    }
}
