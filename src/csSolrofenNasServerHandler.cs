/*
 * Declares an empty Unity component with no state or behavior.
 */
using UnityEngine;

public class csSolrofenNasServerHandler : MonoBehaviour
{
    /// <summary>
    /// Empty constructor; it sets nothing when Unity creates the component.
    /// </summary>
    public csSolrofenNasServerHandler()
    {
    }
}
