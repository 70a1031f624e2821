/*
 * A Unity behaviour whose Start and Update methods do nothing.
 */
using UnityEngine;

public class csHouseItemWrapContent : MonoBehaviour
{
    void Start()
    {
    
    }

    void Update()
    {
    
    }
}
