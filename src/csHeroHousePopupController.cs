/*
 * Drives the hero house popup. It fills a row of slot widgets from the player's house entries,
 * shows gem and honor totals and a dispatch counter, and runs the dispatch flow. A slot asks for a
 * duration through Listener("SelectTime"), and ShowDispatchPopup prices that duration and keeps
 * the chosen entry and time in fields. A confirmation panel then calls back with "DispatchYes",
 * and that branch writes the start, end and state into the house entry. DispatchResultPopup later
 * pays out gold plus at most one random extra reward and redraws the list. RefreshList runs on
 * every enable, so the counts are current whenever the popup appears.
 */
using UnityEngine;
using System.Collections.Generic;
public class csHeroHousePopupController : csPopupBase
{
	public UILabel mTitleCount;
	public UILabel mGemLabel;
	public UILabel mHonorLabel;

	/// <summary>
	/// Slot widgets in display order; RefreshList gives each one a state by its index.
	/// </summary>
	public List<csHeroHouseList> mList = new List<csHeroHouseList> ();
	/// <summary>
	/// House entries as last read in RefreshList; its Count is the number of filled slots.
	/// </summary>
	List<Dictionary<string,string>> mHousePopupInfo = new List<Dictionary<string, string>> ();

	public GameObject mDispatchObj;
	public GameObject mDispatchResultObj;
	/// <summary>
	/// Index of the house entry being dispatched; set by ShowDispatchPopup and read again when the
	/// SelectTime and DispatchYes callbacks arrive.
	/// </summary>
	public int mSelectIndex;
	public UILabel mDisGoldLabel;
	public UILabel mDisHonorLabel;
	public UILabel mDisGemLabel;
	public UILabel mDisRainbowLabel;
	public UILabel mResultGoldLabel;
	public GameObject mResultEtcObj;
	public UISprite mResultEtcSprite;
	public UILabel mResultEtcLabel;
	public UILabel mDispatchCountLabel;
	/// <summary>
	/// Chosen duration in seconds, stored as DispatchEndTime on confirm; mSelectTime holds the same
	/// choice in hours.
	/// </summary>
	int mDispatchTime;
	int mSelectTime;
	/// <summary>
	/// Four duration buttons; ShowDispatchPopup marks only the chosen one with the able sprite.
	/// </summary>
	public List<UIButton> mTimeButton = new List<UIButton> ();

	void OnEnable()
	{
		RefreshList ();
	}

	public void RefreshCharge()
	{
		mGemLabel.text = csCashItemInfoManager.GetInstance ().GetItemCount ("CurrentGem");
		mHonorLabel.text = csCashItemInfoManager.GetInstance ().GetItemCount ("CurrentHonor");

		if(mMainController!=null)
		{
			mMainController.RefreshCharge ();
		}
	}

	public void RefreshList()
	{
		// The counter is stored as "Count_N"; stripping the prefix leaves N, and an unset value
		// reads as 0 dispatches used.
		string _idx = csPlayerSecure.GetInstance().GetString("DispatchCount");
		_idx = _idx.Replace ("Count_", string.Empty);
		if (_idx == string.Empty) {
			_idx = "0";
		}
		string _max = "0";
		// Daily dispatch limit by YearSalary tier: 1,000,000 up to 99,999,999 gives 3, then 6,
		// then 9 below 1,200,000,000, then 10. A salary under 1,000,000 shows 0.
		int _salary = int.Parse (csCashItemInfoManager.GetInstance ().GetItemCount ("YearSalary"));
		if (_salary >= 1000000 && _salary < 100000000) {
			_max = "3";
		} else if (_salary >= 100000000 && _salary < 500000000) {
			_max = "6";
		} else if (_salary >= 500000000 && _salary < 1200000000) {
			_max = "9";
		} else if (_salary >= 1200000000) {
			_max = "10";
		}
		// Example: a stored "Count_2" with a salary of 150,000,000 shows (2/6).
		mDispatchCountLabel.text = LO.UILabelString ("Text_1_423") + " (" + _idx + "/" + _max + ")";


		mHousePopupInfo = csPlayerInfoManager.GetInstance ().GetHousePopupInfo ();
		// The unlocked slot count is also stored as "Count_N" and defaults to 3 when unset.
		string _maxSlot = csPlayerSecure.GetInstance().GetString("HousePopupCount");
		_maxSlot = _maxSlot.Replace ("Count_", string.Empty);
		if (_maxSlot == string.Empty) {
			_maxSlot = "3";
		}
		int _maxCount = int.Parse (_maxSlot);
		mTitleCount.text = LO.UILabelString ("Text_1_414") + " (" + mHousePopupInfo.Count.ToString () + "/" + _maxSlot + ")";
		// A slot shows a hero while an entry exists for it, shows as open below the unlock limit,
		// and shows as closed beyond it. Example: 2 entries, limit 3 and 5 slots give Hero, Hero,
		// Open, Close, Close.
		for (int i = 0; i < mList.Count; i++) {
			if (mHousePopupInfo.Count > i) {
				mList [i].RefreshSlot (mHousePopupInfo [i], i, "Hero");
			}else if(_maxCount > i)
			{
				mList [i].RefreshSlot (null, i, "Open");
			}else
			{
				mList [i].RefreshSlot (null, i, "Close");
			}
		}

		RefreshCharge ();
	}

	public override void ButtonActionClose ()
	{
		// Back works in two stages. An open dispatch panel is closed first, and only a second
		// close saves the house entries, releases the main controller's popup state and destroys
		// this object.
		if(mDispatchObj.activeSelf)
		{
			mDispatchObj.SetActive (false);
		}else
		{
			csPlayerInfoManager.GetInstance().SaveHousePopupInfo ();
			mMainController.mPopupState = false;
			mMainController.mPopupController.ResetState ();
			GameObject.Destroy (gameObject);
		}
	}

	public void ButtonActionDispatchClose()
	{
		mDispatchObj.SetActive (false);
	}

	public override void Listener (string _tag = "", Dictionary<string,string> _info = null, Transform _transform = null)
	{
		if(_tag=="DispatchStart")
		{
			// Builds a yes/no confirmation panel that answers through this Listener with
			// DispatchYes or DispatchNo.
			GameObject go = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel",string.Empty);
			go.transform.parent = mMainController.mAnchor_Center;
			go.transform.position = Vector3.zero;
			go.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
			go.GetComponent<csSlotBuyPopup> ().SettingListener (this, LO.UILabelString ("Text_1_422"), "DispatchYes", "DispatchNo", false);
			// The panel is registered in the first free one of the popup controller's three slots;
			// when all three are taken it is shown but not registered.
			if(mMainController.mPopupController.mPopupBase_1==null)
			{
				mMainController.mPopupController.mPopupBase_1 = go.GetComponent<csSlotBuyPopup>();
			}else if(mMainController.mPopupController.mPopupBase_2==null)
			{
				mMainController.mPopupController.mPopupBase_2 = go.GetComponent<csSlotBuyPopup>();
			}else if(mMainController.mPopupController.mPopupBase_3==null)
			{
				mMainController.mPopupController.mPopupBase_3 = go.GetComponent<csSlotBuyPopup>();
			}
		}else if(_tag=="DispatchYes")
		{
			// Counts this dispatch against the limit shown in RefreshList and writes it back in
			// the same "Count_N" form.
			string _idx = csPlayerSecure.GetInstance().GetString("DispatchCount");
			_idx = _idx.Replace ("Count_", string.Empty);
			if (_idx == string.Empty) {
				_idx = "0";
			}
			int _count = int.Parse (_idx);
			_count++;
			csPlayerSecure.GetInstance().SetString("DispatchCount","Count_" + _count.ToString ());
			// Relies on mSelectIndex, mDispatchTime and mSelectTime from the last
			// ShowDispatchPopup, so that call must come first.
			Dictionary<string, string> _dict = csPlayerInfoManager.GetInstance ().GetHousePopupInfo (mSelectIndex);

			int _time = csTimerCheckedUtill.GetInstance ().GetTime();
			// A non-positive time from the timer is stored as "0" rather than as the raw value.
			if (_time > 0) {
				_dict ["DispatchStartTime"] = _time.ToString ();
			}else{
				_dict ["DispatchStartTime"] = "0";
			}
			// Elapsed time starts at zero and the end is the duration in seconds, e.g. 10800 for
			// the 3-hour choice.
			_dict ["DispatchIngTime"] = "0";
			_dict ["DispatchEndTime"] = mDispatchTime.ToString();
			_dict ["DispatchSelectTime"] = mSelectTime.ToString();
			_dict ["DispatchState"] = "Y";
			csPlayerInfoManager.GetInstance().SetHousePopupInfo (mSelectIndex,_dict,false);

			// Redrawing shows the raised counter and the slot's new dispatch state before the
			// panel closes.
			RefreshList ();
			mDispatchObj.SetActive (false);
		}else if(_tag=="SelectTime")
		{
			// RESULT is a button index from 0 to 3, and it re-prices the entry chosen earlier.
			int _result = int.Parse (_info ["RESULT"]);
			ShowDispatchPopup (mSelectIndex, _result);
		}
	}

	public void ShowDispatchPopup(int _index, int _time)
	{
		mDispatchObj.SetActive (true);
		mSelectIndex = _index;
		mDispatchTime = 0;
		Dictionary<string,string> _dict = csPlayerInfoManager.GetInstance ().GetHousePopupInfo (mSelectIndex);
		string _class = _dict ["Class"];
		string _setTime = string.Empty;
		// Indexes 0, 1, 2 and 3 map to 1, 3, 5 and 10 hours; any other index leaves the duration
		// at 0 and the hour text empty.
		if (_time == 0) {
			mDispatchTime = 3600;
			_setTime = "1";
			mSelectTime = 1;
			mTimeButton [0].normalSprite = "Ui_Button_List_Popup_able";
			mTimeButton [1].normalSprite = "Ui_Button_List_Popup_Unable";
			mTimeButton [2].normalSprite = "Ui_Button_List_Popup_Unable";
			mTimeButton [3].normalSprite = "Ui_Button_List_Popup_Unable";
		}else if(_time == 1)
		{
			mDispatchTime = 3600 * 3;
			_setTime = "3";
			mSelectTime = 3;
			mTimeButton [0].normalSprite = "Ui_Button_List_Popup_Unable";
			mTimeButton [1].normalSprite = "Ui_Button_List_Popup_able";
			mTimeButton [2].normalSprite = "Ui_Button_List_Popup_Unable";
			mTimeButton [3].normalSprite = "Ui_Button_List_Popup_Unable";
		}else if(_time == 2)
		{
			mDispatchTime = 3600 * 5;
			_setTime = "5";
			mSelectTime = 5;
			mTimeButton [0].normalSprite = "Ui_Button_List_Popup_Unable";
			mTimeButton [1].normalSprite = "Ui_Button_List_Popup_Unable";
			mTimeButton [2].normalSprite = "Ui_Button_List_Popup_able";
			mTimeButton [3].normalSprite = "Ui_Button_List_Popup_Unable";
		}else if(_time == 3)
		{
			mDispatchTime = 3600 * 10;
			_setTime = "10";
			mSelectTime = 10;
			mTimeButton [0].normalSprite = "Ui_Button_List_Popup_Unable";
			mTimeButton [1].normalSprite = "Ui_Button_List_Popup_Unable";
			mTimeButton [2].normalSprite = "Ui_Button_List_Popup_Unable";
			mTimeButton [3].normalSprite = "Ui_Button_List_Popup_able";
		}
		// Reward rows are keyed by hero class and hours, e.g. class "A" with index 1 reads "A_3".
		Dictionary<string,string> _dispatchInfo = csGameInfoController.GetInstance ().GetItemXmlInfo ("Dispatch", _class + "_" + _setTime);
		mDisGoldLabel.text = _dispatchInfo ["Gold"];
		mDisHonorLabel.text = _dispatchInfo ["Honor"];
		mDisGemLabel.text = _dispatchInfo ["Gem"];
		mDisRainbowLabel.text = _dispatchInfo ["RainBow"];
	}

	public void DispatchResultPopup(string _key)
	{
		Dictionary<string,string> _dispatchInfo = csGameInfoController.GetInstance ().GetItemXmlInfo ("Dispatch", _key);
		mDispatchResultObj.SetActive (true);
		mResultEtcObj.SetActive (false);
		// The three chances are percentages stacked on one roll from 0 to 99. Example: GemPer 10,
		// HonorPer 20 and RainBowPer 5 give gems for rolls 0 to 9, honor for 10 to 29, rainbow for
		// 30 to 34 and no extra for 35 and up.
		int _gemPer = int.Parse (_dispatchInfo ["GemPer"]);
		int _honorPer = _gemPer + int.Parse (_dispatchInfo ["HonorPer"]);
		int _rainPer = _honorPer + int.Parse (_dispatchInfo ["RainBowPer"]);
		int _random = UnityEngine.Random.Range (0, 100);
		string _etcTag = string.Empty;
		int _etcValue = 0;
		if (_random < _gemPer) {
			_etcTag = "CurrentGem";
			// Amounts are "min-max" strings, and the integer Random.Range excludes its upper
			// bound, so "2-5" yields 2, 3 or 4.
			string[] _gemInfo = _dispatchInfo ["Gem"].Split ('-');
			_etcValue = UnityEngine.Random.Range (int.Parse (_gemInfo [0]), int.Parse (_gemInfo [1]));
		} else if (_random >= _gemPer && _random < _honorPer) {
			_etcTag = "CurrentHonor";
			string[] _gemInfo = _dispatchInfo ["Honor"].Split ('-');
			_etcValue = UnityEngine.Random.Range (int.Parse (_gemInfo [0]), int.Parse (_gemInfo [1]));
		} else if (_random >= _honorPer && _random < _rainPer) {
			_etcTag = "CurrentRainBow";
			string[] _gemInfo = _dispatchInfo ["RainBow"].Split ('-');
			_etcValue = UnityEngine.Random.Range (int.Parse (_gemInfo [0]), int.Parse (_gemInfo [1]));
		}
		mResultGoldLabel.text = _dispatchInfo ["Gold"];
		// Gold is granted at the row's fixed amount on every result; the extra panel appears only
		// when the roll landed in one of the bands.
		csCashItemInfoManager.GetInstance().AddItemCount ("CurrentGold", _dispatchInfo ["Gold"], false);
		if (_etcTag != string.Empty) {
			mResultEtcObj.SetActive (true);
			csCashItemInfoManager.GetInstance ().AddItemCount (_etcTag, _etcValue.ToString (), false);
			if (_etcTag == "CurrentGem") {
				mResultEtcSprite.spriteName = "Ui_Icon_Dia";
			} else if (_etcTag == "CurrentHonor") {
				mResultEtcSprite.spriteName = "Ui_Icon_Badge";
			} else if (_etcTag == "CurrentRainBow") {
				mResultEtcSprite.spriteName = "Ui_Icon_RainDia";
			}
			mResultEtcLabel.text = _etcValue.ToString ();
		}
		// Redraws the slots and, through RefreshCharge, the currency labels after the grants.
		RefreshList ();
	}

	public void ButtonActionDispatchResultClose()
	{
		mDispatchResultObj.SetActive (false);
	}

	bool CheckNetwork()
	{
		// Returns true for LAN or carrier data reachability and false for anything else.
		switch (Application.internetReachability) {
		case NetworkReachability.NotReachable:
			return false;
		case NetworkReachability.ReachableViaLocalAreaNetwork:
			return true;
		case NetworkReachability.ReachableViaCarrierDataNetwork:
			return true;

		}
		return false;
	}

	public void TestButtonReseet()
	{
		// Resets the used-dispatch counter to zero in the stored "Count_N" form.
		csPlayerSecure.GetInstance().SetString("DispatchCount","Count_0");
	}
}
