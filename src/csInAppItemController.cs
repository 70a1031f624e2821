/*
 * Grants the rewards for in-app purchases, coupon hero draws and pet subscriptions, chosen by the
 * tag string passed to Listener. Most purchase branches credit gems and honor through the
 * cash-item manager, set secure flags, queue local mail, refresh the shop lists, show a result
 * popup and save. They also start InappRewardSetData to report the purchase's point value to the
 * server. Hero draws pick a random key from lists built in Start and filter them through
 * HeroKeySettig, which re-draws until it finds a hero the player can still take. HeroGetSetting
 * then turns the chosen key into hero mail and gems. The multi-hero coupon tags re-enter Listener,
 * carrying their progress in mHeroKey and mHeroRandomGetCount.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Receives purchase and draw tags through the Listener override of csEventReceiver; it needs
/// mMainController assigned so it can reach the anchor, popups and shop controllers.
/// </summary>
public class csInAppItemController : csEventReceiver
{
	/// <summary>
	/// Supplies the UI anchor that result popups are parented to, and the shop, item-button and
	/// refresh hooks; it is dereferenced without a null check in most branches.
	/// </summary>
	public csMainGameController mMainController;
	/// <summary>
	/// Holds the hero key chosen by the current draw; HeroKeySettig overwrites it whenever it
	/// re-draws, so callers read it after that call rather than reusing their own index.
	/// </summary>
	string mHeroKey = string.Empty;

	/// <summary>
	/// Hero key pool for S draws, filled in Start with 48 through 58 (11 keys).
	/// </summary>
	List<int> mRandomSList = new List<int>();
	/// <summary>
	/// Hero key pool for SS draws, filled in Start with 59 through 84 (26 keys).
	/// </summary>
	List<int> mRandomSSList = new List<int>();

	/// <summary>
	/// Narrower SS pool for the single SS coupon: 59–64 plus 69, 70, 73, 75, 77, 78, 79, 80 and 81
	/// (15 keys).
	/// </summary>
	List<int> mRandomSSListCoupon = new List<int>();

	/// <summary>
	/// Result of the latest HeroKeySettig pass; the recursive calls set it and the outermost call
	/// returns it.
	/// </summary>
	bool mRandomHeroState;
	/// <summary>
	/// Counts how many of the four six-pack coupon heroes are already stored, from 0 up to 4; it is
	/// cleared when a draw fails.
	/// </summary>
	int mHeroRandomGetCount;
	/// <summary>
	/// Point value reported by InappRewardSetData; each purchase branch sets it before starting
	/// that coroutine, and a successful report clears it.
	/// </summary>
	string mChargePoint = string.Empty;

	/// <summary>
	/// Pet subscription length in days and pet index, both sent by PetInitFromServer; the pet
	/// branches of Listener set them before PetInit.
	/// </summary>
	string mPetDay = "7";
	string mPetIndex = "2";

	/// <summary>
	/// Builds the three draw pools once from the key range 48 to 84, so every key has two digits
	/// and the zero-padding later never changes these values.
	/// </summary>
	void Start()
	{
		for( int i=48; i<85; i++ )
		{
			if( i < 59 )
			{
				mRandomSList.Add(i);
			}
			else
			{
				mRandomSSList.Add(i);
				if( i < 65 )
				{
					mRandomSSListCoupon.Add(i);
				}
				else if( i >= 69 )
				{
					// From 65 upward only the keys from 69 on that are not listed here enter the
					// coupon pool; 65–68 are left out by the branch above.
					if( i != 71 && i != 72 && i!= 74 && i != 76 && i != 82 && i != 83 && i != 84 )
					{
						mRandomSSListCoupon.Add(i);
					}
				}
			}
		}
	}

	/// <summary>
	/// Dispatches on the tag by exact string comparison; an unmatched tag does nothing except the
	/// debug log. Some coupon branches call Listener again with another tag to finish a multi-step
	/// grant.
	/// </summary>
	public override void Listener( string _tag = "", Dictionary<string,string> _info = null, Transform _transform = null )
	{
		Debug.Log("Inapp Key === "+_tag);
		// Monthly package: 200 gems now, and GemMonthCount is set to "Count_13", which matches the
		// 13 shown in the popup text.
		if( _tag == "salarywarrior_package_month" )
		{
			mChargePoint = "200";
			// StartCoroutine runs InappRewardSetData up to its first yield at once, so the form
			// captures mChargePoint as set on the previous line.
			StartCoroutine(InappRewardSetData());

			csCashItemInfoManager.GetInstance().AddItemCount("InAppCount","1");
			csCashItemInfoManager.GetInstance().SetItemCount("GetMonthCount","1");
			csPlayerSecure.GetInstance().SetString("GemMonthState","Y");
			csPlayerSecure.GetInstance().SetString("GemMonthCount","Count_13");
			
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem","200");
			csPlayerSecure.GetInstance().SetString("EventSlot_3","Y");
			// Stores the server time read from secure storage as the purchase date of the monthly
			// package.
			string Date = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_SERVER_TIME");
			csPlayerSecure.GetInstance().SetString("GemMonthBuyDate",Date);

			GameObject Package = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/DailyDiaPanel",string.Empty);
			Package.transform.parent = mMainController.mAnchor_Center;
			Package.transform.localScale = new Vector3(1f,1f,1f);
			Package.transform.position = Vector3.zero;

			// The localized template has a [VALUE] placeholder, which is replaced with the same 13
			// written to GemMonthCount.
			string StateCountText = csLocalizeString.GetInstance().UILabelString("Text_1_297");
			StateCountText = StateCountText.Replace("[VALUE]","13");
			
			Package.GetComponent<csGoodsGetPopup>().SettingPopup(csLocalizeString.GetInstance().UILabelString("Text_1_295"),
			                                                     csLocalizeString.GetInstance().UILabelString("Text_1_296"),
			                                                     StateCountText,
			                                                     csLocalizeString.GetInstance().UILabelString("Text_1_298"),
			                                                     "200","Ui_Icon_Dia");

			if(mMainController.mPopupController.mShopController != null)
			{
				mMainController.mPopupController.mShopController.mEventPopupController.RefreshList();
			}
			
			// Saves after all counters and flags have been changed, so a restart keeps the whole
			// grant.
			csDataReadWriteManager.GetInstance().SaveData(true,false,false,false);
		}
		else if(_tag == "salarywarrior_package_starting")
		{
			// Starting package: 2500 honor and 200 gems are added directly, and an item box is
			// sent as local mail; the popup shows the same amounts.
			mChargePoint = "200";
			StartCoroutine(InappRewardSetData());
			csCashItemInfoManager.GetInstance().AddItemCount("InAppCount","1");
			csPlayerSecure.GetInstance().SetString("EventSlot_4","Y");
			csSolrofenMailController.AddLocalMail(csLocalizeString.GetInstance().UILabelString("Text_1_585"),csLocalizeString.GetInstance().UILabelString("Text_1_586"),"ItemBox","A","3");
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor","2500");
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem","200");
			if(mMainController.mItemButtonController != null)
			{
				mMainController.mItemButtonController.RefreshList();
			}
			mMainController.RefreshCharge();
			if(mMainController.mPopupController.mShopController != null)
			{
				mMainController.mPopupController.mShopController.mEventPopupController.RefreshList();
			}

			GameObject Package = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/PaymentPanel",string.Empty);
			Package.transform.parent = mMainController.mAnchor_Center;
			Package.transform.localScale = new Vector3(1f,1f,1f);
			Package.transform.localPosition = Vector3.zero;
			Package.GetComponent<csPackageBoxPopup>().ShowPopup("2500","200","B","3");
			
			csDataReadWriteManager.GetInstance().SaveData(true,false,false,false);
		}
		else if(_tag == "salarywarrior_package_legend")
		{
			// Legend package; unlike the starting package it calls
			// mItemButtonController.RefreshList without a null check.
			mChargePoint = "1200";
			StartCoroutine(InappRewardSetData());
			csCashItemInfoManager.GetInstance().AddItemCount("InAppCount","1");
			csPlayerSecure.GetInstance().SetString("EventSlot_5","Y");
			csSolrofenMailController.AddLocalMail(csLocalizeString.GetInstance().UILabelString("Text_1_585"),csLocalizeString.GetInstance().UILabelString("Text_1_586"),"ItemBox","S","4");
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor","9000");
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem","1200");
			mMainController.mItemButtonController.RefreshList();
			mMainController.RefreshCharge();
			if(mMainController.mPopupController.mShopController != null)
			{
				mMainController.mPopupController.mShopController.mEventPopupController.RefreshList();
			}

			GameObject Package = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/PaymentPanel",string.Empty);
			Package.transform.parent = mMainController.mAnchor_Center;
			Package.transform.localScale = new Vector3(1f,1f,1f);
			Package.transform.localPosition = Vector3.zero;
			Package.GetComponent<csPackageBoxPopup>().ShowPopup("9000","1200","A","4");
			
			csDataReadWriteManager.GetInstance().SaveData(true,false,false,false);
		}
		else if(_tag == "salarywarrior_package_rank_s")
		{
			// Single S and SS packages take the hero key stored in RandomHeroGetKey, which is
			// expected to have been drawn and saved before the purchase, and grant 300 or 600 gems
			// through HeroGetSetting.
			mChargePoint = "300";
			StartCoroutine(InappRewardSetData());
			csCashItemInfoManager.GetInstance().AddItemCount("InAppCount","1");

			string Key = csPlayerSecure.GetInstance().GetString("RandomHeroGetKey");
			
			HeroGetSetting(Key,"S","300");
		}
		else if(_tag == "salarywarrior_package_rank_ss")
		{
			mChargePoint = "600";
			StartCoroutine(InappRewardSetData());
			csCashItemInfoManager.GetInstance().AddItemCount("InAppCount","1");

			string Key = csPlayerSecure.GetInstance().GetString("RandomHeroGetKey");
			
			HeroGetSetting(Key,"SS","600");
		}
		else if(_tag == "salarywarrior_package_rank_ss3")
		{
			// Three-hero SS pack; no charge point is reported here. It is also reached from the
			// SS3 coupon branch after that branch has stored the drawn key and item.
			csCashItemInfoManager.GetInstance().AddItemCount("InAppCount","1");

			string Key = csPlayerSecure.GetInstance().GetString("RandomHero_3_GetKey_0");
			
			// Passes 0 gems and pack type "3" with index 0, so HeroGetSetting skips both the gem
			// credit and the duplicate scan, and resets RandomHeroAddHero at the end.
			HeroGetSetting(Key,"SS","0","3",0);

			if(mMainController.mPopupController.mShopController != null)
			{
				if(mMainController.mPopupController.mShopController.mEventPopupController != null)
				{
					mMainController.mPopupController.mShopController.mEventPopupController.mHeroRandomGetCount = 0;
					mMainController.mPopupController.mShopController.mEventPopupController.RefreshList();
				}
			}
			
			// Mails the bonus item whose key was stored in RandomHeroGet_Item before this branch
			// ran.
			RandomItemGet();

			// Remaining pack count is stored as "Count_N"; an empty value counts as 3. For example
			// "Count_2" becomes 1 and is written back as "Count_1"; once it reaches 0 it stays at
			// 0.
			string count = csPlayerSecure.GetInstance().GetString("HeroPackCount");
			count = count.Replace("Count_",string.Empty);
			if(count == string.Empty)
			{
				count = "3";
			}

			int intCount = int.Parse(count);
			intCount--;

			if(intCount < 0)
			{
				intCount = 0;
			}

			csPlayerSecure.GetInstance().SetString("HeroPackCount","Count_"+intCount.ToString());

			// When no packs remain, event slot 13 is flagged and the shop's draw counter is reset.
			if(intCount <= 0)
			{
				csPlayerSecure.GetInstance().SetString("EventSlot_13","Y");

				if(mMainController.mPopupController.mShopController != null)
				{
					if(mMainController.mPopupController.mShopController.mEventPopupController != null)
					{
						mMainController.mPopupController.mShopController.mEventPopupController.mHeroRandomGetCount = 0;
					}
				}
			}

			if(mMainController.mPopupController.mShopController != null)
			{
				if(mMainController.mPopupController.mShopController.mEventPopupController != null)
				{
					mMainController.mPopupController.mShopController.mEventPopupController.RefreshList();
				}
			}
			
			// The SS3 result panel is only instantiated and placed; no data is passed to it here.
			GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SS3_RandomHeroPanel",string.Empty);
			obj.transform.parent = mMainController.mAnchor_Center;
			obj.transform.localScale = new Vector3(1f, 1f, 1f);
			obj.transform.localPosition = Vector3.zero;
		}
		else if(_tag == "salarywarrior_package_rank_ss6")
		{
			// Six-hero SS pack: reads the four keys stored as RandomHeroGetKey_0 to _3 by the SS6
			// coupon flow.
			mChargePoint = "600";
			StartCoroutine(InappRewardSetData());
			csCashItemInfoManager.GetInstance().AddItemCount("InAppCount","1");

			for(int i=0; i<4; i++)
			{
				string Key = csPlayerSecure.GetInstance().GetString("RandomHeroGetKey_"+i.ToString());
				// Only index 0 credits the 600 gems; indices 1–3 are checked against earlier keys
				// for duplicates, and index 3 resets RandomHeroAddHero.
				HeroGetSetting(Key,"SS","600","6",i);
			}

			csPlayerSecure.GetInstance().SetString("EventSlot_14","Y");
			
			if(mMainController.mPopupController.mShopController != null)
			{
				if(mMainController.mPopupController.mShopController.mEventPopupController != null)
				{
					mMainController.mPopupController.mShopController.mEventPopupController.mHeroRandomGetCount = 0;
					mMainController.mPopupController.mShopController.mEventPopupController.RefreshList();
				}
			}
			
			GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SS6_RandomHeroPanel",string.Empty);
			obj.transform.parent = mMainController.mAnchor_Center;
			obj.transform.localScale = new Vector3(1f, 1f, 1f);
			obj.transform.localPosition = Vector3.zero;
		}
		else if(_tag == "salarywarrior_package_rank_ss3_Coupon")
		{
			// Starts with an add-hero count of 0 so a failed draw leaves no stale multiplier for a
			// later grant.
			csPlayerSecure.GetInstance().SetString("RandomHeroAddHero","Hero_0");
			// Random.Range with int bounds excludes the upper bound, so rnd is always a valid
			// index of the SS pool.
			int rnd = UnityEngine.Random.Range(0,mRandomSSList.Count);
			
			mHeroKey = mRandomSSList[rnd].ToString();
			if(mHeroKey.Length == 1)
			{
				mHeroKey = "0"+mHeroKey;
			}
			
			mRandomHeroState = false;
			// The third argument lowers the owned-copy limit by 3 in HeroKeySettig, because a
			// duplicate hero from this coupon is granted three times.
			if(HeroKeySettig(mRandomSSList,rnd,true))
			{
				// A success sets the add-hero count to 3, which HeroGetSetting uses to mail three
				// copies when the drawn hero is already owned.
				csPlayerSecure.GetInstance().SetString("RandomHeroAddHero","Hero_3");
				// Draws an item number from 3 to 38; 25, 26 and 27 are replaced by 23, and
				// one-digit values are padded, so 7 becomes "Item_Type_07".
				int number = UnityEngine.Random.Range(3, 39);
			
				if (number == 25 || number == 26 || number == 27) {
					
					number = 23; 
				} 
				
				
				string itemKey = number.ToString();
				if(itemKey.Length == 1)
				{
					itemKey = "0"+itemKey;
				}

				// Stores mHeroKey, which HeroKeySettig may have replaced, not the entry at rnd.
				csPlayerSecure.GetInstance().SetString("RandomHero_3_GetKey_0",mHeroKey.ToString());

				csPlayerSecure.GetInstance().SetString("RandomHeroGet_Item","Item_Type_"+itemKey);

				// Re-enters Listener so the SS3 pack branch grants the hero and item with the keys
				// stored above.
				Listener("salarywarrior_package_rank_ss3");
			}
			else
			{
				string sysMsg = csLocalizeString.GetInstance().UILabelString("Text_1_325");
				sysMsg = sysMsg.Replace("[VALUE]","SS");
				mMainController.ShowSysMessage(sysMsg,3f);
			}
		}
		else if(_tag == "salarywarrior_package_rank_ss6_Coupon")
		{
			// Each call draws one SS hero; on success it stores it in slot mHeroRandomGetCount and
			// calls Listener again, so four successful passes fill slots 0–3 and then run the
			// six-hero pack branch.
			int rnd = UnityEngine.Random.Range(0,mRandomSSList.Count);
			
			mHeroKey = mRandomSSList[rnd].ToString();
			if(mHeroKey.Length == 1)
			{
				mHeroKey = "0"+mHeroKey;
			}
			
			mRandomHeroState = false;
			// The SS3 coupon sets the add-hero count to 3 again after each successful draw; a
			// duplicate among the four slots is found later in HeroGetSetting.
			if(HeroKeySettig(mRandomSSList,rnd,true))
			{
				csPlayerSecure.GetInstance().SetString("RandomHeroAddHero","Hero_3");

				if(mHeroRandomGetCount == 0)
				{
					csPlayerSecure.GetInstance().SetString("RandomHeroGetKey_0",mHeroKey.ToString());
					mHeroRandomGetCount ++;
					
					Listener("salarywarrior_package_rank_ss6_Coupon");

				}
				else if(mHeroRandomGetCount == 1)
				{
					csPlayerSecure.GetInstance().SetString("RandomHeroGetKey_1",mHeroKey.ToString());
					mHeroRandomGetCount ++;
					
					Listener("salarywarrior_package_rank_ss6_Coupon");
				}
				else if(mHeroRandomGetCount == 2)
				{
					csPlayerSecure.GetInstance().SetString("RandomHeroGetKey_2",mHeroKey.ToString());
					mHeroRandomGetCount ++;
					
					Listener("salarywarrior_package_rank_ss6_Coupon");
				}
				else if(mHeroRandomGetCount == 3)
				{
					csPlayerSecure.GetInstance().SetString("RandomHeroGetKey_3",mHeroKey.ToString());
					mHeroRandomGetCount ++;

					Listener("salarywarrior_package_rank_ss6");
				}
			}
			else
			{
				// A failed draw drops the slots filled so far by resetting the counter, so the
				// next coupon use starts from slot 0.
				mHeroRandomGetCount = 0;
				string sysMsg = csLocalizeString.GetInstance().UILabelString("Text_1_325");
				sysMsg = sysMsg.Replace("[VALUE]","SS");
				mMainController.ShowSysMessage(sysMsg,3f);
			}
		}
		else if(_tag == "salarywarrior_package_rank_s_Coupon")
		{
			// Single S coupon: clears the state flag, then draws from the S pool. The key is not
			// padded here because every S key already has two digits.
			mRandomHeroState = false;
			int rnd = UnityEngine.Random.Range(0,mRandomSList.Count);
			mHeroKey = mRandomSList[rnd].ToString();
			if(HeroKeySettig(mRandomSList,rnd))
			{
				// Passes mHeroKey as set by HeroKeySettig, so a re-drawn hero is the one granted,
				// with 300 gems.
				HeroGetSetting(mHeroKey,"S","300");
			}
			else
			{
				string sysMsg = csLocalizeString.GetInstance().UILabelString("Text_1_325");
				sysMsg = sysMsg.Replace("[VALUE]","S");
				mMainController.ShowSysMessage(sysMsg,3f);
			}
		}
		else if(_tag == "salarywarrior_package_rank_ss_Coupon")
		{
			mRandomHeroState = false;
			// Single SS coupon uses the narrower coupon pool instead of the full SS pool.
			int rnd = UnityEngine.Random.Range(0,mRandomSSListCoupon.Count);
			mHeroKey = mRandomSSListCoupon[rnd].ToString();

			
			if(HeroKeySettig(mRandomSSListCoupon,rnd))
			{
				HeroGetSetting(mHeroKey,"SS","600");
			}
			else
			{
				string sysMsg = csLocalizeString.GetInstance().UILabelString("Text_1_325");
				sysMsg = sysMsg.Replace("[VALUE]","SS");
				mMainController.ShowSysMessage(sysMsg,3f);
			}
		}
		else if( _tag == "Class_SS_Random" )
		{
			// Class draws grant a hero straight through HeroGet: no gems, no add-hero multiplier
			// and no rolling popup.
			mRandomHeroState = false;
			int rnd = UnityEngine.Random.Range(0,mRandomSSList.Count);
			mHeroKey = mRandomSSList[rnd].ToString();

			if(HeroKeySettig(mRandomSSList,rnd))
			{
				HeroGet("SS","Hero_"+mHeroKey);
			}
			else
			{
				string sysMsg = csLocalizeString.GetInstance().UILabelString("Text_1_325");
				sysMsg = sysMsg.Replace("[VALUE]","SS");
				mMainController.ShowSysMessage(sysMsg,3f);
			}
		}
		else if( _tag == "Class_S_Random" )
		{
			mRandomHeroState = false;
			int rnd = UnityEngine.Random.Range(0,mRandomSList.Count);
			mHeroKey = mRandomSList[rnd].ToString();
			
			if(HeroKeySettig(mRandomSList,rnd))
			{
				HeroGet("S","Hero_"+mHeroKey);
			}
			else
			{
				string sysMsg = csLocalizeString.GetInstance().UILabelString("Text_1_325");
				sysMsg = sysMsg.Replace("[VALUE]","S");
				mMainController.ShowSysMessage(sysMsg,3f);
			}
		}
		else if(_tag == "salarywarrior_package_honor")
		{
			// Honor package adds 40000 honor and 600 gems and flags event slot 10; unlike the
			// other packages it shows no popup and does not save here.
			mChargePoint = "600";
			StartCoroutine(InappRewardSetData());
			csCashItemInfoManager.GetInstance().AddItemCount("InAppCount","1");
			csPlayerSecure.GetInstance().SetString("EventSlot_10","Y");
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor","40000");
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem","600");
			mMainController.RefreshCharge();
			if(mMainController.mPopupController.mShopController != null)
			{
				mMainController.mPopupController.mShopController.mEventPopupController.RefreshList();
			}
		}
		else if(_tag == "salarywarrior_package_devilbox")
		{
			// Devil box package: 20000 honor, 2000 gems and an SS item box mailed, then a popup
			// showing those amounts.
			mChargePoint = "2000";
			StartCoroutine(InappRewardSetData());
			csCashItemInfoManager.GetInstance().AddItemCount("InAppCount","1");
			csPlayerSecure.GetInstance().SetString("EventSlot_11","Y");
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor","20000");
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem","2000");
			csSolrofenMailController.AddLocalMail(csLocalizeString.GetInstance().UILabelString("Text_1_585"),csLocalizeString.GetInstance().UILabelString("Text_1_586"),"ItemBox","SS","4");
			if(mMainController.mItemButtonController != null)
			{
				mMainController.mItemButtonController.RefreshList();
			}
			mMainController.RefreshCharge();
			if(mMainController.mPopupController.mShopController != null)
			{
				mMainController.mPopupController.mShopController.mEventPopupController.RefreshList();
			}

			GameObject bg = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/PaymentPanel",string.Empty);
			bg.transform.parent = mMainController.mAnchor_Center;
			bg.transform.localScale = new Vector3(1f,1f,1f);
			bg.transform.localPosition = Vector3.zero;
			bg.GetComponent<csPackageBoxPopup>().ShowPopup("20000","2000","S","4");
			
			csDataReadWriteManager.GetInstance().SaveData(true,false,false,false);
		}
		else if(_tag == "salarywarrior_package_xmas2016")
		{
			// Holiday package: 1200 gems, 9000 honor and an "XX" item box; it refreshes the charge
			// display but not the shop event list.
			mChargePoint = "1200";
			StartCoroutine(InappRewardSetData());

			csCashItemInfoManager.GetInstance().AddItemCount("InAppCount","1");
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem","1200");
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor","9000");

			csSolrofenMailController.AddLocalMail(csLocalizeString.GetInstance().UILabelString("Text_1_585"),csLocalizeString.GetInstance().UILabelString("Text_1_586"),"ItemBox","XX","2");

			if(mMainController.mItemButtonController != null)
			{
				mMainController.mItemButtonController.RefreshList();
			}

			mMainController.RefreshCharge();

			GameObject bg = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/PaymentPanel",string.Empty);
			bg.transform.parent = mMainController.mAnchor_Center;
			bg.transform.localScale = new Vector3(1f,1f,1f);
			bg.transform.localPosition = Vector3.zero;
			bg.GetComponent<csPackageBoxPopup>().ShowPopup("9000","1200","XX","2");
			
			csDataReadWriteManager.GetInstance().SaveData(true,false,false,false);
		}
		else if( _tag == "salarywarrior_package_draon_item" )
		{
			// Dragon item package: 30 gems, a state flag and the server-time purchase day, plus
			// one "DDR" item box.
			mChargePoint = "30";
			StartCoroutine(InappRewardSetData());

			csCashItemInfoManager.GetInstance().AddItemCount("InAppCount","1");
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem","30");
			csPlayerSecure.GetInstance().SetString("DragonBoxPackage_State","Y");
			string Date = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_SERVER_TIME");
			csPlayerSecure.GetInstance().SetString("DragonBoxPackageBuyDay",Date);

			csSolrofenMailController.AddLocalMail(csLocalizeString.GetInstance().UILabelString("Text_1_585"),csLocalizeString.GetInstance().UILabelString("Text_1_586"),"ItemBox","DDR","1");

			if(mMainController.mItemButtonController != null)
			{
				mMainController.mItemButtonController.RefreshList();
			}

			if(mMainController.mPopupController.mShopController != null)
			{
				mMainController.mPopupController.mShopController.mEventPopupController.RefreshList();
			}			
			mMainController.RefreshCharge();
			csDataReadWriteManager.GetInstance().SaveData(true,false,false,false);
		}
		else if(_tag == "salarywarrior_pet_conure7")
		{
			// The four pet tags only differ in the day count and pet index they set before
			// PetInit.
			Debug.Log("InAppItemController Conure7");
			mPetDay = "7";
			mPetIndex = "2";
			PetInit();
		}
		else if(_tag == "salarywarrior_pet_conure14")
		{
			Debug.Log("InAppItemController Conure30");
			mPetDay = "30";
			mPetIndex = "2";
			PetInit();
		}
		else if(_tag == "salarywarrior_pet_hawk7")
		{
						Debug.Log("InAppItemController Hawk7");
			mPetDay = "7";
			mPetIndex = "3";
			PetInit();
		}
		else if(_tag == "salarywarrior_pet_hawk30")
		{
						Debug.Log("InAppItemController Hawk30");
			mPetDay = "30";
			mPetIndex = "3";
			PetInit();
		}
	}

	/// <summary>
	/// Starts the pet request coroutine; mPetDay and mPetIndex must already hold the wanted values.
	/// </summary>
	public void PetInit()
	{
		StartCoroutine(PetInitFromServer());
	}

	/// <summary>
	/// Posts the cloud user key, pet index and day count to the pet endpoint. Any non-empty
	/// response is taken as success and marks the pet bought under a zero-based index, so index "3"
	/// sets Pet_2_BuyState.
	/// </summary>
	public IEnumerator PetInitFromServer()
	{
		WWWForm form = new WWWForm();
		form.AddField("userId" ,csStringUtill.GetUniqueKeyCloud());
		form.AddField("key", mPetIndex);
		form.AddField("dayPlus", mPetDay);
		
		WWW www = new WWW("http://api.game-server.example:8888/pet/initPet",form);
		yield return www;
		if( www.text != string.Empty )
		{
			int TempIndex = int.Parse(mPetIndex);
			TempIndex --;
			csPlayerSecure.GetInstance().SetString("Pet_"+TempIndex+"_BuyState","Y");

			if(mMainController.mPopupController.mShopController != null)
			{
				mMainController.mPopupController.mShopController.mPetController.RefreshList();
			}
		}	
	}

	/// <summary>
	/// Returns true when the hero at _index can still be granted: either the player does not own it
	/// anywhere, or its copy count is below the limit still needed for upgrades. Otherwise it
	/// removes that key from a copy of the list and draws again, leaving the latest key in
	/// mHeroKey.
	/// </summary>
	bool HeroKeySettig(List<int> _list,int _index,bool _sub = false)
	{
		// Works on a copy so removals during re-draws never shrink the caller's pool.
		List<int> mTempKeys = new List<int>(_list);
		
		bool mLockHero = false;
		bool mPopupHero = false;
		
		string key = mTempKeys[_index].ToString();
		if(key.Length == 1)
		{
			key = "0"+key;
		}
		
		// Looks for the hero first among owned heroes, then in the house, then in the house popup
		// list; -1 from all three means not owned.
		int intGetKey = csPlayerInfoManager.GetInstance().HaveHeroState("Hero_"+key);
		
		if(intGetKey == -1)
		{
			//보유영웅이 아니라면 집에서 확인
			intGetKey = csPlayerInfoManager.GetInstance().HouseHaveHeroState("Hero_"+key);
			if(intGetKey != -1)
			{
				mLockHero = true;
			}
			else
			{
				//집에 없다면 팝업워리어 정보에서 확인
				intGetKey = csPlayerInfoManager.GetInstance().HousePopupHaveHeroState("Hero_"+key);
				if(intGetKey != -1)
				{
					mPopupHero = true;
				}
			}
		}
		
		// Copy and upgrade counts come from whichever collection held the hero, since the index
		// returned is only valid for that collection.
		if(intGetKey != -1)
		{
			int count = 0;
			int upCount = 0;
			//소유하고 있다면 소유하고 있는 영웅의 수를 구해옴
			if(mLockHero)
			{
				count = int.Parse(csPlayerInfoManager.GetInstance().GetHouseHeroInfo(intGetKey,"HeroCount"));
				upCount = int.Parse(csPlayerInfoManager.GetInstance().GetHouseHeroInfo(intGetKey,"HeroUpGradeCount"));
			}
			else if(mPopupHero)
			{
				count = int.Parse(csPlayerInfoManager.GetInstance().GetHousePopupInfo(intGetKey,"HeroCount"));
				upCount = int.Parse(csPlayerInfoManager.GetInstance().GetHousePopupInfo(intGetKey,"HeroUpGradeCount"));
			}
			else
			{
				count = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(intGetKey,"HeroCount"));
				upCount = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(intGetKey,"HeroUpGradeCount"));
			}
			
			
			//현재 영웅의 정보를 불러옴
			Dictionary<string,string> temp = csPlayerInfoManager.GetInstance().GetXmlData("Hero","Hero_"+key);
			
			//영웅의 진화 가능 수치를 가져옴
			int GradeMax = int.Parse(temp["GradeMax"]);
			
			int limitCount = 0;
			
			// Sums copies needed for each remaining upgrade step: i+1 up to step 8, then 9+(i−8)×5
			// for honor-priced heroes or 10 for others. With upCount 7 and GradeMax 11 an honor
			// hero needs 8+9+14+19=52 and another hero 8+9+10+10=37.
			for(int i=upCount; i<GradeMax; i++)
			{
				if(i < 9)
				{
					limitCount+=i+1;
				}
				else
				{
					if(temp["BuyPriceType"] == "HONOR")
					{
						limitCount+= 9 + ((i-8) * 5);
					}
					else
					{
						limitCount+=10;
					}
				}
			}

			if(_sub)
			{
				limitCount -= 3;
			}

			// Owned copies below the limit mean the hero can still take more, so the draw
			// succeeds.
			if(limitCount > count)
			{
				mRandomHeroState = true;
				return mRandomHeroState;
			}
			else
			{
				// With only one key left there is nothing to re-draw, so the draw fails and
				// callers show the "rank full" message.
				if(mTempKeys.Count < 2)
				{
					//키를 가져 왔을때 남은 리스트가 제한 슬롯인지 확인
					mRandomHeroState = false;
					return mRandomHeroState;
				}
				else
				{
					// Drops the rejected key and picks a new one at random, padding it the same
					// way Listener does.
					mTempKeys.RemoveAt(_index);
					
					//다시 랜덤으로 뽑음
					_index = UnityEngine.Random.Range(0,mTempKeys.Count);

					//랜덤으로 뽑은 키가 값을 대입
					mHeroKey = mTempKeys[_index].ToString();
					if(mHeroKey.Length == 1)
					{
						mHeroKey = "0"+mHeroKey;
					}
					//재귀함수 다시 체크
					HeroKeySettig(mTempKeys,_index,_sub);
				}
			}
		}
		else
		{
			//키를 가져 왔을때 해당 키의 영웅을 보유하지 않았다면
			mRandomHeroState = true;
			return mRandomHeroState;
		}
		return mRandomHeroState;
	}

	/// <summary>
	/// Grants one drawn hero as mail and credits the gems. _hero6 is empty for single draws, which
	/// then show the rolling popup; "3" or "6" selects the pack behaviour with _index as the slot
	/// number.
	/// </summary>
	void HeroGetSetting(string _hero,string _class,string _gem, string _hero6 = "",int _index = 0)
	{
		int intHero = csPlayerInfoManager.GetInstance().GetHeroCount();
		string heroIndex = csPlayerSecure.GetInstance().GetString("OpenHeroButtonSlot_"+intHero.ToString());
		
		
		int intGetKey = csPlayerInfoManager.GetInstance().HaveHeroState("Hero_"+_hero);

		if(intGetKey == -1)
		{
			//보유영웅이 아니라면 집에서 확인
			intGetKey = csPlayerInfoManager.GetInstance().HouseHaveHeroState("Hero_"+_hero);
			if(intGetKey == -1)
			{
				intGetKey = csPlayerInfoManager.GetInstance().HousePopupHaveHeroState("Hero_"+_hero);
			}
		}
		
		
		// For pack slots after the first, a hero not owned yet but equal to a key stored in an
		// earlier slot is treated as owned, so the add-hero multiplier applies to it.
		if(_hero6 != string.Empty && _index > 0)
		{
			string strKey = "RandomHeroGetKey_";
			// The three-hero pack stores its keys under a different secure-key prefix than the
			// six-hero pack.
			if(_hero6 == "3")
			{
				strKey = "RandomHero_3_GetKey_";
			}

			if(intGetKey == -1)
			{
				for(int i=0; i<_index; i++)
				{
					string HeroKey = csPlayerSecure.GetInstance().GetString(strKey+i.ToString());
					
					if(_index != i && HeroKey == _hero)
					{
						intGetKey = 0;
						break;
					}
				}
			}
		}
		
		if(intGetKey == -1)
		{
			HeroGet(_class,"Hero_"+_hero);
		}
		else
		{
			// An owned hero is mailed N times when RandomHeroAddHero holds "Hero_N" with N other
			// than 0; otherwise it is mailed once.
			string AddHero = csPlayerSecure.GetInstance().GetString("RandomHeroAddHero");
			AddHero = AddHero.Replace("Hero_",string.Empty);
			if(AddHero != "0" && AddHero != string.Empty)
			{
				int addCount = int.Parse(AddHero);
				for(int i=0; i<addCount; i++)
				{
					HeroGet(_class,"Hero_"+_hero);
				}
			}
			else
			{
				HeroGet(_class,"Hero_"+_hero);
			}
		}
		
		// Gems are credited once per grant, on slot 0; GemGet ignores "0", which the three-hero
		// pack passes.
		if(_index == 0)
		{
			GemGet(_gem);
		}
		
		if(mMainController.mPopupController.mShopController != null)
		{
			mMainController.mPopupController.mShopController.mEventPopupController.RefreshList();
		}
		
		if(_hero6 == string.Empty)
		{
			csPlayerSecure.GetInstance().SetString("RandomHeroAddHero","Hero_0");
			GameObject PopupObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/RandomHeroPanel",string.Empty);
			
			PopupObj.transform.parent = mMainController.mAnchor_Center;
			PopupObj.transform.localScale = new Vector3(1f,1f,1f);
			PopupObj.transform.localPosition = Vector3.zero;
			PopupObj.GetComponent<csHeroRollingController>().ShowRandomHeroRolling("Hero_"+_hero,_class);
		}
		else
		{
			// The add-hero count is reset after the last slot: index 3 for the six-hero pack,
			// index 0 for the three-hero pack.
			int ind = 3;
			if(_hero6 == "3")
			{
				ind = 0;
			}

			if(_index == ind)
			{
				csPlayerSecure.GetInstance().SetString("RandomHeroAddHero","Hero_0");
			}
		}
	}
	
	/// <summary>
	/// Mails the item whose key was stored in RandomHeroGet_Item by the SS3 coupon branch.
	/// </summary>
	public void RandomItemGet()
	{
		string key = csPlayerSecure.GetInstance().GetString("RandomHeroGet_Item");
		
		csSolrofenMailController.AddLocalMail(csLocalizeString.GetInstance().UILabelString("Text_1_585"),csLocalizeString.GetInstance().UILabelString("Text_1_586"),"Item",key,"1");
	}
	
	/// <summary>
	/// Each granted hero goes out as a separate mail, adds 1 to weekly quest "5" and saves at once,
	/// so a three-copy grant saves three times.
	/// </summary>
	public void HeroGet(string _class,string _key)
	{
		csSolrofenMailController.AddLocalMail(csLocalizeString.GetInstance().UILabelString("Text_1_585"),csLocalizeString.GetInstance().UILabelString("Text_1_586"),"Hero",_key,"1");
		csWeekQuestController.GetInstance().SetQuestCount("5",1);
		csDataReadWriteManager.GetInstance().SaveData(true,false,false,false);
	}
	
	/// <summary>
	/// Adds the gem amount unless it is the string "0".
	/// </summary>
	public void GemGet(string _count)
	{
		if(_count != "0")
		{
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem",_count);
		}
	}

	/// <summary>
	/// Reports the current mChargePoint to the event-accumulation endpoint; the form is built
	/// before the first yield, so a later change to mChargePoint does not alter this request.
	/// </summary>
	public IEnumerator InappRewardSetData()
	{
		string UserCode = csStringUtill.GetUniqueKeyCloud();
		// Without a cloud user key nothing is sent and mChargePoint keeps its value.
		if( UserCode != string.Empty )
		{
			WWWForm form = new WWWForm();
		
			form.AddField("userId" ,csStringUtill.GetUniqueKeyCloud());
			form.AddField("event_type", "inapp");
			form.AddField("data_type", "data");
			form.AddField("data" ,mChargePoint);

			WWW www = new WWW("http://api.game-server.example:8888/event_accumulate/setData",form);
			yield return www;

			// Any non-empty response is taken as success: the charge point is cleared and the
			// in-app charge popup, if open, is restarted through CustomStart.
			if( www.text != string.Empty )
			{
				mChargePoint = string.Empty;
				Debug.Log("InappChargeSetData Success");
				// Looks up the main controller by object name instead of using mMainController,
				// checking each link for null before the popup call.
				GameObject Main = GameObject.Find("MainController"); 
				csMainGameController MainController = null;
				if(Main != null)
				{
					MainController = Main.GetComponent<csMainGameController>();
				}

				if(MainController != null && MainController.mPopupController.mShopController != null && MainController.mPopupController.mShopController.mChargeController.mInappChargePopup != null)
				{
					MainController.mPopupController.mShopController.mChargeController.mInappChargePopup.CustomStart();
				}
			}
		}
	}
}
