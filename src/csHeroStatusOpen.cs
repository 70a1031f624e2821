/*
 * Shows a hero's detail panel and runs its status enhancement, a paid random bonus to HP, gold,
 * attack or critical chance. ShowStatus reads the hero entry and its data row, then draws stats
 * scaled by level, upgrades and status bonuses. It also sets the honor price of the next
 * enhancement. The enhance and reset buttons open a confirmation panel whose answers come back
 * through Listener, which changes the hero entry, saves it and leads back to ShowStatus. mPopup
 * stays true while a confirmation or the enhancement effect is pending, and it blocks
 * ButtonActionClose.
 */
using UnityEngine;
using System.Collections.Generic;
public class csHeroStatusOpen : csEventReceiver {
	public csHeroInfoBookController mHeroInfoController;
	public csMainGameController mMainController;

	public GameObject mStatusPopupObj;

	public GameObject mEnchanceObj;
	public GameObject mSuccessObj;
	public UISprite mSuccessHeroSprite;
	public UILabel mSuccessLabel;
	public csAnimationReceiver mEnchanceReceiver;
	public UISprite mEnchanceHeroSprite;

	int mIndex;
	string mHeroKey = string.Empty;
	/// <summary>
	/// Size of the last enhancement roll, shown as a percentage by the SettingValue branch.
	/// </summary>
	float mAddValue;

	Dictionary<string, string> mHeroInfo = new Dictionary<string, string>();

	public UISprite mHeroSprite;
	public UILabel mHeroNameLabel;
	public UILabel mHeroClassLabel;
	public UILabel mHeroInfoLabel;
	public UILabel mHeroMoneyLabel;

	public UILabel mHonorLabel;
	public UILabel mGemLabel;
	public UILabel mHonorPriceLabel;
	public UILabel mGemPricelabel;

	/// <summary>
	/// Localized name and internal kind (Hp, Gold, Atk or Cri) of the last roll; the kind picks the
	/// number format.
	/// </summary>
	string mAddType=string.Empty;
	string mAddType2 = string.Empty;
	bool mPopup;

	/// <summary>
	/// Honor cost of the next enhancement; each ShowStatus recomputes it and the ItemEnchanceYes
	/// branch charges it.
	/// </summary>
	int mStatusOpenPrice = 100;

	public void ShowStatus(int _index){

		RefreshCharge ();
		gameObject.SetActive (true);
		mIndex = _index;

		mHeroInfo = csPlayerInfoManager.GetInstance ().GetHeroInfo (mIndex);
		mHeroKey = mHeroInfo ["Key"];
		Dictionary<string,string> _xml = csPlayerInfoManager.GetInstance().GetXmlData ("Hero", mHeroKey);

		int _upGradeCount = int.Parse (mHeroInfo ["HeroUpGradeCount"]);
		mHeroSprite.spriteName = _xml ["Icon"];

		// Hero names are looked up as Name_ plus the language code, falling back to kr when no
		// language is stored.
		string _lang = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
		if (_lang == string.Empty) {
			_lang = "kr";
		}
		mHeroNameLabel.text = "[FCE9D0FF]" + _xml ["Name_" + _lang];
		if (_upGradeCount > 0) {
			mHeroNameLabel.text += "[-] [CA3100FF]+" + _upGradeCount.ToString () + "[-]";
		}
		mHeroClassLabel.text = ConverterClass(_xml ["Class"]);




		// A class-wide bonus to the maximum level, which also enters the max-level scaling below.
		int _etcLv = int.Parse( csCashItemInfoManager.GetInstance().GetItemCount("Class_" + mHeroInfo["Class"] + "_MaxLevelPlus"));
		int _maxLevel = int.Parse (_xml ["MaxLevel"]);
		_maxLevel += _etcLv;

		int _gradeMax = int.Parse (_xml ["GradeMax"]);
		int _curPrice = _upGradeCount + 1;
		if (_upGradeCount > 8) {



			string _buyType = _xml ["BuyPriceType"];
			if (_buyType == "HONOR") {
				_curPrice = 9;
				_curPrice += (_upGradeCount-8) * 5;
			}else
			{
				_curPrice = 10;
			}
		} else {
			_curPrice = _upGradeCount + 1;
		}

		int _hp = int.Parse (_xml ["MaxHp"]);
		int _att = int.Parse (_xml ["Att"]);
		int _money = int.Parse (_xml ["Money"]);

		int _resultHp = int.Parse (_xml ["MaxHp"]);
		int _resultAtt = int.Parse (_xml ["Att"]);
		int _resultMoney = int.Parse (_xml ["Money"]);

		int _plusHp = 0;
		int _plusGold = 0;
		int _plusAtt = 0;
		float _plusCri = 0.0f;


		// Level scaling adds 10% per level above 1, rounded up by MultiplicationInfo. Example:
		// MaxHp 100 at level 6 gives 100 + ceil(100 * 0.5) = 150, while level 1 leaves the base
		// unchanged.
		float _heroLevel = float.Parse (mHeroInfo ["Level"]);
		_heroLevel -= 1;
		_heroLevel *= 0.1f;

		if (_heroLevel != 0.0f) {
			_hp = MultiplicationInfo (_hp, _heroLevel);
			_att = MultiplicationInfo (_att, _heroLevel);
		}

		string _hpStr = "[442F26FF]" + _hp.ToString () + "[-]";
		string _attStr = "[442F26FF]" + _att.ToString () + "[-]";

		int _enhanceLevel = 0;
		// For the upgrade bonus, the stat is first scaled to the hero's max level, and the bonus
		// is 10% of that per upgrade. Example: MaxHp 100, MaxLevel 10, no class bonus and 2
		// upgrades give _tmpHp 190 and a bonus of ceil(190 * 0.2) = 38.
		if (_upGradeCount > 0) {
			float _add = float.Parse (_xml ["MaxLevel"]);
			_add += _etcLv;
			_add -= 1;
			_add *= 0.1f;
			int _tmpHp = MultiplicationInfo (_resultHp, _add);
			int _tmpAtt = MultiplicationInfo (_resultAtt, _add);

			float _upGradeAdd = _upGradeCount;
			_upGradeAdd *= 0.1f;
			_resultHp = UpGradeValue (_tmpHp, _upGradeAdd);
			_resultAtt = UpGradeValue (_tmpAtt, _upGradeAdd);
			// The integer division comes first, so Money 15 with 2 upgrades gives 7 * 2 = 14.
			_resultMoney = _resultMoney / 2 * _upGradeCount;
	
			_hpStr += "[CE2D02FF] +" + _resultHp.ToString () + "[-]";
			_attStr += "[CE2D02FF] +" + _resultAtt.ToString () + "[-]";

			// Status bonuses are stored fractions applied to the max-level stats, or to base Money
			// for gold, and they are only drawn for upgraded heroes. StatusCri is kept in
			// percentage points and shown as it is.
			if (mHeroInfo.ContainsKey ("StatusCount")) {
				_enhanceLevel = int.Parse (mHeroInfo ["StatusCount"]);
				if (_enhanceLevel > 0) {
					mHeroNameLabel.text +=   "[A407E2FF]+" + _enhanceLevel.ToString ();

					float _statusHp = float.Parse (mHeroInfo ["StatusHp"]);
					float _statusGold = float.Parse (mHeroInfo ["StatusGold"]);
					float _statusAtk = float.Parse (mHeroInfo ["StatusAtk"]);
					_plusCri = float.Parse (mHeroInfo ["StatusCri"]);

					if (_statusHp > 0.0f) {
						_plusHp = (int)Mathf.Ceil (_tmpHp * _statusHp);
					}
					if (_statusGold > 0.0f) {
						_plusGold = (int)	Mathf.Ceil( _money * _statusGold);
					}

					if (_statusAtk > 0.0f) {
						_plusAtt = (int)Mathf.Ceil (_tmpAtt * _statusAtk);
					}

					if (_plusHp > 0) {
						_hpStr+="[A407E2FF]+"+_plusHp.ToString( );
					}
					if (_plusAtt > 0) {
						_attStr+="[A407E2FF]+"+_plusAtt.ToString( );
					}
				}
			}
		}


		// Price is 100, plus 100 for each of the first 9 levels, 200 for each of the next 10 and
		// 500 for each level from 20 on. Example: level 12 costs 100 + 900 + 600 = 1600, and level
		// 25 costs 100 + 900 + 2000 + 3000 = 6000.
		int price = 100;
		mStatusOpenPrice = 100;
		int _tmp = _enhanceLevel;
		if (_tmp > 9) {
			_tmp = 9;
		}
		mStatusOpenPrice += _tmp * price;
		if (_enhanceLevel > 9) {

			if (_enhanceLevel < 20) {
				_tmp = _enhanceLevel - 9;
			} else {
				_tmp = 10;
			}
			price = 200;
			mStatusOpenPrice += _tmp * price;
		}
		if(_enhanceLevel >= 20)
		{
			_tmp = _enhanceLevel - 19;
			price = 500;
			mStatusOpenPrice += _tmp * price;
		}

		// From 30 enhancements on the price shows Max, matching the limit checked in
		// ButtonActionStatusOpen.
		if (_enhanceLevel < 30) {
			mHonorPriceLabel.text = mStatusOpenPrice.ToString ();
		} else {
			mHonorPriceLabel.text = "Max";
		}

		// The crit line gets a bonus suffix only when a status crit bonus exists.
		if (_plusCri > 0.0f) {
			mHeroInfoLabel.text = _hpStr + "\n" + _attStr + "\n[442F26FF]" + _xml ["AttSpeed"] + "\n" 
				+ _xml ["MoveSpeed"] + "\n" + _xml ["Cri"] + "%[A407E2FF]+" + _plusCri.ToString() + "%";
		} else {
			mHeroInfoLabel.text = _hpStr + "\n" + _attStr + "\n[442F26FF]" + _xml ["AttSpeed"] + "\n" 
				+ _xml ["MoveSpeed"] + "\n" + _xml ["Cri"] + "%";
		}





		// Gold shows the base Money, then the upgrade bonus, then the status bonus, each in its
		// own color.
		mHeroMoneyLabel.text = "[FFF9D4FF]" + _money.ToString ();
		if (_upGradeCount > 0) {
			mHeroMoneyLabel.text += "[-][CA3100FF] +" + _resultMoney.ToString ();
		}
		if (_plusGold > 0) {
			mHeroMoneyLabel.text += "[-][A407E2FF] +" + _plusGold.ToString ();
		}
	}

	public override void Listener (string _tag = "", Dictionary<string,string> _info = null, Transform _transform = null)
	{
		if(_tag=="ItemEnchanceYes")
		{
			// Records quest progress, then charges the price set by the last ShowStatus before
			// rolling.
			csWeekQuestController.GetInstance().SetQuestCount("8", 1);

			csCashItemInfoManager.GetInstance().SubItemCount("CurrentHonor",mStatusOpenPrice.ToString(),false);
			// Sets the tag the animation receiver reports back; the SettingValue branch below
			// shows the roll.
			mEnchanceReceiver.mFirstTag = "SettingValue";
			mAddValue = 0.0f; 

			// A hero that was never enhanced has no status keys, so all five are created at zero
			// first.
			if (!mHeroInfo.ContainsKey ("StatusCount")) {
				mHeroInfo.Add ("StatusCount", "0");
				mHeroInfo.Add ("StatusHp", "0");
				mHeroInfo.Add ("StatusGold", "0");
				mHeroInfo.Add ("StatusAtk", "0");
				mHeroInfo.Add ("StatusCri", "0");
			}
			// The integer Random.Range excludes 4, so each of the four stats has an equal chance.
			int _random = UnityEngine.Random.Range (0, 4);
			if (_random == 0) {
				// HP adds a whole 1 to 9 percent as a fraction, kept on a 0.01 grid by rounding
				// up.
				float _statusValue = float.Parse (mHeroInfo ["StatusHp"]);
				int _tmp = UnityEngine.Random.Range (1, 10);
				mAddValue = _tmp;
				float _add = _tmp * 0.01f;
				_statusValue += _add;
				_statusValue = Mathf.Ceil (_statusValue/0.01f) * 0.01f;
				mHeroInfo ["StatusHp"] = _statusValue.ToString();
				mAddType = LO.UILabelString ("Text_1_398");
				mAddType2 = "Hp";
			} else if (_random == 1) {
				// Gold adds a whole 5 to 19 percent in the same way.
				float _statusValue = float.Parse (mHeroInfo ["StatusGold"]);
				int _tmp = UnityEngine.Random.Range (5, 20);
				mAddValue = _tmp;
				float _add = _tmp * 0.01f;
				_statusValue += _add;
				_statusValue = Mathf.Ceil (_statusValue/0.01f) * 0.01f;
				mHeroInfo ["StatusGold"] = _statusValue.ToString();
				mAddType = LO.UILabelString ("Text_1_399");
				mAddType2 = "Gold";
			} else if (_random == 2) {
				float _statusValue = float.Parse (mHeroInfo ["StatusAtk"]);
				// Attack draws a float from 0.5 to 10 and rounds it up to a tenth, so 3.42 becomes
				// 3.5. It is added as a fraction (0.035), and the total is kept on a 0.001 grid.
				float _tmp = UnityEngine.Random.Range (0.5f, 10.0f);
				_tmp = Mathf.Ceil (_tmp/0.1f) * 0.1f;
				mAddValue = _tmp;
				float _add = _tmp * 0.01f;
				_statusValue += _add;
				_statusValue = Mathf.Ceil (_statusValue/0.001f) * 0.001f;
				mHeroInfo ["StatusAtk"] = _statusValue.ToString();
				mAddType = LO.UILabelString ("Text_1_400");
				mAddType2 = "Atk";
			} else if (_random == 3) {
				float _statusValue = float.Parse (mHeroInfo ["StatusCri"]);
				// Crit adds 0.1 to 0.5, rounded up to a tenth, directly in percentage points
				// rather than as a fraction.
				float _add = UnityEngine.Random.Range (0.1f, 0.5f);
				_add = Mathf.Ceil (_add/0.1f) * 0.1f;
				mAddValue = _add;
				_statusValue += _add;
				mHeroInfo ["StatusCri"] = _statusValue.ToString();
				mAddType = LO.UILabelString ("Text_1_401");
				mAddType2 = "Cri";
			}
		
			// The count rises on every outcome; the entry is then saved with the true flag and the
			// enhancement effect is shown.
			int _enhanceLv = int.Parse (mHeroInfo ["StatusCount"]);
			_enhanceLv++;
			mHeroInfo ["StatusCount"] = _enhanceLv.ToString ();
	
			csPlayerInfoManager.GetInstance ().SetHeroInfo (mIndex, mHeroInfo, true);
			mEnchanceObj.SetActive (true);
			mEnchanceHeroSprite.spriteName = csPlayerInfoManager.GetInstance ().GetXmlData ("Hero", mHeroInfo ["Key"], "Icon");
		}else if(_tag=="StatusResetNo" || _tag=="ItemEnchanceNo")
		{
			// A No answer from either confirmation only releases the close block.
			mPopup = false;
		}else if(_tag=="SettingValue")
		{
			// Atk rolls show two decimals, Cri rolls one, and the whole-number HP and Gold rolls
			// none.
			mSuccessObj.SetActive (true);
			mSuccessHeroSprite.spriteName = csPlayerInfoManager.GetInstance ().GetXmlData ("Hero", mHeroInfo ["Key"], "Icon");
			if (mAddType2 == "Atk") {
				mSuccessLabel.text = mAddType+"+"+mAddValue.ToString("N2")+"%";
			} else if (mAddType2 == "Cri") {
				mSuccessLabel.text = mAddType+"+"+mAddValue.ToString("N1")+"%";
			}else{
				mSuccessLabel.text = mAddType+"+"+mAddValue.ToString()+"%";
			}

		}else if(_tag=="EnchanceEnd")
		{
			// After the effect ends the panel is redrawn, so the new bonus and the next price
			// appear.
			mEnchanceObj.SetActive (false);
			mPopup = false;
			ShowStatus (mIndex);
		}else if(_tag=="StatusResetYes" && csTimerCheckedUtill.GetInstance().CheckNetwork())
		{
			// This branch runs only when the timer utility's network check passes. It charges 100
			// gems, zeroes all five status values, saves the hero, redraws and writes save data.
			mPopup = false;
			csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem","100",false);
			mHeroInfo ["StatusCount"] = "0";
			mHeroInfo ["StatusHp"] = "0";
			mHeroInfo ["StatusGold"] = "0";
			mHeroInfo ["StatusAtk"] = "0";
			mHeroInfo ["StatusCri"] = "0";
			csPlayerInfoManager.GetInstance ().SetHeroInfo (mIndex, mHeroInfo,false);
			ShowStatus (mIndex);
			csDataReadWriteManager.GetInstance().SaveData(true,false,false,false);
		}
	}

	public void ButtonActionSuccessClose()
	{
		mSuccessObj.SetActive (false);
	}

	public void ButtonActionStatusReset()
	{

		// Reset needs a connection, at least 100 gems and at least one enhancement; with enough
		// gems but no enhancement nothing happens.
		if (CheckNetwork ()) {
			int _gem = int.Parse (csCashItemInfoManager.GetInstance ().GetItemCount ("CurrentGem"));
			if (_gem >= 100) {
				if (mHeroInfo.ContainsKey ("StatusCount")) {
					int _enhance = int.Parse (mHeroInfo ["StatusCount"]);
					if (_enhance > 0) {

						// The confirmation answers with StatusResetYes or StatusResetNo and takes
						// the first free one of three popup slots.
						GameObject _go = csGameObjectManager.GetInstance ().GetGameObjectFromPrefabString ("ui/SlotExtendPanel", string.Empty);
						_go.transform.parent = mMainController.mAnchor_Center;
						_go.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
						_go.transform.localPosition = Vector3.zero;
						_go.GetComponent<csSlotBuyPopup> ().SettingListener (this, LO.UILabelString ("Text_1_409"), "StatusResetYes", "StatusResetNo", false);
						if (mMainController.mPopupController.mPopupBase_1 == null) {
							mMainController.mPopupController.mPopupBase_1 = _go.GetComponent<csSlotBuyPopup> ();
						} else if (mMainController.mPopupController.mPopupBase_2 == null) {
							mMainController.mPopupController.mPopupBase_2 = _go.GetComponent<csSlotBuyPopup> ();
						} else if (mMainController.mPopupController.mPopupBase_3 == null) {
							mMainController.mPopupController.mPopupBase_3 = _go.GetComponent<csSlotBuyPopup> ();
						}
						mPopup = true;
					}
				}
			} else {
				mMainController.ShowSysMessage (LO.UILabelString ("Text_1_127"), 3);
			}
		}else{
			mMainController.ShowSysMessage (LO.UILabelString ("Text_1_388"), 3);
		}



	}

	public void ButtonActionStatusOpen()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");

		// Enhancing needs a connection, fewer than 30 enhancements and honor at least equal to the
		// price from the last ShowStatus; each failed check shows its own message.
		if (CheckNetwork ()) {
			int _tryCount = 0;
			if (mHeroInfo.ContainsKey ("StatusCount")) {
				_tryCount = int.Parse (mHeroInfo ["StatusCount"]);
			}
			if (_tryCount < 30) {
				int _currValue = int.Parse (csCashItemInfoManager.GetInstance ().GetItemCount ("CurrentHonor"));
				int _needValue = int.Parse (mStatusOpenPrice.ToString());
				if (_currValue >= _needValue) {

					
					// The confirmation answers with ItemEnchanceYes or ItemEnchanceNo; mPopup
					// stays set until a No answer or the end of the effect.
					GameObject _go = csGameObjectManager.GetInstance ().GetGameObjectFromPrefabString ("ui/SlotExtendPanel", string.Empty);
					_go.transform.parent = mMainController.mAnchor_Center;
					_go.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
					_go.transform.localPosition = Vector3.zero;
					_go.GetComponent<csSlotBuyPopup> ().SettingListener (this, LO.UILabelString ("Text_1_408"),"ItemEnchanceYes", "ItemEnchanceNo",false);
					if (mMainController.mPopupController.mPopupBase_1 == null) {
						mMainController.mPopupController.mPopupBase_1 = _go.GetComponent<csSlotBuyPopup> ();
					} else if (mMainController.mPopupController.mPopupBase_2 == null) {
						mMainController.mPopupController.mPopupBase_2 = _go.GetComponent<csSlotBuyPopup> ();
					} else if (mMainController.mPopupController.mPopupBase_3 == null) {
						mMainController.mPopupController.mPopupBase_3 = _go.GetComponent<csSlotBuyPopup> ();
					}
					mPopup = true;
				}else
				{
					mMainController.ShowSysMessage (LO.UILabelString ("Text_1_128"), 3);
				}
			}else{
				mMainController.ShowSysMessage (LO.UILabelString ("Text_1_415"), 3);
			}
		}else{
			mMainController.ShowSysMessage (LO.UILabelString ("Text_1_388"), 3);
		}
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

	public void ButtonActionClose()
	{
		// Close does nothing while a confirmation is pending. Otherwise it closes the success
		// panel first, and only a second close hides this panel and returns to the hero book at
		// the same index.
		if (!mPopup) {
			if (mSuccessObj.activeSelf) {
				mSuccessObj.SetActive (false);
			}else
			{
				gameObject.SetActive (false);
				mHeroInfoController.ShowHeroBookInfo (mIndex);
			}
		}
	}

	void RefreshCharge()
	{
		mHonorLabel.text = csCashItemInfoManager.GetInstance ().GetItemCount ("CurrentHonor");
		mGemLabel.text = csCashItemInfoManager.GetInstance ().GetItemCount ("CurrentGem");
		mMainController.RefreshCharge ();
	}

	/// <summary>
	/// Returns the value plus its scaled share rounded up, e.g. 100 with 0.5 gives 150.
	/// </summary>
	int MultiplicationInfo(int _value, float _add)
	{
		float _float = _value * _add;
		_float = Mathf.Ceil (_float);
		_value += (int)_float;
		return _value;
	}

	/// <summary>
	/// Returns only the scaled share rounded up, e.g. 190 with 0.2 gives 38.
	/// </summary>
	int UpGradeValue(int _value, float _add)
	{
		float _float = _value * _add;
		_float = Mathf.Ceil (_float);
		_value = (int)_float;
		return _value;
	}

	string ConverterClass(string _class)
	{
		// Prefixes a color tag for the classes C, B, A, S and SS; any other class is returned
		// unchanged.
		if (_class == "C") {
			_class = "[E8CA97FF]C";
		} else if (_class == "B") {
			_class = "[21BFFAFF]B";
		} else if (_class == "A") {
			_class = "[FA4826FF]A";
		} else if (_class == "S") {
			_class = "[FDB349FF]S";
		} else if (_class == "SS") {
			_class = "[FE27E8FF]SS";
		}

		return _class;
	}
}
