using System.Collections.Generic;

/// <summary>
/// 解决实体数据对象的显示问题。
/// </summary>
public class BFEntityVisibleUpdate
{
    /// <summary>
    /// Tags currently considered visible. Each UpdateVisible call toggles membership.
    /// </summary>
    private List<int> m_tags;  

    public BFEntityVisibleUpdate()
    {
        m_tags = new List<int>();
    }

    public void Clear()
    {
        m_tags.Clear();
    }

    public bool IsVisibledInSvr(int tagId)
    {
        return m_tags.Contains(tagId);
    }

    /// <summary>
    /// update visible by the visible tag from server frame data
    /// </summary>
    /// <param name="tagId"></param>
    /// <returns>
    /// return true if the visible is true.
    /// return false if the visible is false.
    /// </returns>
    public bool UpdateVisible(int tagId)
    {
        if (m_tags.Contains(tagId))
        {
            m_tags.Remove(tagId);
            return false;
        }
        else
        {
            m_tags.Add(tagId);
            return true;
        }
    }
}
