using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One slot of the extra chest storage popup (csAddBoxPopupController). It shows a stored chest
/// ("AddBox" list entry mInfo), an empty open slot, or the tile that buys one more slot. This is
/// not csHeroItemButton: that slot reads and times chests of the "Box" list and counts
/// OpenHeroItemButtonSlotCount, while this one works on the "AddBox" list and
/// OpenAddBoxSlotCount.
/// </summary>
public class csAddBoxList : MonoBehaviour
{
	public csMainGameController mMainController;
	public csItemButtonController mItemController;

	public GameObject mBoxObj;
	public GameObject mEmptyObj;
	public GameObject mOpenObj;
	public UISprite mBoxTopSprite;
	public UISprite mBoxBottomSprite;
	public UILabel mCountLabel;
	public UILabel mPriceLabel;

	public int mListIndex;
	public int mIndex;
	public Dictionary<string, string> mInfo = new Dictionary<string, string>();

	/// <summary>
	/// The storage has at most five slots; each bought slot costs 5 gems more than the last.
	/// </summary>
	private int mSlotOpenPrice = 5;
	private int mMaxSlot = 5;

	public void RefreshInfo(string _state)
	{
		ShowObj(mBoxObj);
		mCountLabel.text = "(" + (mListIndex + 1).ToString() + "/" + OpenCount().ToString() + ")";
		if (_state == "Box")
		{
			mBoxTopSprite.spriteName = mInfo["Top"];
			mBoxBottomSprite.spriteName = mInfo["Bottom"];
		}
	}

	public void EmptySlot()
	{
		ShowObj(mEmptyObj);
		mCountLabel.text = "(" + (mListIndex + 1).ToString() + "/" + OpenCount().ToString() + ")";
	}

	public void OpenSlot()
	{
		ShowObj(mOpenObj);
		mPriceLabel.text = SlotPrice().ToString();
	}

	void ShowObj(GameObject _obj)
	{
		mBoxObj.SetActive(_obj == mBoxObj);
		mEmptyObj.SetActive(_obj == mEmptyObj);
		mOpenObj.SetActive(_obj == mOpenObj);
	}

	int OpenCount()
	{
		string count = csPlayerSecure.GetInstance().GetString("OpenAddBoxSlotCount").Replace("Count_", string.Empty);
		if (count == string.Empty)
		{
			count = "1";
		}
		return int.Parse(count);
	}

	int SlotPrice()
	{
		return mSlotOpenPrice + (OpenCount() - 1) * 5;
	}

	/// <summary>
	/// Opens the chest info popup on this stored chest. The popup is told it came from here, so
	/// it reopens the storage when it closes.
	/// </summary>
	public void ButtonActionShowInfo()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");
		mMainController.mPopupController.mAddBoxPopupController.ButtonActionClose(true);
		csBoxInfoController boxInfo = mMainController.mPopupController.BoxInfoPopupCreate();
		boxInfo.mAddBoxPopup = true;
		boxInfo.ShowBoxInfo("AddBox", mIndex);
	}

	public void ButtonActionSlotOpen()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");
		int count = OpenCount();
		if (count >= mMaxSlot)
		{
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_123"), 3f);
			return;
		}
		int price = SlotPrice();
		int gem = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));
		if (gem >= price)
		{
			csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", price.ToString(), false);
			csPlayerSecure.GetInstance().SetString("OpenAddBoxSlotCount", "Count_" + (count + 1).ToString());
			mMainController.RefreshCharge();
			mMainController.mPopupController.mAddBoxPopupController.RefreshList();
		}
		else
		{
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"), 3f);
		}
	}
}
