using UnityEngine;

/// <summary>
/// The light that BramevelCtrlLight projects the scene's light pattern from: outer takes world
/// positions into this object's space.
/// </summary>
public class bramevelLight : MonoBehaviour
{
    public Matrix4x4 outer
    {
        get { return transform.worldToLocalMatrix; }
    }
}
