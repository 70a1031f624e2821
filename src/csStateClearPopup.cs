/*
 * Holds only a label reference set in the inspector; no behavior.
 */
using UnityEngine;

public class csStateClearPopup : MonoBehaviour
{
    public UILabel mGetHonorLabel;
}
