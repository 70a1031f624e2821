/*
 * Drives the shop's event-package popup. RefreshList fills the price labels and greys out slots
 * already bought. Button handlers either open a gem confirmation popup or start an in-app
 * purchase, and Listener applies a gem purchase once that popup reports the player's choice.
 * Purchase state lives in csPlayerSecure string keys set to "Y", and RefreshList re-reads them
 * after every grant so the buttons follow. Random hero packs pick a hero key through HeroKeySettig
 * and store it before calling PurchaseItem; mButtonState blocks repeat taps on the paid packs for
 * three seconds.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class csEventPopupController : csEventReceiver
{
	/// <summary>
	/// Gives access to the main controller (anchor, popup slots, system messages, charge and
	/// speed-up refresh) and to the shop's own RefreshCharge.
	/// </summary>
	public csShopController mShopController;
	
	/// <summary>
	/// These lists are parallel and indexed by event slot. RefreshList uses the same index i into
	/// mButtonList, mNoLabelList and mYesLabelList, so the label lists need at least as many
	/// entries as mButtonList, and at least 14 since slots 12 and 13 are addressed directly.
	/// </summary>
	public List<UIButton> mButtonList = new List<UIButton>();
	public List<GameObject> mYesLabelList = new List<GameObject>();
	public List<GameObject> mNoLabelList = new List<GameObject>();
	
	// 가격 라벨 
	public List<UILabel> mPriceLabel = new List<UILabel>();
	
	/// <summary>
	/// Result of the last HeroKeySettig search; the recursive calls set it and the outermost call
	/// returns it.
	/// </summary>
	private bool mRandomHeroState = false;
	/// <summary>
	/// Hero number chosen for the current random pack. HeroKeySettig may overwrite it while
	/// retrying, and the buy handlers store whatever it holds when the search succeeds.
	/// </summary>
	private string mRandomHerokey = string.Empty;
	/// <summary>
	/// Candidate hero numbers, rebuilt on every RefreshList: the SS list holds 59 to 84 and the S
	/// list holds 48 to 58.
	/// </summary>
	private List<int> mRandomSSList = new List<int>();
	private List<int> mRandomSList = new List<int>();
	
	/// <summary>
	/// Number of SS hero keys already collected for the six-pack; ButtonActionSlot_13 advances it
	/// from 0 to 4 through self-calls.
	/// </summary>
	public int mHeroRandomGetCount = 0;
	
	/// <summary>
	/// False while a paid purchase request was just issued; ButtonStateUnLock sets it back three
	/// seconds later.
	/// </summary>
	private bool mButtonState = true;
	
	public GameObject mFirstInfoObj;
	public GameObject mSecondInfoObj;
	
	public UILabel mSSRandom_2_CountLabel;
	
	/// <summary>
	/// Runs each time the popup is shown, so prices, bought states and the pack counter are
	/// current.
	/// </summary>
	void OnEnable()
	{
		RefreshList();	
	}
	
	public void RefreshList()
	{
		// Label slots 0 to 10 each show the store price text for one fixed product id.
		mPriceLabel[0].text = csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_package_month");
		mPriceLabel[1].text = csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_package_starting");
		mPriceLabel[2].text = csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_package_legend");
		mPriceLabel[3].text = csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_package_rank_s");
		mPriceLabel[4].text = csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_package_rank_ss");
		mPriceLabel[5].text = csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_package_honor");
		mPriceLabel[6].text = csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_package_devilbox");
		mPriceLabel[7].text = csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_package_autoboxopen");
		mPriceLabel[8].text = csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_package_rank_ss3");
		mPriceLabel[9].text = csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_package_rank_ss6");
		mPriceLabel[10].text = csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_package_draon_item");
		
		mShopController.mMainController.RefreshCharge();
		for(int i = 0; i < mButtonList.Count; i++)
		{
			string readString = string.Empty;
			// Slot 14 reads the dragon box flag. Slots 7 and 8 read EventSlot_1, which the Slot_1,
			// Slot_8 and Slot_9 speed-up grants all set. Every other index i reads
			// EventSlot_(i+1); for example, i = 3 reads EventSlot_4.
			if(i == 14)
			{
				readString = csPlayerSecure.GetInstance().GetString("DragonBoxPackage_State");
			}
			else if(i != 7 && i != 8)
			{
				readString = csPlayerSecure.GetInstance().GetString("EventSlot_"+(i+1).ToString());
			}
			else
			{
				readString = csPlayerSecure.GetInstance().GetString("EventSlot_1");
			}
			
			
			// Indices 5 and 6 never switch to the bought state, whatever their flag holds. A
			// bought slot shows the "no" label and the popup sprite.
			if(readString == "Y" && i != 5 && i != 6)
			{
				mNoLabelList[i].SetActive(true);
				mYesLabelList[i].SetActive(false);
				
				mButtonList[i].normalSprite = "Ui_Button_Popup_01";
				
				// Indices 0 and 7 keep their button enabled after purchase, so clicks still reach
				// their handlers even though the label shows the bought state.
				if(i != 0 && i != 7)
				{
					mButtonList[i].enabled = false;
				}
			}
		}
		
		
		// 스마트 폰의 경우 튜토리얼 미클리어시 구매 불가 
		string tutorialState =  csPlayerSecure.GetInstance().GetString("Map_6_1_State");
		// Until Map_6_1_State is "Y", slots 12 and 13 are locked the same way as a bought slot,
		// regardless of their own flags.
		if(tutorialState != "Y")
		{
			mNoLabelList[12].SetActive(true);
			mYesLabelList[12].SetActive(false);
				
			mButtonList[12].normalSprite = "Ui_Button_Popup_01";
				
			mButtonList[12].enabled = false;
			
			mNoLabelList[13].SetActive(true);
			mYesLabelList[13].SetActive(false);
				
			mButtonList[13].normalSprite = "Ui_Button_Popup_01";
				
			mButtonList[13].enabled = false;
		}
		
		
		
		// 히어로 리스트 재구성 
		mRandomSList.Clear();
		mRandomSSList.Clear();
		
		// Hero numbers 48 to 84 are split at 59: 11 S candidates (48-58) and 26 SS candidates
		// (59-84). The lists are cleared first so that repeated refreshes do not add duplicates.
		for(int i = 48; i < 85; i++)
		{
			if(i < 59)
				mRandomSList.Add(i);
			else
				mRandomSSList.Add(i);
		}
		
		// 히어로 SS 랜덤 픽업 카운트 
		string countString = csPlayerSecure.GetInstance().GetString("HeroPackCount");
		// The stored value looks like "Count_1". The prefix is stripped and the number subtracted
		// from 3, so "Count_1" shows 2 / 3 and an empty value becomes "3", which shows 0 / 3. A
		// non-numeric remainder makes int.Parse throw.
		countString = countString.Replace("Count_",string.Empty);
		if(countString == string.Empty)
		{
			countString = "3";
		}
		int countInt = int.Parse(countString);
		countInt = 3 - countInt;
		
		
		mSSRandom_2_CountLabel.text = "("+LO.UILabelString("Text_1_591") +" "+countInt.ToString()+" / 3)";
	}
	
	/// <summary>
	/// The csSlotBuyPopup instances created by the button handlers call this with the yes tag they
	/// were given. Nothing happens without a network connection, and no _No tag is handled here.
	/// </summary>
	public override void Listener (string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
	{
		if(csTimerCheckedUtill.GetInstance().CheckNetwork())
		{
			// Only records UnityAddState as HeroSpeedUp and requests the ad; the speed-up flags
			// are not set in this branch.
			if(_tag == "UnityAdsSpeddUpYes")
			{
				// 광고라면 광고 보여주기 
				
				// 광고 시청 후 히어로 스피드업 
				csPlayerSecure.GetInstance().SetString("UnityAddState","HeroSpeedUp");
				// 광고가 표시됐는지 체크하려고 설정 해줌 
				
				// 광고 호출 
				csSolrofenInAppManager.GetInstance().ShowUnityAD();
				
				RefreshList();
			}
			else if(_tag == "UnityAdsSpeddUpYes_NoHave")
			{
				// 광고 미표시 지역이라면 
				csPlayerSecure.GetInstance().SetString("HeroSpeedUpState","Y");
				// With no ad available, the same Time_1200 value as the 3-gem purchase is granted
				// immediately.
				csPlayerSecure.GetInstance().SetString("HeroSpeedUpTime","Time_1200");
				mShopController.mMainController.RefreshHeroSpeedUp(true);
				
				
				csPlayerSecure.GetInstance().SetString("EventSlot_1","Y");
				
				
				RefreshList();
			}
			// This starts a separate if chain from the ad tags above; since every tag compared is
			// distinct, at most one branch runs per call.
			if(_tag == "Slot_1_Gem_Yes")
			{
				// The gem branches share one order: deduct gems, set the speed-up or feature
				// flags, mark the slot's EventSlot flag, RefreshList to grey out the button, then
				// RefreshCharge to update currency. The balance was checked in the button handler
				// before the popup opened and is not re-checked here; slot 1 costs 3 gems for
				// Time_1200.
				csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", "3",false);
				
				
				// 개인용 설정 
				csPlayerSecure.GetInstance().SetString("HeroSpeedUpState","Y");
				csPlayerSecure.GetInstance().SetString("HeroSpeedUpTime","Time_1200");
				mShopController.mMainController.RefreshHeroSpeedUp(true);
				
				
				csPlayerSecure.GetInstance().SetString("EventSlot_1","Y");
				
				RefreshList();
				
				mShopController.RefreshCharge(true);
			}
			else if(_tag == "Slot_8_Gem_Yes")
			{
				csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", "100",false);
				
				
				// 개인용 설정 
				csPlayerSecure.GetInstance().SetString("HeroSpeedUpState","Y");
				// 100 gems buy Time_259200.
				csPlayerSecure.GetInstance().SetString("HeroSpeedUpTime","Time_259200");
				mShopController.mMainController.RefreshHeroSpeedUp(true);
				
				csPlayerSecure.GetInstance().SetString("EventSlot_1","Y");
				
				RefreshList();
				mShopController.RefreshCharge(true);
			}
			else if(_tag == "Slot_9_Gem_Yes")
			{
				csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", "400",false);
				
				
				// 개인용 설정 
				csPlayerSecure.GetInstance().SetString("HeroSpeedUpState","Y");
				// 400 gems buy the permanent version: the _Always flag plus Time_0.
				csPlayerSecure.GetInstance().SetString("HeroSpeedUpState_Always","Y");
				csPlayerSecure.GetInstance().SetString("HeroSpeedUpTime","Time_0");
				mShopController.mMainController.RefreshHeroSpeedUp(true);
				
				
				csPlayerSecure.GetInstance().SetString("EventSlot_1","Y");
				
				RefreshList();
				mShopController.RefreshCharge(true);
			}
			else if(_tag == "Slot_2_Gem_Yes")
			{
				// 250 gems also add 500 honor and turn on SkillAutoUnityAds. This is the only gem
				// branch that sets EventSlot_2 instead of EventSlot_1.
				csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", "250",false);
				csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor", "500",false);
				
				csPlayerSecure.GetInstance().SetString("SkillAutoUnityAds","Y");
				csPlayerSecure.GetInstance().SetString("EventSlot_2","Y");
				RefreshList();
				
				mShopController.RefreshCharge(true);
			}
		}
	}
	/// <summary>
	/// Opens a 3-gem confirmation popup for the hero speed-up. It shows a message instead when a
	/// speed-up is already active (HeroSpeedUpState "Y") or the player has fewer than 3 gems.
	/// </summary>
	public void ButtonActionSlot_1()
	{
		if(csTimerCheckedUtill.GetInstance().CheckNetwork())
	    {
			// 히어로 스피트업 구매가능. 
			string readUpState = csPlayerSecure.GetInstance().GetString("HeroSpeedUpState");
			if(readUpState != "Y")
			{
				// int.Parse throws if the stored gem count is not numeric.
				int nowJem = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));
				if(nowJem >= 3)
				{
					GameObject popup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel",string.Empty);
					popup.transform.parent = mShopController.mMainController.mAnchor_Center;
					popup.transform.position = Vector3.zero;
					popup.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
					
					// Listener receives Slot_1_Gem_Yes when the player confirms.
					popup.GetComponent<csSlotBuyPopup>().SettingListener(this,LO.UILabelString("Text_1_360"),"Slot_1_Gem_Yes","Slot_1_Gem_No",false);
					
					// The popup is recorded in the first empty slot of the three on
					// mPopupController; if all three are occupied, it stays unrecorded.
					if(mShopController.mMainController.mPopupController.mPopupBase_1 == null)
					{
						mShopController.mMainController.mPopupController.mPopupBase_1 = popup.GetComponent<csSlotBuyPopup>();
					}
					else if(mShopController.mMainController.mPopupController.mPopupBase_2 == null)
					{
						mShopController.mMainController.mPopupController.mPopupBase_2 = popup.GetComponent<csSlotBuyPopup>();
					}
					else if(mShopController.mMainController.mPopupController.mPopupBase_3 == null)
					{
						mShopController.mMainController.mPopupController.mPopupBase_3 = popup.GetComponent<csSlotBuyPopup>();
					}
				}
				else
				{
					mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"),3.0f);
				}
			}
			else
			{
				 mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_314"),3.0f);
			}
		}
	}
	
	/// <summary>
	/// Offers the speed-up through an ad but refuses on maps 7 and 12. With no enemy controller the
	/// map number stays 0, and the popup opens.
	/// </summary>
	public void ButtonActionUnityAdsSlot_1()
	{
		if(csTimerCheckedUtill.GetInstance().CheckNetwork())
	    {
			// 히어로 스피트업 구매가능. 
			string readUpState = csPlayerSecure.GetInstance().GetString("HeroSpeedUpState");
			if(readUpState != "Y")
			{
				// 광고 불가능한 스테이지 체크 
				int nowMapNumber = 0;
				if(mShopController.mMainController.mEnemyCreateController != null)
				{
					nowMapNumber = mShopController.mMainController.mEnemyCreateController.mMapNumber;
				}
				
				if(nowMapNumber != 7 && nowMapNumber != 12)
				{
					GameObject popup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel",string.Empty);
					popup.transform.parent = mShopController.mMainController.mAnchor_Center;
					popup.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
					popup.transform.position = Vector3.zero;
					
					string ment = LO.UILabelString("Text_1_224");
					
					// 광고 가능 지역에 따라 분기
					bool nowState = csSolrofenInAppManager.GetInstance().GetEnableReadyUnityAD();
					// Whether an ad is ready picks the yes tag: UnityAdsSpeddUpYes plays the ad,
					// while UnityAdsSpeddUpYes_NoHave grants the speed-up directly.
					if(nowState)
					{
						popup.GetComponent<csSlotBuyPopup>().SettingListener(this,LO.UILabelString("Text_1_321"),"UnityAdsSpeddUpYes","UnityAdsSpeddUpNo",false);
					}
					else
					{
						popup.GetComponent<csSlotBuyPopup>().SettingListener(this,LO.UILabelString("Text_1_321"),"UnityAdsSpeddUpYes_NoHave","UnityAdsSpeddUpNo",false);
					}
					
					
					if(mShopController.mMainController.mPopupController.mPopupBase_1 == null)
					{
						mShopController.mMainController.mPopupController.mPopupBase_1 = popup.GetComponent<csSlotBuyPopup>();
					}
					else if(mShopController.mMainController.mPopupController.mPopupBase_2 == null)
					{
						mShopController.mMainController.mPopupController.mPopupBase_2 = popup.GetComponent<csSlotBuyPopup>();
					}
					else if(mShopController.mMainController.mPopupController.mPopupBase_3 == null)
					{
						mShopController.mMainController.mPopupController.mPopupBase_3 = popup.GetComponent<csSlotBuyPopup>();
					}
				}
				else
				{
					 mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_384"),3.0f);
				}
			}
			else
			{
				 mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_314"),3.0f);
			}
		}
	}
	
	/// <summary>
	/// Same flow as ButtonActionSlot_1, with a 100-gem threshold and the Slot_8 tags.
	/// </summary>
	public void ButtonActionSlot_8()
	{
		if(csTimerCheckedUtill.GetInstance().CheckNetwork())
	    {
			// 히어로 스피트업 구매가능. 
			string readUpState = csPlayerSecure.GetInstance().GetString("HeroSpeedUpState");
			if(readUpState != "Y")
			{
				int nowJem = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));
				if(nowJem >= 100)
				{
					GameObject popup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel",string.Empty);
					popup.transform.parent = mShopController.mMainController.mAnchor_Center;
					popup.transform.position = Vector3.zero;
					popup.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
					
					popup.GetComponent<csSlotBuyPopup>().SettingListener(this,LO.UILabelString("Text_1_360"),"Slot_8_Gem_Yes","Slot_8_Gem_No",false);
					
					if(mShopController.mMainController.mPopupController.mPopupBase_1 == null)
					{
						mShopController.mMainController.mPopupController.mPopupBase_1 = popup.GetComponent<csSlotBuyPopup>();
					}
					else if(mShopController.mMainController.mPopupController.mPopupBase_2 == null)
					{
						mShopController.mMainController.mPopupController.mPopupBase_2 = popup.GetComponent<csSlotBuyPopup>();
					}
					else if(mShopController.mMainController.mPopupController.mPopupBase_3 == null)
					{
						mShopController.mMainController.mPopupController.mPopupBase_3 = popup.GetComponent<csSlotBuyPopup>();
					}
				}
				else
				{
					mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"),3.0f);
				}
			}
			else
			{
				 mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_314"),3.0f);
			}
		}
	}
	
	/// <summary>
	/// Same flow as ButtonActionSlot_1, with a 400-gem threshold and the Slot_9 tags.
	/// </summary>
	public void ButtonActionSlot_9()
	{
		if(csTimerCheckedUtill.GetInstance().CheckNetwork())
	    {
			// 히어로 스피트업 구매가능. 
			string readUpState = csPlayerSecure.GetInstance().GetString("HeroSpeedUpState");
			if(readUpState != "Y")
			{
				int nowJem = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));
				if(nowJem >= 400)
				{
					GameObject popup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel",string.Empty);
					popup.transform.parent = mShopController.mMainController.mAnchor_Center;
					popup.transform.position = Vector3.zero;
					popup.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
					
					popup.GetComponent<csSlotBuyPopup>().SettingListener(this,LO.UILabelString("Text_1_360"),"Slot_9_Gem_Yes","Slot_9_Gem_No",false);
					
					if(mShopController.mMainController.mPopupController.mPopupBase_1 == null)
					{
						mShopController.mMainController.mPopupController.mPopupBase_1 = popup.GetComponent<csSlotBuyPopup>();
					}
					else if(mShopController.mMainController.mPopupController.mPopupBase_2 == null)
					{
						mShopController.mMainController.mPopupController.mPopupBase_2 = popup.GetComponent<csSlotBuyPopup>();
					}
					else if(mShopController.mMainController.mPopupController.mPopupBase_3 == null)
					{
						mShopController.mMainController.mPopupController.mPopupBase_3 = popup.GetComponent<csSlotBuyPopup>();
					}
				}
				else
				{
					mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"),3.0f);
				}
			}
			else
			{
				 mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_314"),3.0f);
			}
		}
	}
	
	/// <summary>
	/// Unlike the speed-up slots, there is no already-bought check here; only the 250-gem balance
	/// gates the popup.
	/// </summary>
	public void ButtonActionSlot_2()
	{
		if(csTimerCheckedUtill.GetInstance().CheckNetwork())
	    {
			// 히어로 스킬 광고 자동실행 구매가능 
			int nowJem = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));
			if(nowJem >= 250)
			{
				GameObject popup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel",string.Empty);
				popup.transform.parent = mShopController.mMainController.mAnchor_Center;
				popup.transform.position = Vector3.zero;
				popup.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				
				popup.GetComponent<csSlotBuyPopup>().SettingListener(this,LO.UILabelString("Text_1_360"),"Slot_2_Gem_Yes","Slot_2_Gem_No",false);
				
				if(mShopController.mMainController.mPopupController.mPopupBase_1 == null)
				{
					mShopController.mMainController.mPopupController.mPopupBase_1 = popup.GetComponent<csSlotBuyPopup>();
				}
				else if(mShopController.mMainController.mPopupController.mPopupBase_2 == null)
				{
					mShopController.mMainController.mPopupController.mPopupBase_2 = popup.GetComponent<csSlotBuyPopup>();
				}
				else if(mShopController.mMainController.mPopupController.mPopupBase_3 == null)
				{
					mShopController.mMainController.mPopupController.mPopupBase_3 = popup.GetComponent<csSlotBuyPopup>();
				}
			}
			else
			{
				mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"),3.0f);
			}
		}
	}
	
	
	
	
	
	
	
	/// <summary>
	/// Starts the monthly package purchase directly, with no lock or flag check.
	/// </summary>
	public void ButtonActionSlot_3()
	{
		csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_package_month");
	}
	
	/// <summary>
	/// Skipped while locked or once EventSlot_4 is "Y". The three-second lock keeps a second tap
	/// from issuing another purchase request during that time.
	/// </summary>
	public void ButtonActionSlot_4()
	{
		if(mButtonState)
		{
			string readWolrd = csPlayerSecure.GetInstance().GetString("EventSlot_4");
			
		
			if(readWolrd != "Y")
			{
				mButtonState = false;
				Invoke("ButtonStateUnLock",3.0f);
				csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_package_starting");
			}
		}
	}
	
	/// <summary>
	/// Same lock-and-flag pattern, for EventSlot_5 and the legend package.
	/// </summary>
	public void ButtonActionSlot_5()
	{
		if(mButtonState)
		{
			string readWolrd = csPlayerSecure.GetInstance().GetString("EventSlot_5");
		
			if(readWolrd != "Y")
			{
				mButtonState = false;
				Invoke("ButtonStateUnLock",3.0f);
				csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_package_legend");
			}
		}
	}
	
	/// <summary>
	/// Buys an S-rank random hero. The chosen key is saved under RandomHeroGetKey before
	/// PurchaseItem, and no purchase starts when HeroKeySettig finds no open candidate.
	/// </summary>
	public void ButtonActionSlot_6()
	{
		// Overwrites any Hero_3 left behind by the SS3 or SS6 pack handlers.
		csPlayerSecure.GetInstance().SetString("RandomHeroAddHero","Hero_0");
		
		// The int overload of Random.Range excludes its upper bound, so any valid index can be
		// drawn. HeroKeySettig may then replace the key with another candidate.
		int randomHeroIndex = UnityEngine.Random.Range(0,mRandomSList.Count);
		mRandomHerokey = mRandomSList[randomHeroIndex].ToString();
		
		if(mRandomHerokey.Length == 1)
		{
			mRandomHerokey = "0" + mRandomHerokey;
		}
		
		mRandomHeroState = false;
		
		// _sub is false, so the full upgrade requirement is compared against the owned copies.
		if(HeroKeySettig(mRandomSList,randomHeroIndex,false))
		{
			csPlayerSecure.GetInstance().SetString("RandomHeroGetKey",mRandomHerokey.ToString());
			csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_package_rank_s");
		}
		else
		{
			// [VALUE] in the message text is replaced by the rank name.
			string ment = LO.UILabelString("Text_1_325");
			
			ment = ment.Replace("[VALUE]","S");
			
			mShopController.mMainController.ShowSysMessage(ment,3.0f);
		}
	}
	
	/// <summary>
	/// SS version of ButtonActionSlot_6, drawing from the 26 SS candidates.
	/// </summary>
	public void ButtonActionSlot_7()
	{
		csPlayerSecure.GetInstance().SetString("RandomHeroAddHero","Hero_0");
		
		int randomHeroIndex = UnityEngine.Random.Range(0,mRandomSSList.Count);
		mRandomHerokey = mRandomSSList[randomHeroIndex].ToString();
		
		if(mRandomHerokey.Length == 1)
		{
			mRandomHerokey = "0" + mRandomHerokey;
		}
		
		mRandomHeroState = false;
		
		if(HeroKeySettig(mRandomSSList,randomHeroIndex,false))
		{
			csPlayerSecure.GetInstance().SetString("RandomHeroGetKey",mRandomHerokey.ToString());
			csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_package_rank_ss");
		}
		else
		{
			string ment = LO.UILabelString("Text_1_325");
			
			ment = ment.Replace("[VALUE]","SS");
			
			mShopController.mMainController.ShowSysMessage(ment,3.0f);
		}
	}
	
	/// <summary>
	/// SS three-pack: stores one SS hero key and a random item type, then starts the purchase.
	/// HeroKeySettig runs with _sub true, which lowers the requirement by 3.
	/// </summary>
	public void ButtonActionSlot_12()
	{
		if(mButtonState)
		{
			csPlayerSecure.GetInstance().SetString("RandomHeroAddHero","Hero_0");
		
			string readWolrd = csPlayerSecure.GetInstance().GetString("EventSlot_13");
			
		
			if(readWolrd != "Y")
			{
				int randomHeroIndex = UnityEngine.Random.Range(0,mRandomSSList.Count);
				mRandomHerokey = mRandomSSList[randomHeroIndex].ToString();
				
				if(mRandomHerokey.Length == 1)
				{
					mRandomHerokey = "0" + mRandomHerokey;
				}
				
				mRandomHeroState = false;
				
				if(HeroKeySettig(mRandomSSList,randomHeroIndex,true))
				{
					mButtonState = false;
					Invoke("ButtonStateUnLock",3.0f);
					
					csPlayerSecure.GetInstance().SetString("RandomHeroAddHero","Hero_3");
					
					// Draws 3 to 38, with 25, 26 and 27 folded into 24, so 24 comes up four times
					// as often as any other value. For example, 26 becomes Item_Type_24, and 5 is
					// padded to Item_Type_05.
					int itemRandomType = UnityEngine.Random.Range(3,39);
					if(itemRandomType == 87)
					{
						itemRandomType = 86;
					}
					else if(itemRandomType == 25 || itemRandomType == 26 || itemRandomType == 27)
					{
						itemRandomType = 24;
					}
					
					string itemRandomString = itemRandomType.ToString();
					
					if(itemRandomString.Length == 1)
					{
						itemRandomString = "0" + itemRandomString;
					}
					
					csPlayerSecure.GetInstance().SetString("RandomHero_3_GetKey_0",mRandomHerokey.ToString());
					
					csPlayerSecure.GetInstance().SetString("RandomHeroGet_Item","Item_Type_"+itemRandomString);
					
					csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_package_rank_ss3");
				}
				else
				{
					string ment = LO.UILabelString("Text_1_325");
					
					ment = ment.Replace("[VALUE]","SS");
					
					mShopController.mMainController.ShowSysMessage(ment,3.0f);
				}
			}
		}
	}
	
	/// <summary>
	/// SS six-pack: collects four hero keys by calling itself, storing RandomHeroGetKey_0 to _3 as
	/// mHeroRandomGetCount goes from 0 to 3. Only the call that stores the fourth key locks the
	/// button and starts the purchase. Each key comes from a fresh draw over the whole SS list.
	/// </summary>
	public void ButtonActionSlot_13()
	{
		if(mButtonState)
		{
			string readWolrd = csPlayerSecure.GetInstance().GetString("EventSlot_14");
		
			if(readWolrd != "Y")
			{
				int randomHeroIndex = UnityEngine.Random.Range(0,mRandomSSList.Count);
				mRandomHerokey = mRandomSSList[randomHeroIndex].ToString();
				
				if(mRandomHerokey.Length == 1)
				{
					mRandomHerokey = "0" + mRandomHerokey;
				}
				
				mRandomHeroState = false;
				
				if(HeroKeySettig(mRandomSSList,randomHeroIndex,true))
				{
					csPlayerSecure.GetInstance().SetString("RandomHeroAddHero","Hero_3");
					
					if(mHeroRandomGetCount == 0)
					{
						csPlayerSecure.GetInstance().SetString("RandomHeroGetKey_0",mRandomHerokey.ToString());
						mHeroRandomGetCount++;
						// The self-call draws the next key; the lock and EventSlot_14 checks are
						// repeated on each call.
						ButtonActionSlot_13();
					}
					else if(mHeroRandomGetCount == 1)
					{
						
						csPlayerSecure.GetInstance().SetString("RandomHeroGetKey_1",mRandomHerokey.ToString());
						mHeroRandomGetCount++;
						ButtonActionSlot_13();
					}
					else if(mHeroRandomGetCount == 2)
					{
						
						csPlayerSecure.GetInstance().SetString("RandomHeroGetKey_2",mRandomHerokey.ToString());
						mHeroRandomGetCount++;
						ButtonActionSlot_13();
					}
					else if(mHeroRandomGetCount == 3)
					{
						mButtonState = false;
						Invoke("ButtonStateUnLock",3.0f);
						csPlayerSecure.GetInstance().SetString("RandomHeroGetKey_3",mRandomHerokey.ToString());
						mHeroRandomGetCount++;
						csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_package_rank_ss6");
					}
				}
				else
				{
					// A failed search at any step resets the counter, so the next tap starts again
					// from the first key.
					mHeroRandomGetCount = 0;
					string ment = LO.UILabelString("Text_1_325");
					
					ment = ment.Replace("[VALUE]","SS");
					
					mShopController.mMainController.ShowSysMessage(ment,3.0f);
				}
			}
		}
	}
	
	/// <summary>
	/// Same lock-and-flag pattern, keyed on DragonBoxPackage_State, which RefreshList also reads
	/// for button index 14.
	/// </summary>
	public void ButtonActionDragonBox()
	{
		if(mButtonState)
		{
			string readWolrd = csPlayerSecure.GetInstance().GetString("DragonBoxPackage_State");
			
		
			if(readWolrd != "Y")
			{
				mButtonState = false;
				Invoke("ButtonStateUnLock",3.0f);
				csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_package_draon_item");
			}
		}
	}
	
	/// <summary>
	/// Same lock-and-flag pattern, keyed on EventSlot_10 for the honor package.
	/// </summary>
	public void ButtonActionHonorPackage()
	{
		if(mButtonState)
		{
			string readWolrd = csPlayerSecure.GetInstance().GetString("EventSlot_10");
			
		
			if(readWolrd != "Y")
			{
				mButtonState = false;
				Invoke("ButtonStateUnLock",3.0f);
				csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_package_honor");
			}
		}
		
	}
	
	/// <summary>
	/// Same lock-and-flag pattern, keyed on EventSlot_11 for the devil box package.
	/// </summary>
	public void ButtonActionDevilBoxPackage()
	{
		if(mButtonState)
		{
			string readWolrd = csPlayerSecure.GetInstance().GetString("EventSlot_11");
			
		
			if(readWolrd != "Y")
			{
				mButtonState = false;
				Invoke("ButtonStateUnLock",3.0f);
				csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_package_devilbox");
			}
		}
	}
	
	/// <summary>
	/// This method is called through Invoke by its name string, so renaming it stops every
	/// three-second unlock.
	/// </summary>
	void ButtonStateUnLock()
	{
		mButtonState = true;
	}
	
	/// <summary>
	/// Only EventSlot_12 is checked here; there is no three-second lock.
	/// </summary>
	public void ButtonActionAutoBoxOpen()
	{
	
			string readWolrd = csPlayerSecure.GetInstance().GetString("EventSlot_12");
			
		
			if(readWolrd != "Y")
			{
				csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_package_autoboxopen");
			}
	}
	/// <summary>
	/// Returns true when the hero at _index can still take more copies: either it is not owned
	/// anywhere, or its owned copies fall short of its remaining upgrades. When the drawn hero is
	/// already covered, the method removes it from a copy of the list, draws another, leaves the
	/// new key in mRandomHerokey and recurses. It returns false once the list holds fewer than two
	/// candidates, and the caller's list is not modified.
	/// </summary>
	private bool HeroKeySettig(List<int> _list,int _index,bool _sub = false)
	{
		List<int> mHeroOriginList = new List<int>(_list);
		
		bool houseHeroState = false;
		bool popupHeroState = false;
		string tempKey = mHeroOriginList[_index].ToString();
		
		if(tempKey.Length == 1)
		{
			tempKey = "0" + tempKey;
		}
		
		// Ownership is looked up in the main roster, then the house, then the house popup; the
		// first hit decides which store the counts are read from.
		int readHeroIndex = csPlayerInfoManager.GetInstance().HaveHeroState("Hero_" + tempKey);
		
		if(readHeroIndex == -1)
		{
			readHeroIndex = csPlayerInfoManager.GetInstance().HouseHaveHeroState("Hero_" + tempKey);	
			if(readHeroIndex != -1)
				houseHeroState = true;
			else
			{
				readHeroIndex = csPlayerInfoManager.GetInstance().HousePopupHaveHeroState("Hero_" + tempKey);	
				if(readHeroIndex != -1)
					popupHeroState = true;
			}	
		}
		
		if(readHeroIndex != -1)
		{
			int heroCount = 0;
			int upGradeCount = 0;
			
			if(houseHeroState)
			{
				heroCount = int.Parse(csPlayerInfoManager.GetInstance().GetHouseHeroInfo(readHeroIndex,"HeroCount"));
				upGradeCount = int.Parse(csPlayerInfoManager.GetInstance().GetHouseHeroInfo(readHeroIndex,"HeroUpGradeCount"));
			}
			else if(popupHeroState)
			{
				heroCount = int.Parse(csPlayerInfoManager.GetInstance().GetHousePopupInfo(readHeroIndex,"HeroCount"));
				upGradeCount = int.Parse(csPlayerInfoManager.GetInstance().GetHousePopupInfo(readHeroIndex,"HeroUpGradeCount"));
			}
			else
			{
				heroCount = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(readHeroIndex,"HeroCount"));
				upGradeCount = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(readHeroIndex,"HeroUpGradeCount"));
			}
			
			Dictionary<string,string> readDic = csPlayerInfoManager.GetInstance().GetXmlData("Hero","Hero_" + tempKey);
			
			int maxGrade = int.Parse(readDic["GradeMax"]);
			
			int isNeedCount = 0;
			
			// Sums the copies needed from the current upgrade level up to GradeMax. Levels below 9
			// need level+1; from level 9, HONOR heroes need 9+(level-8)*5 and others need 10. For
			// example, going from level 7 to a max of 11 needs 8+9+14+19 = 50 for an HONOR hero
			// and 8+9+10+10 = 37 for any other.
			for(int i = upGradeCount; i < maxGrade; i++)
			{
				if(i < 9)
				{
					isNeedCount = isNeedCount + (i + 1);
				}
				else
				{
					if(readDic["BuyPriceType"] == "HONOR")
					{
						isNeedCount = isNeedCount + (9 + ((i - 8) * 5));

					}
					else
					{
						isNeedCount = isNeedCount + 10;
					}
				}
			}
			
			if(_sub)
			{
				// With _sub, a hero counts as open only when it is more than 3 copies short. For
				// example, if 50 copies are needed, 46 owned is open but 47 is not.
				isNeedCount = isNeedCount - 3;
			}
			
			// 히어로 업그레이드 필요 카운트가 더 크다면 ..
			if(isNeedCount > heroCount)
			{
				mRandomHeroState = true;
				return mRandomHeroState;
			}
			else
			{
				// A single remaining candidate that is already covered ends the search with false.
				if(_list.Count < 2)
				{
					mRandomHeroState = false;
					return mRandomHeroState;
				}
				else
				{
					// The recursive call's return value is discarded. The result reaches the
					// caller through mRandomHeroState, which the deepest call sets and this call
					// returns at the end.
					mHeroOriginList.RemoveAt(_index);
					_index = UnityEngine.Random.Range(0,mHeroOriginList.Count);
					mRandomHerokey = mHeroOriginList[_index].ToString();
				
					if(mRandomHerokey.Length == 1)
					{
						mRandomHerokey = "0" + mRandomHerokey;
					}
					
					// 재귀 호출 
					HeroKeySettig(mHeroOriginList,_index,_sub);
				}
			}
		}
		else
		{
			// A hero the player does not own in any store is always eligible.
			mRandomHeroState = true;
			return mRandomHeroState;
		}
		
		return mRandomHeroState;
	}
	
	/// <summary>
	/// Shows the first info panel for 4.5 seconds; FirstOff is called by name through Invoke.
	/// </summary>
	public void ButtonActionFirstInfo()
	{
		mFirstInfoObj.SetActive(true);
		
		Invoke("FirstOff",4.5f);
	}
	
	private void FirstOff()
	{
		mFirstInfoObj.SetActive(false);
	}
	
	/// <summary>
	/// Shows the second info panel for 4.5 seconds; SecondOff is called by name through Invoke.
	/// </summary>
	public void ButtonActionSecondInfo()
	{
		mSecondInfoObj.SetActive(true);
		
		Invoke("SecondOff",4.5f);
	}
	
	private void SecondOff()
	{
		mSecondInfoObj.SetActive(false);
	}
}
