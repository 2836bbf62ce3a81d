/*
 * Layer helpers that move an entity's hierarchy to another render layer, or move UI to the top UI
 * layer.
 */
using UnityEngine;

public class BFUtil {
    const int LAYER_TOP_ENTITY = 11;
    const int LAYER_TOP_UI = 14;

    public const int MAX_RENDER_QUEUE = 8000;

    public static void SetEntityLayer(Transform trans, int layer)
    {
        int rootLayer = trans.gameObject.layer;
        if (rootLayer != layer)
        {
            ReplaceLayer(trans, rootLayer, layer);
        }
    }
    public static void BringEntityToFront(Transform trans)
    {
        int rootLayer = trans.gameObject.layer;
        if (rootLayer != LAYER_TOP_ENTITY)
        {
            ReplaceLayer(trans, rootLayer, LAYER_TOP_ENTITY);
        }
    }
    public static void BringUIToFront(Transform trans)
    {
        UnityUtils.changeAllDescendant(trans, LAYER_TOP_UI);
    }

    static void ReplaceLayer(Transform t, int srcLayer, int dstLayer)
    {
        // Recurses into every child but changes only objects on srcLayer. A child already on a
        // different layer keeps it, while its own children on srcLayer still switch.
        GameObject go = t.gameObject;
        if (go.layer == srcLayer)
        {
            go.layer = dstLayer;
        }
        for (int i = 0, count = t.childCount; i < count; i++)
        {
            Transform child = t.GetChild(i);
            ReplaceLayer(child, srcLayer, dstLayer);
        }
    }
}
