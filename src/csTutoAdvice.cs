/*
 * Holds only a button listener reference set in the inspector; no behavior.
 */
using UnityEngine;

public class csTutoAdvice : MonoBehaviour
{
    public csDefaultButtonListener mButton;
}
