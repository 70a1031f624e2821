using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Charge page of the shop; it holds the accumulated-purchase reward panel, which a purchase
/// refreshes.
/// </summary>
public class csChargeBaseController : MonoBehaviour
{
    public csInappChargeRewardPopup mInappChargePopup;
}
