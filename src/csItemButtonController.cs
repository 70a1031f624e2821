/*
 * Fills the hero item grid. RefreshList lays stored boxes, then items, then empty open slots and
 * finally one OpenSlot button onto the pre-made buttons in mListButton. It also updates the
 * add-box counter and the tab count.
 */
using UnityEngine;
using System.Collections.Generic;

public class csItemButtonController : MonoBehaviour {

	public  UIScrollView mScrollView;
	public  List<csHeroItemButton>	mListButton = new List<csHeroItemButton>();
	public  bool					mHouseState = false;
	public  csBottomTapController   mTapController;
	public  UILabel                 mAddBoxCount;

	/// <summary>
	/// Reads HouseState, where Y means true, and resets the scroll position before each refresh.
	/// </summary>
	void OnEnable() {
		string _houseSecure = csPlayerSecure.GetInstance().GetString("HouseState");
		if(_houseSecure == "Y") {
			mHouseState = true;
		} else {
			mHouseState = false;
		}

		mScrollView.SetDragAmount(0f, 0f, false);

		RefreshList();
	}

	public void RefreshAddBoxCount() {
		string _openCount = csPlayerSecure.GetInstance().GetString("OpenAddBoxSlotCount");
		// Stored values look like Count_3. The prefix is stripped, and an empty value counts as 1.
		_openCount = _openCount.Replace("Count_", string.Empty);
		if(_openCount == string.Empty) {
			_openCount = "1";
		}

		string _count = csGameInfoController.GetInstance().GetItemCount("AddBox");
		mAddBoxCount.text = "(" + _count + "/" + _openCount + ")";

	}

	/// <summary>
	/// Example: 2 boxes, 3 items and 8 open slots fill buttons 0-1 with boxes, 2-4 with items, 5-7
	/// with EmptySlot and 8 with OpenSlot. mListIndex is the button position, while mIndex is the
	/// position within its own list.
	/// </summary>
	public void RefreshList() {
		RefreshAddBoxCount();

		mTapController.ItemCount();

		List<Dictionary<string,string> > _itemList = csGameInfoController.GetInstance().GetItemTypeList("Item");
		List<Dictionary<string,string> > _boxList  = csGameInfoController.GetInstance().GetItemTypeList("Box");

		int _heroItemListCount = 0;


		string _openButtonCount = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
		_openButtonCount = _openButtonCount.Replace("Count_", string.Empty);
		// Int32.Parse throws when the stored count is empty or not a number.
		int _openButton = System.Int32.Parse(_openButtonCount);


		for(int i = 0; i < _boxList.Count; i++) {
			mListButton[i].gameObject.SetActive(true);
			mListButton[i].mItemInfo = _boxList[i];
			mListButton[i].mListIndex = i;
			mListButton[i].mIndex     = i;
			mListButton[i].RefreshInfo("Box");
			_heroItemListCount++;
		}
			
		for(int i = 0; i < _itemList.Count; i++) {
			mListButton[_heroItemListCount].gameObject.SetActive(true);
			mListButton[_heroItemListCount].mItemInfo  = _itemList[i];
			mListButton[_heroItemListCount].mListIndex = _heroItemListCount;
			mListButton[_heroItemListCount].mIndex     = i;
			mListButton[_heroItemListCount].RefreshInfo("Item");
			_heroItemListCount++;
		}
		if(_heroItemListCount < _openButton) {
			for(int i = _heroItemListCount; i < _openButton; i++) {
				mListButton[_heroItemListCount].gameObject.SetActive(true);
				mListButton[_heroItemListCount].mListIndex = _heroItemListCount;
				mListButton[_heroItemListCount].EmptySlot();
				_heroItemListCount++;
			}
		}


		// No OpenSlot button is shown once 15 buttons are used. mListButton needs at least as many
		// entries as buttons filled.
		if(_heroItemListCount < 15) {
			mListButton[_heroItemListCount].gameObject.SetActive(true);
			mListButton[_heroItemListCount].OpenSlot();
			mListButton[_heroItemListCount].mListIndex = _heroItemListCount;
		}
	}


}
