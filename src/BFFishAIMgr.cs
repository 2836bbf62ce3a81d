/*
 * Builds a BFFishAI for a fish from a named AI config. Each config is read once through
 * BFFishAIReader and cached by name in a static table shared by every instance. Each CreateAI call
 * then asks the cached data to generate nodes for the new AI. A generated node that is not a
 * Parallel is wrapped in a new Parallel, so the AI is always given a Parallel root.
 */
using UnityEngine;
using System.Collections.Generic;
using BattleFishAI;

/*鱼AI管理器
 * 每种AI类型独立 分离成多个AI配置文件
 */
class BFFishAIMgr
{
    private static BFFishAIMgr s_instance = null;
    private static Dictionary<string, AINodeData> mTab = new Dictionary<string, AINodeData>(); 

    public BFFishAIMgr()
    { 
    }

    public static BFFishAIMgr instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new BFFishAIMgr();
            }

            return s_instance;
        }
    }

    public BFFishAI CreateAI(IBFFish itf, string AIName)
    {
        if (string.IsNullOrEmpty(AIName))
        {
            return null;
        }

        BFFishAI ai = new BFFishAI(itf);
        if (!GenAINode(ai, AIName))
        {
            return null;
        }

        return ai;
    }

    /// <summary>
    /// Returns false when the name cannot be loaded or its cached entry is null; CreateAI then
    /// returns null rather than an AI with no root.
    /// </summary>
    private bool GenAINode(BFFishAI fishAi, string AIName)
    {
        AINodeData data = null;
        if (!mTab.TryGetValue(AIName, out data))
        {
            if (!Load(AIName))
            {
                return false;
            }

            data = mTab[AIName];
        }

        if (data == null)
        {
            return false;
        }

        Node m_node = data.GenNode(fishAi);
        Parallel root= m_node as Parallel;

        if (root == null)
        {
            root = new Parallel();
            root.Add(m_node);
        }

        fishAi.SetRootNode(root);
        return true;
    }

    private bool Load(string AIfilename)
    {
        if (mTab.ContainsKey(AIfilename))
        {
            return true;
        }

        AINodeData data = BFFishAIReader.Read(AIfilename);
        if (data == null)
        {
            return false;
        }

        mTab.Add(AIfilename, data);
        return true;
    }
}
