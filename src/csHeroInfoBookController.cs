/*
 * Displays one hero's encyclopedia page and runs the actions taken from it: upgrading ("strong"),
 * selling, locking, moving the hero to the house list, and opening the status and wake-up
 * sub-popups. ShowHeroBookInfo fills every label from the player's owned-hero record at mIndex and
 * the static "Hero" XML row. ShowMaxHeroBookInfo fills the same widgets from the XML row alone, at
 * maximum tier and level, as a read-only preview. The upgrade buttons read the gold or gem price
 * back from the labels ShowHeroBookInfo wrote, so that method must run first. After an upgrade the
 * page is rebuilt by calling ShowHeroBookInfo again.
 */
using UnityEngine;
using System.Collections.Generic;

public class csHeroInfoBookController : csPopupBase
{
	public csWakeUpController mWakeUpController;
	public csHeroStatusOpen mStatusOpen;
	
	public UISprite mHeroSprite;
	
	public GameObject mStatusOpenObj;
	public GameObject mSellPopup;
	public GameObject mTapHeroOn;
	public GameObject mTapHeroOff;
	public GameObject mHeroInfoBase;
	public GameObject mHeroListBase;
	
	public UILabel mHeroMoneyLabel;
	public UISlider mHeroCountSlider;
	public UILabel mHeroCountLabel;
	public GameObject mHeroMaxObj;
	public UISlider mHeroMaxCountSlider;
	public UILabel mHeroMAxCountLabel;
	public UIButton mLockObj;
	
	public GameObject mLockCover;
	public GameObject mWakeUpCoverObj;
	
	public UILabel mHeroNameLabel;
	public UILabel mHeroClassLabel;
	public UILabel mHeroLevelLabel;
	public UILabel mHeroMaxLevelLabel;
	public UILabel mHeroDecLabel;
	public UISprite mHeroTypeSprite;
	
	public GameObject mHeroStrongGold;
	public UILabel mHeroStrongGoldPriceLabel;
	public GameObject mHeroStrongGem;
	public UILabel mHeroStrongGemPriceLabel;

	public UILabel mHeroTypeLabel;
	public UILabel mHeroInfoLabel;
	
	public UILabel mSkillPerLabel;
	public UILabel mSkillDecLabel;
	public UILabel mSkillPerLabel_1;
	public UILabel mSkillDecLabel_1;
	public UILabel mSkillPerLabel_2;
	public UILabel mSkillDecLabel_2;
	
	public UISprite mSkillSprite;
	public UISprite mSkillSprite_1;
	public UISprite mSkillSprite_2;
	public GameObject mEmptySkillIcon;
	public GameObject mEmptySkillIcon_1;
	public GameObject mEmptySkillIcon_2;
	public GameObject mLockSkillObj;
	public GameObject mLockSkillObj_1;
	public UILabel mLockOpenLabel;
	public UILabel mLockOpenLabel_1;
	public GameObject mStrongCoverObj;
	public GameObject mSellCoverObj;
	
	public GameObject mHousePopupCoverObj;
	public GameObject mStatusOpenCoverObj;
	
	public UILabel mHeroSellPriceLabel;
	public Transform mLevelUpPos;
	
	public GameObject mHeroStrongAskPopup;
	public csHeroStrongPopup mHeroStrongPopup;
	
	public UIButton mWakeUpSkillIcon; 
	
	/// <summary>
	/// Position of the hero in the player's owned-hero list; every button handler re-reads that
	/// hero's data through this index.
	/// </summary>
	private int mIndex = 0;
	/// <summary>
	/// True while the page shows the max-level preview; ButtonActionLock does nothing in that
	/// state.
	/// </summary>
	private bool mOpenState = false;
	/// <summary>
	/// Hero key cached by ShowHeroBookInfo; StrongCurrentHpUp and ButtonActionHeroToHousePopup rely
	/// on it still matching the hero at mIndex.
	/// </summary>
	private string mHeroKey = string.Empty;
	/// <summary>
	/// Records which screen opened the preview ("Buy" or "Black"); ButtonActionClose reopens that
	/// screen when this popup is destroyed.
	/// </summary>
	private string mAgoType = string.Empty;
	
	/// <summary>
	/// Builds the page for the owned hero at _index. Cover objects are toggled on or off to block
	/// actions that don't apply. Stat text uses colour tags: brown for the base value, red-orange
	/// for the upgrade bonus, purple for the status bonus.
	/// </summary>
	public void ShowHeroBookInfo(int _index)
	{
		mOpenState = false;
		mStatusOpen.mMainController = mMainController;
		
		mHousePopupCoverObj.SetActive(false);
		mStatusOpenCoverObj.SetActive(true);
		mLockCover.SetActive(false);
		csBGMManager.PlayEffect("Sound_0_08_Illustrated");
		mIndex = _index;
		// heroInfoDic is this player's record, with level, counts, tier and lock state. heroDic is
		// the shared XML definition of the hero type.
		Dictionary<string, string> heroInfoDic = csPlayerInfoManager.GetInstance().GetHeroInfo(mIndex);
		mHeroKey = heroInfoDic["Key"];
		Dictionary<string, string> heroDic = csPlayerInfoManager.GetInstance().GetXmlData("Hero", mHeroKey);
		
		// The third skill slot exists only on heroes whose record has SkillKey_3; other heroes
		// show the empty-slot sprite.
		if(heroInfoDic.ContainsKey("SkillKey_3") == true)
		{
			mWakeUpSkillIcon.normalSprite = csGameInfoController.GetInstance().GetItemXmlInfo("Skill", heroInfoDic["SkillKey_3"],"SkillIcon");
		}
		else
		{
			mWakeUpSkillIcon.normalSprite = "Item_Bg_None";
		} 
		
		// A record without HeroLockState counts as unlocked.
		bool heroLockState = false;
		if(heroInfoDic.ContainsKey("HeroLockState") == true)
		{
			if(heroInfoDic["HeroLockState"] == "Lock")
			{
				heroLockState = true;
			}
			else
			{
				heroLockState = false;
			}
		}
		
		if(heroLockState == true)
		{
			mSellCoverObj.SetActive(true);
			mLockObj.normalSprite = "Ui_Icon_lock";
		}
		else
		{
			mSellCoverObj.SetActive(false);
			mLockObj.normalSprite = "Ui_Button_Unlock";
		}
		// Hero_30 is always shown as locked with its sell button covered, whatever its stored lock
		// state. ButtonActionLock refuses to toggle it.
		if(mHeroKey == "Hero_30")
		{
			mSellCoverObj.SetActive(true);
			mLockObj.normalSprite = "Ui_Icon_lock";
		}
		
		// The upgrade tier drives the "+N" name suffix, the price, the copies needed and every
		// bonus below.
		int strongTier = int.Parse(heroInfoDic["HeroUpGradeCount"]);
		
		
		
		mHeroSprite.spriteName = heroDic["Icon"];
		
		string selectLanguage = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
		
		// If no language has been chosen, Korean text columns are used, e.g. "Name_kr".
		if(selectLanguage == string.Empty)
		{
			selectLanguage = "kr";	
		}
		
		mHeroNameLabel.text = "[756154FF]"+heroDic["Name_"+selectLanguage];
		
		if(strongTier > 0)
		{
			mHeroNameLabel.text += "[-] [CA3100FF]+" + strongTier.ToString();
		}
		
		mHeroClassLabel.text = ConverterClass(heroDic["Class"]);
		
		mHeroLevelLabel.text = "LV."+heroInfoDic["Level"];
		mHeroTypeSprite.spriteName = "Ui_WeaponType_" + heroDic["AttackType"];
		
		// Extra max levels from a purchased per-class item, e.g. "Class_S_MaxLevelPlus". Only the
		// displayed level cap includes it. The wake-up check just below compares against the base
		// MaxLevel.
		int heroMaxLevel = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Class_" + heroInfoDic["Class"] + "_MaxLevelPlus"));
		int maxGrade = int.Parse(heroDic["MaxLevel"]);
		int level = int.Parse(heroInfoDic["Level"]);
		// Reaching the base cap uncovers the wake-up button. This method never turns the cover
		// back on; only ShowMaxHeroBookInfo does.
		if(maxGrade <= level)
		{
			mWakeUpCoverObj.SetActive(false);
		}
		maxGrade += heroMaxLevel;
		mHeroMaxLevelLabel.text = "/"+maxGrade.ToString();
		mHeroDecLabel.text = heroDic["Dec_"+selectLanguage];
		mHeroTypeLabel.text = heroDic["Type_"+selectLanguage];
		
		int maxTier = int.Parse(heroDic["GradeMax"]);
		// Copies needed for the next upgrade. Up to tier 8 the rule is tier+1. Above that, HONOR
		// heroes need 9+(tier-8)*5, e.g. tier 10 → 19, and other heroes need a flat 10.
		// ButtonActionHeroStrong and ButtonActionHeroStrongAskYes use the same formula.
		int strongCount = strongTier+1;
		if(strongTier > 8)
		{
			string priceType = heroDic["BuyPriceType"];
			if(priceType == "HONOR")
			{
				strongCount = 9;
				strongCount+=(strongTier-8)*5;
			}
			else
			{
				strongCount = 10;
			}
		}
		else
		{
			strongCount = strongTier+1;
		}
		
		int heroHaveCont = int.Parse(heroInfoDic["HeroCount"]);
		// Non-SS heroes upgrade with gold and SS heroes with gems. Only the matching price widget
		// is shown.
		if(heroDic["Class"] != "SS")
		{
			mHeroStrongGold.SetActive(true);
			mHeroStrongGem.SetActive(false);
			
			float gradeLevel = strongTier;
			float gradePrice = float.Parse(heroDic["GradePrice"]);
			// The gold price rises by 20% per tier, rounded up to a 0.1 step, and the final price
			// is rounded up. Example: GradePrice 1000 at tier 5 gives 5*0.2 = 1.0, so the price is
			// 1000+1000 = 2000. At tier 0 the base price is used as is.
			if(gradeLevel >= 1f)
			{
				gradeLevel*=0.2f;
				gradeLevel = Mathf.Ceil(gradeLevel/0.1f)*0.1f;
				gradePrice+=gradePrice*gradeLevel;
				gradePrice = Mathf.Ceil(gradePrice);
			}
			
			mHeroStrongGoldPriceLabel.text = gradePrice.ToString();
		}
		else
		{
			mHeroStrongGold.SetActive(false);
			mHeroStrongGem.SetActive(true);
			// Gem price is 50+10 per tier, e.g. tier 3 → 80. From tier 9 it becomes 50+20 per
			// tier, so tier 9 → 230.
			int gradePrice = 50 + 10 * strongTier;
			if(strongTier >= 9)
			{
				gradePrice = 50 + 20 * strongTier;
			}
			mHeroStrongGemPriceLabel.text = gradePrice.ToString();
		}
		
		// Below GradeMax, the slider shows owned copies over needed copies. Having enough copies
		// swaps in the "max" slider and uncovers the upgrade button. At GradeMax both prices read
		// "Max" and the button stays covered.
		if(maxTier > strongTier)
		{
			if(strongCount <= heroHaveCont)
			{
				mStrongCoverObj.SetActive(false);
				mHeroCountSlider.gameObject.SetActive(false);
				mHeroMaxObj.SetActive(true);
				mHeroMAxCountLabel.text = heroHaveCont.ToString()+"/"+strongCount.ToString();
				mHeroMaxCountSlider.value = (float)heroHaveCont/(float)strongCount;
			}
			else
			{
				mStrongCoverObj.SetActive(true);
				mHeroCountSlider.gameObject.SetActive(true);
				mHeroMaxObj.SetActive(false);
				mHeroCountLabel.text = heroHaveCont.ToString()+"/"+strongCount.ToString();
				mHeroCountSlider.value = (float)heroHaveCont/(float)strongCount;
			}
		}
		else
		{
			mHeroStrongGoldPriceLabel.text = "Max";
			mHeroStrongGemPriceLabel.text = "Max";
			mHeroCountSlider.gameObject.SetActive(true);
			mHeroMaxObj.SetActive(false);
			mHeroCountLabel.text = "0/0";
			mHeroCountSlider.value = 1f;
			mStrongCoverObj.SetActive(true);
		}
		
		// The first three values become the level-scaled base stats. The three add* copies start
		// from the same raw XML values and are turned into upgrade bonuses further down.
		int maxHp = int.Parse(heroDic["MaxHp"]);
		int att = int.Parse(heroDic["Att"]);
		int defPrice = int.Parse(heroDic["Money"]);
		
		int addMaxHp = int.Parse(heroDic["MaxHp"]);
		int addAtt = int.Parse(heroDic["Att"]);
		int addDefPrice = int.Parse(heroDic["Money"]);
		
		int statusHp = 0;
		int statusGold = 0;
		int statusAtk = 0;
		float statusCri = 0f;
		// Each level above 1 adds 10% to HP and attack, rounded up by MultiplicationInfo. Example:
		// level 11 gives factor 1.0, so HP 100 becomes 200. Level 1 gives 0 and the step is
		// skipped.
		float heroLevel = float.Parse(heroInfoDic["Level"]);
		heroLevel--;
		heroLevel*=0.1f;
		if(heroLevel != 0f)
		{
			maxHp = MultiplicationInfo(maxHp,heroLevel);
			att = MultiplicationInfo(att,heroLevel);
		}
		
		string heroMaxHp = "[442F26FF]"+maxHp.ToString()+"[-]";
		string heroMaxAtk = "[442F26FF]"+att.ToString()+"[-]";
		
		// Upgrade bonuses exist only from tier 1. An upgraded hero also uncovers the status-open
		// button.
		if(strongTier>0)
		{
			mStatusOpenCoverObj.SetActive(false);
			
			// The bonus is based on the hero's stats at its full level cap, including the
			// purchased extra levels, not its current level. Example: MaxLevel 21 with no extra
			// gives factor 2.0, so HP 100 → 300.
			float maxLevel = float.Parse(heroDic["MaxLevel"]); 
			maxLevel+=heroMaxLevel;
			maxLevel--;
			maxLevel*=0.1f;
			int addMaxHp01 = MultiplicationInfo(addMaxHp,maxLevel);
			int addAtt01 = MultiplicationInfo(addAtt,maxLevel);
			
			// Each tier adds 10% of the max-level stat, rounded up. Example: 300 HP at tier 5
			// gives a +150 bonus.
			float plusLevel = strongTier;
			plusLevel*=0.1f;
			
			addMaxHp = UpGradeValue(addMaxHp01,plusLevel);
			addAtt = UpGradeValue(addAtt01,plusLevel);
			// The gold bonus divides Money by 2 in integer math before multiplying by tier.
			// Example: Money 25 at tier 3 gives 12*3 = 36.
			addDefPrice = addDefPrice/2*strongTier;
			
			heroMaxHp += "[CE2D02FF] +" + addMaxHp.ToString()+"[-]";
			heroMaxAtk += "[CE2D02FF] +"+addAtt.ToString()+"[-]";
			
			// Status training only appears on records that have StatusCount. Its HP and attack
			// bonuses are fractions of the max-level stats (addMaxHp01, addAtt01). The gold bonus
			// is a fraction of the base Money value. Each is rounded up.
			if(heroInfoDic.ContainsKey("StatusCount") == true)
			{
				int statusCount = int.Parse(heroInfoDic["StatusCount"]);
				if(statusCount > 0)
				{
					mHeroNameLabel.text += "[-] [A407E2FF]+" + heroInfoDic["StatusCount"];
				}
				float statusHpF = float.Parse(heroInfoDic["StatusHp"]);
				float statusGoldF = float.Parse(heroInfoDic["StatusGold"]);
				float statusAtkF = float.Parse(heroInfoDic["StatusAtk"]);
				statusCri = float.Parse(heroInfoDic["StatusCri"]);
				if(statusHpF > 0f)
				{
					statusHp = (int)Mathf.Ceil(addMaxHp01*statusHpF);
				}
				
				if(statusGoldF > 0f)
				{
					statusGold = (int)Mathf.Ceil(defPrice*statusGoldF);
				}
				
				if(statusAtkF > 0f)
				{
					statusAtk = (int)Mathf.Ceil(addAtt01*statusAtkF);
				}
				if(statusHp > 0)
				{
					heroMaxHp+="[A407E2FF]+"+statusHp.ToString();
				}
				if(statusAtk > 0)
				{
					heroMaxAtk+="[A407E2FF]+"+statusAtk.ToString();
				}
			}
			
			
		}
		// Crit comes from the status record and is shown as an extra percentage after the XML crit
		// value. It can only be above zero for an upgraded hero, because it is read inside the
		// tier block.
		if(statusCri > 0f)
		{
			mHeroInfoLabel.text = heroMaxHp+"\n"+heroMaxAtk+"\n[442F26FF]"+heroDic["AttSpeed"]+"\n"+heroDic["MoveSpeed"]+"\n"+heroDic["Cri"]+"%[A407E2FF]+"+statusCri.ToString()+"%";
		}
		else
		{
			mHeroInfoLabel.text = heroMaxHp+"\n"+heroMaxAtk+"\n[442F26FF]"+heroDic["AttSpeed"]+"\n"+heroDic["MoveSpeed"]+"\n"+heroDic["Cri"]+"%";
		}
		mSkillPerLabel.text = "[442F26FF]"+LO.UILabelString("Text_1_120")+" "+heroDic["SkillPer"]+"%";
		
		if(heroDic["SkillType"] == "NULL")
		{
			mSkillSprite.gameObject.SetActive(false);
			mEmptySkillIcon.SetActive(true);
			mSkillDecLabel.text = LO.UILabelString("Text_1_119");
		}
		else
		{
			mSkillSprite.gameObject.SetActive(true);
			mEmptySkillIcon.SetActive(false);
			string skillSprite = csGameInfoController.GetInstance().GetItemXmlInfo("Skill",heroDic["SkillType"],"SkillIcon");
			mSkillSprite.spriteName = skillSprite;
			string skillDec = csGameInfoController.GetInstance().GetItemXmlInfo("Skill",heroDic["SkillType"],"SkillDec_"+selectLanguage);
			mSkillDecLabel.text = skillDec;
			
			// Skill chance bonus per tier is SkillPerAdd for the first 9 tiers and half that for
			// each tier beyond. Example: SkillPerAdd 2 at tier 11 gives 2*9 + 1*2 = 20.
			if(strongTier > 0)
			{
				float skillPer = int.Parse(heroDic["SkillPerAdd"]);
				if(strongTier > 9)
				{
					float skillPer2 = skillPer/2f;
					skillPer*=9f;
					skillPer2*=strongTier-9;
					skillPer+=skillPer2;
				}
				else
				{
					skillPer*=strongTier;
				}
				mSkillPerLabel.text = "[442F26FF]"+LO.UILabelString("Text_1_120")+" "+heroDic["SkillPer"]+"[-][CE2D02FF] +"+skillPer.ToString()+"%";
			}
		}
		
		mSkillPerLabel_1.text = "[442F26FF]"+LO.UILabelString("Text_1_329");
		// The second skill slot is hidden when the XML says "NULL". A skill whose OpenLevel is
		// "NULL" has no level requirement. Otherwise a lock overlay labelled "Lv.N" stays up until
		// the hero's current level reaches N.
		if(heroDic["SkillType2"] == "NULL")
		{
			mSkillSprite_1.gameObject.SetActive(false);
			mEmptySkillIcon_1.SetActive(true);
			mSkillDecLabel_1.text = LO.UILabelString("Text_1_119");
		}
		else
		{
			mSkillSprite_1.gameObject.SetActive(true);
			mEmptySkillIcon_1.SetActive(false);
			string skillType2Level = csGameInfoController.GetInstance().GetItemXmlInfo("Skill",heroDic["SkillType2"],"OpenLevel");
			if(skillType2Level == "NULL")
			{
				mLockSkillObj.SetActive(false);
				string skillSprite = csGameInfoController.GetInstance().GetItemXmlInfo("Skill",heroDic["SkillType2"],"SkillIcon");
				mSkillSprite_1.spriteName = skillSprite;
				string skillDec = csGameInfoController.GetInstance().GetItemXmlInfo("Skill",heroDic["SkillType2"],"SkillDec_"+selectLanguage);
				mSkillDecLabel_1.text = skillDec;
			}
			else
			{
				int openLevel = int.Parse(skillType2Level);
				int heroLevelTier = int.Parse(heroInfoDic["Level"]);
				
				if(openLevel <= heroLevelTier)
				{
					mLockSkillObj.SetActive(false);
				}
				else
				{
					mLockSkillObj.SetActive(true);
					mLockOpenLabel.text = "Lv."+skillType2Level;
				}
				string skillSprite = csGameInfoController.GetInstance().GetItemXmlInfo("Skill",heroDic["SkillType2"],"SkillIcon");
				mSkillSprite_1.spriteName = skillSprite;
				string skillDec = csGameInfoController.GetInstance().GetItemXmlInfo("Skill",heroDic["SkillType2"],"SkillDec_"+selectLanguage);
				mSkillDecLabel_1.text = skillDec;
			}
		}
		
		mSkillPerLabel_2.text = "[442F26FF]"+LO.UILabelString("Text_1_329");
		// The third skill slot uses the same rules as the second, with its own lock overlay and
		// label.
		if(heroDic["SkillType3"] == "NULL")
		{
			mSkillSprite_2.gameObject.SetActive(false);
			mEmptySkillIcon_2.SetActive(true);
			mSkillDecLabel_2.text = LO.UILabelString("Text_1_119");
		}
		else
		{
			mSkillSprite_2.gameObject.SetActive(true);
			mEmptySkillIcon_2.SetActive(false);
			string skillType3Level = csGameInfoController.GetInstance().GetItemXmlInfo("Skill",heroDic["SkillType3"],"OpenLevel");
			if(skillType3Level == "NULL")
			{
				mLockSkillObj_1.SetActive(false);
				string skillSprite = csGameInfoController.GetInstance().GetItemXmlInfo("Skill",heroDic["SkillType3"],"SkillIcon");
				mSkillSprite_2.spriteName = skillSprite;
				string skillDec = csGameInfoController.GetInstance().GetItemXmlInfo("Skill",heroDic["SkillType3"],"SkillDec_"+selectLanguage);
				mSkillDecLabel_2.text = skillDec;
			}
			else
			{
				int openLevel = int.Parse(skillType3Level);
				int heroLevelTier = int.Parse(heroInfoDic["Level"]);
				
				if(openLevel <= heroLevelTier)
				{
					mLockSkillObj_1.SetActive(false);
				}
				else
				{
					mLockSkillObj_1.SetActive(true);
					mLockOpenLabel_1.text = "Lv."+skillType3Level;
				}
				string skillSprite = csGameInfoController.GetInstance().GetItemXmlInfo("Skill",heroDic["SkillType3"],"SkillIcon");
				mSkillSprite_2.spriteName = skillSprite;
				string skillDec = csGameInfoController.GetInstance().GetItemXmlInfo("Skill",heroDic["SkillType3"],"SkillDec_"+selectLanguage);
				mSkillDecLabel_2.text = skillDec;
			}
		}
		
		mHeroSellPriceLabel.text = heroDic["SellPrice"];
		mHeroMoneyLabel.text = "[FFF9D4FF]"+defPrice.ToString();
		// The money line appends the upgrade gold bonus and the status gold bonus, each in its own
		// colour, only when each is present.
		if(strongTier > 0)
		{
			mHeroMoneyLabel.text += "[-][CA3100FF] +"+addDefPrice.ToString();
		}
		if(statusGold > 0)
		{
			mHeroMoneyLabel.text += "[-][A407E2FF] +"+statusGold.ToString();
		}
	}
	
	/// <summary>
	/// Shows a hero type at its maximum tier and level cap, using only XML data and the class's
	/// purchased level extension. Every action cover is switched on so nothing can be done from
	/// this page. _ago is kept for ButtonActionClose.
	/// </summary>
	public void ShowMaxHeroBookInfo(string _key,string _ago = "")
	{
		mOpenState = true;
		csBGMManager.PlayEffect("Sound_0_08_Illustrated");
		mAgoType = _ago;
		// The info tab is forced on because this popup may be opened directly into the preview.
		ButtonActionTapInfo();
		Dictionary<string, string> heroDic = csPlayerInfoManager.GetInstance().GetXmlData("Hero",_key);
		
		mHeroSprite.spriteName = heroDic["Icon"];
		
		// The preview treats GradeMax as the current tier.
		int strongTier = int.Parse(heroDic["GradeMax"]);
		
		string selectLanguage = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
		
		if(selectLanguage == string.Empty)
		{
			selectLanguage = "kr";	
		}
		
		mHeroNameLabel.text = "[756154FF]"+heroDic["Name_"+selectLanguage];
		
		if(strongTier > 0)
		{
			mHeroNameLabel.text += "[-] [CA3100FF]+" + strongTier.ToString();
		}
		
		mHeroClassLabel.text = ConverterClass(heroDic["Class"]);
		
		int heroMaxLevel = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Class_" + heroDic["Class"] + "_MaxLevelPlus"));
		int maxGrade = int.Parse(heroDic["MaxLevel"]);
		
		maxGrade += heroMaxLevel;
		
		mHeroLevelLabel.text = "LV."+maxGrade.ToString();
		mHeroMaxLevelLabel.text = "/"+maxGrade.ToString();
		mHeroDecLabel.text = heroDic["Dec_"+selectLanguage];
		mHeroTypeSprite.spriteName = "Ui_WeaponType_" + heroDic["AttackType"];
		if(heroDic["Class"] != "SS")
		{
			mHeroStrongGold.SetActive(true);
			mHeroStrongGem.SetActive(false);
			mHeroStrongGoldPriceLabel.text = "Max";
		}
		else
		{
			mHeroStrongGold.SetActive(false);
			mHeroStrongGem.SetActive(true);
			mHeroStrongGemPriceLabel.text = "Max";
		}
		mHeroTypeLabel.text = heroDic["Type_"+selectLanguage];
		int maxHp = int.Parse(heroDic["MaxHp"]);
		int att = int.Parse(heroDic["Att"]);
		int defPrice = int.Parse(heroDic["Money"]);
		
		int addMaxHp = int.Parse(heroDic["MaxHp"]);
		int addAtt = int.Parse(heroDic["Att"]);
		int addDefPrice = int.Parse(heroDic["Money"]);
		
		// Level scaling uses the full cap, including purchased extra levels.
		float heroLevel = float.Parse(heroDic["MaxLevel"]);
		heroLevel+=heroMaxLevel;
		heroLevel--;
		heroLevel*=0.1f;
		if(heroLevel != 0f)
		{
			maxHp = MultiplicationInfo(maxHp,heroLevel);
			att = MultiplicationInfo(att,heroLevel);
		}
		
		string heroMaxHp = "[442F26FF]"+maxHp.ToString()+"[-]";
		string heroMaxAtk = "[442F26FF]"+att.ToString()+"[-]";
		
		if(strongTier > 0)
		{
			float maxLevel = float.Parse(heroDic["MaxLevel"]); 
			maxLevel+=heroMaxLevel;
			maxLevel--;
			maxLevel*=0.1f;
			float plusLevel = strongTier;
			plusLevel*=0.1f;
			
			// Here the bonus is taken from the already level-scaled maxHp and att. For a hero at
			// its cap this is the same base ShowHeroBookInfo uses.
			addMaxHp = UpGradeValue(maxHp,plusLevel);
			addAtt = UpGradeValue(att,plusLevel);
			addDefPrice = addDefPrice/2*strongTier;
			
			heroMaxHp+="[CE2D02FF] +"+addMaxHp.ToString()+"[-]";
			heroMaxAtk+="[CE2D02FF] +"+addAtt.ToString()+"[-]";
		}
		mHeroInfoLabel.text = heroMaxHp+"\n"+heroMaxAtk+"\n[442F26FF]"+heroDic["AttSpeed"]+"\n"+heroDic["MoveSpeed"]+"\n"+heroDic["Cri"]+"%";
		mSkillPerLabel.text = "[442F26FF]"+LO.UILabelString("Text_1_120")+" "+heroDic["SkillPer"]+"%";
		
		if(heroDic["SkillType"] == "NULL")
		{
			mSkillSprite.gameObject.SetActive(false);
			mEmptySkillIcon.SetActive(true);
			mSkillDecLabel.text = LO.UILabelString("Text_1_119");
		}
		else
		{
			mSkillSprite.gameObject.SetActive(true);
			mEmptySkillIcon.SetActive(false);
			string skillSprite = csGameInfoController.GetInstance().GetItemXmlInfo("Skill",heroDic["SkillType"],"SkillIcon");
			mSkillSprite.spriteName = skillSprite;
			string skillDec = csGameInfoController.GetInstance().GetItemXmlInfo("Skill",heroDic["SkillType"],"SkillDec_"+selectLanguage);
			mSkillDecLabel.text = skillDec;
			
			if(strongTier > 0)
			{
				float skillPer = int.Parse(heroDic["SkillPerAdd"]);
				if(strongTier > 9)
				{
					float skillPer2 = skillPer/2f;
					skillPer*=9f;
					skillPer2*=strongTier-9;
					skillPer+=skillPer2;
				}
				else
				{
					skillPer*=strongTier;
				}
				mSkillPerLabel.text = "[442F26FF]"+LO.UILabelString("Text_1_120")+" "+heroDic["SkillPer"]+"[-][CE2D02FF] +"+skillPer.ToString()+"%";
			}
		}
		
		// The preview never shows skill lock overlays, because the hero is assumed to be at its
		// cap.
		mLockSkillObj.SetActive(false);
		mLockSkillObj_1.SetActive(false);
		
		mSkillPerLabel_1.text = "[442F26FF]"+LO.UILabelString("Text_1_329");
		if(heroDic["SkillType2"] == "NULL")
		{
			mSkillSprite_1.gameObject.SetActive(false);
			mEmptySkillIcon_1.SetActive(true);
			mSkillDecLabel_1.text = LO.UILabelString("Text_1_119");
		}
		else
		{
			mSkillSprite_1.gameObject.SetActive(true);
			mEmptySkillIcon_1.SetActive(false);
			
			string skillSprite = csGameInfoController.GetInstance().GetItemXmlInfo("Skill",heroDic["SkillType2"],"SkillIcon");
			mSkillSprite_1.spriteName = skillSprite;
			string skillDec = csGameInfoController.GetInstance().GetItemXmlInfo("Skill",heroDic["SkillType2"],"SkillDec_"+selectLanguage);
			mSkillDecLabel_1.text = skillDec;
		}
		
		mSkillPerLabel_2.text = "[442F26FF]"+LO.UILabelString("Text_1_329");
		if(heroDic["SkillType3"] == "NULL")
		{
			mSkillSprite_2.gameObject.SetActive(false);
			mEmptySkillIcon_2.SetActive(true);
			mSkillDecLabel_2.text = LO.UILabelString("Text_1_119");
		}
		else
		{
			mSkillSprite_2.gameObject.SetActive(true);
			mEmptySkillIcon_2.SetActive(false);
			
			string skillSprite = csGameInfoController.GetInstance().GetItemXmlInfo("Skill",heroDic["SkillType3"],"SkillIcon");
			mSkillSprite_2.spriteName = skillSprite;
			string skillDec = csGameInfoController.GetInstance().GetItemXmlInfo("Skill",heroDic["SkillType3"],"SkillDec_"+selectLanguage);
			mSkillDecLabel_2.text = skillDec;
		}
		
		mHeroSellPriceLabel.text = heroDic["SellPrice"];
		
		mHeroMoneyLabel.text = "[FFF9D4FF]"+defPrice.ToString();
		if(strongTier > 0)
		{
			mHeroMoneyLabel.text += "[-][CA3100FF] +"+addDefPrice.ToString();
		}
		
		// Covers every action button, hides both count sliders and blocks lock and wake-up. This
		// makes the preview view-only.
		mStrongCoverObj.SetActive(true);
		mSellCoverObj.SetActive(true);
		mHousePopupCoverObj.SetActive(true);
		mStatusOpenCoverObj.SetActive(true);
		mHeroCountSlider.gameObject.SetActive(false);
		mHeroMaxObj.SetActive(false);
		mLockCover.SetActive(true);
		mWakeUpCoverObj.SetActive(true);
	}
	
	/// <summary>
	/// Returns _value grown by _value*_add rounded up. Example: (100, 1.0) → 200 and (100, 0.05) →
	/// 105.
	/// </summary>
	private int MultiplicationInfo(int _value,float _add)
	{
		float add02 = _value*_add;
		add02 = Mathf.Ceil(add02);
		_value+=(int)add02;
		return _value;
	}
	
	/// <summary>
	/// Returns only the added part, _value*_add rounded up, without the original. Example: (300,
	/// 0.5) → 150.
	/// </summary>
	private int UpGradeValue(int _value,float _add)
	{
		float add01 = _value*_add;
		add01 = Mathf.Ceil(add01);
		_value = (int)add01;
		return _value;
	}
	
	/// <summary>
	/// Wraps a class letter in its colour tag. Values other than C, B, A, S and SS are returned
	/// unchanged.
	/// </summary>
	private string ConverterClass(string _class)
	{
		if(_class == "C")
		{
			_class = "[E8CA97FF]C";
		}
		else if(_class == "B")
		{
			_class = "[21BFFAFF]B";
		}
		else if(_class == "A")
		{
			_class = "[FA4826FF]A";
		}
		else if(_class == "S")
		{
			_class = "[FDB349FF]S";
		}
		else if(_class == "SS")
		{
			_class = "[FE27E8FF]SS";
		}
		return _class;
	}
	
	/// <summary>
	/// Shows the hero info panel and hides the list panel, with the tab highlight to match.
	/// ButtonActionTapList does the reverse.
	/// </summary>
	public void ButtonActionTapInfo()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");
		mTapHeroOn.SetActive(true);
		mTapHeroOff.SetActive(false);
		mHeroInfoBase.SetActive(true);
		mHeroListBase.SetActive(false);
	}
	
	public void ButtonActionTapList()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");
		mTapHeroOn.SetActive(false);
		mTapHeroOff.SetActive(true);
		mHeroInfoBase.SetActive(false);
		mHeroListBase.SetActive(true);
	}
	
	/// <summary>
	/// Closes the innermost open layer first: the sell, upgrade-ask or upgrade popups, then the
	/// status panel, then the wake-up panel. Only when none is open does it destroy this popup and
	/// restore the opener: the buy popup, the black market, or just clearing the main popup flag.
	/// </summary>
	public override void ButtonActionClose ()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");
		if(mSellPopup.activeSelf == true || mHeroStrongAskPopup.activeSelf == true || mHeroStrongPopup.gameObject.activeSelf == true)
		{
			mSellPopup.SetActive(false);
			mHeroStrongAskPopup.SetActive(false);
			mHeroStrongPopup.ButtonActionClose();
		}
		else if(mStatusOpenObj.activeSelf == true)
		{
			mStatusOpen.ButtonActionClose();
		}
		else if(mWakeUpController.gameObject.activeSelf == true)
		{
			mWakeUpController.ButtonActionClose();
		}
		else
		{	
			if(mAgoType == "Buy")
			{
				mMainController.mPopupController.HeroBuyPopupCreate();
			}
			else if(mAgoType == "Black")
			{
				mMainController.ButtonActionBlackMarket();
			}
			else
			{
				mMainController.mPopupState = false;
			}
			mMainController.mPopupController.ResetState();
			Destroy(this.gameObject);
		}
		
	}
	
	public void ButtonActionHeroStrong()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");
		// The price is read back from the label ShowHeroBookInfo wrote, so it matches what the
		// player sees. The XML GradePrice read just above is replaced in both branches.
		string heroKey = csPlayerInfoManager.GetInstance().GetHeroInfo(mIndex,"Key");
		int strongPrice = int.Parse(csPlayerInfoManager.GetInstance().GetXmlData("Hero", heroKey, "GradePrice"));
		string heroClass = csPlayerInfoManager.GetInstance().GetXmlData("Hero", heroKey, "Class");
		string strongType = "Gold"; 
		if(heroClass != "SS")
		{
			strongPrice = int.Parse(mHeroStrongGoldPriceLabel.text);
			strongType = "Gold";
		}
		else
		{
			strongPrice = int.Parse(mHeroStrongGemPriceLabel.text);
			strongType = "Gem";
		}
		
		
		// The player's balance comes from "CurrentGold" or "CurrentGem", matching the currency the
		// hero's class uses.
		int selectSPrice = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Current"+strongType));
		
		if(selectSPrice >= strongPrice)
		{
			int haveTier = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(mIndex,"HeroUpGradeCount"));
			int haveCount = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(mIndex,"HeroCount"));
			int needCount = 0;
			// Copies needed follow the same tier rule as the slider. When the player has too few
			// copies nothing happens, since the covered button already signals this. Too little
			// currency shows a message instead.
			if(haveTier < 9)
			{
				needCount = haveTier+1;
			}
			else
			{
				string priceType = csPlayerInfoManager.GetInstance().GetXmlData("Hero", heroKey, "BuyPriceType");
				if(priceType == "HONOR")
				{
					needCount = 9+(haveTier-8)*5;
				}
				else
				{
					needCount = 10;
				}
			}
			
			if(haveCount >= needCount)
			{
				mHeroStrongAskPopup.SetActive(true);
			}
		}
		else
		{
			if(strongType == "Gold")
			{
				mMainController.ShowSysMessage(LO.UILabelString("Text_1_121"),3f);
			}
			else if(strongType == "Gem")
			{
				mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"),3f);
			}
		}
	}
	
	public void ButtonActionHeroStrongAskNo()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");
		mHeroStrongAskPopup.SetActive(false);
	}
	
	/// <summary>
	/// Applies the upgrade only when csTimerCheckedUtill reports a network connection. The order
	/// matters: currency is spent, then the upgrade popup is shown with the old tier. Next the tier
	/// and copy count are saved, stored HP is recomputed from the saved tier, and the page and
	/// lists are redrawn.
	/// </summary>
	public void ButtonActionHeroStrongAskYes()
	{
		if(csTimerCheckedUtill.GetInstance().CheckNetwork() == true)
		{
			csBGMManager.PlayEffect("Sound_0_11_hero_add");
			mHeroStrongAskPopup.SetActive(false);
			string heroKey = csPlayerInfoManager.GetInstance().GetHeroInfo(mIndex,"Key");
			int strongPrice = int.Parse(csPlayerInfoManager.GetInstance().GetXmlData("Hero", heroKey, "GradePrice"));
			string heroClass = csPlayerInfoManager.GetInstance().GetXmlData("Hero", heroKey, "Class");
			string strongType = "Gold"; 
			if(heroClass != "SS")
			{
				strongPrice = int.Parse(mHeroStrongGoldPriceLabel.text);
				strongType = "Gold";
			}
			else
			{
				strongPrice = int.Parse(mHeroStrongGemPriceLabel.text);
				strongType = "Gem";
			}
			
			
			csCashItemInfoManager.GetInstance().SubItemCount("Current"+strongType,strongPrice.ToString(),false);
			GameObject lvupObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/Lvup",string.Empty);
			lvupObj.transform.position =  mLevelUpPos.position;
			
			int haveTier = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(mIndex,"HeroUpGradeCount"));
			int haveCount = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(mIndex,"HeroCount"));
			// The upgrade-result popup receives the tier before the increment.
			mHeroStrongPopup.ShowHeroStrongValue(mIndex,haveTier);
			haveTier++;
			
			// Copies are consumed after the tier is incremented. The new tier value equals the old
			// tier+1, so up to 9 this is the same count as the needed-copies rule. Example: old
			// tier 2 → new tier 3 → 3 copies used. Beyond 9, (haveTier-1) restores the old tier,
			// e.g. HONOR old tier 9 → 9+1*5 = 14.
			if(haveTier <= 9)
			{
				haveCount-=haveTier;
			}
			else
			{
				string priceType = csPlayerInfoManager.GetInstance().GetXmlData("Hero", heroKey, "BuyPriceType");
				
				if(priceType == "HONOR")
				{
					haveCount-=9+((haveTier-1)-8)*5;
				}
				else
				{
					haveCount-=10;
				}
			}
			csPlayerInfoManager.GetInstance().SetHeroInfo(mIndex,"HeroUpGradeCount",haveTier.ToString(),false);
			csPlayerInfoManager.GetInstance().SetHeroInfo(mIndex,"HeroCount",haveCount.ToString(),false);
			// Adds one to weekly quest "7" for each upgrade.
			csWeekQuestController.GetInstance().SetQuestCount("7",1);
			// Must run after SetHeroInfo, because it reads the new tier from the hero record.
			StrongCurrentHpUp();
			ShowHeroBookInfo(mIndex);
			mMainController.mHeroButtonController.RefreshList(false);
			mMainController.RefreshCharge();
		}
	}
	
	/// <summary>
	/// Rewrites the stored current HP ("Hp_"-prefixed value under "CurrentHp_" plus the hero key)
	/// to the hero's full HP. That is level-scaled base HP plus the tier bonus, computed the same
	/// way ShowHeroBookInfo computes its displayed HP and bonus. It reads the key from mHeroKey, so
	/// ShowHeroBookInfo must have run for this index.
	/// </summary>
	private void StrongCurrentHpUp()
	{
		Dictionary<string, string> heroInfoDic = csPlayerInfoManager.GetInstance().GetHeroInfo(mIndex);
		Dictionary<string, string> heroDic = csPlayerInfoManager.GetInstance().GetXmlData("Hero",heroInfoDic["Key"]);
		string haveHp = csPlayerSecure.GetInstance().GetString("CurrentHp_"+mHeroKey);
		haveHp = haveHp.Replace("Hp_",string.Empty);
		int haveHpInt = int.Parse(haveHp);
		float strongTier = float.Parse(heroInfoDic["HeroUpGradeCount"]);
		int maxHp = int.Parse(heroDic["MaxHp"]);
		
		
		int heroMaxLevel = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Class_" + heroDic["Class"] + "_MaxLevelPlus"));
		float maxGrade = float.Parse(heroDic["MaxLevel"]); 
		maxGrade+=heroMaxLevel;
		maxGrade--;
		maxGrade*=0.1f;
		
		int addMaxHp01 = MultiplicationInfo(maxHp,maxGrade);
		
		float heroLevel = float.Parse(heroInfoDic["Level"]);
		heroLevel--;
		heroLevel*=0.1f;
		// Tier becomes a 10%-per-tier factor applied to the max-level HP. Example: 300 at tier 5
		// adds 150.
		strongTier*=0.1f;
		
		addMaxHp01 = UpGradeValue(addMaxHp01,strongTier);
		if(heroLevel > 0f)
		{
			maxHp = MultiplicationInfo(maxHp,heroLevel);
		}
		// The final stored value is level HP plus upgrade bonus. Status HP is not included.
		maxHp+=addMaxHp01;
		
		csPlayerSecure.GetInstance().SetString("CurrentHp_"+mHeroKey,"Hp_"+maxHp.ToString());
	}
	
	public void ButtonActionSell()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");
		mSellPopup.SetActive(true);
	}
	
	/// <summary>
	/// Clears the hero's max-grade flag, credits its SellPrice as honor, then removes the hero from
	/// the owned list. The first ButtonActionClose closes the open sell popup. The second goes on
	/// to the later branches of ButtonActionClose, which can destroy this page.
	/// </summary>
	public void ButtonActionSellPopupYes()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");
		string heroKey = csPlayerInfoManager.GetInstance().GetHeroInfo(mIndex,"Key");
		csPlayerSecure.GetInstance().SetString(heroKey+"_MaxGradeState","N");
		string sellP = csPlayerInfoManager.GetInstance().GetXmlData("Hero", heroKey, "SellPrice");
		csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor",sellP,false);
		mMainController.RefreshCharge();
		
		csPlayerInfoManager.GetInstance().SellHero(mIndex);
		mMainController.mHeroButtonController.RefreshList(false);
		ButtonActionClose();
		ButtonActionClose();
	}
	
	public void ButtonActionSellPopupNo()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");
		mSellPopup.SetActive(false);
	}
	
	/// <summary>
	/// Toggles the lock state and covers the sell button while locked. It does nothing for Hero_30
	/// or in preview mode. The in-memory record is changed and the new state is also saved through
	/// SetHeroInfo.
	/// </summary>
	public void ButtonActionLock()
	{
		if(mHeroKey!="Hero_30" && mOpenState == false)
		{
		string lockState = "Lock";
		string massage = string.Empty;
		Dictionary<string, string> heroLockInfo = csPlayerInfoManager.GetInstance().GetHeroInfo(mIndex);
		bool heroLockState = false;
		if(heroLockInfo.ContainsKey("HeroLockState") == true)
		{
			if(heroLockInfo["HeroLockState"] == "Lock")
			{
				heroLockState = true;
			}
			else
			{
				heroLockState = false;
			}
		}
		
		if(heroLockState == true)
		{
			// Locked → unlocked: lockState was initialised to "Lock" and is switched here. The
			// locking branch below keeps that initial value.
			mSellCoverObj.SetActive(false);
			mLockObj.normalSprite = "Ui_Button_Unlock";
			heroLockInfo["HeroLockState"] = "UnLock";
			lockState = "UnLock";
			massage = LO.UILabelString("Text_1_410");
		}
		else
		{
			mSellCoverObj.SetActive(true);
			mLockObj.normalSprite = "Ui_Icon_lock";
			heroLockInfo["HeroLockState"] = "Lock";
			massage = LO.UILabelString("Text_1_411");
		}
		mMainController.ShowSysMessage(massage,3f);
		csPlayerInfoManager.GetInstance().SetHeroInfo(mIndex,"HeroLockState",lockState,false);
		}
	}
	
	/// <summary>
	/// Moves the hero into the house list when there is room. The capacity is stored as "Count_N"
	/// and defaults to 3 when nothing is stored. The house entry copies only selected fields:
	/// level, counts, tier, class, image, status values, lock state (defaulting to "UnLock") and
	/// the third skill. The hero is then removed from the owned list without paying out honor.
	/// </summary>
	public void ButtonActionHeroToHousePopup()
	{
		string havePopup = csPlayerSecure.GetInstance().GetString("HousePopupCount");
		havePopup = havePopup.Replace("Count_",string.Empty);
		if(havePopup == string.Empty)
		{
			havePopup = "3";
		}
		int maxHavePopup = int.Parse(havePopup);
		int heroPopup = csPlayerInfoManager.GetInstance().GetHousePopupCount();
		
		if(heroPopup < maxHavePopup)
		{
		Dictionary<string, string> heroInfo03 = csPlayerInfoManager.GetInstance().GetHeroInfo(mIndex);
		Dictionary<string, string> heroDic03 = csPlayerInfoManager.GetInstance().GetXmlData("Hero",mHeroKey);
		Dictionary<string, string> heroPopupDic = new Dictionary<string, string>();
		heroPopupDic.Add("Key",heroInfo03["Key"]);
		heroPopupDic.Add("Level",heroInfo03["Level"]);
		heroPopupDic.Add("HeroCount",heroInfo03["HeroCount"]);
		heroPopupDic.Add("HeroUpGradeCount",heroInfo03["HeroUpGradeCount"]);
		heroPopupDic.Add("Class",heroDic03["Class"]);
		heroPopupDic.Add("ImageIndex",heroDic03["ImageIndex"]);
		heroPopupDic.Add("DieTimeAddCount",heroInfo03["DieTimeAddCount"]);
		if(heroInfo03.ContainsKey("StatusCount") == true)
		{
			heroPopupDic.Add("StatusCount", heroInfo03["StatusCount"]);
			heroPopupDic.Add("StatusHp", heroInfo03["StatusHp"]);
			heroPopupDic.Add("StatusGold", heroInfo03["StatusGold"]);
			heroPopupDic.Add("StatusAtk", heroInfo03["StatusAtk"]);
			heroPopupDic.Add("StatusCri", heroInfo03["StatusCri"]);
		}
		if(heroInfo03.ContainsKey("HeroLockState") == true)
		{
			heroPopupDic.Add("HeroLockState", heroInfo03["HeroLockState"]);
		}
		else
		{
			heroPopupDic.Add("HeroLockState", "UnLock");
		}
		
		if(heroInfo03.ContainsKey("SkillKey_3") == true)
		{
			heroPopupDic.Add("SkillKey_3", heroInfo03["SkillKey_3"]);
		}
		
		csPlayerInfoManager.GetInstance().AddHousePopupInfoDic(heroPopupDic);
		csPlayerInfoManager.GetInstance().SellHero(mIndex);
		mMainController.mHeroButtonController.RefreshList(false);
		ButtonActionClose();
		}
		else
		{
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_133"),3f);
		}
	}
	
	public void ButtonActionStatusOpen()
	{
		mStatusOpen.ShowStatus(mIndex);
	}
	
	/// <summary>
	/// Opens the wake-up popup only when ShowHeroBookInfo has uncovered it, meaning the hero has
	/// reached its base level cap. Otherwise it shows a message.
	/// </summary>
	public void ButtonActionWakeUpPopupOn()
	{	
		if(mWakeUpCoverObj.activeSelf == false)
		{
			mWakeUpController.ShowPopup(mIndex);
		}
		else
		{
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_784"),3f);
		}
	}
}
