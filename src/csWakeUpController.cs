/*
 * Drives a hero awakening panel. ShowPopup loads the hero at an index and shows its third skill
 * slot. A confirmed wake-up spends 15 dark gems, rolls one of five skills into "SkillKey_3" and
 * saves the hero. mState holds "Show" or "Wake", and ButtonActionClose works only in "Show", so
 * the panel cannot close mid-sequence.
 */
using UnityEngine;
using System.Collections.Generic;

public class csWakeUpController : csEventReceiver 
{
	public csHeroInfoBookController mInfoBookController;

	public UILabel mSkillNameLabel;
	public UILabel mSkillDecLabel;
	public UISprite mHeroSprite;
	public UISprite mSkillIconSprite;
	public UILabel mDrakGemLabel;
	public GameObject mWakeUpFirstObj;
	public GameObject mWakeUpSecondObj;

	public UISprite mFirstHeroSprite;
	public UISprite mSecondHeroSprite;

	public UISprite mResultSkillSprite;
	public UILabel mResultSkillDecLabel;
	
	//value
	int mIndex;

	string mHeroKey = string.Empty;
	string mSkillKey = string.Empty;

	string mResultSkillKey = string.Empty;

	/// <summary>
	/// "Show" while the panel can be closed; "Wake" from the wake-up confirmation until
	/// ButtonActionResultOk.
	/// </summary>
	string mState = string.Empty;

	//<HeroKey,HeroValue> Hero Information
	private Dictionary<string,string> mHeroInfo = new Dictionary<string, string>();

	public void ShowPopup(int _index)
	{
		RefreshCharge ();
		mState = "Show";
		gameObject.SetActive (true);
		mIndex = _index;
		//Hero Key
		mHeroInfo = new Dictionary<string,string> (csPlayerInfoManager.GetInstance ().GetHeroInfo (_index));		
		mHeroKey = mHeroInfo ["Key"];
		//Hero XML Data
		Dictionary<string, string> tempHeroXmlInfo = csPlayerInfoManager.GetInstance ().GetXmlData ("Hero", mHeroKey);
		mHeroSprite.spriteName = tempHeroXmlInfo ["Icon"];

		//Wake Up
		mFirstHeroSprite.spriteName = tempHeroXmlInfo ["Icon"];
		mSecondHeroSprite.spriteName = tempHeroXmlInfo ["Icon"];

		//Language
		string currentLanguage = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
		
		// An unset language falls back to "kr", so the XML fields read become e.g. "SkillName_kr".
		if (currentLanguage == string.Empty) 
		{
			currentLanguage = "kr";	
		}
		// Without a third skill, a "?" name, a placeholder description and the Icon_Hero_None icon
		// are shown.
		if(mHeroInfo.ContainsKey("SkillKey_3"))
		{
			mSkillKey = mHeroInfo ["SkillKey_3"];	
			mSkillNameLabel.text = csGameInfoController.GetInstance().GetItemXmlInfo("Skill",mSkillKey,"SkillName_" + currentLanguage);
			mSkillDecLabel.text = csGameInfoController.GetInstance().GetItemXmlInfo("Skill",mSkillKey,"SkillDec_" + currentLanguage);
			mSkillIconSprite.spriteName = csGameInfoController.GetInstance().GetItemXmlInfo("Skill",mSkillKey,"SkillIcon");
		}
		else 
		{
			mSkillNameLabel.text = "?";
			mSkillDecLabel.text = LO.UILabelString("Text_1_781");
			mSkillIconSprite.spriteName = "Icon_Hero_None";

		}
	}

	//Button
	public void ButtonActionWakeUpHero()
	{
		int gemValue = int.Parse (csCashItemInfoManager.GetInstance ().GetItemCount ("CurrentDarkGem"));	
		// Awakening needs 15 dark gems before the confirmation popup opens.
		if(gemValue >= 15)
		{
			GameObject slotBuyPopup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel",string.Empty);
			slotBuyPopup.transform.parent = mInfoBookController.mMainController.mAnchor_Center;							
			slotBuyPopup.transform.position = Vector3.zero;
			slotBuyPopup.transform.localScale = new Vector3(1f,1f,1f);
			// Tags "WakeUpYes"/"WakeUpNo" come back to Listener; the popup takes the first free of
			// three slots.
			slotBuyPopup.GetComponent<csSlotBuyPopup>().SettingListener(this,LO.UILabelString("Text_1_783"),"WakeUpYes","WakeUpNo",false);
			if (mInfoBookController.mMainController.mPopupController.mPopupBase_1 == null) {
				mInfoBookController.mMainController.mPopupController.mPopupBase_1 = slotBuyPopup.GetComponent<csSlotBuyPopup> ();
			} else if (mInfoBookController.mMainController.mPopupController.mPopupBase_2 == null) {
				mInfoBookController.mMainController.mPopupController.mPopupBase_2 = slotBuyPopup.GetComponent<csSlotBuyPopup> ();
			} else if (mInfoBookController.mMainController.mPopupController.mPopupBase_3 == null) {
				mInfoBookController.mMainController.mPopupController.mPopupBase_3 = slotBuyPopup.GetComponent<csSlotBuyPopup> ();
			}
		}
		else
		{
			mInfoBookController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_782"),3.0f);
		}
	}

	public override void Listener (string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
	{
		if (_tag == "ResultOn") 
		{
			// Swaps to the result view and reruns ShowPopup to show the new skill. ShowPopup sets
			// "Show", so "Wake" is assigned again after it.
			mWakeUpFirstObj.SetActive(false);
			mWakeUpSecondObj.SetActive(true);
			ShowPopup(mIndex);
			mState = "Wake";
		} 
		else if (_tag == "WakeUpYes") 
		{
			mState = "Wake";
			csCashItemInfoManager.GetInstance().SubItemCount("CurrentDarkGem","15",false);
			RefreshCharge();
			mWakeUpFirstObj.SetActive(true);
			// Random.Range with integers excludes the upper bound, giving 0 to 99. That makes the
			// odds 25% for Skill_80, 25% for Skill_81, 15% for Skill_82, 20% for Skill_83 and 15%
			// for Skill_84.
			int ranValue = Random.Range(0, 100);
			if(ranValue < 25)
			{
				mResultSkillKey = "Skill_80";
			}
			else if(ranValue >= 25 && ranValue < 50)
			{
				mResultSkillKey = "Skill_81";
			}
			else if(ranValue >= 50 && ranValue < 65)
			{
				mResultSkillKey = "Skill_82";
			}
			else if(ranValue >= 65 && ranValue < 85)
			{
				mResultSkillKey = "Skill_83";
			}
			else if(ranValue >= 85 && ranValue < 100)
			{
				mResultSkillKey = "Skill_84";	
			}

			string currentLanguage = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
			
			if (currentLanguage == string.Empty) 
			{
				currentLanguage = "kr";	
			}
			mResultSkillSprite.spriteName = csGameInfoController.GetInstance ().GetItemXmlInfo ("Skill", mResultSkillKey, "SkillIcon");
			mResultSkillDecLabel.text = csGameInfoController.GetInstance ().GetItemXmlInfo ("Skill", mResultSkillKey, "SkillDec_" + currentLanguage);
			// The rolled skill replaces any existing third skill and is saved right away.
			mHeroInfo["SkillKey_3"] = mResultSkillKey;
			csPlayerInfoManager.GetInstance().SetHeroInfo(mIndex, mHeroInfo, true);
		} 
	}

	public void ButtonActionResultOk()
	{
		// Ends the result view and returns to "Show" so the panel can close, then refreshes the
		// hero list if that controller exists.
		mWakeUpSecondObj.SetActive(false);
		mState = "Show";
		//Hero Slot Refresh
		if(mInfoBookController.mMainController.mHeroButtonController != null)
		{
			mInfoBookController.mMainController.mHeroButtonController.RefreshList(false);
		}
	}

	//View Refresh
	public void RefreshCharge()
	{
		// Shows the dark gem count and refreshes the main controller's currency display.
		mDrakGemLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentDarkGem");
		mInfoBookController.mMainController.RefreshCharge ();
	}

	public void ButtonActionClose()
	{
		// Ignored while in "Wake". Otherwise it hides this panel and reopens the hero book on the
		// same index.
		if(mState == "Show")
		{
			gameObject.SetActive (false);
			mInfoBookController.ShowHeroBookInfo (mIndex);
		}
	}

}
