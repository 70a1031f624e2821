/*
 * Shows a 28-slot daily login stamp board and grants the day's reward as local mail. Start fills
 * the hero pool and starts a coroutine that fetches the user's login count and return-user flag,
 * falling back to day 1 on failure. RefreshList places the count in a 28-day block, stamps the
 * claimed days and calls ItemGet if today is unclaimed. mGetState links the steps: while it is
 * "Getting", closing plays the new stamp. Only after Listener gets "CheckEnd" does closing open
 * the next popup in the chain and destroy this one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System.Security.Cryptography;
using Valvivel.XmlUnity;
using Valvivel.JSON;

public class csLoginCheckController : csPopupBase
{
	public UISprite mReturnItemSprite;
	public GameObject mReturnItemOffLabelObj;
	public UILabel mInfoLabel;
	public UILabel mTitleLabel;

	/// <summary>
	/// Day within the current 28-day block once RefreshList has run.
	/// </summary>
	private int mCount;
	private int mTotalCount;
	/// <summary>
	/// Last day already rewarded, taken from the saved "AgoRewardCount"; slots before it get
	/// stamps.
	/// </summary>
	private int mAgoCount;

	public List<UILabel> mCountLabel = new List<UILabel>();

	public List<GameObject> mStampObj = new List<GameObject>();

	/// <summary>
	/// The server sets "Y" for returning users, which switches the board to list "6".
	/// </summary>
	private string mReturnState = "N";
	/// <summary>
	/// Holds "Getting" after a reward is granted and "Exit" when closing may move on; any other
	/// value makes closing do nothing.
	/// </summary>
	private string mGetState = string.Empty;

	private string mXmlKey = string.Empty;

	/// <summary>
	/// False when there is no user id or no server data, which blocks any reward.
	/// </summary>
	private bool mUidState = true;

	private List<int> mRandomSSList = new List<int>();

	void Start()
	{
		for(int i = 59; i < 85; ++i)
		{
			mRandomSSList.Add(i);
		}

		CheckLogin();
	}

	public void CheckLogin()
	{
		StartCoroutine(CCheckLoginFromServer());
	}

	public IEnumerator CCheckLoginFromServer()
	{
		string Uid = csStringUtill.GetUniqueKeyCloud();
		// An empty id, a network error or a reply without "data" all show day 1 and grant nothing.
		if (Uid != string.Empty)
		{

			WWW www = null;

			www = new WWW("http://api.game-server.example:8888/check/connectReward?userId=" + Uid);

			yield return www;

			JSONObject JsonTemp = string.IsNullOrEmpty(www.error) ? new JSONObject(www.text) : null;
			JSONObject Data = JsonTemp != null ? JsonTemp.GetField("data") : null;
			if (Data == null)
			{
				mUidState = false;
				mCount = 1;
				mTotalCount = 0;
				RefreshList();
				yield break;
			}
			Dictionary<string, string> Info = Data.ToDictionary();

			// A missing CNT or COMBACK_USER_AT, or a non-numeric CNT, throws and ends the
			// coroutine before RefreshList runs.
			mCount = int.Parse(Info["CNT"]);
			mTotalCount = int.Parse(Info["CNT"]);
			mReturnState = Info["COMBACK_USER_AT"]; //////////////////////////휴면 복귀 유저 여부
			Debug.Log("Count == " + mCount);

			RefreshList();
		}
		else
		{
			mUidState = false;
			mCount = 1;
			mTotalCount = 0;
			RefreshList();
		}
	}

	private void RefreshList()
	{
		int newListCount = 0;
		// Maps the count to a 28-day block, and the code below then turns it into the day within
		// that block. For example, 30 gives block 1 and day 2. A count of 28 or less, including 0,
		// is block 0, and 141 and up is block 5.
		if (mCount <= 28)
		{
			newListCount = 0;
		}
		else if (mCount >= 29 && mCount <= 56)
		{
			newListCount = 1;
		}
		else if (mCount >= 57 && mCount <= 84)
		{
			newListCount = 2;
		}
		else if (mCount >= 85 && mCount <= 112)
		{
			newListCount = 3;
		}
		else if (mCount >= 113 && mCount <= 140)
		{
			newListCount = 4;
		}
		else if (mCount >= 141)
		{
			newListCount = 5;
		}

		mCount = mCount - (newListCount * 28);

		string newListCountString = newListCount.ToString();

		string n = string.Empty;

		if (mReturnState.Equals("Y"))
		{
			mTitleLabel.text = LO.UILabelString("Text_1_665");
			n = LO.UILabelString("Text_1_662");
			n = n.Replace("[VALUE]", "0");

			mReturnItemOffLabelObj.SetActive(false);
			mReturnItemSprite.spriteName = "Ui_Icon_RandomS";

			newListCountString = "6";
		}
		else
		{
			mTitleLabel.text = LO.UILabelString("Text_1_661");
			n = LO.UILabelString("Text_1_662");
			n = n.Replace("[VALUE]", newListCountString);
		}

		mInfoLabel.text = n;

		mXmlKey = newListCountString + "_" + mCount.ToString();

		// ItemGet saves this as "Count_N"; the prefix is stripped and a missing value means 0.
		string rewardCountString = csPlayerSecure.GetInstance().GetString("AgoRewardCount");
		rewardCountString = rewardCountString.Replace("Count_", string.Empty);

		if(rewardCountString == string.Empty)
		{
			rewardCountString = "0";
		}

		mAgoCount = int.Parse(rewardCountString);
		Debug.Log("AgoCount == " + mAgoCount);

		// On day 1, a larger saved day is from an earlier block, so nothing counts as claimed.
		if (mCount == 1 && mAgoCount > mCount)
		{
			mAgoCount = 0;
		}

		// A saved day more than one past today is pulled back to the day before it, e.g. day 5
		// with a saved 20 becomes 4.
		if(mAgoCount > (mCount + 1))
		{
			mAgoCount = mCount - 1;
		}

		// Stamps the first min(mCount, mAgoCount) slots and fills all 28 amount labels; both lists
		// need 28 entries.
		for (int i = 0; i < 28; ++i)
		{
			if (i < mCount)
			{
				if (mAgoCount > i)
				{
					mStampObj[i].SetActive(true);

					
				}
			}

			mCountLabel[i].text = csGameInfoController.GetInstance().GetItemXmlInfo("LogIn", newListCountString + "_" + (i + 1).ToString(), "Count");
		}

		// Today is unclaimed only when the day is past the saved one.
		if (mCount > mAgoCount)
		{
			if (mUidState == true)
			{
				mGetState = "Ready";

				ItemGet();
			}
			else
			{
				mGetState = "Exit";
			}
		}
		else
		{
			mGetState = "Exit";
		}

	}

	public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
	{
		// This is the only place "Getting" turns into "Exit".
		if (_tag == "CheckEnd")
		{
			mGetState = "Exit";
		}
	}

	private void ItemGet()
	{
		mGetState = "Getting";

		// Saved before any mail is added, so reopening the board finds today already claimed.
		csPlayerSecure.GetInstance().SetString("AgoRewardCount", "Count_" + mCount);

		var ItemInfo = csGameInfoController.GetInstance().GetItemXmlInfo("LogIn", mXmlKey);

		// Currency rewards become a single mail carrying the whole amount.
		if (ItemInfo["Type"] == "Honor" || ItemInfo["Type"] == "Gem" || ItemInfo["Type"] == "Gold" || ItemInfo["Type"] == "RainBow")
		{
			csSolrofenMailController.AddLocalMail(LO.UILabelString("Text_1_659"), LO.UILabelString("Text_1_660"), ItemInfo["Type"], "C", ItemInfo["Count"]);
		}
		else if (ItemInfo["Type"] == "Hero")
		{
			// One mail per hero; integer Random.Range excludes its upper bound, so any of the 26
			// entries can come up.
			int m = int.Parse(ItemInfo["Count"]);

			for(int i = 0; i < m; ++i)
			{
				int Random = UnityEngine.Random.Range(0, mRandomSSList.Count);

				Random = mRandomSSList[Random];

				string heroKey = "Hero_" + Random;

				csSolrofenMailController.AddLocalMail(LO.UILabelString("Text_1_659"), LO.UILabelString("Text_1_660"), ItemInfo["Type"], heroKey, "1");
			}
		}
		else
		{
			string grade = ItemInfo["Grade"];

			if(mReturnState.Equals("Y"))
			{
				int count = int.Parse(ItemInfo["Count"]);

				// A returning user on day 24 gets SSS-grade items instead of the table's grade.
				if(mCount != 24)
				{
					for(int i = 0; i < count; ++i)
					{
						string _itemKey = GetItem(grade);
						csSolrofenMailController.AddLocalMail(LO.UILabelString("Text_1_659"), LO.UILabelString("Text_1_660"), ItemInfo["Type"], _itemKey, "1");
					}
				}
				else
				{
					//SSS
					for(int i = 0; i < count; ++i)
					{
						string _itemKey = GetItem("SSS");
						csSolrofenMailController.AddLocalMail(LO.UILabelString("Text_1_659"), LO.UILabelString("Text_1_660"), ItemInfo["Type"], _itemKey, "1");	
					}
				}

			}
			else
			{
				int count = int.Parse(ItemInfo["Count"]);

				for(int i = 0; i < count; ++i)
				{
					string _itemKey = GetItem(grade);
					csSolrofenMailController.AddLocalMail(LO.UILabelString("Text_1_659"), LO.UILabelString("Text_1_660"), ItemInfo["Type"], _itemKey, "1");
				}    
			}
			      
		}
	}

	public override void ButtonActionClose ()
	{
		if (mGetState == "Getting")
		{
			// Stamps slot mAgoCount, the first slot RefreshList left unstamped, and plays its
			// "Check" animation.
			mStampObj[mAgoCount].SetActive(true);
			mStampObj[mAgoCount].GetComponent<Animator>().SetTrigger("Check");
		}
		else if (mGetState == "Exit")
		{
			// Opens at most one follow-up popup, tried in this order: new-player reward, daily
			// reward, quit reward, then, with a user id, nickname entry or rank reward.
			var state = csPlayerSecure.GetInstance().GetString("NewPlayerState");

			if(state != "Y")
			{
				var dailyData = csPlayerSecure.GetInstance().GetString("OneDayRewardState");

				if (dailyData != "Y")
				{
					mMainController.ShowOneDayReward();

					mMainController.mPopupState = false;
				}
				else
				{
					var quitReward = csPlayerSecure.GetInstance().GetString("QuitRewardState");

					if (quitReward == "Y")
					{
						GameObject TimeRewardObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/TimeRewardPanel");

						TimeRewardObj.transform.parent = mMainController.mAnchor_Center;
						TimeRewardObj.transform.position = Vector3.zero;
						TimeRewardObj.transform.localScale = new Vector3(1, 1, 1);

						TimeRewardObj.GetComponent<csTimeRewardPopup>().mMainController = mMainController;
					}
					else
					{

						string Uid = csStringUtill.GetUniqueKeyCloud();
						if(Uid != string.Empty)
						{
							//닉네임 입력

							var Name = csPlayerSecure.GetInstance().GetString("UserNickName");

							if (Name == string.Empty || Name == "-" || Name == "NoName")
							{
								mMainController.mPopupState = true;

								GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/NickName_Panel");

								obj.transform.parent = mMainController.mAnchor_Center;
								obj.transform.localScale = new UnityEngine.Vector3(1, 1, 1);
								obj.transform.localPosition = Vector3.zero;

								obj.GetComponent<csNickNameCreateController>().mMainController = mMainController;
							}
							else
							{
								var endRank = csPlayerSecure.GetInstance().GetString("RankEndState");
								if(endRank == "Y")
								{
									mMainController.mPopupState = true;

									GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/RankRewardPanel");

									obj.transform.parent = mMainController.mAnchor_Center;
									obj.transform.localScale = new UnityEngine.Vector3(1, 1, 1);
									obj.transform.localPosition = Vector3.zero;

									obj.GetComponent<csRankRewardController>().mMainController = mMainController;
									obj.GetComponent<csRankRewardController>().ShowRankReward();
								}
								else
								{
									mMainController.mPopupState = false;
								}
							}

						}
						else
						{
							mMainController.mPopupState = false;
						}
					}
				}
			}
			else
			{
				//신규유저 보상 팝업
				mMainController.mPopupState = true;

				GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/NewUserCheckPopupPanel");

				obj.transform.parent = mMainController.mAnchor_Center;
				obj.transform.localScale = new Vector3(1, 1, 1);
				obj.transform.localPosition = Vector3.zero;

				obj.GetComponent<csNewPlayerRewardController>().mMainController = mMainController;
			}

			Destroy(this.gameObject);
		}
	}

	private string GetItem(string _grade)
	{
		// Builds "Item_Type_" plus a number picked by grade, zero-padded to two digits; an unknown
		// grade returns the prefix alone.
		string str = "Item_Type_";

		if (_grade == "A")
		{
			// Picks 1 to 27. Values above 1 map to 3r - 1 and 1 maps to 2, so 4 gives
			// "Item_Type_11" and 9 gives 26, which becomes 23.
			int Random = UnityEngine.Random.Range(1, 28);

			if (Random > 1)
			{
				Random = Random * 3 - 1;
			}
			else
			{
				Random = 2;
			}

			if (Random == 87)
			{
				Random = 86;
			}
			else if (Random >= 25 && Random <= 27)
			{
				Random = 23;
			}

			string RandomString = Random.ToString();

			if (RandomString.Length == 1)
			{
				RandomString = "0" + RandomString;
			}

			str = str + RandomString;
		}
		else if (_grade == "S")
		{
			// Picks 3 to 38. 3 stays as it is; 4 to 29 are tripled to 12 to 87, with 87 becoming
			// 86 and 27 becoming 24; 30 to 38 have 52 added, giving 82 to 90.
			int Random = UnityEngine.Random.Range(3, 39);

			if (Random > 3)
			{
				if (Random >= 30)
				{
					Random = Random + 52;
				}
				else
				{
					int RandomTemp = Random - 3;

					Random = Random + (Random * 2);
				}
			}

			if (Random == 87)
			{
				Random = 86;
			}
			else if (Random >= 25 && Random <= 27)
			{
				Random = 24;
			}

			string RandomString = Random.ToString();

			if (RandomString.Length == 1)
			{
				RandomString = "0" + RandomString;
			}

			str = str + RandomString;
		}
		else if (_grade == "SS")
		{
			// Values 91 to 102 stay as they are; 103 to 106 become 113 to 116.
			int Random = UnityEngine.Random.Range(91, 107);

			if (Random >= 103)
			{
				Random = Random + 10;
			}

			string RandomString = Random.ToString();

			if (RandomString.Length == 1)
			{
				RandomString = "0" + RandomString;
			}

			str = str + RandomString;

			Debug.Log("Item Key === " + str);
		}
		else if (_grade == "SSS")
		{
			int Random = UnityEngine.Random.Range(91, 117);

			string RandomString = Random.ToString();

			if (RandomString.Length == 1)
			{
				RandomString = "0" + RandomString;
			}

			str = str + RandomString;
		}

		return str;
	}
}
