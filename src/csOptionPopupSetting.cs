/*
 * Drives an options popup. On enable it shows stored Y/N flags for damage labels, box pushes and
 * audio as paired on/off objects, along with salary figures and the nickname. Its toggle handlers
 * flip those same flags in csPlayerSecure. Coupon entry runs from Listener opening the input
 * popup, through ButtonActionCouponSend and CheckCouponFromServer, into CouponReward. CouponReward
 * grants the reward and then either reports the coupon to the server or records it locally.
 * mCouponNumber and mCouponType carry the coupon between those steps, and other buttons open rank,
 * nickname, language and user-code panels or hand off to platform services.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Valvivel.JSON;

using System.Xml;

/// <summary>
/// mMainController comes from csPopupBase and must be set before any handler that touches it runs.
/// Closing the popup clears its popup flag and destroys this object.
/// </summary>
public class csOptionPopupSetting : csPopupBase
{
	/// <summary>
	/// In each on/off pair exactly one object is active after OnEnable or after a toggle.
	/// </summary>
	public GameObject mBgmOnObj;
	public GameObject mBgmOffObj;
	
	public UILabel mYearLabel;
	public UILabel mDaySalary;
	public UILabel mNickNameLabel;
	
	public UILabel mInputLabel;
	
	public GameObject mUserCodeObj;
	public UILabel mUserCodeLabel;
	public UILabel mUserDataVersion;

	public GameObject mRankingObj;
	public GameObject mCouponObj;
	public GameObject mCouponPopupObj;
	public GameObject mCouponMsgPopupObj;
	public UILabel mCouponMsgLabel;
	
	public GameObject mUserCodeButton;
	public GameObject mDataSaveButton;
	
	public UILabel mNoticeLabel;
	
	public GameObject mDamageOnObj;
	public GameObject mDamageOffObj;
	
	public GameObject mBoxPushOnObj;
	public GameObject mBoxPushOffObj;
	
	/// <summary>
	/// Copied from the input label when a coupon check starts and used to build the local USED_
	/// key. It is cleared only after CouponStateFromServer gets its reply.
	/// </summary>
	private string mCouponNumber = string.Empty;
	/// <summary>
	/// A means the coupon is checked against a local used marker, S means it is reported back to
	/// the server, and empty means an A coupon was already used. CouponReward reads it in its final
	/// step.
	/// </summary>
	private string mCouponType = string.Empty;
	
	/// <summary>
	/// Re-runs itself every 0.1 s through Invoke by method name while the stored CPI flag reads
	/// Loading. Y then shows both the user-code and data-save buttons, and any other value, empty
	/// included, hides them. Renaming the method breaks the Invoke string.
	/// </summary>
	private void SetCPIState()
	{
		string CpiStateLabel = csPlayerSecure.GetInstance().GetString("CURRENT_CPI_SHOW_STATE");
		if(CpiStateLabel == "Loading")
		{
			Invoke("SetCPIState", 0.1f);
		}
		else if(CpiStateLabel == "Y")
		{
			mUserCodeButton.SetActive(true);
			mDataSaveButton.SetActive(true);
		}
		else
		{
			mUserCodeButton.SetActive(false);
			mDataSaveButton.SetActive(false);
		}
	}
	
	private void OnEnable()
	{	
		mNoticeLabel.text = LO.UILabelString("Text_1_335");
		
		// Any value other than Y, including an unset empty string, shows the off state; the same
		// rule applies to the two flags below.
		string DamageLabelState = csPlayerSecure.GetInstance().GetString("DamageLabelState");
		if(DamageLabelState == "Y")
		{
			mDamageOnObj.SetActive(true);
			mDamageOffObj.SetActive(false);
		}
		else
		{
			mDamageOnObj.SetActive(false);
			mDamageOffObj.SetActive(true);
		}
		
		string BoxPushState = csPlayerSecure.GetInstance().GetString("BoxPushState");
		if(BoxPushState == "Y")
		{
			mBoxPushOnObj.SetActive(true);
			mBoxPushOffObj.SetActive(false);
		}
		else
		{
			mBoxPushOnObj.SetActive(false);
			mBoxPushOffObj.SetActive(true);
		}
		
		string BgmState = csPlayerSecure.GetInstance().GetString("BGM_AudioOption");
		if(BgmState == "Y")
		{
			mBgmOnObj.SetActive(true);
			mBgmOffObj.SetActive(false);
		}
		else
		{
			mBgmOnObj.SetActive(false);
			mBgmOffObj.SetActive(true);
		}
		
		// The count is parsed twice. First it is scaled to units of 10,000 and rounded up, e.g.
		// 123456 × 0.0001 = 12.3456 → 13. Then it is divided by 365 with integer division, 123456
		// / 365 = 338. int.Parse throws if the stored count is not a plain integer.
		string count_str = csCashItemInfoManager.GetInstance().GetItemCount("YearSalary");
		int year_tmp = int.Parse(count_str);
		float year_salary = year_tmp;
		year_salary = year_salary * 0.0001f;
		year_salary = Mathf.Ceil(year_salary);
		
		year_tmp = (int)year_salary;
		
		int day_tmp = int.Parse(count_str);
		day_tmp = day_tmp / 365;
		
		// The daily figure is capped at 1,500,000, which is reached once the yearly count is
		// 547,500,365 or more.
		if(day_tmp > 1500000)
		{
			day_tmp = 1500000;
		}
		
		mYearLabel.text = year_tmp + LO.UILabelString("Text_1_199");
		mDaySalary.text = day_tmp.ToString() + " G";
	
		string nick_name = csPlayerSecure.GetInstance().GetString("UserNickName");
		// Only the label shows the dash; the stored nickname stays empty, and
		// ButtonActionRankPopup checks for that separately.
		if(nick_name == string.Empty)
		{
			nick_name = "-";
		}
		
		mNickNameLabel.text = nick_name;
	}
	
	/// <summary>
	/// A close press first hides the user-code panel if it is open and stops there. Only a press
	/// with that panel hidden clears the popup flag, resets the popup controller and destroys the
	/// popup.
	/// </summary>
	public override void ButtonActionClose() 
	{
		if(mUserCodeObj.activeSelf == true)
		{
			mUserCodeObj.SetActive(false);
			return;
		}
		
		mMainController.mPopupState = false;
				
		mMainController.mPopupController.ResetState();
			
		Destroy(this.gameObject);
	}
	
	public void ButtonActionUserCodePopup() 
	{
		string code = csStringUtill.GetUniqueKeyCloud();

		mUserCodeObj.SetActive(true);
		
		// Wraps every lowercase l in NGUI color markup for display only; the code itself is
		// unchanged.
		string result = code.Replace("l", "[5CD1E5]l[-]");
		
		mUserCodeLabel.text = result;
		mUserDataVersion.text = LO.UILabelString("Text_1_417") + " : " + csStringUtill.GetCurrentUserDataVersion();
	}
	
	public void ButtonActionUserCodeOk() 
	{
		mUserCodeObj.SetActive(false);
	}
	
	public void ButtonActionCouponMsgOk() 
	{
		mCouponMsgPopupObj.SetActive(false);
	}
	
	public void ButtonActionKakao()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");
		
		// Finds the controller by scene object name; without an object named MainController the
		// press only plays the sound.
		GameObject obj = GameObject.Find("MainController");
		if(obj != null)
		{
			csMainGameController mc = obj.GetComponent<csMainGameController>();
			mc.ButtonActionKakao();			
		}
	}
	/// <summary>
	/// Turning audio off zeroes both the BGM and Sound categories and stores N. Turning it on
	/// restores both to 1, stores Y and restarts music.
	/// </summary>
	public void ButtonActionBgm() 
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");
						
		string BgmState = csPlayerSecure.GetInstance().GetString("BGM_AudioOption");
		if(BgmState == "Y")
		{
			mBgmOnObj.SetActive(false);
			mBgmOffObj.SetActive(true);
			csPlayerSecure.GetInstance().SetString("BGM_AudioOption", "N");
			
			AudioController.SetCategoryVolume("BGM", 0.0f);
			AudioController.SetCategoryVolume("Sound", 0.0f);
		}
		else
		{
			mBgmOnObj.SetActive(true);
			mBgmOffObj.SetActive(false);
			csPlayerSecure.GetInstance().SetString("BGM_AudioOption", "Y");
			
			AudioController.SetCategoryVolume("BGM", 1.0f);
			AudioController.SetCategoryVolume("Sound", 1.0f);
					
			// With a house controller present a fixed track plays. Otherwise the track follows the
			// stored map number with its Number_ prefix removed, e.g. Number_3 → 3.
			if(mMainController.mHouseController != null)
			{
				csBGMManager.PlayBGM("BGM_Scott_Holmes_03_Mother_Nature");
			}
			else
			{
				string MapNumber = csPlayerSecure.GetInstance().GetString("MapNumber");
				MapNumber = MapNumber.Replace("Number_", string.Empty);
				
				// Only maps 1–8, 11 and 12 have tracks. Any other value, empty included, starts no
				// music even though volume is restored.
				if(MapNumber == "1")
				{
					csBGMManager.PlayBGM("BGM_Inn");
				}
				else if(MapNumber == "2")
				{
					csBGMManager.PlayBGM("BGM_Hookah_Bar");
				}
				else if(MapNumber == "3")
				{
					csBGMManager.PlayBGM("BGM_Orientation");
				}
				else if(MapNumber == "4")
				{
					csBGMManager.PlayBGM("BGM_Square_Pound");
				}
				else if(MapNumber == "5")
				{
					csBGMManager.PlayBGM("BGM_Chee_Zee_Cave_Video_Classica");
				}
				else if(MapNumber == "6")
				{
					csBGMManager.PlayBGM("BGM_Meditation");
				}
				else if(MapNumber == "7")
				{
					csBGMManager.PlayBGM("BGM_Echinoderm_Regeneration");
				}
				else if(MapNumber == "8")
				{
					csBGMManager.PlayBGM("BGM_Sergey_Cheremisinov_Naive");
				}
				else if(MapNumber == "11")
				{
					csBGMManager.PlayBGM("BGM_Takeoff");
				}
				else if(MapNumber == "12")
				{
					csBGMManager.PlayBGM("BGM_Warrior_Strife");
				}
			}
		}
	}
	
	public void ButtonActionSaveData() 
	{
		Debug.Log("Data Server Save Start");
		
		// Passes true as the third flag, whereas the saves in CouponReward pass false there.
		csDataReadWriteManager.GetInstance().SaveData(true, false,true,false);
	}
	
	public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
	{	
		if(_tag == "LogOut")
		{
			string Result = _info["RESULT"];
			if(Result == "Y")
			{
			}
		}
		else if(_tag == "CouponEnter")
		{
			// The CouponEnter tag opens the coupon input popup.
			mCouponPopupObj.SetActive(true);
		}
	}
	
	
	
	
	public void ButtonActionCouponSend() 
	{	
		// StartCoroutine runs CheckCouponFromServer up to its first yield immediately, so the
		// input text is copied before the popup hides. Unlike cancel, this does not clear the
		// input.
		StartCoroutine("CheckCouponFromServer");
		
		mCouponPopupObj.SetActive(false);
	}
	
	public void ButtonActionCouponCancel() 
	{	
		mCouponPopupObj.SetActive(false);
		mInputLabel.text = string.Empty;
	}
	
	
	public void ButtonactionAchievements() 
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");
		
		// Opens the platform achievements screen through Unity's Social API.
		UnityEngine.Social.ShowAchievementsUI();
	}
	
	public void ButtonactionLeaderBoard() 
	{	
		// Returns with no sound when the plugin reports a rooted device.
		if(csAndroidPlugInManager.GetInstance().IsRootingPhone() == true)
			return;
		
		csBGMManager.PlayEffect("Sound_0_01_button1");
		// When not signed in, this starts the Google Play Games login and returns, so the
		// leaderboard only opens on a later press. The cast requires Social.Active to be a
		// PlayGamesPlatform.
		if(UnityEngine.Social.localUser.authenticated == false)
		{
			GPGSMng.GetInstance().LoginGPGS();
			return;
		}
		else
		{
		
			((GooglePlayGames.PlayGamesPlatform)UnityEngine.Social.Active).ShowLeaderboardUI();
		}
	}
	
	public void ButtonActionNaverCafe() 
	{		
		csBGMManager.PlayEffect("Sound_0_01_button1");
		
		// Hands a fixed address to the Android plugin to open outside the game.
		csAndroidPlugInManager.GetInstance().MoveOtherProcess("http://cafe.naver.com/salarywarrior");
		
	}
	
	public void ButtonActionFaceBook() 
	{		
		csBGMManager.PlayEffect("Sound_0_01_button1");
		
		csAndroidPlugInManager.GetInstance().MoveOtherProcess("https://www.facebook.com/SalaryWarrior");
	}
	
	public void ButtonactionRestored() 
	{	
		csBGMManager.PlayEffect("Sound_0_01_button1");
		
		csSolrofenInAppManager.GetInstance().RestoreIphone();
		
		// CheckRestored starts straight away and does not wait for RestoreIphone to finish.
		StartCoroutine(CheckRestored());
	}
	
	
	
	public void ButtonActionDamageLabel() 
	{
		// Flips the stored flag and the pair together; any non-Y value, empty included, becomes Y.
		string DamageLabelState = csPlayerSecure.GetInstance().GetString("DamageLabelState");
		if(DamageLabelState == "Y")
		{
			csPlayerSecure.GetInstance().SetString("DamageLabelState", "N");
			mDamageOnObj.SetActive(false);
			mDamageOffObj.SetActive(true);
		}
		else
		{
			csPlayerSecure.GetInstance().SetString("DamageLabelState", "Y");
			mDamageOnObj.SetActive(true);
			mDamageOffObj.SetActive(false);
		}
	}
	
	public void ButtonActionBoxPush() 
	{
		string BoxPushState = csPlayerSecure.GetInstance().GetString("BoxPushState");
		if(BoxPushState == "Y")
		{
			csPlayerSecure.GetInstance().SetString("BoxPushState", "N");
			mBoxPushOnObj.SetActive(false);
			mBoxPushOffObj.SetActive(true);		
		}
		else
		{
			csPlayerSecure.GetInstance().SetString("BoxPushState", "Y");
			mBoxPushOnObj.SetActive(true);
			mBoxPushOffObj.SetActive(false);
		}
	}
	
	/// <summary>
	/// Posts this device's unique key and reads the XML reply by child position. Child 0 is the
	/// error code and child 1 its text; when the code is 0, children 2 to 6 hold coupon number,
	/// coupon type, reward type, description and value. Code 0 grants the reward, any other code
	/// shows a message, and a root without children shows nothing.
	/// </summary>
	public IEnumerator CheckRestored()
	{
		WWWForm form = new WWWForm();
		string UserCode = csStringUtill.GetUniqueKeyCloud();
		
		form.AddField("target_user", UserCode);
		
		WWW www = new WWW("http://gamedb1.studio.example/project/salaryhero/CheckTargetMail.php", form);
		
		yield return www;
		
		XmlDocument xmlDoc = new XmlDocument(); // xmlDoc is the new xml document.
		// A null resolver stops the parser from fetching external DTDs or entities named in the
		// reply.
		xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(www.text); // load the file.
		
		XmlNode rootNode = xmlDoc.DocumentElement;
		
		Debug.Log(rootNode.InnerXml);
		
		Dictionary<string,string> Info = new Dictionary<string, string>();
		
		if(rootNode.HasChildNodes == true)
		{
			System.Xml.XmlNodeList childs = rootNode.ChildNodes;
			
			Info.Add("error", rootNode.ChildNodes[0].InnerXml);
			Info.Add("error text", rootNode.ChildNodes[1].InnerXml);
			
			if(rootNode.ChildNodes[0].InnerXml == "0")
			{
				Info.Add("coupon_number", rootNode.ChildNodes[2].InnerXml);
				Info.Add("coupon_type", rootNode.ChildNodes[3].InnerXml);
				Info.Add("reward_type", rootNode.ChildNodes[4].InnerXml);
				Info.Add("reward_desc", rootNode.ChildNodes[5].InnerXml);
				Info.Add("reward_value", rootNode.ChildNodes[6].InnerXml);
			}
			 
		}
		
		
		if(Info.ContainsKey("error") == true)
		{
			if(Info["error"] == "0")
			{
				// This path sets neither mCouponType nor mCouponNumber, so CouponReward's final
				// step uses them as the last coupon check left them.
				CouponReward(Info["reward_type"], Info["reward_value"], Info["reward_desc"]);		
			}
			else
			{
				mCouponMsgPopupObj.SetActive(true);
				mCouponMsgLabel.text = LO.UILabelString("Text_1_338");
			}
		}
	}
	
	/// <summary>
	/// Sends the typed coupon number and branches on the JSON status. Quotes are stripped from its
	/// ToString form, so a numeric 1 and a string "1" both match. Statuses -2, -3 and -4 each show
	/// their own message, and any other status shows nothing.
	/// </summary>
	public IEnumerator CheckCouponFromServer()
	{
		WWWForm form = new WWWForm();
		
		mCouponNumber = mInputLabel.text;
		
		form.AddField("couponNumber", mCouponNumber);
		WWW www = new WWW("http://api.studio.example:8888/coupon/check",form);

		yield return www;
		Debug.Log(www.text);
		
		JSONObject Json = new JSONObject(www.text);
		string Status = Json.GetField("status").ToString().Replace("\"", string.Empty);

		Dictionary<string,string> container = new Dictionary<string, string>();

		
		if (Status == "1")
		{
			Dictionary<string,string> Info = Json.GetField("result").ToDictionary();
			
			container.Add("coupon_number", Info["COUPON_NO"]);
			container.Add("coupon_type", Info["COUPON_TYPE"]);
			container.Add("reward_type", Info["REWARD_TYPE"]);
			container.Add("reward_desc", Info["REWARD_DESC"]);
			container.Add("reward_value", Info["REWARD_VALUE"]);
			
			// Resetting here means an A coupon that was already used leaves the field empty and
			// runs no reward.
			mCouponType = string.Empty;
			
			string couponType = container["coupon_type"];
			// Type A is checked only against a local USED_ key, so it can be redeemed once per
			// local store. Every other type becomes S and is reported back after the reward.
			if(couponType == "A")
			{
				string resultUsed = csPlayerSecure.GetInstance().GetString("USED_" + mCouponNumber);
				if(resultUsed == string.Empty)
				{
					mCouponType = "A";
					CouponReward(container["reward_type"], container["reward_value"], container["reward_desc"]);
				}
				else
				{
					mCouponMsgPopupObj.SetActive(true);
					mCouponMsgLabel.text = LO.UILabelString("Text_1_154");
				}
			}
			else
			{
				mCouponType = "S";
				CouponReward(container["reward_type"], container["reward_value"], container["reward_desc"]);
			}
		}
		else if(Status == "-2")
		{
			mCouponMsgPopupObj.SetActive(true);
			mCouponMsgLabel.text = LO.UILabelString("Text_1_346");
		}
		else if(Status == "-4") 
		{
			mCouponMsgPopupObj.SetActive(true);
			mCouponMsgLabel.text = LO.UILabelString("Text_1_154");
		}
		else if(Status == "-3") 
		{
			mCouponMsgPopupObj.SetActive(true);
			mCouponMsgLabel.text = LO.UILabelString("Text_1_347");
		}
	}
	
	/// <summary>
	/// Grants one coupon reward by type. Currency types add _cashReward to the matching count, show
	/// success and save. Package and random types pass a product key to
	/// csInAppItemController.Listener and set no message here. ItemBox and Item first check free
	/// slot space.
	/// </summary>
	private void CouponReward(string _type, string _cashReward, string _desc)
	{
		GameObject inAppItemControllerObj = GameObject.Find("InAppItemController");
		// The InAppItemController object must exist for every type, since its component is fetched
		// before branching.
		csInAppItemController inAppItemController = inAppItemControllerObj.GetComponent<csInAppItemController>();
		
		Debug.Log("Coupon ===  " +_type + "---" + _cashReward + "---" + _desc);
		
		if(_type == "Gem")
		{
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", _cashReward, false);
			
			mCouponMsgPopupObj.SetActive(true);
			mCouponMsgLabel.text = LO.UILabelString("Text_1_155");
			
			csDataReadWriteManager.GetInstance().SaveData(true, false,false,false);
		}
		else if(_type == "RainBow")
		{
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentRainBow", _cashReward, false);
			
			mCouponMsgPopupObj.SetActive(true);
			mCouponMsgLabel.text = LO.UILabelString("Text_1_155");
			
			csDataReadWriteManager.GetInstance().SaveData(true, false,false,false);
		}
		else if(_type == "Honor")
		{
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor", _cashReward, false);
			
			mCouponMsgPopupObj.SetActive(true);
			mCouponMsgLabel.text = LO.UILabelString("Text_1_155");
			
			csDataReadWriteManager.GetInstance().SaveData(true, false,false,false);
		}
		else if(_type == "Gold")
		{
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentGold", _cashReward, false);
			
			mCouponMsgPopupObj.SetActive(true);
			mCouponMsgLabel.text = LO.UILabelString("Text_1_155");
			
			csDataReadWriteManager.GetInstance().SaveData(true, false,false,false);
		}
		else if(_type == "DarkGem")
		{
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentDarkGem", _cashReward, false);
			
			mCouponMsgPopupObj.SetActive(true);
			mCouponMsgLabel.text = LO.UILabelString("Text_1_155");
			
			csDataReadWriteManager.GetInstance().SaveData(true, false,false,false);
		}
		else if(_type == "Month")
		{
			inAppItemController.Listener("salarywarrior_package_month", null, null);
		}
		else if(_type == "Starting")
		{
			inAppItemController.Listener("salarywarrior_package_starting", null, null);
		}
		else if(_type == "Legend")
		{
			inAppItemController.Listener("salarywarrior_package_legend", null, null);
		}		
		else if(_type == "Class_S_Package")
		{
			inAppItemController.Listener("salarywarrior_package_rank_s_Coupon", null, null);
		}
		else if(_type == "Class_SS_Package")
		{
			inAppItemController.Listener("salarywarrior_package_rank_ss_Coupon", null, null);
		}
		else if(_type == "Class_SS_Random")
		{
			inAppItemController.Listener("Class_SS_Random", null, null);
		}
		else if(_type == "Class_S_Random")
		{
			inAppItemController.Listener("Class_S_Random", null, null);
		}
		else if(_type == "Honor_Package")
		{
			inAppItemController.Listener("salarywarrior_package_honor", null, null);
		}
		else if(_type == "Devil_Package")
		{
			inAppItemController.Listener("salarywarrior_package_devilbox", null, null);
		}
		else if(_type == "Hero")
		{
			mCouponMsgPopupObj.SetActive(true);
			string HeroGetDescValue = _desc;
						
			inAppItemController.HeroGet(_cashReward, HeroGetDescValue);
			
			mCouponMsgPopupObj.SetActive(true);
			mCouponMsgLabel.text = LO.UILabelString("Text_1_155");
		}
		else if(_type == "ItemBox")
		{	
			mCouponMsgPopupObj.SetActive(true);
			
			// addCountValue is the room needed beyond one box. With Count 3, OpenCount 5 and 2
			// owned add-boxes, 5 > 4 passes and add-box slots are used; with 3 owned, 5 > 5 fails
			// and hero slots are checked next.
			int Count = int.Parse(_cashReward);
			int addCountValue = Count - 1;
			
			string slotState = string.Empty;
			
			string incentiveState12 = csPlayerSecure.GetInstance().GetString("GetIncentiveState_12");
			if(incentiveState12 == "Y")
			{
				string OpenAddBoxSlotCount = csPlayerSecure.GetInstance().GetString("OpenAddBoxSlotCount");
				OpenAddBoxSlotCount = OpenAddBoxSlotCount.Replace("Count_", string.Empty);
				if(OpenAddBoxSlotCount == string.Empty)
				{
					// An unset open count defaults to 1.
					OpenAddBoxSlotCount = "1";
				}
				int OpenCount = int.Parse(OpenAddBoxSlotCount);
		
				int ownBoxCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("AddBox"));
				if( OpenCount > (ownBoxCount + addCountValue) )
				{
					slotState = "AddBox";
				}			
			}
			
			// 영웅 슬롯 상태 체크
			if(slotState == string.Empty)
			{
				string curOpenSlot = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
				curOpenSlot = curOpenSlot.Replace("Count_", string.Empty);
				int curOpenSlotCount = int.Parse(curOpenSlot);
				
				int ownBoxCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Box"));
				int ownItemCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));
				
				// Example: 10 open slots, 4 boxes, 3 items and Count 3 give 10 > 9, so the boxes
				// fit.
				if(curOpenSlotCount > ( ownBoxCount + ownItemCount + addCountValue ))
				{
					slotState = "Box";
				}
			}
			
			// Only whether slotState is non-empty matters; its value is not passed on.
			if(slotState != string.Empty)
			{
				for(int i=0; i<Count; i++)
				{	
					string boxType = _desc;
					int typeNum = 0;
					
					// Box codes map to type numbers 7, 8, 9, 10 for every D_ variant and DDR, and
					// 12; any other code is passed with 0.
					if(boxType == "SS")
					{
						typeNum = 7;
					}
					else if(boxType == "W")
					{
						typeNum = 8;
					}
					else if(boxType == "Q")
					{
						typeNum = 9;
					}
					else if(boxType == "D_R" || boxType == "D_B" || boxType == "D_W" || boxType == "D_G" || boxType == "DDR" )
					{
						typeNum = 10;
					}
					else if(boxType == "PVP")
					{
						typeNum = 12;
					}
					
					mMainController.BoxGet(	null, boxType, typeNum, "EVENT", true);
				}
			
				mCouponMsgLabel.text = LO.UILabelString("Text_1_155");
				
				csDataReadWriteManager.GetInstance().SaveData(true, false,false,false);
			}
			else
			{
				// With no free slot nothing is granted, yet the closing step below still runs for
				// this coupon.
				mCouponMsgPopupObj.SetActive(true);
				mCouponMsgLabel.text = LO.UILabelString("Text_1_122");
			}
		}
		else if(_type == "Item")
		{
			mCouponMsgPopupObj.SetActive(true);
			
			// Applies the same slot checks as ItemBox for one item, with no extra count added.
			string slotState = string.Empty;
			
			string incentiveState12 = csPlayerSecure.GetInstance().GetString("GetIncentiveState_12");
			if(incentiveState12 == "Y")
			{
				string OpenAddBoxSlotCount = csPlayerSecure.GetInstance().GetString("OpenAddBoxSlotCount");
				OpenAddBoxSlotCount = OpenAddBoxSlotCount.Replace("Count_", string.Empty);
				if(OpenAddBoxSlotCount == string.Empty)
				{
					OpenAddBoxSlotCount = "1";
				}
				int OpenCount = int.Parse(OpenAddBoxSlotCount);
		
				int ownBoxCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("AddBox"));
				if( OpenCount > ownBoxCount)
				{
					slotState = "AddBox";
				}			
			}
			
			if(slotState == string.Empty)
			{
				string curOpenSlot = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
				curOpenSlot = curOpenSlot.Replace("Count_", string.Empty);
				int curOpenSlotCount = int.Parse(curOpenSlot);
				
				int ownBoxCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Box"));
				int ownItemCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));
				
				if(curOpenSlotCount > ( ownBoxCount + ownItemCount ) )
				{
					slotState = "Box";
				}
			}
			
			if(slotState != string.Empty)
			{
				// _desc is the item key; the item is added at level 1, unlocked, with no upgrade.
				string Key = _desc;
				
				Dictionary<string,string> info = new Dictionary<string,string>();
		
				info.Add("Key", Key);
				info.Add("Level", "1");
				info.Add("ItemLockState", "UnLock");
				info.Add("UpgradeValue", "0");
						
				csGameInfoController.GetInstance().AddItemInfo("Item", info, false);
			
				if(mMainController.mItemButtonController != null)
				{
					mMainController.mItemButtonController.RefreshList();
				}
			
				mCouponMsgPopupObj.SetActive(true);
				mCouponMsgLabel.text = LO.UILabelString("Text_1_155");
			}
			else
			{
				mCouponMsgPopupObj.SetActive(true);
				mCouponMsgLabel.text = LO.UILabelString("Text_1_122");
			}
		}
		else if(_type == "AutoBoxOpen")
		{
			// 유료처럼 처리
			csCashItemInfoManager.GetInstance().AddItemCount("InAppCount", "1", false);
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "100", false);
			
			// This branch and AutoBoxOpen_Coupon both set these flags and start auto-opening; only
			// this one also adds to InAppCount and grants 100 gems.
			csPlayerSecure.GetInstance().SetString("EventSlot_12", "Y");		
			csPlayerSecure.GetInstance().SetString("BoxAutoOpenState", "Y");
		
			mMainController.RefreshCharge();
			mMainController.AutoBoxOpenStart();
			
			// The shop's event list is refreshed only while the shop exists.
			if(mMainController.mPopupController.mShopController != null)
			{
				mMainController.mPopupController.mShopController.mEventPopupController.RefreshList();
			}
			
			mCouponMsgPopupObj.SetActive(true);
			mCouponMsgLabel.text = LO.UILabelString("Text_1_155");
		}
		else if(_type == "AutoBoxOpen_Coupon")
		{
			// 무료처럼 처리
			csPlayerSecure.GetInstance().SetString("EventSlot_12", "Y");		
			csPlayerSecure.GetInstance().SetString("BoxAutoOpenState", "Y");
		
			mMainController.RefreshCharge();
			mMainController.AutoBoxOpenStart();
			
			if(mMainController.mPopupController.mShopController != null)
			{
				mMainController.mPopupController.mShopController.mEventPopupController.RefreshList();
			}
			
			mCouponMsgPopupObj.SetActive(true);
			mCouponMsgLabel.text = LO.UILabelString("Text_1_155");
		}
		else if(_type == "DungeonTicket")
		{
			// Tickets are stored as Count_ plus a number, with an unset value meaning 3. For
			// example, Count_4 with a reward of 2 becomes Count_6.
			string ticketCount = csPlayerSecure.GetInstance().GetString("DungeonTicketCount");
			ticketCount = ticketCount.Replace("Count_", string.Empty);
			if(ticketCount == string.Empty)
			{
				ticketCount = "3";
			}
			
			int count = int.Parse(ticketCount);
			
			int addCountValue = int.Parse(_cashReward);
			
			count = count + addCountValue;
			
			csPlayerSecure.GetInstance().SetString("DungeonTicketCount", "Count_" + count.ToString());
			
			mCouponMsgPopupObj.SetActive(true);
			mCouponMsgLabel.text = LO.UILabelString("Text_1_155");
		}
		else if(_type == "Class_SS3_Random")
		{
			inAppItemController.Listener("salarywarrior_package_rank_ss3_Coupon", null, null);
		}
		else if(_type == "Class_SS6_Random")
		{
			inAppItemController.Listener("salarywarrior_package_rank_ss6_Coupon", null, null);
		}
		
		
		
		// Runs for every type, including unknown ones that showed no message.
		mMainController.RefreshCharge();
		
		// S coupons are reported to the server; anything else is recorded locally as USED_ plus
		// the number set to Y.
		if(mCouponType == "S")
		{
			StartCoroutine("CouponStateFromServer");
		}
		else
		{
			csPlayerSecure.GetInstance().SetString("USED_" + mCouponNumber, "Y");
		}
	}	
	
	/// <summary>
	/// The number is put into the form before the yield, so it is what gets sent even if the field
	/// changes later. The reply is not read; mCouponNumber is simply cleared.
	/// </summary>
	public IEnumerator CouponStateFromServer()
	{
		WWWForm form = new WWWForm();
		
		form.AddField("coupon_number", mCouponNumber);
		WWW www = new WWW("http://api.studio.example:8888/coupon/completed",form);

		yield return www;
		mCouponNumber = string.Empty;
	}
	
	public void ButtonActionRankPopup() 
	{	
		// Without network a message shows for 3 seconds. An empty, - or NoName nickname opens
		// nickname creation when a unique key exists, and the rank panel otherwise; any other
		// nickname goes straight to the rank panel with M.
		if(CheckNetwork() == true)
		{
			string nick_name = csPlayerSecure.GetInstance().GetString("UserNickName");
			
			if(nick_name == string.Empty)
			{
				string uniqueId = csStringUtill.GetUniqueKeyCloud();
				if(uniqueId != string.Empty)
				{
					GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/NickName_Panel", string.Empty);
					
					// Each panel is parented to the center anchor with unit scale and zero local
					// position. Rank panels are also registered as the popup controller's
					// mPopupBase_1.
					obj.transform.parent = mMainController.mAnchor_Center;
					obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
					obj.transform.localPosition = Vector3.zero;
					obj.GetComponent<csNickNameCreateController>().mMainController = this.mMainController;
					obj.GetComponent<csNickNameCreateController>().mPopupSate = true;
				}
				else
				{
					GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/RankPanel", string.Empty);
					
					obj.transform.parent = mMainController.mAnchor_Center;
					obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
					obj.transform.localPosition = Vector3.zero;
					
					this.mMainController.mPopupController.mPopupBase_1 = obj.GetComponent<csRankPopupController>();
					
					obj.GetComponent<csRankPopupController>().ShowRankPopup("M");
				}
			}
			else if(nick_name == "-" || nick_name == "NoName")
			{		
				string uniqueId = csStringUtill.GetUniqueKeyCloud();
				
				if(uniqueId != string.Empty)
				{
					GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/NickName_Panel", string.Empty);
					
					obj.transform.parent = mMainController.mAnchor_Center;
					obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
					obj.transform.localPosition = Vector3.zero;
					
					obj.GetComponent<csNickNameCreateController>().mMainController = this.mMainController;
					obj.GetComponent<csNickNameCreateController>().mPopupSate = true;
				}
				else
				{
					GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/RankPanel", string.Empty);
					
					obj.transform.parent = mMainController.mAnchor_Center;
					obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
					obj.transform.localPosition = Vector3.zero;
					
					this.mMainController.mPopupController.mPopupBase_1 = obj.GetComponent<csRankPopupController>();
					
					obj.GetComponent<csRankPopupController>().ShowRankPopup("M");
				}
			}
			else
			{
				GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/RankPanel", string.Empty);
				
				obj.transform.parent = mMainController.mAnchor_Center;
				obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				obj.transform.localPosition = Vector3.zero;
				
				this.mMainController.mPopupController.mPopupBase_1 = obj.GetComponent<csRankPopupController>();
				
				obj.GetComponent<csRankPopupController>().ShowRankPopup("M");
		
			}
		}
		else
		{
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"), 3.0f);
		}
	}
	
	private bool CheckNetwork()
	{
		// LAN and carrier data count as reachable; NotReachable and any other value return false.
		NetworkReachability reachability = Application.internetReachability;
        switch (reachability)
        {
            case NetworkReachability.NotReachable:
            {
                return false;           
            }
            case NetworkReachability.ReachableViaLocalAreaNetwork:
            {
                return true;
            }
            case NetworkReachability.ReachableViaCarrierDataNetwork:
            {
                return true;
            }
        }
        return false;
	}
	
	public void ButtonActionLanguage() 
	{
		// Opens the language panel on the center anchor, registers its controller with the popup
		// controller and clears mIntroState.
		GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/Language_Panel", string.Empty);
		obj.transform.parent = mMainController.mAnchor_Center;
		obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		obj.transform.localPosition = Vector3.zero;
		
		this.mMainController.mPopupController.mLanguageController = obj.GetComponent<csLanguagePopupController>();
		obj.GetComponent<csLanguagePopupController>().mIntroState = false;
	}
}
