/*
 * Builds one pick list from the bag and house equipment and draws the PvP item slots from the
 * lobby's list. Three parallel lists hold, for each pick button, the item, the inventory list it
 * came from and its index there, so a pick can be marked where it lives. Adding marks the item
 * PvpItemSet "Y" and then passes a trimmed copy to the lobby. Removing clears the mark and asks
 * the lobby to drop the key. Closing hides the popup and saves through the lobby with false.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// PvP item setup: up to five items (the lobby's list) picked from the player's equipment, bag
/// first and then house. A picked item is marked PvpItemSet "Y" in the inventory, which is what
/// the lobby checks the saved team against.
/// </summary>
public class csPvpItemSettingPopup : MonoBehaviour
{
	public csPvpEnterController mPvpEnterController;

	public List<UISprite> mSlotSprite = new List<UISprite>();
	public List<UISprite> mItemSprite = new List<UISprite>();

	private List<Dictionary<string, string>> mSlotInfo = new List<Dictionary<string, string>>();
	private List<Dictionary<string, string>> mItemInfo = new List<Dictionary<string, string>>();
	/// <summary>
	/// Same length and order as mItemInfo: the inventory list name ("Item" or "HouseItem") each
	/// entry came from.
	/// </summary>
	private List<string> mItemType = new List<string>();
	/// <summary>
	/// Position of each entry inside its own inventory list; with 3 bag items, button 4 maps to
	/// HouseItem index 1.
	/// </summary>
	private List<int> mItemIndex = new List<int>();

	public void ShowItemPopup(List<Dictionary<string, string>> _itemInfo)
	{
		gameObject.SetActive(true);
		mSlotInfo = _itemInfo;

		// Cleared on each open so entries do not pile up; bag items come first, then house items.
		mItemInfo.Clear();
		mItemType.Clear();
		mItemIndex.Clear();
		string[] types = { "Item", "HouseItem" };
		for (int t = 0; t < types.Length; t++)
		{
			List<Dictionary<string, string>> list = csGameInfoController.GetInstance().GetItemTypeList(types[t]);
			for (int i = 0; i < list.Count; i++)
			{
				mItemInfo.Add(list[i]);
				mItemType.Add(types[t]);
				mItemIndex.Add(i);
			}
		}

		for (int i = 0; i < mSlotSprite.Count; i++)
		{
			if (i < mSlotInfo.Count)
			{
				mSlotSprite[i].spriteName = csGameInfoController.GetInstance().GetItemXmlInfo("Item", mSlotInfo[i]["Key"], "Icon");
			}
			else
			{
				mSlotSprite[i].spriteName = "Item_Bg_None";
			}
		}
		for (int i = 0; i < mItemSprite.Count; i++)
		{
			if (i < mItemInfo.Count)
			{
				mItemSprite[i].gameObject.SetActive(true);
				mItemSprite[i].spriteName = csGameInfoController.GetInstance().GetItemXmlInfo("Item", mItemInfo[i]["Key"], "Icon");
			}
			else
			{
				mItemSprite[i].gameObject.SetActive(false);
			}
		}
	}

	public void ButtonActionAddItem(int _index)
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");
		Dictionary<string, string> item = mItemInfo[_index];
		// A full team of five, or an item already marked, leaves everything unchanged.
		if (mSlotInfo.Count >= 5 || (item.ContainsKey("PvpItemSet") && item["PvpItemSet"] == "Y"))
		{
			return;
		}
		// Marked before the lobby call, using the type and index recorded when the popup opened.
		csGameInfoController.GetInstance().SetItemInfo(mItemType[_index], mItemIndex[_index], "PvpItemSet", "Y");

		Dictionary<string, string> info = new Dictionary<string, string>();
		info.Add("Key", item["Key"]);
		info.Add("Level", item["Level"]);
		if (item.ContainsKey("UpgradeValue"))
		{
			info.Add("UpgradeValue", item["UpgradeValue"]);
		}
		if (item.ContainsKey("StatusType"))
		{
			info.Add("StatusType", item["StatusType"]);
			info.Add("StatusValue", item["StatusValue"]);
		}
		mPvpEnterController.SetItemInfo(info);
	}

	public void ButtonActionSubItem(int _slot)
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");
		string key = mSlotInfo[_slot]["Key"];
		for (int i = 0; i < mItemInfo.Count; i++)
		{
			// Only the first marked item with this key is cleared, bag before house, so duplicates
			// of one key are unmarked one per removal.
			if (mItemInfo[i]["Key"] == key && mItemInfo[i].ContainsKey("PvpItemSet") && mItemInfo[i]["PvpItemSet"] == "Y")
			{
				csGameInfoController.GetInstance().SetItemInfo(mItemType[i], mItemIndex[i], "PvpItemSet", "N");
				break;
			}
		}
		mPvpEnterController.SubItemInfo(key);
	}

	public void ButtonActionClose()
	{
		gameObject.SetActive(false);
		mPvpEnterController.ServerSaveData(false);
	}
}
