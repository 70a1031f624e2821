using UnityEngine;

/// <summary>
/// Start has an empty body, so this component changes nothing at runtime.
/// </summary>
public class csParticleLayerFix : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }
}
