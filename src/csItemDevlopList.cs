/*
 * Draws one row of two upgradeable items and buys their upgrades. RefreshList turns two numeric
 * indices into item keys and checks whether each item's unlock stage is cleared. It then either
 * shows the locked view or lets Upgrade_1 (table "GameItem") or Upgrade_2 (table "GameItem_2")
 * fill in the level, effect value and price. These calls leave per-slot flags, keys and price
 * types in fields that ButtonActionBuy_1 and ButtonActionBuy_2 read, so RefreshList must run
 * before either button works. A purchase spends currency, raises a saved level counter and calls
 * RefreshList again with the stored indices to redraw the row.
 */
using UnityEngine;
using System.Collections.Generic;

public class csItemDevlopList : MonoBehaviour {

	public csMainGameController			mMainController;
	public csItemDevelopController 		mDevelopController;

	/// <summary>
	/// Item table name; only "GameItem" and "GameItem_2" build a key, and any other value leaves
	/// the key empty.
	/// </summary>
	public string						mXmlKey 			= string.Empty;
	public List<GameObject>				mLockObj			= new List<GameObject>();
	public List<GameObject>				mUnLockObj			= new List<GameObject>();
	public List<UILabel>				mLockDec			= new List<UILabel>();
	public List<UILabel>				mOpenStage			= new List<UILabel> ();
	public List<UISprite>				mItemSprite 		= new List<UISprite>();
	public List<UILabel>				mItemLevel			= new List<UILabel>();
	public List<UILabel>				mItemTotalLevel		= new List<UILabel>();
	public List<UILabel>				mItemDec			= new List<UILabel> ();
	public List<UILabel>				mItemPrice			= new List<UILabel>();
	public List<UISprite>				mItemPriceType		= new List<UISprite>();
	public List<UILabel>				mItemMaxLevel		= new List<UILabel>();
	/// <summary>
	/// Per-slot marker shown the first time an unlocked item is drawn.
	/// </summary>
	public List<GameObject>				mNewObj				= new List<GameObject>();

	/// <summary>
	/// Indices from the last RefreshList, reused to redraw the row after a purchase.
	/// </summary>
	private int							mFirst				= 0;
	private int							mSecond				= 0;
	/// <summary>
	/// Open means the item's unlock stage is cleared; Upgrade means its level is below MaxLevel.
	/// The buy buttons check both.
	/// </summary>
	private bool						mOpenState_1		= false;
	private bool						mOpenState_2		= false;
	private bool						mUpgradeState_1		= false;
	private bool 						mUpgradeState_2		= false;
	private string						mItemKey_1			= string.Empty;
	private string						mItemKey_2			= string.Empty;

	/// <summary>
	/// Set for class items, whose purchase raises the Class_&lt;letter&gt;_MaxLevelPlus counter
	/// named in mSlot_N_Class instead of the item's own level.
	/// </summary>
	private bool						mSlot_1_ClassUp		= false;
	private bool 						mSlot_2_ClassUp 	= false;
	private string						mSlot_1_Class		= string.Empty;
	private string						mSlot_2_Class 		= string.Empty;

	/// <summary>
	/// Price type per slot in slot order, read by the buy buttons as index 0 and 1.
	/// </summary>
	private List<string>				mPriceType = new List<string>();

	private bool						mRightState = true;

	public void RefreshList( int _first, int _second )
	{
		mFirst		= _first;
		mSecond		= _second;
		// Cleared so the two Adds below land at indices 0 and 1 on every redraw.
		mPriceType.Clear ();
		for( int i = 0 ; i < 2 ; i++ )
		{
			if( i == 0 )
			{
				mSlot_1_ClassUp = false;
				mUpgradeState_1 = false;
				mOpenState_1	= false;
				mSlot_1_Class 	= string.Empty;
			}
			else
			{
				mSlot_2_ClassUp = false;
				mUpgradeState_2 = false;
				mOpenState_2	= false;
				mSlot_2_Class 	= string.Empty;
			}
			mNewObj[i].SetActive(false);
			string index = string.Empty;
			if( i == 0 )
			{
				index = _first.ToString();
			}else
			{
				index = _second.ToString();
			}
			string key = string.Empty;

			if( mXmlKey == "GameItem" )
			{
				// Pads to two digits, so 7 becomes "Item_07" and 12 stays "Item_12"; Upgrade_1
				// compares this padded text.
				if( index.Length == 1 )
				{
					index = "0" + index;
				}
				key = "Item_" + index;
			}
			else if( mXmlKey == "GameItem_2"  )
			{
				if( index.Length == 1 )
				{
					index = "0" + index;
				}
				key = "Item_2_" + index;
			}

			if( i == 0 )
			{
				mItemKey_1 = key;
			}else
			{
				mItemKey_2 = key;
			}

			if( mRightState )
			{
				string xmlStage= csGameInfoController.GetInstance().GetItemXmlInfo(mXmlKey, key, "Stage" );
				// The Stage value has two parts joined by '_': "3_12" reads Map_3_12_State and
				// shows "STAGE 3-12".
				string[] tempStage = xmlStage.Split (new char[]{ '_' });
				string state = csPlayerSecure.GetInstance().GetString("Map_" + tempStage[0] + "_" + tempStage[1] + "_State");

				if( tempStage[0] == "8" && tempStage[1] == "25")
				{
					Debug.Log ("Log");
				}
				//XmlInfo

				Dictionary<string, string> Temp = csGameInfoController.GetInstance().GetItemXmlInfo(mXmlKey, key );
				mPriceType.Add(Temp["PriceType"]);

				mOpenStage[i].text = "STAGE " + tempStage[0] + "-" + tempStage[1];

				// Only a stored "Y" unlocks the slot; anything else, including no value, shows the
				// locked description.
				if( state == "Y"  )
				{
					if( mXmlKey == "GameItem" )
					{
						Upgrade_1( i, key, index );
					}
					else if( mXmlKey == "GameItem_2" )
					{
						Upgrade_2( i, key, index );
					}
				}
				else
				{
					string language = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE" );
					// Falls back to "kr" when no language is stored, which selects the Dec_kr
					// column.
					if( language == string.Empty )
					{
						language = "kr";
					}

					if( i == 0 )
					{
						mOpenState_1	= false;
					}
					else
					{
						mOpenState_2	= false;
					}
					mLockObj[i].SetActive(true);

					mLockDec[i].text = csGameInfoController.GetInstance().GetItemXmlInfo(mXmlKey, key, "Dec_" + language );

					mUnLockObj[i].SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Fills an unlocked slot from the "GameItem" table. Item "01", the class items (07, 08, 15,
	/// 19, 20) and all others each compute current and next values differently. The level decides
	/// the upgrade flag, and the price grows with the level.
	/// </summary>
	private void Upgrade_1(int _index, string _key, string _strIndex)
	{
		string language = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE" );
		if( language == string.Empty )
		{
			language = "kr";
		}

		Dictionary<string, string> Temp = csGameInfoController.GetInstance().GetItemXmlInfo(mXmlKey, _key );
	
		string state = csPlayerSecure.GetInstance().GetString(_key+ "_NewState");
		// The flag is saved the first time, so the marker shows only once per item.
		if( state != "Y" )
		{
			mNewObj[_index].SetActive(true);
			csPlayerSecure.GetInstance().SetString(_key + "_NewState", "Y");
		}

		if( _index == 0 )
		{
			mOpenState_1 		= true;
		}
		else
		{
			mOpenState_2		= true;
		}
		mLockObj[_index].SetActive(false);
		mUnLockObj[_index].SetActive(true);

		mItemSprite[_index].spriteName = Temp["Icon"];
		string strIndex = string.Empty;
		int tempIndex = 0;
		string tempMaxLevel = Temp["MaxLevel"];

		int tempValue = 0;
		int tempSumValue = 0;
		float tempFloatValue = 0;
		float tempFloatSumValue = 0;
	
		// Item "01" uses the base value at level 0: current = Value + L*Value_Add and next adds
		// one more step. With Value 100, Add 10 and L 2 this shows 120>130; at MaxLevel both
		// numbers show the current value.
		if( _strIndex == "01" )
		{
			strIndex = csCashItemInfoManager.GetInstance().GetItemCount( _key + "_Level");
			tempIndex = int.Parse(strIndex);
			tempValue = int.Parse(Temp["Value"]);
			tempSumValue = tempValue;
			int addValue = int.Parse(Temp["Value_Add"]);
			if( tempIndex != 0 )
			{
				tempValue += tempIndex * addValue;
				if( strIndex != tempMaxLevel )
				{
					tempSumValue += (tempIndex + 1 )* addValue;
				}
				else
				{
					tempSumValue = tempValue;
				}
			}
			else
			{
				tempSumValue += addValue;
			}
		}
		else if( _strIndex != "07" && _strIndex != "08" && _strIndex != "15" && _strIndex != "19" && _strIndex != "20" )
		{
			strIndex = csCashItemInfoManager.GetInstance().GetItemCount( _key + "_Level");
			tempIndex = int.Parse(strIndex);
			if( Temp["ValueType"] == "Int" )
			{
				tempValue = int.Parse(Temp["Value"]);
				tempSumValue = tempValue;
				int addValue = int.Parse(Temp["Value_Add"]);
				if( tempIndex != 0 )
				{
					// Item "06" steps downwards: Value 10, Add 1 and L 3 show 8>7.
					if( _strIndex == "06" )
					{
						tempValue -= (tempIndex - 1 )* addValue;
						if( strIndex != tempMaxLevel )
						{
							tempSumValue -= (tempIndex )* addValue;	
						}
						else
						{
							tempSumValue = tempValue;
						}
					}
					else
					{
						tempValue += (tempIndex - 1 )* addValue;
						if( strIndex != tempMaxLevel )
						{
							tempSumValue += (tempIndex )* addValue;	
						}
						else
						{
							tempSumValue = tempValue;
						}
					}
				}
				else
				{
					tempValue = 0 ;
				}
			}else if( Temp["ValueType"] == "Float" )
			{
				tempFloatValue = float.Parse(Temp["Value"]);
				tempFloatSumValue = tempFloatValue;
				float addValue = float.Parse(Temp["Value_Add"]);
				if( tempIndex != 0 )
				{
					tempFloatValue += (tempIndex - 1 )* addValue;
					if( strIndex != tempMaxLevel )
					{
						tempFloatSumValue += (tempIndex )* addValue;
					}
					else
					{
						tempFloatSumValue = tempFloatValue;
					}
				}
				else
				{
					tempFloatValue = 0 ;
				}
			}
		}
		else // Class
		{
			string tempStr = string.Empty;
			if( _strIndex == "07")
			{
				 tempStr = "C";
			}
			else if( _strIndex == "08")
			{
				tempStr = "B";
			}
			else if( _strIndex == "15")
			{
				tempStr = "A";
			}
			else if( _strIndex == "19")
			{
				tempStr = "S";
			}
			else if( _strIndex == "20")
			{
				tempStr = "SS";
			}

			if( _index == 0 )
			{
				mSlot_1_ClassUp = true;
				mSlot_1_Class = tempStr;
			}else
			{
				mSlot_2_ClassUp = true;
				mSlot_2_Class = tempStr;
			}

			strIndex = csCashItemInfoManager.GetInstance().GetItemCount( "Class_" + tempStr + "_MaxLevelPlus" );
			tempIndex = int.Parse(strIndex);
			tempValue = 0;
		
			if( tempIndex != 0 )
			{
				tempValue = tempIndex;
				tempSumValue = tempIndex + 1;
			}
			else
			{
				tempSumValue = 1;
			}
		}

		// The bonus count or item level is compared with MaxLevel; at or above it, the buy button
		// refuses with Text_1_129.
		int maxLevel = int.Parse(tempMaxLevel);
		if( tempIndex < maxLevel )
		{
			if( _index == 0 )
			{
				mUpgradeState_1 = true;
			}
			else
			{
				mUpgradeState_2 = true;
			}
		}else
		{
			if( _index == 0 )
			{
				mUpgradeState_1 = false;
			}
			else
			{
				mUpgradeState_2 = false;
			}
		}

		mItemLevel[_index].text 			= "Lv." + strIndex;
		mItemTotalLevel[_index].text 		= strIndex;
		mItemMaxLevel[_index].text 			= "/" + tempMaxLevel;
		// "NULL" in ValuePer means no unit suffix.
		string valuePer = Temp["ValuePer"];

		if( valuePer == "NULL")
		{
			valuePer = string.Empty ;
		}


		if( Temp["ValueType"] == "Int" )
		{
			// The bracketed hex codes are NGUI colour tags: the description goes on one line, then
			// current value, '>' and next value in a second colour.
			mItemDec[_index].text		= "[322B22FF]" + Temp["Dec_" + language ] + "\n" + tempValue.ToString() + valuePer + "[FF5028FF]" + ">" + tempSumValue.ToString() + valuePer;
		}
		else if ( Temp["ValueType"] == "Float" )
		{
			mItemDec[_index].text		= "[322B22FF]" + Temp["Dec_" + language ] + "\n" + tempFloatValue.ToString() + valuePer + "[FF5028FF]"  + ">" + tempFloatSumValue.ToString() + valuePer;
		}

		string priceType =  Temp["PriceType"];

	
		// Gold and Honor prices grow with level as base + (int)((1 + 0.3L) * 0.4 * base); a base
		// of 1000 at L 2 gives 1000 + 640 = 1640.
		if( priceType == "Gold" || priceType == "Honor")
		{
			int tempPrice = int.Parse(Temp["UpgradePrice"]);
			if( tempIndex != 0 )
			{
				tempPrice = tempPrice + (int)((1.0f + tempIndex * 0.3f ) * (tempPrice * 0.4f ));
			}
			mItemPrice[_index].text 	= tempPrice.ToString();
			if( priceType == "Gold")
				mItemPriceType[_index].spriteName = "Ui_Icon_Gold";
			else
				mItemPriceType[_index].spriteName = "Ui_Icon_Badge";
			
		}else if ( priceType == "Gem" )
		{
			// Gem prices rise by one per level, so a base of 5 at L 3 costs 8. Other price types
			// leave the price label as it was.
			int tempPrice = int.Parse(Temp["UpgradePrice"]);
			if( tempIndex != 0 )
			{
				tempPrice = tempPrice + tempIndex;
			}
			mItemPrice[_index].text 	= tempPrice.ToString();
			mItemPriceType[_index].spriteName = "Ui_Icon_Dia";
		}

	}

	/// <summary>
	/// Same layout as Upgrade_1 for the "GameItem_2" table, but every item uses the level-1-is-base
	/// rule with no special indices. Any price type other than Gold or Honor is priced and drawn as
	/// Gem.
	/// </summary>
	private void Upgrade_2(int _index, string _key, string _strIndex)
	{
		string language = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE" );
		if( language == string.Empty )
		{
			language = "kr";
		}

		Dictionary<string, string> Temp = csGameInfoController.GetInstance().GetItemXmlInfo(mXmlKey, _key );
		
		string state = csPlayerSecure.GetInstance().GetString(_key+ "_NewState");
		if( state != "Y" )
		{
			mNewObj[_index].SetActive(true);
			csPlayerSecure.GetInstance().SetString(_key + "_NewState", "Y");
		}
		
		if( _index == 0 )
		{
			mOpenState_1 		= true;
		}
		else
		{
			mOpenState_2		= true;
		}
		mLockObj[_index].SetActive(false);
		mUnLockObj[_index].SetActive(true);
		
		mItemSprite[_index].spriteName = Temp["Icon"];
		string strIndex = string.Empty;
		int tempIndex = 0;
		string tempMaxLevel = Temp["MaxLevel"];
		
		int tempValue = 0;
		int tempSumValue = 0;
		float tempFloatValue = 0;
		float tempFloatSumValue = 0;
		
		strIndex = csCashItemInfoManager.GetInstance().GetItemCount( _key + "_Level");
		tempIndex = int.Parse(strIndex);

		if( Temp["ValueType"] == "Int" )
		{
			tempValue = int.Parse(Temp["Value"]);
			tempSumValue = tempValue;
			int addValue = int.Parse(Temp["Value_Add"]);
			if( tempIndex != 0 )
			{
				tempValue += (tempIndex - 1 )* addValue;
				if( strIndex != tempMaxLevel )
				{
					tempSumValue += (tempIndex )* addValue;	
				}
				else
				{
					tempSumValue = tempValue;
				}
			}
			else
			{
				tempValue = 0 ;
			}
		}else if( Temp["ValueType"] == "Float" )
		{
			tempFloatValue = float.Parse(Temp["Value"]);
			tempFloatSumValue = tempFloatValue;
			float addValue = float.Parse(Temp["Value_Add"]);
			if( tempIndex != 0 )
			{
				tempFloatValue += (tempIndex - 1 )* addValue;
				if( strIndex != tempMaxLevel )
				{
					tempFloatSumValue += (tempIndex )* addValue;
				}
				else
				{
					tempFloatSumValue = tempFloatValue;
				}
			}
			else
			{
				tempFloatValue = 0 ;
			}
		}
		
		int maxLevel = int.Parse(tempMaxLevel);
		if( tempIndex < maxLevel )
		{
			if( _index == 0 )
			{
				mUpgradeState_1 = true;
			}
			else
			{
				mUpgradeState_2 = true;
			}
		}else
		{
			if( _index == 0 )
			{
				mUpgradeState_1 = false;
			}
			else
			{
				mUpgradeState_2 = false;
			}
		}
		
		mItemLevel[_index].text 			= "Lv." + strIndex;
		mItemTotalLevel[_index].text 		= strIndex;
		mItemMaxLevel[_index].text 			= "/" + tempMaxLevel;
		
		string 	valuePer = Temp["ValuePer"];

		if( valuePer == "NULL")
		{
			valuePer = string.Empty ;
		}
		if( Temp["ValueType"] == "Int" )
		{
			mItemDec[_index].text		= "[322B22FF]" + Temp["Dec_" + language ] + "\n" + tempValue.ToString() + valuePer  + "[FF5028FF]" + ">" + tempSumValue.ToString() + valuePer;
		}
		else if ( Temp["ValueType"] == "Float" )
		{
			mItemDec[_index].text		= "[322B22FF]" + Temp["Dec_" + language ] + "\n" + tempFloatValue.ToString() + valuePer + "[FF5028FF]" + ">" + tempFloatSumValue.ToString() + valuePer;
		}
		
		string priceType =  Temp["PriceType"];
		
		
		if( priceType == "Gold" || priceType == "Honor")
		{
			int tempPrice = int.Parse(Temp["UpgradePrice"]);
			if( tempIndex != 0 )
			{
				tempPrice = tempPrice + (int)((1.0f + tempIndex * 0.3f ) * (tempPrice * 0.4f ));
			}
			mItemPrice[_index].text 	= tempPrice.ToString();
			if( priceType == "Gold")
				mItemPriceType[_index].spriteName = "Ui_Icon_Gold";
			else
				mItemPriceType[_index].spriteName = "Ui_Icon_Badge";
			
		}else
		{
			int tempPrice = int.Parse(Temp["UpgradePrice"]);
			if( tempIndex != 0 )
			{
				tempPrice = tempPrice + tempIndex;
			}
			mItemPrice[_index].text 	= tempPrice.ToString();
			mItemPriceType[_index].spriteName = "Ui_Icon_Dia";
		}
		
	}

	/// <summary>
	/// Buys one upgrade for slot 0. The cost is parsed back from the price label that Upgrade_1 or
	/// Upgrade_2 wrote, and the balance comes from the Current&lt;PriceType&gt; counter.
	/// </summary>
	public void ButtonActionBuy_1()
	{
		if( mOpenState_1 )
		{
			int needPrice = int.Parse(mItemPrice[0].text );
			int myMoney = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount( "Current" + mPriceType[0] ));

			// Affordability is checked before the level limit, so a maxed item the player cannot
			// afford gets the shortage message rather than Text_1_129.
			if( needPrice <= myMoney )
			{
				if( mUpgradeState_1 )
				{
					csBGMManager.PlayEffect("Sound_0_11_hero_add");


					GameObject tempObj  = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString( "ui/Lvup", string.Empty);
					tempObj.transform.position = mItemSprite[0].transform.position;
				
					csCashItemInfoManager.GetInstance().SubItemCount("Current" + mPriceType[0], needPrice.ToString(), false);

					// Class items raise the shared class counter; other items raise their own
					// level.
					if( mSlot_1_ClassUp )
					{
						csCashItemInfoManager.GetInstance().AddItemCount( "Class_" + mSlot_1_Class + "_MaxLevelPlus", "1", false);
					}
					else
					{
						csCashItemInfoManager.GetInstance().AddItemCount( mItemKey_1 + "_Level", "1", false);
						if( mItemKey_1 == "Item_06" )
						{
							csPlayerSecure.GetInstance().SetString("GetGoldAutoState", "Y" );
						}
						else if( mItemKey_1 == "Item_17" )
						{
							csPlayerSecure.GetInstance().SetString("GetBoxAutoState", "Y" );
						}
					}
					// Item List Index 갱신
					RefreshList(mFirst, mSecond);
					// Item List 갱신
					mDevelopController.RefreshCharge();
			
		

					// The row is redrawn first with the new level and price, then both controllers
					// refresh.
					mMainController.RefreshCharge();

				}else
				{
					mMainController.ShowSysMessage(LO.UILabelString("Text_1_129"), 3.0f  );
				}

			}else
			{
				// Only Gold and Gem have a shortage message; a short Honor balance shows nothing.
				if( mPriceType[0] == "Gold" )
				{
					mMainController.ShowSysMessage(LO.UILabelString("Text_1_121"), 3.0f  );
				}
				else if( mPriceType[0] == "Gem" )
				{
					mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"), 3.0f  );
				}
			}
		}else
		{
			// For a locked slot, the stage label is prefixed to the message, giving "STAGE 3-12 "
			// followed by Text_1_262.
			mMainController.ShowSysMessage(mOpenStage[0].text + " "+ LO.UILabelString("Text_1_262"), 3.0f  );
		}
	}

	/// <summary>
	/// Mirror of ButtonActionBuy_1 for slot 1, using index 1 of every list and the slot-2 fields.
	/// </summary>
	public void ButtonActionBuy_2()
	{
		if( mOpenState_2 )
		{
			int needPrice = int.Parse(mItemPrice[1].text );
			int myMoney = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount( "Current" + mPriceType[1]  ));
			
			if( needPrice <= myMoney )
			{
				if( mUpgradeState_2 )
				{
					csBGMManager.PlayEffect("Sound_0_11_hero_add");

					GameObject tempObj  = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString( "ui/Lvup", string.Empty);
					tempObj.transform.position = mItemSprite[1].transform.position;

					csCashItemInfoManager.GetInstance().SubItemCount("Current" + mPriceType[1], needPrice.ToString(), false);

					if( mSlot_2_ClassUp )
					{
						csCashItemInfoManager.GetInstance().AddItemCount( "Class_" + mSlot_2_Class + "_MaxLevelPlus", "1", false);
					}
					else
					{
						csCashItemInfoManager.GetInstance().AddItemCount( mItemKey_2 + "_Level", "1", false);
						if( mItemKey_2 == "Item_06" )
						{
							csPlayerSecure.GetInstance().SetString("GetGoldAutoState", "Y" );
						}
						else if( mItemKey_2 == "Item_17" )
						{
							csPlayerSecure.GetInstance().SetString("GetBoxAutoState", "Y" );
						}
					}

					RefreshList(mFirst, mSecond);

					mDevelopController.RefreshCharge();


					mMainController.RefreshCharge();

				}else
				{
					mMainController.ShowSysMessage(LO.UILabelString("Text_1_129"), 3.0f  );
				}
			}else
			{
				if( mPriceType[1] == "Gold" )
				{
					mMainController.ShowSysMessage(LO.UILabelString("Text_1_121"), 3.0f  );
				}
				else if( mPriceType[1] == "Gem" )
				{
					mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"), 3.0f  );
				}
				
			}
		}else
		{
			mMainController.ShowSysMessage( mOpenStage[1].text + " "+ LO.UILabelString("Text_1_262"), 3.0f  );
		}
	}
}
