/*
 * Shows the shop's upgrade items and sells them. OnEnable and every button event redraw each
 * item's level, effect and price labels from string values kept by csCashItemInfoManager. Listener
 * handles the purchase tags. Each upgrade reads the current level, builds the price from it with
 * the same formula the label uses, checks gems or honor, deducts the cost, then raises the level
 * and the effect value. It also spawns a level-up effect at one of the mLvUpPos markers and asks
 * the shop controller to refresh its currency display. The gold box opens a chest panel instead,
 * and the auto-box purchase is a one-time flag kept in csPlayerSecure.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class csShopItemBaseController : csEventReceiver 
{
	/// <summary>
	/// Gives access to the main controller, which Listener uses for system messages, the popup
	/// state and the center anchor that new panels attach to.
	/// </summary>
	public csShopController mShopController;
	
	public UILabel mDieLevelLabel;
	public UILabel mDieValueLabel;
	public UILabel mDiePriceLabel;
	
	public UILabel mHpLevelLabel;
	public UILabel mHpValueLabel;
	public UILabel mHpPriceLabel;

	public  UILabel mGoldLevelLabel;
	public UILabel mGoldValueLabel;
	public UILabel mGoldPriceLabel;

	public UILabel mGoldPlusLevelLabel;
	public UILabel mGoldPlusValueLabel;
	public UILabel mGoldPlusPlriceLabel;

	public UILabel mGetBoxPricelabel;
	/// <summary>
	/// Markers where the level-up effect appears. Listener reads indexes 0, 1, 2 and 4, so the list
	/// must hold at least five entries.
	/// </summary>
	public List<Transform> mLvUpPos = new List<Transform>();

	/// <summary>
	/// Redraws every time the panel is shown, so labels reflect purchases made elsewhere.
	/// </summary>
	void OnEnable()
	{
		RefreshList ();	
	}
	
	//View Refresh
	void RefreshList()
	{
		// Levels are stored as strings, and the max checks below compare strings, so only the
		// exact text "10" (or "15" for auto gold) switches a price label to Max.
		string temp = csCashItemInfoManager.GetInstance ().GetItemCount ("DieTimeAddCount");
		float temp2 = float.Parse(csCashItemInfoManager.GetInstance ().GetItemCount ("DieTimeAdd"));
		// Effect values are fractions turned into a rounded-up percent, e.g. a stored 0.5 shows "(
		// 50% )".
		temp2 *= 100;
		temp2 = Mathf.Ceil (temp2);
		mDieLevelLabel.text = "Lv." + temp;
		mDieValueLabel.text = "( " + temp2.ToString() + "% )";
		
		// Price shown is 200 + 50 per level, e.g. level 2 shows 300, the honor Listener charges.
		int tempInt = 200;
		tempInt += 50 * int.Parse (temp);
		if (temp != "10") {
			mDiePriceLabel.text = tempInt.ToString ();	
		} else {
			mDiePriceLabel.text = "Max";
		}

		
		temp = csCashItemInfoManager.GetInstance ().GetItemCount ("RefreshHpCount");
		temp2 = float.Parse(csCashItemInfoManager.GetInstance ().GetItemCount ("RefreshHp"));
		temp2 *= 100;
		temp2 = Mathf.Ceil (temp2);
		mHpLevelLabel.text = "Lv." + temp;
		mHpValueLabel.text = "( " + temp2.ToString() + "% )";
		
		// Price shown is 100 + 50 per level, as Listener charges.
		tempInt = 100;
		tempInt += 50 * int.Parse (temp);
		if (temp != "10") {
			mHpPriceLabel.text = tempInt.ToString ();
		} else {
			mHpPriceLabel.text = "Max";
		}
		
		temp = csCashItemInfoManager.GetInstance ().GetItemCount ("GetGoldAutoCount");
		// GetGoldAuto is a whole number split into two clock fields, e.g. 125 gives 125 / 60 = 2
		// and 125 % 60 = 5, shown as "02:05".
		int goldTime = int.Parse(csCashItemInfoManager.GetInstance ().GetItemCount ("GetGoldAuto"));
		mGoldLevelLabel.text = "Lv." + temp;

		int tHour = goldTime / 60;
		int tMinute = goldTime % 60;
		// Format receives an already converted string here, so the two length checks below are
		// what supply the leading zero.
		string hourString = string.Format("{0:D2}",tHour.ToString());
		string minuteString = string.Format("{0:D2}",tMinute.ToString());

		if(hourString.Length == 1)
		{
			hourString = "0" + hourString;
		}
		if(minuteString.Length == 1)
		{
			minuteString = "0" + minuteString;
		}

		mGoldValueLabel.text = hourString + ":" + minuteString;

		tempInt = 80;
		// Price is 80 plus 10 per level, e.g. level 3 shows 110, the same amount the GetGoldAuto
		// branch charges; level 15 shows Max.
		tempInt = 80 + int.Parse(temp) * 10;
		if (temp != "15") {
			mGoldPriceLabel.text = tempInt.ToString();	
		} else {
			mGoldPriceLabel.text = "Max";
		}

		temp = csCashItemInfoManager.GetInstance ().GetItemCount ("GoldMineGoldPlusLevel");
		mGoldPlusLevelLabel.text = "Lv." + temp;
		temp2 = float.Parse(csCashItemInfoManager.GetInstance ().GetItemCount ("GoldMinegoldPlusValue"));
		temp2 *= 100;
		temp2 = Mathf.Ceil (temp2);
		mGoldPlusValueLabel.text = "( " + temp2.ToString() + "% )";
		
		// Price is 40 at both level 0 and level 1, then 10 more for each level above 1, e.g. level
		// 4 shows 70; this matches the GoldMinePlus branch.
		tempInt = 40;
		if (temp != "0") {
			tempInt += 10*(int.Parse (temp) - 1);
		}
		if (temp != "10") {
			mGoldPlusPlriceLabel.text = tempInt.ToString ();
		} else {
			mGoldPlusPlriceLabel.text = "Max";
		}

		// The auto-box label changes only once the one-time flag is "Y"; otherwise it keeps
		// whatever text it already has.
		string getBoxState = csPlayerSecure.GetInstance().GetString("GetBoxAutoState");
		if(getBoxState == "Y")
		{
			mGetBoxPricelabel.text = "Max";	
		}
	}

	/// <summary>
	/// Counts local-area and carrier connections as online and everything else as offline. Only the
	/// GoldBox branch uses this check; the other branches ask csTimerCheckedUtill.
	/// </summary>
	bool CheckNetwork()
	{
		switch (Application.internetReachability) {
		case NetworkReachability.ReachableViaLocalAreaNetwork:
			return true;
		case NetworkReachability.ReachableViaCarrierDataNetwork:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Acts only on the "ButtonActionListener" tag and reads the "RESULT" entry from _info, which
	/// must be present. It dispatches on that item name, then always redraws the labels.
	/// </summary>
	public override void Listener (string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
	{
		if(_tag == "ButtonActionListener")
		{
			string tempString = _info["RESULT"];
			Debug.Log ("csChargeBaseController Index:" + tempString);
			if (tempString == "GoldBox") 
			{
				if(CheckNetwork())
				{
					csBGMManager.PlayEffect ("Sound_0_10_item_buy");
					
					// The gold box costs a flat 40 gems.
					int tempValue = int.Parse (csCashItemInfoManager.GetInstance ().GetItemCount ("CurrentGem"));		
					if(tempValue >= 40)
					{
						// The slot count is stored as "Count_N". A box is sold only while slots
						// exceed held boxes plus items, e.g. 6 slots with 3 boxes and 2 items
						// leaves room, but 5 slots would not.
						string boxSlotCountString = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
						boxSlotCountString = boxSlotCountString.Replace("Count_","");
						int boxSlotCount = int.Parse (boxSlotCountString);
						
						int heroItemBoxCountInt = int.Parse(csGameInfoController.GetInstance().GetItemCount("Box"));
						int heroItemCountInt = int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));
						if(boxSlotCount > (heroItemBoxCountInt + heroItemCountInt))
						{
							// Both the gem cost and one ShopFreeBox are taken before the chest
							// panel is built.
							csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem","40",false);
							csCashItemInfoManager.GetInstance().SubItemCount("ShopFreeBox","1",false);

							GameObject boxStartPanel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString ("ui/ChestOpenPanel", string.Empty);
							// The chest panel is attached to the center anchor with its scale and
							// position reset, and it gets the main controller before ShowChestOpen
							// runs. Both the panel and the main controller are then marked as
							// showing a popup.
							boxStartPanel.transform.parent = mShopController.mMainController.mAnchor_Center;
							boxStartPanel.transform.localScale = new Vector3 (1f, 1f, 1f);
							boxStartPanel.transform.localPosition = Vector3.zero;
							boxStartPanel.GetComponent<csChestOpenController> ().mMainController = mShopController.mMainController;
							boxStartPanel.GetComponent<csChestOpenController>().ShowChestOpen("Box_0_3",-2,"Box");
							boxStartPanel.GetComponent<csChestOpenController>().mPopupState = true;	
							mShopController.mMainController.mPopupState = true;
							mShopController.RefreshCharge(false);
							// Saves the box-open data after the currency was deducted and the
							// panel opened.
							mShopController.mMainController.BoxOpenSaveData();		
						}
						else 
						{
							mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_122"),3.0f);	
						}
					}
					else 
					{
						mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"),3.0f);	
					}
				}
				else
				{
					// When offline, only the message keyed Text_1_388 is shown and nothing is
					// charged.
					mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"),3.0f);	
				}
				
			}
			else if (tempString == "GoldMinePlus") 
			{
				// If this check fails, the branch does nothing, with no message; RefreshList still
				// runs at the end.
				if(csTimerCheckedUtill.GetInstance().CheckNetwork())
				{
					csBGMManager.PlayEffect ("Sound_0_10_item_buy");
					//Gold Mine Plus Value
					string tempString2 = csCashItemInfoManager.GetInstance ().GetItemCount ("GoldMineGoldPlusLevel");
					// Level 10 is the cap: the player gets the Text_1_129 message and no charge.
					if(tempString2 == "10")
					{
						mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_129"),3.0f);
					}
					else
					{
						int tempInt = 40;
						
						if(tempString2 != "0")
						{
							tempInt += 10*(int.Parse(tempString2) - 1);
						}
						int tempValue = int.Parse (csCashItemInfoManager.GetInstance ().GetItemCount ("CurrentGem"));
						
						if( tempInt <= tempValue)
						{
							csBGMManager.PlayEffect("Sound_0_09_level_up");
							GameObject buttonLvUpObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/Lvup",string.Empty);
							buttonLvUpObject.transform.position = mLvUpPos[4].position;
							csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem",tempInt.ToString(),false);	
							// Each purchase adds 0.1 to the bonus value, which the label shows as
							// 10 more percent, and one level.
							csCashItemInfoManager.GetInstance().AddItemCount("GoldMinegoldPlusValue","0.1",true);
							csCashItemInfoManager.GetInstance().AddItemCount("GoldMineGoldPlusLevel","1",false);
							mShopController.RefreshCharge(false);
						}
						else
						{
							mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"),3.0f);	
						}
					}
				}
			}			
			else if (tempString == "DieTimeAdd") 
			{
				// This upgrade is paid in honor rather than gems and has no network check.
				csBGMManager.PlayEffect ("Sound_0_10_item_buy");
				//Die Time Plus Value
				int honorValue = int.Parse(csCashItemInfoManager.GetInstance ().GetItemCount ("CurrentHonor"));
				string levelString = csCashItemInfoManager.GetInstance ().GetItemCount ("DieTimeAddCount");
				
				int levelValue = int.Parse(levelString);
				
				int price = 200;
				
				// Honor price is 200 + 50 per level: level 0 costs 200, level 3 costs 350.
				price += 50 * levelValue;
				
				// Honor is checked before the level cap, so at level 10 with too little honor the
				// Text_1_128 message shows instead of Text_1_129.
				if(honorValue >= price)
				{
					// The first purchase (level 0) goes through AddItemCount and adds 0.1. Levels
					// 1 to 9 parse the stored value and add 0.05, e.g. level 0 to 1 adds 0.1,
					// while level 4 to 5 adds 0.05.
					if(levelValue > 0)
					{
						if(levelValue < 10)
						{
							csBGMManager.PlayEffect("Sound_0_09_level_up");
							csCashItemInfoManager.GetInstance().SubItemCount("CurrentHonor",price.ToString(),false);
							GameObject buttonLvUpObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/Lvup",string.Empty);
							buttonLvUpObject.transform.position = mLvUpPos[0].position;
							string dieTimeAddValueString = csCashItemInfoManager.GetInstance().GetItemCount("DieTimeAdd");
							float dieTimeAddValue = float.Parse(dieTimeAddValueString);
							dieTimeAddValue += 0.05f;
							csCashItemInfoManager.GetInstance().SetItemCount("DieTimeAddCount",(levelValue + 1).ToString());
							csCashItemInfoManager.GetInstance().SetItemCount("DieTimeAdd",dieTimeAddValue.ToString());
							mShopController.RefreshCharge(false);		
						}
						else
						{
							mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_129"),3.0f);	
						}
					}
					else
					{		
						csBGMManager.PlayEffect("Sound_0_09_level_up");
						csCashItemInfoManager.GetInstance().SubItemCount("CurrentHonor",price.ToString(),false);	
						GameObject buttonLvUpObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/Lvup",string.Empty);
						buttonLvUpObject.transform.position = mLvUpPos[0].position;
						// At level 0 this adds levelValue + 1, which is 1.
						csCashItemInfoManager.GetInstance().AddItemCount("DieTimeAddCount",(levelValue + 1).ToString(),false);
						csCashItemInfoManager.GetInstance().AddItemCount("DieTimeAdd","0.1",true);
						mShopController.RefreshCharge(false);	
					}
				}
				else
				{
					mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_128"),3.0f);	
				}
			}
			//Refresh Hp Value Level Up
			else if (tempString == "RefreshHpAdd") 
			{
				// Costs honor: 100 plus 50 per level, capped at level 10. Unlike DieTimeAdd there
				// is no separate level-0 path, and each purchase adds 0.5 to RefreshHp, shown as
				// 50 more percent.
				csBGMManager.PlayEffect ("Sound_0_10_item_buy");
				
				int honorValue = int.Parse(csCashItemInfoManager.GetInstance ().GetItemCount ("CurrentHonor"));	
				
				string levelString = csCashItemInfoManager.GetInstance ().GetItemCount ("RefreshHpCount");
				
				int levelValue = int.Parse(levelString);
				
				int price = 100;
				
				price += 50 * levelValue;
				
				if(honorValue >= price)
				{		
					if(levelValue < 10)
					{
						csBGMManager.PlayEffect("Sound_0_09_level_up");
						GameObject buttonLvUpObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/Lvup",string.Empty);
						buttonLvUpObject.transform.position = mLvUpPos[1].position;
						csCashItemInfoManager.GetInstance().SubItemCount("CurrentHonor",price.ToString(),false);
						string refreshHpAddString = csCashItemInfoManager.GetInstance().GetItemCount("RefreshHp");
						float refreshHpAdd = float.Parse(refreshHpAddString);
						refreshHpAdd += 0.5f;	
						csCashItemInfoManager.GetInstance().SetItemCount("RefreshHpCount",(levelValue + 1).ToString());
						csCashItemInfoManager.GetInstance().SetItemCount("RefreshHp",refreshHpAdd.ToString());
						mShopController.RefreshCharge(false);	
					}
					else
					{
						mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_129"),3.0f);
					}
				}
				else
				{
					mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_128"),3.0f);	
				}
				
			}
			else if (tempString == "GetGoldAuto") 
			{
				// If this check fails, nothing happens and no message is shown.
				if(csTimerCheckedUtill.GetInstance().CheckNetwork())
				{
					csBGMManager.PlayEffect ("Sound_0_10_item_buy");
					int tempValue = int.Parse (csCashItemInfoManager.GetInstance ().GetItemCount ("CurrentGem"));	
					string levelString = csCashItemInfoManager.GetInstance ().GetItemCount ("GetGoldAutoCount");
					int levelValue = int.Parse(levelString);
					int tempInt = 80;
					tempInt += (levelValue * 10);
					if(tempValue >= tempInt)
					{
						// The first purchase (level 0) adds 100 to GetGoldAuto and one level,
						// without the level-up sound or effect. Later levels subtract 5, e.g. 100
						// becomes 95 and the label goes from 01:40 to 01:35.
						if(levelValue > 0)
						{
							if(levelValue < 15)
							{
								csBGMManager.PlayEffect("Sound_0_09_level_up");
								GameObject buttonLvUpObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/Lvup",string.Empty);
								buttonLvUpObject.transform.position = mLvUpPos[2].position;
								csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem",tempInt.ToString(),false);
								string getGoldAutoString = csCashItemInfoManager.GetInstance().GetItemCount("GetGoldAuto");
								int getGoldAutoValue = int.Parse(getGoldAutoString);
								getGoldAutoValue -= 5;	
								csCashItemInfoManager.GetInstance().SetItemCount("GetGoldAutoCount",(levelValue + 1).ToString());
								csCashItemInfoManager.GetInstance().SetItemCount("GetGoldAuto",getGoldAutoValue.ToString());
								// The enemy-create controller may be absent. When it exists,
								// GetAutoGoldSetting is called so it receives the new value.
								if(mShopController.mMainController.mEnemyCreateController != null)
								{
									mShopController.mMainController.mEnemyCreateController.GetAutoGoldSetting();
								}
								mShopController.RefreshCharge(false);	
							}
							else
							{
								mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_129"),3.0f);
							}
						}
						else
						{
							csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem",tempInt.ToString(),false);	
							csCashItemInfoManager.GetInstance().AddItemCount("GetGoldAutoCount",(levelValue + 1).ToString(),false);
							csCashItemInfoManager.GetInstance().AddItemCount("GetGoldAuto","100",false);
							if(mShopController.mMainController.mEnemyCreateController != null)
							{
								mShopController.mMainController.mEnemyCreateController.GetAutoGoldSetting();
							}
							mShopController.RefreshCharge(false);	
						}
					}
					else 
					{
						mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"),3.0f);	
					}
				}
			}
			else if (tempString == "GetBoxAuto") 
			{
				if(csTimerCheckedUtill.GetInstance().CheckNetwork())
				{
					Debug.Log ("GetBoxAuto");
					// A one-time purchase for 400 gems. Once the flag is "Y", further presses only
					// show the Text_1_129 message.
					string getBoxState = csPlayerSecure.GetInstance().GetString("GetBoxAutoState");
					if(getBoxState != "Y")
					{
						int tempValue = int.Parse (csCashItemInfoManager.GetInstance ().GetItemCount ("CurrentGem"));	
						if(tempValue >= 400)
						{
							csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem","400",false);
							csPlayerSecure.GetInstance().SetString("GetBoxAutoState","Y");
							mShopController.RefreshCharge(false);	
						}
						else 
						{
							mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"),3.0f);	
						}
					}
					else
					{
						mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_129"),3.0f);	
					}
				}
			}

			// Runs after every ButtonActionListener event, including failed or capped purchases,
			// so the labels always match the stored values.
			RefreshList();
		}
		
	}
}
