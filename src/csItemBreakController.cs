/*
 * Popup that shows one inventory or house item and breaks it into gold and sometimes rainbow
 * currency. ShowItemBreak fills the view from the stored item and its XML definition.
 * ButtonActionBreak opens a yes/no popup whose ItemBreakYes answer reaches Listener, which sells
 * the item, rolls and grants rewards and sets mBreakState to Ing. BreakIng then shows the rolled
 * result, and BreakEnd sets End and refreshes the other lists. mBreakState gates the buttons:
 * empty allows breaking or cancelling, Ing blocks both, and End makes either button close the
 * popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class csItemBreakController : csPopupBase {

	public csItemButtonController    mItemController;
	public csHouseItemListController mHouseItemController;
	public UILabel    mNameLabel;
	public UILabel    mClassLabel;
	public UISprite   mClassBgSprite;
	public UISprite   mItemSprite;
	public UILabel    mCurrentLevelLabel;
	public UILabel    mMaxLevellabel;
	public UILabel    mRainbowCountLabel;
	public UILabel    mRainbowPerlabel;

	public GameObject mItemObj;
	public GameObject mResultOneObj;
	public GameObject mResultTowObj;

	public UILabel    mOneGoldLabel;
	public UILabel    mTowGoldLabel;
	public UILabel    mTowRainbowLabel;
	public UILabel    mButtonActionLabel;

	public Animator   mAnimator;

	/// <summary>
	/// Position of the item in the Item or HouseItem list, chosen by mIsHouseInventory.
	/// ButtonActionClose also compares it with the current item count.
	/// </summary>
	int    mIndex         = 0;
	bool   mIsHouseInventory = false;
	string mClass         = string.Empty;


	/// <summary>
	/// Results rolled by Listener and read by BreakIng. mTowState marks that the rainbow reward was
	/// granted as well as gold.
	/// </summary>
	bool    mTowState = false;
	int     mGetGold  = 0;
	int     mGetRainbow = 0;
	string  mBreakState = string.Empty;

	public bool  mIsChestPopup = false;
	public bool  mIsPopupState = false;

	/// <summary>
	/// _popup selects the HouseItem list instead of Item. The stored entry gives Key and Level, and
	/// the Item XML definition found by Key gives icon, class, name and max level, so both must
	/// contain those keys or the indexer throws.
	/// </summary>
	public void ShowItemBreak(int _index, bool _popup) {
		mIndex           = _index;
		mIsHouseInventory = _popup;

		Dictionary<string, string> _info = new Dictionary<string, string>();
		if(mIsHouseInventory) {
			_info = csGameInfoController.GetInstance().GetItemInfo("HouseItem", mIndex);
		} else {
			_info = csGameInfoController.GetInstance().GetItemInfo("Item", mIndex);
		}


		Dictionary<string, string> _originInfo = csGameInfoController.GetInstance().GetItemXmlInfo("Item", _info["Key"]);
		mItemSprite.spriteName = _originInfo["Icon"];
		mClass  = _originInfo["Class"];
		mClassLabel.text = ConverterClass(mClass);

		mClassBgSprite.spriteName = "Item_Bg_" + mClass;

		// An empty stored language falls back to kr, so the name key becomes Name_kr.
		string language = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
		if(language == string.Empty) {
			language = "kr";
		}
		mNameLabel.text = _originInfo["Name_" + language];

		int level = int.Parse(_info["Level"]);
		mCurrentLevelLabel.text = _info["Level"];
		mMaxLevellabel.text     = "/ " + _originInfo["MaxLevel"];

		// Reward preview per class, matching the ranges rolled in Listener. For class C or any
		// other class these labels are not set here.
		if(mClass == "B") {
			mRainbowCountLabel.text = " 1 - 1";
			mRainbowPerlabel.text =   "/ 1%";
		} else if(mClass == "A") {
			mRainbowCountLabel.text = " 1 - 2";
			mRainbowPerlabel.text =   "/ 5%";
		} else if(mClass == "S") {
			mRainbowCountLabel.text = " 1 - 3";
			mRainbowPerlabel.text =   "/ 20%";
		} else if(mClass == "SS") {
			mRainbowCountLabel.text = " 1 - 4";
			mRainbowPerlabel.text =   "/ 70%";
		}
	}

	/// <summary>
	/// Only acts when mBreakState is not Ing. Before breaking, it spawns the confirm popup. After
	/// End, it closes, reopening the house inventory if the item came from there.
	/// </summary>
	public void ButtonActionBreak() {
		if(mBreakState != "Ing") {
			if(mBreakState != "End") {

				GameObject _instantObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel", string.Empty);
				_instantObj.transform.parent     = mMainController.mAnchor_Center;
				_instantObj.transform.position   = Vector3.zero;
				_instantObj.transform.localScale = new Vector3(1f, 1f, 1f);

				// The confirm popup goes into the first empty one of the three popup slots. If all
				// three are taken, it is still shown but not registered.
				if(mMainController.mPopupController.mPopupBase_1 == null) {
					mMainController.mPopupController.mPopupBase_1 = _instantObj.GetComponent<csSlotBuyPopup>();
				} else {
					if(mMainController.mPopupController.mPopupBase_2 == null) {
						mMainController.mPopupController.mPopupBase_2 = _instantObj.GetComponent<csSlotBuyPopup>();
					} else {
						if(mMainController.mPopupController.mPopupBase_3 == null) {
							mMainController.mPopupController.mPopupBase_3 = _instantObj.GetComponent<csSlotBuyPopup>();
						}
					}
				}
				// Registers this object as listener, so the yes answer comes back to Listener as
				// ItemBreakYes. ItemBreakNo is not handled there, so the state stays empty.
				_instantObj.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_430"), "ItemBreakYes", "ItemBreakNo");

			} else {
				
				if(!mIsHouseInventory) {
					mMainController.mPopupState = false;
				} else {
					mMainController.ButtonActionHouseInventory();
				}

				Destroy(this.gameObject);
			}
		}
	}


	/// <summary>
	/// Only ItemBreakYes is handled. The item is read with GetRealItemInfo before SellItem removes
	/// it, and week quest 11 is counted once.
	/// </summary>
	public override void Listener (string _tag = "", Dictionary<string, string>_info = null, Transform _transform = null) {
		if(_tag == "ItemBreakYes") {
			mAnimator.SetTrigger("Break");

			Dictionary<string, string> _infoData = new Dictionary<string, string>();
			if(mIsHouseInventory) {
				_infoData = csGameInfoController.GetInstance().GetRealItemInfo("HouseItem", mIndex);
			} else {
				_infoData = csGameInfoController.GetInstance().GetRealItemInfo("Item", mIndex);
			}

			if(mIsHouseInventory) {
				csGameInfoController.GetInstance().SellItem("HouseItem", _infoData);
			} else {
				csGameInfoController.GetInstance().SellItem("Item", _infoData);
			}
			csWeekQuestController.GetInstance().SetQuestCount("11", 1);
			// These defaults cover class C, B and any unrecognised class.
			int _towPer     = 1;
			int _goldMin    = 100;
			int _goldMax    = 600;
			int _rainbowMin = 1;
			int _rainbowMax = 2;
			if(mClass == "A"){
				_towPer     = 5;
				_goldMin    = 300;
				_goldMax    = 2000;
				_rainbowMin = 1;
				_rainbowMax = 3;
			} else if(mClass == "S"){
				_towPer     = 20;
				_goldMin    = 3000;
				_goldMax    = 14000;
				_rainbowMin = 1;
				_rainbowMax = 4;
			} else if(mClass == "SS"){
				_towPer     = 70;
				_goldMin    = 8000;
				_goldMax    = 38000;
				_rainbowMin = 1;
				_rainbowMax = 5;
			} 

			// Integer Random.Range excludes its maximum. The roll is 0 to 99, so the rainbow
			// reward hits in _towPer of 100 cases. For class S, gold is 3000 to 13999 and rainbow
			// is 1 to 3.
			int _randomPer     = UnityEngine.Random.Range(0, 100);
			int _randomGold    = UnityEngine.Random.Range(_goldMin, _goldMax);
			int _randomRainbow = UnityEngine.Random.Range(_rainbowMin, _rainbowMax);

			mGetGold    = _randomGold;
			mGetRainbow = _randomRainbow;

			// Gold is always added. Rainbow is added only when the roll is below _towPer: for
			// class A, a roll of 3 is below 5 and grants it.
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentGold", _randomGold.ToString());
			if(_randomPer < _towPer) {
				mTowState = true;
				csCashItemInfoManager.GetInstance().AddItemCount("CurrentRainBow", _randomRainbow.ToString());
			}

			mBreakState = "Ing";

			return;
		}
	}

	/// <summary>
	/// Swaps the item view for the two-reward panel or the gold-only panel, using the values stored
	/// by Listener.
	/// </summary>
	public void BreakIng() {
		mItemObj.SetActive(false);
		if(mTowState) {
			mResultTowObj.SetActive(true);
			mTowGoldLabel.text   = mGetGold.ToString() + " G";
			mTowRainbowLabel.text = LO.UILabelString("Text_1_396") + " X " + mGetRainbow.ToString();
		} else {
			mResultOneObj.SetActive(true);
			mOneGoldLabel.text = mGetGold.ToString() + " G";
		}
	}

	/// <summary>
	/// Unlocks the buttons and relabels the action button. Then it refreshes the item lists and
	/// currency display so the removed item and the new gold show.
	/// </summary>
	public void BreakEnd() {
		mBreakState = "End";
		mButtonActionLabel.text = LO.UILabelString("Text_1_29");
		if(mItemController != null) {
			mItemController.RefreshList();
		}
		mMainController.HeroItemRefresh();
		mMainController.RefreshCharge();
		if(mHouseItemController != null) {
			mHouseItemController.RefreshHouseItem();
		}
	}

	/// <summary>
	/// Does nothing while Ing. After End, it closes as ButtonActionBreak does and also resets the
	/// popup controller.
	/// </summary>
	public override void ButtonActionClose() {
		if(mBreakState != "Ing") {
			if(mBreakState == "End") {
				if(!mIsHouseInventory) {
					mMainController.mPopupState = false;
				} else {
					mMainController.ButtonActionHouseInventory();
				}
				mMainController.mPopupController.ResetState();
				Destroy(this.gameObject);
			} else {
				// Cancelled before breaking: if mIndex is no longer inside the current list, e.g.
				// index 5 with a count of 5, the lists are refreshed and the popup closes without
				// reopening item info.
				int _maxIndex = 0;
				if(mIsHouseInventory) {
					_maxIndex = int.Parse(csGameInfoController.GetInstance().GetItemCount("HouseItem"));
					if(_maxIndex <= mIndex) {
						if(mItemController != null) {
							mItemController.RefreshList();
						}
						mMainController.HeroItemRefresh();
						mMainController.RefreshCharge();
						if(mHouseItemController != null) {
							mHouseItemController.RefreshHouseItem();
						}
						mMainController.ButtonActionHouseInventory();
						mMainController.mPopupController.ResetState();
						Destroy(this.gameObject);
						return;
					}
				} else {
					if(!mIsChestPopup) {
						_maxIndex = int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));
						if(_maxIndex <= mIndex) {
							if(mItemController != null) {
								mItemController.RefreshList();
							}
							mMainController.HeroItemRefresh();
							mMainController.RefreshCharge();
							if(mHouseItemController != null) {
								mHouseItemController.RefreshHouseItem();
							}
							mMainController.mPopupState = false;
							mMainController.mPopupController.ResetState();
							Destroy(this.gameObject);
							return;
						}
					}
				}

				// Otherwise it returns to the item info popup for the same index, handing over the
				// controllers it uses.
				if(!mIsChestPopup) {
					GameObject _infoPopup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ItemInfo_Panel", string.Empty);
					_infoPopup.transform.parent     = mMainController.mAnchor_Center;
					_infoPopup.transform.localScale = new Vector3(1f, 1f, 1f);
					_infoPopup.transform.position   = Vector3.zero;

					_infoPopup.GetComponent<csItemInfoController>().mMainController = mMainController;
					_infoPopup.GetComponent<csItemInfoController>().mItemController = mItemController;

					_infoPopup.GetComponent<csItemInfoController>().ShowItemInfo(mIndex, mIsHouseInventory);

					mMainController.mPopupController.mItemInfoController = _infoPopup.GetComponent<csItemInfoController>();

					mMainController.mPopupState = true;
					mMainController.mPopupController.ResetState();
				} else {
					if(!mIsPopupState) {
						mMainController.mPopupState = false;
					}
				}
					
				Destroy(this.gameObject);
			}
		}
	}

	/// <summary>
	/// Prefixes the class letter with an NGUI colour tag for the label. Unknown classes are
	/// returned unchanged.
	/// </summary>
	string ConverterClass(string _class) {
		if(_class == "C") {
			_class = "[E8CA97FF]C";
		} else {
			if(_class == "B") {
				_class = "[21BFFAFF]B";
			} else {
				if(_class == "A") {
					_class = "[FA4826FF]A";
				} else {
					if(_class == "S") {
						_class = "[FDB349FF]S";
					} else {
						if(_class == "SS") {
							_class = "[FE27E8FF]SS";
						}
					}
				}
			}
		}
		return _class;
	}
}
