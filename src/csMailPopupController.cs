/*
 * Runs a paged mail popup. Awake fills the random hero pools and asks mMailServerController to
 * load mail; its callback, RefreshDataList, draws the first page. ShowReadPopup opens one mail,
 * shows one of five reward panels and reports the mail as read. ButtonActionGetItem then grants
 * the reward by type and marks the mail rewarded. Every server controller call returns the whole
 * mail list, which replaces mMailDataContailner, and RefreshList redraws the current page from it.
 * Hero rewards pass through HeroKeySettig (random key with room left), HeroGetSetting (slot rules)
 * and HeroGet (new hero, extra copy or its price), and ButtonActionGetItem relies on the
 * mSelectMail left by ShowReadPopup.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Read view, paging and reward claiming for mail. mMainController, used for messages and charge
/// refreshes, is inherited rather than declared here.
/// </summary>
public class csMailPopupController : csPopupBase
{
	/// <summary>
	/// Shows what was received after a successful claim.
	/// </summary>
	public csMailGetPopup mGetPopup;
	public csSolrofenMailController mMailServerController;
	/// <summary>
	/// Row objects, each carrying a csMailList. A page fills them in order, and rows with no mail
	/// are hidden.
	/// </summary>
	public List<GameObject> mListObj = new List<GameObject>();
	public UILabel mListLabel;
	public GameObject mEmptyLabel;
	public GameObject mReadPopupObj;
	public UIButton mGetButton;
	public UILabel mMessageLabel;
	public UISprite mMoneySprite;
	public UISprite mChestTopSprite;
	public UISprite mChestBottomSprite;
	public UISprite mHeroSprite;
	public UISprite mHeroRandom;
	public UISprite mItemSprite;
	public GameObject mCompleteObj;

	/// <summary>
	/// Mail list as returned by the server controller. Each entry is read by the keys "Pid",
	/// "item", "STATE", "Desc", "Count" and "message".
	/// </summary>
	public List<Dictionary<string, string>> mMailDataContailner = new List<Dictionary<string, string>>();
	/// <summary>
	/// Reward panels picked by ShowReadPopup: 0 currency, package or ticket; 1 chest; 2 hero; 3
	/// item; 4 random item. Indices 0 to 4 are used directly, so five entries are needed.
	/// </summary>
	public List<GameObject> mItemList = new List<GameObject>();
	/// <summary>
	/// Count labels that match mItemList by index. Indices 0, 1, 2 and 4 are written; 3 is never
	/// set.
	/// </summary>
	public List<UILabel> mItemCountLabel = new List<UILabel>();

	/// <summary>
	/// Hero key numbers per grade for RandomHero mail, filled once in Awake. Callers copy them
	/// before use, so a draw never changes them.
	/// </summary>
	private List<int> mRandomCList = new List<int>();
	private List<int> mRandomBList = new List<int>();
	private List<int> mRandomAList = new List<int>();
	private List<int> mRandomSList = new List<int>();
	private List<int> mRandomSSList = new List<int>();
	/// <summary>
	/// Pools for ValentineHero and BigThree mail. They are used whatever the mail's Desc says.
	/// </summary>
	private List<int> mRandomSSListValentine = new List<int>();
	private List<int> mRandomSSListBigThree = new List<int>();

	/// <summary>
	/// Page used to slice the list, counted from 1. It moves together with mMinPageIndex, and all
	/// three page fields are 0 while there is no mail.
	/// </summary>
	private int mPageIndex = 1;
	/// <summary>
	/// Page number shown on the label, and the bound checked by the next and previous buttons.
	/// </summary>
	private int mMinPageIndex = 1;
	/// <summary>
	/// Page count, the mail count divided by three and rounded up.
	/// </summary>
	private int mMaxpageIndex = 1;
	/// <summary>
	/// Hero key number picked by the latest random draw, without zero padding. HeroKeySettig may
	/// replace it with another pick.
	/// </summary>
	private string mRandomHerokey = string.Empty;
	/// <summary>
	/// Result of the latest HeroKeySettig call, including nested calls. The outermost call returns
	/// it.
	/// </summary>
	private bool mRandomHeroState = false;
	/// <summary>
	/// Cleared for the length of a random hero draw. ButtonActionGetItem ignores clicks while it is
	/// false.
	/// </summary>
	private bool mGetButtonState = true;
	/// <summary>
	/// Mail last opened by ShowReadPopup. ButtonActionGetItem reads it and strips "key_" from its
	/// Pid.
	/// </summary>
	private Dictionary<string, string> mSelectMail = new Dictionary<string, string>();

	private void Awake()
	{
		// Worked values: C = 1..20, B = 21..36, A = 37..47, S = 48..58. SS takes 59..64 as they
		// are, then the jumps below change the loop counter itself: 65 becomes 69, the next pass
		// 70 becomes 78, and the next 79 becomes 87. After that the counter passes 76 and the loop
		// ends, so SS is 59..64, 69, 78, 87.
		for (int i = 1; i < 76; ++i)
		{
			if (i < 21)
			{
				mRandomCList.Add(i);
			}
			else if (i < 37)
			{
				mRandomBList.Add(i);
			}
			else if(i < 48)
			{
				mRandomAList.Add(i);
			}
			else if(i < 59)
			{
				mRandomSList.Add(i);
			}
			else
			{
				if(i >= 65)
				{
					i += 4;
				}

				if (i == 71)
				{
					i = 73;
				}
				else if(i == 72)
				{
					i = 75;
				}
				else if(i > 73)
				{
					i += 4;
				}

				mRandomSSList.Add(i);
			}
		}

		// Both special pools cover 59..84. BigThree takes all 26 numbers; Valentine takes the 20
		// left after dropping 72 and 77..81.
		for (int i = 59; i < 85; ++i)
		{
			if(!(i == 72 || i == 77 || i == 78 || i == 79 || i == 80 || i == 81))
			{
				mRandomSSListValentine.Add(i);
			}

			mRandomSSListBigThree.Add(i);
		}

		// RefreshDataList is passed as the callback, so the first page is drawn when the server
		// controller calls it with the mail list.
		mMailServerController.LoadMailData(new csSolrofenMailController.FunctionListener(this.RefreshDataList));

		// The returned instance is not kept.
		csAndroidPlugInManager.GetInstance();
	}

	/// <summary>
	/// Takes a fresh mail list and always starts from page 1. A page holds three mails.
	/// </summary>
	public void RefreshDataList(List<Dictionary<string, string>> _dataContainer)
	{
		mMailDataContailner = _dataContainer;
		mPageIndex = 1;

		if (mMailDataContailner.Count == 0)
		{
			// With all page fields at 0, neither paging button moves: next checks 0 < 0 and
			// previous checks 0 > 1.
			mListLabel.text = "0 / 0";
			mMaxpageIndex = 0;
			mMinPageIndex = 0;
			mPageIndex = 0;
			mEmptyLabel.SetActive(true);
			for (int i = 0; i < mListObj.Count; ++i)
			{
				mListObj[i].SetActive(false);
			}
		}
		else
		{
			mEmptyLabel.SetActive(false);
			int _dataContainerCount = mMailDataContailner.Count;
			// Rounds up: 7 mails give 7 / 3 = 2 with remainder 1, so 3 pages; 6 mails give exactly
			// 2.
			mMaxpageIndex = _dataContainerCount / 3;

			float dicValue = _dataContainerCount % 3;
			if (dicValue > (float)0.0)
			{
				++mMaxpageIndex;
			}

			if (mMaxpageIndex < 1)
			{
				mMaxpageIndex = 1;
			}

			// The label is written as page 1 directly, not from mMinPageIndex.
			mListLabel.text = "1 / " + mMaxpageIndex.ToString();

			// Rows map one to one onto mails from index 0, which is the first page; rows past the
			// mail count are hidden.
			for (int i = 0; i < mListObj.Count; ++i)
			{
				if (i < _dataContainerCount)
				{
					mListObj[i].SetActive(true);
					mListObj[i].GetComponent<csMailList>().ShowList(mMailDataContailner[i]);
				}
				else
				{
					mListObj[i].SetActive(false);
				}

			}
		}
	}

	/// <summary>
	/// Redraws the page at mPageIndex from whatever mMailDataContailner holds now. It is called
	/// after every page change, read, claim and delete.
	/// </summary>
	public void RefreshList()
	{
		if (mMailDataContailner.Count == 0)
		{
			mListLabel.text = "0 / 0";
			mMaxpageIndex = 0;
			mMinPageIndex = 0;
			mPageIndex = 0;
			mEmptyLabel.SetActive(true);
			for (int i = 0; i < mListObj.Count; ++i)
			{
				mListObj[i].SetActive(false);
			}
		}
		else
		{
			mEmptyLabel.SetActive(false);
			int _dataContainerCount = mMailDataContailner.Count;
			mMaxpageIndex = _dataContainerCount / 3;

			float dicValue = _dataContainerCount % 3;
			if (dicValue > (float)0.0)
			{
				++mMaxpageIndex;
			}

			if (mMaxpageIndex < 1)
			{
				mMaxpageIndex = 1;
			}

			// The shown number comes from mMinPageIndex, while the slice below comes from
			// mPageIndex.
			mListLabel.text = mMinPageIndex.ToString() + " / " + mMaxpageIndex.ToString();

			// Slice is [start, end). With 7 mails, page 2 shows mails 3..5, and page 3 gets start
			// 6 and end 7, so row 0 shows mail 6 and rows 1 and 2 are hidden.
			int _strartIndex = 0;
			if (mPageIndex > 1)
			{
				_strartIndex = (mPageIndex - 1) * 3;
			}

			// Always overwritten below: end is the smaller of page*3 and the mail count.
			int _endIndex = 3;
			if (_dataContainerCount > (mPageIndex * 3))
			{
				_endIndex = (mPageIndex * 3);
			}
			else
			{
				_endIndex = _dataContainerCount;
			}

			int _listIndex = _strartIndex;
			for (int i = 0; i < mListObj.Count; ++i)
			{
				if (_listIndex < _endIndex)
				{
					mListObj[i].SetActive(true);
					mListObj[i].GetComponent<csMailList>().ShowList(mMailDataContailner[_listIndex]);
				}
				else
				{
					mListObj[i].SetActive(false);
				}
				// Advances for hidden rows too, so row i always maps to start + i.
				++_listIndex;
			}
		}
	}

	/// <summary>
	/// Both page counters step together so the label and the slice stay in sync. The move stops at
	/// mMaxpageIndex.
	/// </summary>
	public void ButtonActionNextPage()
	{
		if (mMinPageIndex < mMaxpageIndex)
		{
			++mMinPageIndex;
			++mPageIndex;
			this.RefreshList();
		}
		else
		{
			return;
		}
	}

	/// <summary>
	/// Stops at page 1. On an empty list mMinPageIndex is 0, so this never moves.
	/// </summary>
	public void ButtonActionPrevPage()
	{
		if (mMinPageIndex > 1)
		{
			--mMinPageIndex;
			--mPageIndex;
			this.RefreshList();
		}
		else
		{
			return;
		}
	}

	/// <summary>
	/// Opens the read view for one mail and keeps it in mSelectMail for the claim button. Every key
	/// read here must exist in the mail, because the dictionary indexer throws on a missing key.
	/// </summary>
	public void ShowReadPopup(Dictionary<string, string> _info)
	{
		mSelectMail = _info;
		mReadPopupObj.SetActive(true);
		mMessageLabel.text = _info["message"];	//TEXT메세지

		string _type = _info["item"];
		//버튼 수령 상태 에 따라 라벨 변경
		mGetButton.normalSprite = "Ui_Button_List_Popup_able";
		// The complete mark appears only for a claimed reward; a claimed notice shows no mark.
		if (_info["STATE"] == "GETITEM")
		{
			if (_type != "NOTICE")
			{
				mCompleteObj.SetActive(true);
			}
			mGetButton.normalSprite = "Ui_Button_Popup_01";
		}
		else
		{
			mCompleteObj.SetActive(false);
		}

		// Each known type shows exactly one reward panel, and notices show none. Types matched by
		// no branch leave the panels as the previous mail set them.
		if (_type == "NOTICE")
		{
			mItemList[0].SetActive(false);
			mItemList[1].SetActive(false);
			mItemList[2].SetActive(false);
			mItemList[3].SetActive(false);
			mItemList[4].SetActive(false);
			mGetButton.normalSprite = "Ui_Button_Popup_01";
		}
		else if (_type == "Gold" || _type == "Gem" || _type == "Honor" || _type == "RainBow" || _type == "DarkGem")
		{
			mItemList[0].SetActive(true);
			mItemList[1].SetActive(false);
			mItemList[2].SetActive(false);
			mItemList[3].SetActive(false);
			mItemList[4].SetActive(false);

			// Desc is not used here; the currency name alone picks the icon, and Count goes to
			// label 0.
			if (_type == "Gold")
			{
				mMoneySprite.spriteName = "Ui_Icon_Gold";
			}
			else if (_type == "Gem")
			{
				mMoneySprite.spriteName = "Ui_Icon_Dia";
			}
			else if (_type == "Honor")
			{
				mMoneySprite.spriteName = "Ui_Icon_Badge";
			}
			else if (_type == "RainBow")
			{
				mMoneySprite.spriteName = "Ui_IconDiamond";
			}
			else if (_type == "DarkGem")
			{
				mMoneySprite.spriteName = "Ui_Icon_DarkGem";
			}
			mItemCountLabel[0].text = _info["Count"];
		}
		else if (_type == "ItemBox")
		{
			mItemList[0].SetActive(false);
			mItemList[1].SetActive(true);
			mItemList[2].SetActive(false);
			mItemList[3].SetActive(false);
			mItemList[4].SetActive(false);
			// Desc holds the grade. The grade letters map one step down in sprite names: C uses
			// box_D, B box_C, A box_B, S box_A, SS box_S. D_E shares box_A with S, and D_R and DDR
			// share box_R.
			string _matchBox = _info["Desc"];
			if (_matchBox == "C")
			{
				mChestBottomSprite.spriteName = "box_D_1";
				mChestTopSprite.spriteName = "box_D_2";
			}
			else if (_matchBox == "B")
			{
				mChestBottomSprite.spriteName = "box_C_1";
				mChestTopSprite.spriteName = "box_C_2";
			}
			else if (_matchBox == "A")
			{
				mChestBottomSprite.spriteName = "box_B_1";
				mChestTopSprite.spriteName = "box_B_2";
			}
			else if (_matchBox == "S")
			{
				mChestBottomSprite.spriteName = "box_A_1";
				mChestTopSprite.spriteName = "box_A_2";
			}
			else if (_matchBox == "SS")
			{
				mChestBottomSprite.spriteName = "box_S_1";
				mChestTopSprite.spriteName = "box_S_2";
			}
			else if (_matchBox == "W")
			{
				mChestBottomSprite.spriteName = "box_W_1";
				mChestTopSprite.spriteName = "box_W_2";
			}
			else if (_matchBox == "X")
			{
				mChestBottomSprite.spriteName = "box_X_1";
				mChestTopSprite.spriteName = "box_X_2";
			}
			else if (_matchBox == "XX")
			{
				mChestBottomSprite.spriteName = "box_XX_1";
				mChestTopSprite.spriteName = "box_XX_2";
			}
			else if (_matchBox == "Y")
			{
				mChestBottomSprite.spriteName = "box_Y_1";
				mChestTopSprite.spriteName = "box_Y_2";
			}
			else if (_matchBox == "D_R" || _matchBox == "DDR")
			{
				mChestBottomSprite.spriteName = "box_R_1";
				mChestTopSprite.spriteName = "box_R_2";
			}
			else if (_matchBox == "D_B")
			{
				mChestBottomSprite.spriteName = "box_DB_1";
				mChestTopSprite.spriteName = "box_DB_2";
			}
			else if (_matchBox == "D_G")
			{
				mChestBottomSprite.spriteName = "box_G_1";
				mChestTopSprite.spriteName = "box_G_2";
			}
			else if (_matchBox == "D_W")
			{
				mChestBottomSprite.spriteName = "box_DW_1";
				mChestTopSprite.spriteName = "box_DW_2";
			}
			else if (_matchBox == "D_E")
			{
				mChestBottomSprite.spriteName = "box_A_1";
				mChestTopSprite.spriteName = "box_A_2";
			}
			else if (_matchBox == "PVP")
			{
				mChestBottomSprite.spriteName = "box_P_1";
				mChestTopSprite.spriteName = "box_P_2";
			}
			mItemCountLabel[1].text = "X " + _info["Count"];
		}
		else if (_type == "Hero")
		{
			mItemList[0].SetActive(false);
			mItemList[1].SetActive(false);
			mItemList[2].SetActive(true);
			mItemList[3].SetActive(false);
			mItemList[4].SetActive(false);

			string _key = _info["Desc"];
			mHeroSprite.gameObject.SetActive(true);
			mHeroRandom.gameObject.SetActive(false);

			// For Hero mail, Desc is the full hero key, and the icon name is read from the hero
			// XML data.
			mHeroSprite.spriteName = csPlayerInfoManager.GetInstance().GetXmlData("Hero", _key, "Icon");
			mItemCountLabel[2].text = "X " + _info["Count"];
		}
		else if (_type == "RandomHero" || _type == "ValentineHero" || _type == "BigThree")
		{
			mItemList[0].SetActive(false);
			mItemList[1].SetActive(false);
			mItemList[2].SetActive(true);
			mItemList[3].SetActive(false);
			mItemList[4].SetActive(false);

			var grade = _info["Desc"];
			mHeroSprite.gameObject.SetActive(false);
			mHeroRandom.gameObject.SetActive(true);

			// For random hero mail, Desc is a grade, so "SS" gives "Ui_Icon_RandomSS". The count
			// label is fixed at one.
			mHeroRandom.spriteName = "Ui_Icon_Random" + grade;
			mItemCountLabel[2].text = "X 1";
		}
		else if (_type == "Item")
		{
			mItemList[0].SetActive(false);
			mItemList[1].SetActive(false);
			mItemList[2].SetActive(false);
			mItemList[3].SetActive(true);
			mItemList[4].SetActive(false);

			string _key = _info["Desc"];
			// No count label is written for a single item.
			mItemSprite.spriteName = csGameInfoController.GetInstance().GetItemXmlInfo("Item", _key, "Icon");
		}
		else if(_type == "RandomItem")
		{
			mItemList[0].SetActive(false);
			mItemList[1].SetActive(false);
			mItemList[2].SetActive(false);
			mItemList[3].SetActive(false);
			mItemList[4].SetActive(true);
			mItemCountLabel[4].text = "X " + _info["Count"];
		}
		else if (_type == "Month" ||
			_type == "Starting" ||
			_type == "Legend" ||
			_type == "Class_S_Package" ||
			_type == "Class_SS_Package" ||
			_type == "Class_SS_Random" ||
			_type == "Class_S_Random" ||
			_type == "Honor_Package" ||
			_type == "Devil_Package" ||
			_type == "AutoBoxOpen" ||
			_type == "AutoBoxOpen_Coupon" ||
			_type == "salarywarrior_package_rank_ss3" ||
			_type == "salarywarrior_package_rank_ss6")
		{
			// All package types share panel 0 with the package icon and a count of 1.
			mItemList[0].SetActive(true);
			mItemList[1].SetActive(false);
			mItemList[2].SetActive(false);
			mItemList[3].SetActive(false);
			mItemList[4].SetActive(false);
			mMoneySprite.spriteName = "Ui_Icon_Package";
			mItemCountLabel[0].text = "1";
		}
		else if (_type == "DungeonTicket")
		{
			//ticket
			mItemList[0].SetActive(true);
			mItemList[1].SetActive(false);
			mItemList[2].SetActive(false);
			mItemList[3].SetActive(false);
			mItemList[4].SetActive(false);
			mMoneySprite.spriteName = "Ui_Icon_Battle";
			mItemCountLabel[0].text = "X " + _info["Count"];
		}

		//서버 상태값 변경
		if(mSelectMail["STATE"] == "NEW")
		{
			// A new non-notice mail becomes read. A notice has nothing to claim, so opening it,
			// whether NEW or READ, marks it rewarded at once. The returned list replaces the rows'
			// source.
			if (_type != "NOTICE")
			{
				mMailDataContailner = mMailServerController.ChangeReadState("key_" + _info["Pid"]);
			}
			else 
			{
				mMailDataContailner = mMailServerController.GetRewarded("key_" + _info["Pid"]);
			}
		}
		else
		{
			if (mSelectMail["STATE"] == "READ" && _type == "NOTICE")
			{
				mMailDataContailner = mMailServerController.GetRewarded("key_" + _info["Pid"]);
			}
		}

	}

	/// <summary>
	/// Grants the reward of mSelectMail by its "item" type and marks the mail rewarded through the
	/// server controller. When a slot check refuses a reward, the mail stays unclaimed and a
	/// message is shown.
	/// </summary>
	public void ButtonActionGetItem()
	{
		// Without a carrier or LAN connection, nothing is granted and Text_1_388 is shown.
		if(this.CheckNetwork())
		{
			// Skips mail already claimed, notices, and clicks made while a random hero draw holds
			// mGetButtonState false.
			if(mSelectMail["STATE"] != "GETITEM" && mSelectMail["item"] != "NOTICE" && mGetButtonState)
			{
				// Every server call below adds "key_" again. Stripping it first keeps a Pid of
				// "key_5" from turning into "key_key_5".
				if (mSelectMail["Pid"].Contains("key_"))
				{
					mSelectMail["Pid"] = mSelectMail["Pid"].Replace("key_", string.Empty);
				}

				// The sound plays before any room check, so it also plays when a reward is then
				// refused.
				csBGMManager.PlayEffect("Sound_0_03_boxopen_itemget");		//열쇠 재화 획득 사운드
				string _type = mSelectMail["item"];
				if (_type == "Gold" || _type == "Gem" || _type == "Honor" || _type == "RainBow" || _type == "DarkGem")
				{
					//재화
					csCashItemInfoManager.GetInstance().AddItemCount("Current" + _type, mSelectMail["Count"], false);
					mGetPopup.ShowGetPopup(_type, mSelectMail["Count"], string.Empty);
					mMainController.RefreshCharge();
					mMailDataContailner = mMailServerController.GetRewarded("key_" + mSelectMail["Pid"]);
				}
				else if (_type == "ItemBox")
				{
					//박스
					var boxCount = int.Parse(mSelectMail["Count"]);
					var checkCount = boxCount - 1;
          
					string _boxType = string.Empty;
					string addBoxSetting = csPlayerSecure.GetInstance().GetString("GetIncentiveState_12");
					// When incentive 12 is "Y", add-box slots are tried first, and an empty stored
					// count means one open slot. Example: 3 boxes, 5 open, 1 held: 5 > 1 + 2, so
					// they fit.
					if (addBoxSetting == "Y")
					{
						string openAdBoxCountString = csPlayerSecure.GetInstance().GetString("OpenAddBoxSlotCount");
						openAdBoxCountString = openAdBoxCountString.Replace("Count_", string.Empty);
						if (openAdBoxCountString == string.Empty)
						{
							openAdBoxCountString = "1";
						}

						int openAddBoxCount = int.Parse(openAdBoxCountString);
						int havAddBoxCount =
							int.Parse(csGameInfoController.GetInstance().GetItemCount("AddBox"));
						if (openAddBoxCount > (havAddBoxCount + checkCount))
						{
							_boxType = "AddBox";
						}
					}

					// Fallback: boxes and items share the hero item slots, so both held counts are
					// taken from the open count.
					if (_boxType == string.Empty)
					{
						// 장착 슬롯 카운트
						string _openBoxCount = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
						_openBoxCount = _openBoxCount.Replace("Count_", string.Empty);
						int _openCount = int.Parse(_openBoxCount);

						// 보유 박스 카운트
						string _boxCount = csGameInfoController.GetInstance().GetItemCount("Box");
						int _haveBoxCount = int.Parse(_boxCount);

						// 보유 아이템 카운트
						string _itemCount = csGameInfoController.GetInstance().GetItemCount("Item");
						int _haveItemCount = int.Parse(_itemCount);
						if (_openCount > (_haveBoxCount + _haveItemCount + checkCount))
						{
							_boxType = "Box";
						}
					}

					// _boxType only acts as a flag; BoxGet is never told which kind of slot had
					// room.
					if (_boxType != string.Empty)
					{
						// One BoxGet per box. Desc picks the number and label passed on; Desc
						// values not listed, such as C, B, A, S, X, XX and Y, take 0 with "EVENT".
						for (int i = 0; i < boxCount; ++i)
						{
							if (mSelectMail["Desc"] == "SS")
							{
								mMainController.BoxGet(null, mSelectMail["Desc"], 7, "EVENT", true);
							}
							else if (mSelectMail["Desc"] == "W")
							{
								mMainController.BoxGet(null, mSelectMail["Desc"], 8, "EVENT", true);
							}
							else if (mSelectMail["Desc"] == "Q")
							{
								mMainController.BoxGet(null, mSelectMail["Desc"], 9, "EVENT", true);
							}
							else if (mSelectMail["Desc"] == "D_R")
							{
								mMainController.BoxGet(null, mSelectMail["Desc"], 10, "Red", false);
							}
							else if (mSelectMail["Desc"] == "D_B")
							{
								mMainController.BoxGet(null, mSelectMail["Desc"], 10, "Blue", false);
							}
							else if (mSelectMail["Desc"] == "D_W")
							{
								mMainController.BoxGet(null, mSelectMail["Desc"], 10, "Wind", false);
							}
							else if (mSelectMail["Desc"] == "D_G")
							{
								mMainController.BoxGet(null, mSelectMail["Desc"], 10, "Earth", false);
							}
							else if (mSelectMail["Desc"] == "DDR")
							{
								mMainController.BoxGet(null, mSelectMail["Desc"], 10, "Red", true);
							}
							else if (mSelectMail["Desc"] == "D_E")
							{
								mMainController.BoxGet(null, mSelectMail["Desc"], 10, "EVENT", true);
							}
							else if (mSelectMail["Desc"] == "PVP")
							{
								mMainController.BoxGet(null, mSelectMail["Desc"], 12, "PVP", true);
							}
							else
							{
								mMainController.BoxGet(null, mSelectMail["Desc"], 0, "EVENT", true);
							}
						}
						// This popup gets the grade (Desc) as its second argument, not the count.
						mGetPopup.ShowGetPopup(_type, mSelectMail["Desc"], string.Empty);
						mMailDataContailner = mMailServerController.GetRewarded("key_" + mSelectMail["Pid"]);
					}
					else
					{
						mMainController.ShowSysMessage(LO.UILabelString("Text_1_122"), 3.0f);
					}
				}
				else if (_type == "Hero")
				{
					// Desc is the hero key itself. The mail is marked rewarded only when
					// HeroGetSetting gave something; a closed slot leaves it claimable.
					bool _settingState = HeroGetSetting(mSelectMail["Desc"]);
					if (_settingState)
					{
						mMailDataContailner = mMailServerController.GetRewarded("key_" + mSelectMail["Pid"]);
					}
				}
				else if (_type == "RandomHero")
				{
					// Cleared for the whole draw and set back at the end of this branch.
					mGetButtonState = false;
					var grade = mSelectMail["Desc"];

					// The grade picks which pool is copied. Grades other than C, B, A, S and SS
					// leave the list null.
					List<int> _curRandomList = null;
					if (grade == "C")
					{
						_curRandomList = new List<int>(mRandomCList);
					}
					else if (grade == "B")
					{
						_curRandomList = new List<int>(mRandomBList);
					}
					else if (grade == "A")
					{
						_curRandomList = new List<int>(mRandomAList);
					}
					else if (grade == "S")
					{
						_curRandomList = new List<int>(mRandomSList);
					}
					else if (grade == "SS")
					{
						_curRandomList = new List<int>(mRandomSSList);
					}

					// Unity's integer Random.Range excludes the upper bound, so limit is a valid
					// index.
					var limit = Random.Range(0, _curRandomList.Count);

					mRandomHerokey = _curRandomList[limit].ToString();
					mRandomHeroState = false;
					// HeroKeySettig may replace mRandomHerokey with another pick. The key is
					// padded afterwards, so 5 becomes "Hero_05".
					if (HeroKeySettig(_curRandomList, limit))
					{
						if (mRandomHerokey.Length == 1)
						{
							mRandomHerokey = "0" + mRandomHerokey;
						}

						bool isYeah = HeroGetSetting("Hero_" + mRandomHerokey);
						if (isYeah)
						{
							mMailDataContailner = mMailServerController.GetRewarded("key_" + mSelectMail["Pid"]);
						}
					}
					else
					{
						// No hero in the pool has room. The grade fills the message, and the mail
						// is still marked rewarded, so it is used up without a hero.
						var uiText = LO.UILabelString("Text_1_325");
						uiText = uiText.Replace("[VALUE]", grade);
						mMainController.ShowSysMessage(uiText, 3.0f);
						mMailDataContailner = mMailServerController.GetRewarded("key_" + mSelectMail["Pid"]);
					}
					mGetButtonState = true;
				}
				else if (_type == "ValentineHero")
				{
					mGetButtonState = false;
					var grade = mSelectMail["Desc"];

					List<int> _curRandomList = null;

					// The Valentine pool ignores Desc, which only fills the failure message. Its
					// keys are all two digits, so the padding below never applies.
					_curRandomList = new List<int>(mRandomSSListValentine);

					var limit = Random.Range(0, _curRandomList.Count);

					mRandomHerokey = _curRandomList[limit].ToString();
					mRandomHeroState = false;
					if (HeroKeySettig(_curRandomList, limit))
					{
						if (mRandomHerokey.Length == 1)
						{
							mRandomHerokey = "0" + mRandomHerokey;
						}

						bool isYeah = HeroGetSetting("Hero_" + mRandomHerokey);
						if (isYeah)
						{
							mMailDataContailner = mMailServerController.GetRewarded("key_" + mSelectMail["Pid"]);
						}
					}
					else
					{
						var uiText = LO.UILabelString("Text_1_325");
						uiText = uiText.Replace("[VALUE]", grade);
						mMainController.ShowSysMessage(uiText, 3.0f);
						mMailDataContailner = mMailServerController.GetRewarded("key_" + mSelectMail["Pid"]);
					}
					mGetButtonState = true;
				}
				else if (_type == "BigThree")
				{
					mGetButtonState = false;
					var grade = mSelectMail["Desc"];

					List<int> _curRandomList = null;

					// The BigThree pool also ignores Desc. It holds 59..84, so padding never
					// applies here either.
					_curRandomList = new List<int>(mRandomSSListBigThree);

					var limit = Random.Range(0, _curRandomList.Count);

					mRandomHerokey = _curRandomList[limit].ToString();
					mRandomHeroState = false;
					if (HeroKeySettig(_curRandomList, limit))
					{
						if (mRandomHerokey.Length == 1)
						{
							mRandomHerokey = "0" + mRandomHerokey;
						}

						bool isYeah = HeroGetSetting("Hero_" + mRandomHerokey);
						if (isYeah)
						{
							mMailDataContailner = mMailServerController.GetRewarded("key_" + mSelectMail["Pid"]);
						}
					}
					else
					{
						var uiText = LO.UILabelString("Text_1_325");
						uiText = uiText.Replace("[VALUE]", grade);
						mMainController.ShowSysMessage(uiText, 3.0f);
						mMailDataContailner = mMailServerController.GetRewarded("key_" + mSelectMail["Pid"]);
					}
					mGetButtonState = true;
				}
				else if (_type == "Item")
				{
					//KEY
					string _itemCount = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
					_itemCount = _itemCount.Replace("Count_", string.Empty);
					int _openCount = int.Parse(_itemCount);

					string _boxCount = csGameInfoController.GetInstance().GetItemCount("Box");
					int _haveBoxCount = int.Parse(_boxCount);

					string _haveItemCount = csGameInfoController.GetInstance().GetItemCount("Item");
					int _itemHaveCount = int.Parse(_haveItemCount);
					if (_openCount > (_haveBoxCount + _itemHaveCount))
					{
						Dictionary<string, string> _addItemContainer = new Dictionary<string, string>();
						_addItemContainer.Add("Key", mSelectMail["Desc"]);
						_addItemContainer.Add("Level", "1");
						_addItemContainer.Add("ItemLockState", "UnLock");
						_addItemContainer.Add("UpgradeValue", "0");
						csGameInfoController.GetInstance().AddItemInfo("Item", _addItemContainer, false);

						mGetPopup.ShowGetPopup(_type, mSelectMail["Count"], mSelectMail["Desc"]);
						mMailDataContailner = mMailServerController.GetRewarded("key_" + mSelectMail["Pid"]);

						// The item button list exists only when the main controller has it, so it
						// is refreshed only then.
						if (mMainController.mItemButtonController != null)
						{
							mMainController.mItemButtonController.RefreshList();
						}
					}
					else
					{
						mMainController.ShowSysMessage(LO.UILabelString("Text_1_122"), 3.0f);
					}
				}
				else if (_type == "RandomItem")
				{
					//KEY
					string _itemCount = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
					_itemCount = _itemCount.Replace("Count_", string.Empty);
					int _openCount = int.Parse(_itemCount);

					string _boxCount = csGameInfoController.GetInstance().GetItemCount("Box");
					int _haveBoxCount = int.Parse(_boxCount);

					string _haveItemCount = csGameInfoController.GetInstance().GetItemCount("Item");
					int _itemHaveCount = int.Parse(_haveItemCount);
					if (_openCount > (_haveBoxCount + _itemHaveCount))
					{
						// Random.Range(3, 39) yields 3..38.
						string _addItemKey = "Item_Type_";
						int _itemIndex = Random.Range(3, 39);
						
						// 3 stays 3. 4..29 are tripled to 12..87 in steps of 3. 30..38 become
						// 82..90.
						if(_itemIndex > 3)
						{
							if(_itemIndex < 30)
							{
								_itemIndex += _itemIndex * 2;
							}
							else
							{
								_itemIndex += 52;	
							}
						}

						// 87 can come from 29 or 35 and becomes 86. Of 25..27, only 27 (from 9)
						// can occur, and it becomes 24.
						if(_itemIndex == 87)
						{
							_itemIndex = 86;
						}
						else if(_itemIndex == 25 || _itemIndex == 26 || _itemIndex == 27)
						{
							_itemIndex = 24;
						}
						
						string _itemkeyIndex = _itemIndex.ToString();
						
						// Only 3 has one digit, giving "Item_Type_03"; 5 gives "Item_Type_15".
						if(_itemkeyIndex.Length == 1)
						{
							_itemkeyIndex = "0" + _itemkeyIndex;
						}
						
						_addItemKey += _itemkeyIndex;

						// Here the mail is marked rewarded before the item is added, the opposite
						// order to the Item branch.
						mMailDataContailner = mMailServerController.GetRewarded("key_" + mSelectMail["Pid"]);
						Dictionary<string, string> _addItemContainer = new Dictionary<string, string>();
						_addItemContainer.Add("Key", _addItemKey);
						_addItemContainer.Add("Level", "1");
						_addItemContainer.Add("ItemLockState", "UnLock");
						_addItemContainer.Add("UpgradeValue", "0");
						csGameInfoController.GetInstance().AddItemInfo("Item", _addItemContainer, true);
            
						mGetPopup.ShowGetPopup("Item", mSelectMail["Count"], _addItemKey);

						if (mMainController.mItemButtonController != null)
						{
							mMainController.mItemButtonController.RefreshList();
						}
					}
					else
					{
						mMainController.ShowSysMessage(LO.UILabelString("Text_1_122"), 3.0f);
					}
				}
				else if (_type == "Month" ||
					_type == "Starting" ||
					_type == "Legend" ||
					_type == "Class_S_Package" ||
					_type == "Class_SS_Package" ||
					_type == "Class_SS_Random" ||
					_type == "Class_S_Random" ||
					_type == "Honor_Package" ||
					_type == "Devil_Package" ||
					_type == "AutoBoxOpen" ||
					_type == "AutoBoxOpen_Coupon" ||
					_type == "salarywarrior_package_rank_ss3" ||
					_type == "salarywarrior_package_rank_ss6")
				{
					// The in-app controller is looked up by object name on each claim. Listener
					// gets a product id string and null for the other two arguments.
					GameObject getInApp = GameObject.Find("InAppItemController");
					csInAppItemController _controller = getInApp.GetComponent<csInAppItemController>();

					// Most packages follow the same steps: grant through Listener, mark rewarded,
					// show Text_1_155, then close the read view, which also redraws the list.
					if (_type == "Month")
					{
						//salarywarrior_package_month
						_controller.Listener("salarywarrior_package_month", null, null);

						mMailDataContailner = mMailServerController.GetRewarded("key_" + mSelectMail["Pid"]);
						mMainController.ShowSysMessage(LO.UILabelString("Text_1_155"), 3.0f);
						this.ReadPopupClose();
						this.RefreshList();
					}
					else if (_type == "Starting")
					{
						string _openCountString = string.Empty;

						string addBoxSetting = csPlayerSecure.GetInstance().GetString("GetIncentiveState_12");
						if (addBoxSetting == "Y")
						{
							string openAdBoxCountString = csPlayerSecure.GetInstance().GetString("OpenAddBoxSlotCount");
							openAdBoxCountString = openAdBoxCountString.Replace("Count_", string.Empty);
							if (openAdBoxCountString == string.Empty)
							{
								openAdBoxCountString = "1";
							}

							int openAddBoxCount = int.Parse(openAdBoxCountString);
							int havAddBoxCount =
								int.Parse(csGameInfoController.GetInstance().GetItemCount("AddBox"));
							// Starting needs three free slots, the ItemBox test with checkCount 2.
							// Example: 6 add slots open and 3 held: 6 > 5, so it is granted.
							if (openAddBoxCount > (havAddBoxCount + 2))
							{
								_openCountString = "AddBox";
							}
						}

						if(_openCountString == string.Empty)
						{
							string _itemCount = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
							_itemCount = _itemCount.Replace("Count_", string.Empty);
							int _openCount = int.Parse(_itemCount);

							string _boxCount = csGameInfoController.GetInstance().GetItemCount("Box");
							int _haveBoxCount = int.Parse(_boxCount);

							string _haveItemCount =
								csGameInfoController.GetInstance().GetItemCount("Item");
							int _itemHaveCount = int.Parse(_haveItemCount);
							if (_openCount > (_haveBoxCount + _itemHaveCount + 2))
							{
								_openCountString = "Box";
							}
						}

						if (_openCountString != string.Empty)
						{
							//salarywarrior_package_starting
							_controller.Listener("salarywarrior_package_starting", null, null);

							mMailDataContailner = mMailServerController.GetRewarded("key_" + mSelectMail["Pid"]);
							mMainController.ShowSysMessage(LO.UILabelString("Text_1_155"), 3.0f);
							this.ReadPopupClose();
							this.RefreshList();
						}
						else
						{
							mMainController.ShowSysMessage(LO.UILabelString("Text_1_122"), 3.0f);
						}
					}
					else if (_type == "Legend")
					{
						string _openCountString = string.Empty;

						string addBoxSetting = csPlayerSecure.GetInstance().GetString("GetIncentiveState_12");
						if (addBoxSetting == "Y")
						{
							string openAdBoxCountString = csPlayerSecure.GetInstance().GetString("OpenAddBoxSlotCount");
							openAdBoxCountString = openAdBoxCountString.Replace("Count_", string.Empty);
							if (openAdBoxCountString == string.Empty)
							{
								openAdBoxCountString = "1";
							}

							int openAddBoxCount = int.Parse(openAdBoxCountString);
							int havAddBoxCount =
								int.Parse(csGameInfoController.GetInstance().GetItemCount("AddBox"));
							// Legend needs four free slots (+3): 6 open and 3 held gives 6 > 6,
							// which is false, so it falls through to the shared slots.
							if (openAddBoxCount > (havAddBoxCount + 3))
							{
								_openCountString = "AddBox";
							}
						}

						if (_openCountString == string.Empty)
						{
							string _itemCount = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
							_itemCount = _itemCount.Replace("Count_", string.Empty);
							int _openCount = int.Parse(_itemCount);

							string _boxCount = csGameInfoController.GetInstance().GetItemCount("Box");
							int _haveBoxCount = int.Parse(_boxCount);

							string _haveItemCount =
								csGameInfoController.GetInstance().GetItemCount("Item");
							int _itemHaveCount = int.Parse(_haveItemCount);
							if (_openCount > (_haveBoxCount + _itemHaveCount + 3))
							{
								_openCountString = "Box";
							}
						}

						if (_openCountString != string.Empty)
						{
							//salarywarrior_package_legend
							_controller.Listener("salarywarrior_package_legend", null, null);

							mMailDataContailner = mMailServerController.GetRewarded("key_" + mSelectMail["Pid"]);
							mMainController.ShowSysMessage(LO.UILabelString("Text_1_155"), 3.0f);
							this.ReadPopupClose();
							this.RefreshList();
						}
						else
						{
							mMainController.ShowSysMessage(LO.UILabelString("Text_1_122"), 3.0f);
						}
					}
					else if (_type == "Class_S_Package")
					{
						//salarywarrior_package_rank_s_Coupon
						_controller.Listener("salarywarrior_package_rank_s_Coupon", null, null);

						mMailDataContailner = mMailServerController.GetRewarded("key_" + mSelectMail["Pid"]);
						mMainController.ShowSysMessage(LO.UILabelString("Text_1_155"), 3.0f);
						this.ReadPopupClose();
						this.RefreshList();

					}
					else if (_type == "Class_SS_Package")
					{
						//salarywarrior_package_rank_ss_Coupon
						_controller.Listener("salarywarrior_package_rank_ss_Coupon", null, null);

						mMailDataContailner = mMailServerController.GetRewarded("key_" + mSelectMail["Pid"]);
						mMainController.ShowSysMessage(LO.UILabelString("Text_1_155"), 3.0f);
						this.ReadPopupClose();
						this.RefreshList();
					}
					else if (_type == "Class_SS_Random")
					{
						_controller.Listener("Class_SS_Random", null, null);

						mMailDataContailner = mMailServerController.GetRewarded("key_" + mSelectMail["Pid"]);
						mMainController.ShowSysMessage(LO.UILabelString("Text_1_155"), 3.0f);
						this.ReadPopupClose();
						this.RefreshList();
					}
					else if (_type == "Class_S_Random")
					{
						_controller.Listener("Class_S_Random", null, null);

						mMailDataContailner = mMailServerController.GetRewarded("key_" + mSelectMail["Pid"]);
						mMainController.ShowSysMessage(LO.UILabelString("Text_1_155"), 3.0f);
						this.ReadPopupClose();
						this.RefreshList();
					}
					else if (_type == "Honor_Package")
					{
						//salarywarrior_package_honor
						_controller.Listener("salarywarrior_package_honor", null, null);

						mMailDataContailner = mMailServerController.GetRewarded("key_" + mSelectMail["Pid"]);
						mMainController.ShowSysMessage(LO.UILabelString("Text_1_155"), 3.0f);
						this.ReadPopupClose();
						this.RefreshList();
					}
					else if (_type == "Devil_Package")
					{
						//salarywarrior_package_devilbox
						_controller.Listener("salarywarrior_package_devilbox", null, null);

						mMailDataContailner = mMailServerController.GetRewarded("key_" + mSelectMail["Pid"]);
						mMainController.ShowSysMessage(LO.UILabelString("Text_1_155"), 3.0f);
						this.ReadPopupClose();
						this.RefreshList();
					}
					else if (_type == "AutoBoxOpen")
					{
						// Granted here, not through Listener: one InAppCount and 100 gems, both
						// auto-open flags set, and auto box opening started at once.
						csCashItemInfoManager.GetInstance().AddItemCount("InAppCount", "1", false);
						csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "100", false);

						csPlayerSecure.GetInstance().SetString("EventSlot_12", "Y");
						csPlayerSecure.GetInstance().SetString("BoxAutoOpenState", "Y");
						mMainController.RefreshCharge();
						mMainController.AutoBoxOpenStart();
						// The shop event list is refreshed only when a shop controller exists.
						if (mMainController.mPopupController.mShopController != null)
						{
							mMainController.mPopupController.mShopController.mEventPopupController.RefreshList();
						}

						mMailDataContailner = mMailServerController.GetRewarded("key_" + mSelectMail["Pid"]);
						mMainController.ShowSysMessage(LO.UILabelString("Text_1_155"), 3.0f);
						this.ReadPopupClose();
						this.RefreshList();
					}
					else if (_type == "AutoBoxOpen_Coupon")
					{
						// The coupon variant sets the same flags and starts auto-open, but adds no
						// gems or InAppCount.
						csPlayerSecure.GetInstance().SetString("EventSlot_12", "Y");
						csPlayerSecure.GetInstance().SetString("BoxAutoOpenState", "Y");
						mMainController.RefreshCharge();
						mMainController.AutoBoxOpenStart();
						if (mMainController.mPopupController.mShopController != null)
						{
							mMainController.mPopupController.mShopController.mEventPopupController.RefreshList();
						}

						mMainController.ShowSysMessage(LO.UILabelString("Text_1_155"), 3.0f);
						mMailDataContailner = mMailServerController.GetRewarded("key_" + mSelectMail["Pid"]);
						this.ReadPopupClose();
						this.RefreshList();
					}
					else if (_type == "salarywarrior_package_rank_ss3")
					{
						_controller.Listener("salarywarrior_package_rank_ss3_Coupon", null, null);

						mMailDataContailner = mMailServerController.GetRewarded("key_" + mSelectMail["Pid"]);
						mMainController.ShowSysMessage(LO.UILabelString("Text_1_155"), 3.0f);
						this.ReadPopupClose();
						this.RefreshList();

					}
					else if (_type == "salarywarrior_package_rank_ss6")
					{
						_controller.Listener("salarywarrior_package_rank_ss6_Coupon", null, null);

						mMailDataContailner = mMailServerController.GetRewarded("key_" + mSelectMail["Pid"]);
						mMainController.ShowSysMessage(LO.UILabelString("Text_1_155"), 3.0f);
						this.ReadPopupClose();
						this.RefreshList();

					}
					// Runs after every package branch, including a Starting or Legend claim
					// refused for lack of slots.
					mMainController.RefreshCharge();
				}
				else if (_type == "DungeonTicket")
				{
					// Stored as "Count_N", and an empty value counts as 3. Example: "Count_2" plus
					// a mail Count of 5 stores "Count_7". No slot limit applies.
					string _boxCount = csPlayerSecure.GetInstance().GetString("DungeonTicketCount");
					_boxCount = _boxCount.Replace("Count_", string.Empty);
					if (_boxCount == string.Empty)
					{
						_boxCount = "3";
					}

					int _openCount = int.Parse(_boxCount);
					int _ticketCount = int.Parse(mSelectMail["Count"]);
					_openCount += _ticketCount;
					csPlayerSecure.GetInstance().SetString("DungeonTicketCount", "Count_" + _openCount.ToString());
					mMainController.ShowSysMessage(LO.UILabelString("Text_1_155"), 3.0f);
					mMailDataContailner = mMailServerController.GetRewarded("key_" + mSelectMail["Pid"]);
					this.ReadPopupClose();
					this.RefreshList();
				}

			}
		}
		else
		{
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"), 3.0f);
		}
	}

	/// <summary>
	/// Hides the read view and redraws the page, so a claim or state change shows in the rows.
	/// </summary>
	public void ReadPopupClose()
	{
		mReadPopupObj.SetActive(false);
		this.RefreshList();
	}

	/// <summary>
	/// Deletes every claimed (GETITEM) mail; mails in other states stay.
	/// </summary>
	public void ButtonAcionDeleteMail()
	{
		// The loop reads the list held when the method starts. Each DeleteMail result replaces the
		// field, and the final redraw uses the last one.
		var container =  mMailDataContailner;

		for(int i = 0; i < container.Count; ++i)
		{
			if(container[i]["STATE"] == "GETITEM")
			{
				mMailDataContailner = mMailServerController.DeleteMail("key_" + container[i]["Pid"]);
			}
		}

		this.RefreshList();
	}

	/// <summary>
	/// First press closes only the read view. With it closed, clears the main popup state, resets
	/// the popup controller and destroys this popup.
	/// </summary>
	public override void ButtonActionClose()
	{
		if(mReadPopupObj.activeSelf)
		{
			ReadPopupClose();

		}
		else
		{
			mMainController.mPopupState = false;

			mMainController.mPopupController.ResetState();
			Destroy(this.gameObject);
		}
	}

	/// <summary>
	/// Checks whether the hero at _index can take one more copy. If not, it drops that key, picks a
	/// random one from the rest and tries again. A true result means the hero in mRandomHerokey is
	/// not owned or still has room.
	/// </summary>
	private bool HeroKeySettig(List<int> _list, int _index)
	{
		// The list is copied so removals never touch the caller's list.
		var heroKeySetting = new List<int>(_list);
		bool _haveInHouse = false;
		string _heroKey = heroKeySetting[_index].ToString();
		if (_heroKey.Length == 1)
		{
			_heroKey = "0" + _heroKey;
		}

		// Searches the roster, then the house. The house popup that HeroGet also checks is not
		// searched here.
		int _heroIndex = csPlayerInfoManager.GetInstance().HaveHeroState("Hero_" + _heroKey);
		if (_heroIndex == -1)
		{
			_heroIndex = csPlayerInfoManager.GetInstance().HouseHaveHeroState("Hero_" + _heroKey);
			if (_heroIndex != -1)
			{
				_haveInHouse = true;
			}
		}

		if (_heroIndex != -1)
		{
			int _curHeroHave = 0;
			int _curHeroUpLevel = 0;
			if (!_haveInHouse)
			{
				_curHeroHave = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(_heroIndex, "HeroCount"));
				_curHeroUpLevel = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(_heroIndex, "HeroUpGradeCount"));
			}
			else
			{
				_curHeroHave = int.Parse(csPlayerInfoManager.GetInstance().GetHouseHeroInfo(_heroIndex, "HeroCount"));
				_curHeroUpLevel = int.Parse(csPlayerInfoManager.GetInstance().GetHouseHeroInfo(_heroIndex, "HeroUpGradeCount"));
			}

			Dictionary<string, string> _heroXmlData = csPlayerInfoManager.GetInstance().GetXmlData("Hero", "Hero_" + _heroKey);

			int HeroLevelMax = int.Parse(_heroXmlData["GradeMax"]);

			// Copies still needed to reach GradeMax. Levels below 9 need level + 1, so upgrade 7
			// with GradeMax 10 needs 8 + 9 + 10 = 27. From level 9 on, HONOR heroes need 9 + (i -
			// 8) * 5 (14 at level 9), others need 10.
			int curLimit = 0;
			for (int i = _curHeroUpLevel; i < HeroLevelMax; ++i)
			{
				if (i < 9)
				{
					curLimit += (i + 1);
				}
				else
				{
					if (_heroXmlData["BuyPriceType"] == "HONOR")
					{
						curLimit += 9 + ((i - 8) * 5);
					}
					else
					{
						curLimit += 10;
					}
				}
			}

			// Held copies below that total leave room for one more copy.
			if (curLimit > _curHeroHave)
			{
				mRandomHeroState = true;
				return mRandomHeroState;
			}
			else
			{
				// The last candidate is full too, so nothing in the pool can be given.
				if (heroKeySetting.Count < 2)
				{
					mRandomHeroState = false;
					return mRandomHeroState;
				}
				else
				{
					// Each retry removes one key, so the recursion stops after at most the list
					// length. The nested return value is dropped, but it sets mRandomHeroState,
					// which the final return passes back.
					heroKeySetting.RemoveAt(_index);
					_index = Random.Range(0, heroKeySetting.Count);
					mRandomHerokey = heroKeySetting[_index].ToString();
					HeroKeySettig(heroKeySetting, _index);
				}
			}
		}
		else
		{
			// A hero not owned anywhere can always be added.
			mRandomHeroState = true;
			return mRandomHeroState;
		}

		return mRandomHeroState;
	}

	/// <summary>
	/// Gives hero _key. Below 12 heroes, the slot stored under "OpenHeroButtonSlot_&lt;count&gt;"
	/// must be "Y". At 12 or more, only a hero already owned somewhere can be given, as an extra
	/// copy or as currency. A hero already at its cap is paid out by HeroGet, and the popup here
	/// shows that price. Returns whether anything was given.
	/// </summary>
	private bool HeroGetSetting(string _key)
	{
		int _haveHeroCount = csPlayerInfoManager.GetInstance().GetHeroCount();

		//보유한 영웅 카운트에 맞는 슬롯을 가져온다.
		string _slotKey = "OpenHeroButtonSlot_" + _haveHeroCount.ToString();
		// Holding 5 heroes reads "OpenHeroButtonSlot_5"; only the exact value "Y" counts as open.
		string _isOpenSlot = csPlayerSecure.GetInstance().GetString(_slotKey);

		// Searches the roster, house and house popup. The result is used only in the branch for 12
		// or more heroes.
		int _heroIndex = csPlayerInfoManager.GetInstance().HaveHeroState(_key);
		if (_heroIndex == -1)
		{
			_heroIndex = csPlayerInfoManager.GetInstance().HouseHaveHeroState(_key);
			if (_heroIndex == -1)
			{
				_heroIndex = csPlayerInfoManager.GetInstance().HousePopupHaveHeroState(_key);
			}
		}

		if (_haveHeroCount < 12)
		{
			//영웅 슬롯이 부족하지 않으면
			if (_isOpenSlot == "Y")
			{
				//현재 영웅이 보유하고 있는지 체크
				string _checkType = this.HeroGet(_key);
				// A new hero or copy shows class and key. A payout shows the currency name, the
				// BuyPrice and Desc, which for random heroes is the grade, not the key.
				if(_checkType == "Hero")
				{
					var _heroClass = csPlayerInfoManager.GetInstance().GetXmlData("Hero", _key, "Class");
					mGetPopup.ShowGetPopup(_checkType, _heroClass, _key);
				}
				else
				{
					mMainController.RefreshCharge();
					mGetPopup.ShowGetPopup(_checkType, csPlayerInfoManager.GetInstance().GetXmlData("Hero", _key, "BuyPrice"), mSelectMail["Desc"]);
				}
				
				return true;
			}
			else
			{
				mMainController.ShowSysMessage(LO.UILabelString("Text_1_133"), 3.0f);

				return false;
			}
		}
		else
		{
			if (_heroIndex != -1)
			{
				string _checkType = this.HeroGet(_key);
				if (_checkType == "Hero")
				{
					var _heroClass = csPlayerInfoManager.GetInstance().GetXmlData("Hero", _key, "Class");
					mGetPopup.ShowGetPopup(_checkType, _heroClass, _key);
				}
				else
				{
					mMainController.RefreshCharge();
					mGetPopup.ShowGetPopup(_checkType, csPlayerInfoManager.GetInstance().GetXmlData("Hero", _key, "BuyPrice"), mSelectMail["Desc"]);
				}
				return true;
			}
			else
			{
				mMainController.ShowSysMessage(LO.UILabelString("Text_1_133"), 3.0f);

				return false;
			}
		}
	}

	/// <summary>
	/// Adds _key as a new hero, adds one copy, or, when the hero is at its copy cap, pays its
	/// BuyPrice. Returns "Hero" or the currency name paid.
	/// </summary>
	private string HeroGet(string _key)
	{
		string returnString = string.Empty;
		bool _haveInHouse = false;
		bool _haveInHousePopup = false;
		// Searches the roster, house and house popup in that order. The flags record where the
		// hero was found, so the count is written back to that same store.
		int _heroIndex = csPlayerInfoManager.GetInstance().HaveHeroState(_key);
		if(_heroIndex == -1)
		{
			_heroIndex = csPlayerInfoManager.GetInstance().HouseHaveHeroState(_key);
			if(_heroIndex != -1)
			{
				_haveInHouse = true;
			}
			else
			{
				_heroIndex = csPlayerInfoManager.GetInstance().HousePopupHaveHeroState(_key);
				if(_heroIndex != -1)
				{
					_haveInHousePopup = true;
				}
			}
		}

		var _heroData = csPlayerInfoManager.GetInstance().GetXmlData("Hero", _key);

		//보유하지 않은 용사 추가
		if (_heroIndex == -1)
		{
			// A new hero starts at level 1 with no extra copies and no upgrades. Its die time and
			// current HP are stored as separate secure strings, not in this record.
			returnString = "Hero";
			Dictionary<string, string> _heroContainer = new Dictionary<string, string>();
			_heroContainer.Add("Key", _key);
			_heroContainer.Add("Level", "1");
			_heroContainer.Add("BattleState", "Ready");

			_heroContainer.Add("CurrentDieTimeIng", "0");
			csPlayerSecure.GetInstance().SetString("DieTimeIng_" + _key, "Time_0");

			// 서버시간
			_heroContainer.Add("DieServerTime", "0");
			_heroContainer.Add("AttackType", _heroData["AttackType"]);
			_heroContainer.Add("AttackCount", _heroData["AttackCount"]);

			// Short and Sturn use "Attack", and Spear uses "Degger", on the base model. Gold has
			// its own model. Every other type uses the arrow model, and types other than Long,
			// Magic and Bullet get no AttackTriger entry.
			if (_heroData["AttackType"] == "Short" ||
				_heroData["AttackType"] == "Sturn" ||
				_heroData["AttackType"] == "Spear")
			{
				if (_heroData["AttackType"] == "Short" ||
					_heroData["AttackType"] == "Sturn")
				{
					_heroContainer.Add("AttackTriger", "Attack");
				}
				else if (_heroData["AttackType"] == "Spear")
				{
					_heroContainer.Add("AttackTriger", "Degger");
				}

				_heroContainer.Add("HeroObjName", "char/Character_Base");
			}
			else if (_heroData["AttackType"] == "Gold")
			{
				_heroContainer.Add("AttackTriger", "Attack");
				_heroContainer.Add("HeroObjName", "char/CharacterGold_Base");
			}
			else
			{
				if (_heroData["AttackType"] == "Long")
				{
					_heroContainer.Add("AttackTriger", "Arrow");
				}
				else if (_heroData["AttackType"] == "Magic")
				{
					_heroContainer.Add("AttackTriger", "Magic");
				}
				else if (_heroData["AttackType"] == "Bullet")
				{
					_heroContainer.Add("AttackTriger", "Bullet");
				}
				_heroContainer.Add("HeroObjName", "char/CharacterArrow_Base");
			}

			csPlayerSecure.GetInstance().SetString("CurrentHp_" + _key, "Hp_" + _heroData["MaxHp"]);
			_heroContainer.Add("DieTimeAddCount", "0");

			// 체력 회복시간
			_heroContainer.Add("CurrentDieTime", _heroData["DieTime"]);

			// 보유 수량
			_heroContainer.Add("HeroCount", "0");
			// 강화 수치
			_heroContainer.Add("HeroUpGradeCount", "0");

			_heroContainer.Add("Class", _heroData["Class"]);
			csPlayerInfoManager.GetInstance().AddHeroInfoDic(_heroContainer, true);
		}
		else
		{
			int _curHeroHave = 0;
			int _curHeroUpLevel = 0;
			if (_haveInHouse)
			{
				_curHeroHave = int.Parse(csPlayerInfoManager.GetInstance().GetHouseHeroInfo(_heroIndex, "HeroCount"));
				_curHeroUpLevel = int.Parse(csPlayerInfoManager.GetInstance().GetHouseHeroInfo(_heroIndex, "HeroUpGradeCount"));
			}
			else if (_haveInHousePopup)
			{
				_curHeroHave = int.Parse(csPlayerInfoManager.GetInstance().GetHousePopupInfo(_heroIndex, "HeroCount"));
				_curHeroUpLevel = int.Parse(csPlayerInfoManager.GetInstance().GetHousePopupInfo(_heroIndex, "HeroUpGradeCount"));
			}
			else
			{
				_curHeroHave = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(_heroIndex, "HeroCount"));
				_curHeroUpLevel = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(_heroIndex, "HeroUpGradeCount"));
			}

			// Same copy cap as HeroKeySettig. The random draw relies on it to predict whether a
			// copy will be added here.
			int HeroLevelMax = int.Parse(_heroData["GradeMax"]);

			int curLimit = 0;
			for (int i = _curHeroUpLevel; i < HeroLevelMax; ++i)
			{
				if (i < 9)
				{
					curLimit += (i + 1);
				}
				else
				{
					if (_heroData["BuyPriceType"] == "HONOR")
					{
						curLimit += 9 + ((i - 8) * 5);
					}
					else
					{
						curLimit += 10;
					}
				}
			}

			// Room left: the count goes up by one in the store where the hero was found.
			if (curLimit > _curHeroHave)
			{
				returnString = "Hero";
				++_curHeroHave;
				if(_haveInHouse)
				{
					csPlayerInfoManager.GetInstance().SetHouseHeroInfo(_heroIndex, "HeroCount", _curHeroHave.ToString());
				}
				else if(_haveInHousePopup)
				{
					csPlayerInfoManager.GetInstance().SetHousePopupInfo(_heroIndex, "HeroCount", _curHeroHave.ToString());
				}
				else
				{
					csPlayerInfoManager.GetInstance().SetHeroInfo(_heroIndex, "HeroCount", _curHeroHave.ToString(), false);
				}
			}
			else
			{
				// At the cap, BuyPriceType is renamed to the currency counter (HONOR to Honor, ZEM
				// to Gem, GOLD to Gold; others unchanged). BuyPrice is added to that counter and
				// the data is saved.
				var _buyPriceType = csPlayerInfoManager.GetInstance().GetXmlData("Hero",_key,"BuyPriceType");
				returnString = _buyPriceType;
				if (returnString == "HONOR")
				{
					returnString = "Honor";
				}
				else if (returnString == "ZEM")
				{
					returnString = "Gem";
				}
				else if (returnString == "GOLD")
				{
					returnString = "Gold";
				}
				else if (returnString == "RainBow")
				{
					returnString = "RainBow";
				}

				var _buyPrice = csPlayerInfoManager.GetInstance().GetXmlData("Hero", _key,"BuyPrice");
				csCashItemInfoManager.GetInstance().AddItemCount("Current" + returnString, _buyPrice, false);
				mMainController.RefreshCharge();
				csDataReadWriteManager.GetInstance().SaveData(true, false, false, false);
			}
		}

		return returnString;
	}

	/// <summary>
	/// True only for carrier or LAN reachability. Unity reports only the kind of network available,
	/// not whether a server answers.
	/// </summary>
	private bool CheckNetwork()
	{
		switch (Application.internetReachability)
		{
			case NetworkReachability.ReachableViaCarrierDataNetwork:
			{
				return true;
			}
			case NetworkReachability.ReachableViaLocalAreaNetwork:
			{
				return true;
			}
			default:
			{
				return false;
			}
		}
	}
}
