using UnityEngine;
using System.Collections;

/// <summary>
/// Item info held by an inventory button (csInventoryButtonItem.mItemInfo); nothing reads or
/// writes it.
/// </summary>
public class PlayerItemInfo
{
}
