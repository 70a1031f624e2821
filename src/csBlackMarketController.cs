/*
 * Runs a timed black-market shop popup whose slots are indexed from 0: slots 0–2 each hold a
 * randomly rolled Devil box, Angel box or hero offer, slot 3 trades honor for rainbow stones, and
 * slot 4 trades gems for honor. Every offer, sold flag ("Y"/"N"), count ("Count_N") and timer
 * value ("Time_N") is kept as a csPlayerSecure string, and Refresh redraws the whole UI from those
 * strings. A purchase takes two steps through Listener: "ButtonActionListener" stores the slot in
 * mBuyIndex and opens a confirmation popup, and that popup's "ItemBuyYes" callback checks the
 * balance, charges, grants the item, marks the slot sold and redraws. A 5400-second rotation
 * timer, anchored to a stored server start time, rerolls every offer through Reset when it runs
 * out or when the player pays 10 gems.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Relies on the inherited mMainController for popup state, currency refresh, system messages and
/// the center anchor that new panels are parented to.
/// </summary>
public class csBlackMarketController : csPopupBase
{
	public Animator mPanelAnim;
	public UILabel mRainBowStoneLabel;
	public UILabel mGemLabel;
	public UILabel mHonorLabel;
	
	/// <summary>
	/// Parallel per-slot lists that Refresh indexes with the same slot number, so each needs an
	/// entry for every slot up to mPriceLabel.Count.
	/// </summary>
	public List<UILabel> mPriceLabel = new List<UILabel>();
	public List<UILabel> mNameLabel = new List<UILabel>();
	public List<UISprite> mTopSprite = new List<UISprite>();
	public List<UISprite> mBottomSprite = new List<UISprite>();

	public List<GameObject> mBuyObj = new List<GameObject>();
	public List<GameObject> mChestType = new List<GameObject>();
	public List<GameObject> mHeroType = new List<GameObject>();
	public List<UISprite> mHeroSprite = new List<UISprite>();
	public List<GameObject> mSoldOutList = new List<GameObject>();

	/// <summary>
	/// Half-price widgets used only for slots 0–2: a hero slot shows them when the player already
	/// owns that hero, with the halved price in mHalfPriceLabel and the full price in
	/// mHalfDownPriceLabel.
	/// </summary>
	public List<GameObject> mHalfObj = new List<GameObject>();
	public List<UILabel> mHalfPriceLabel = new List<UILabel>();
	public List<UILabel> mHalfDownPriceLabel = new List<UILabel>();
	public List<GameObject> mPriceTypeObj = new List<GameObject>();

	public GameObject mGetHeroPopup;
	public UISlider mMaxProgress;
	public UISlider mProgress;
	public UILabel mMaxCountLabel;
	public UILabel mCountLabel;

	/// <summary>
	/// Length of one rotation in seconds; TimeLabelSetting renders the full 5400 as "01:30:00".
	/// </summary>
	int mEndTime = 5400;
	/// <summary>
	/// Honor granted for every 10 gems spent in slot 4, e.g. a 30-gem price gives (30/10)*500 =
	/// 1500 honor.
	/// </summary>
	int mAddGem = 500;
	/// <summary>
	/// Rainbow-stone price of a Devil box; mHeavenBoxPrice below is the price of an Angel box.
	/// </summary>
	int mDevilBoxPrice = 15;
	int mHeavenBoxPrice = 60;
	int mAngelHeroPrice = 800;

	/// <summary>
	/// Slot chosen by the last "ButtonActionListener" call; "ItemBuyYes" reads it, so the
	/// confirmation must follow a selection.
	/// </summary>
	int mBuyIndex = 0;
	/// <summary>
	/// Seconds elapsed in the current rotation, counted against mEndTime.
	/// </summary>
	int mIngTime = 0;

	/// <summary>
	/// Progress fractions before (mAgoValue) and after (mCurrentValue) a hero copy is added;
	/// ProgressUp animates from one to the other on the slider that mProgressState selects.
	/// </summary>
	float mCurrentValue;
	float mAgoValue;
	bool mProgressState;

	/// <summary>
	/// Hero key for each of slots 0–2, where an empty string means none; lookups fall back to
	/// "Hero_72" when it is empty.
	/// </summary>
	List<string> mHeroKeyList = new List<string>();

	public UILabel mTimeLabel;

	public UISprite mBuyHeroSprite;
	public UILabel mBuyNameLabel;

	/// <summary>
	/// Appends the stored hero key of slots 0–2 in order, so list index i matches slot i, and an
	/// empty stored key stays an empty entry.
	/// </summary>
	void OnEnable()
	{
		for(int i=0;i<3;i++)
		{
			string state = csPlayerSecure.GetInstance().GetString("BlackMarket_HeroKey_" + i);
			
			if(state != string.Empty)
			{
				mHeroKeyList.Add(state);
			}
			else
			{
				mHeroKeyList.Add(string.Empty);
			}
		}
	}

	/// <summary>
	/// Clears the popup flag and destroys this panel before the main controller opens the dungeon
	/// entry popup.
	/// </summary>
	public void ButtonActionDungeonnEnter()
	{
		mMainController.mPopupState = false;
		Destroy(gameObject);
		mMainController.ButtonActionDungeonEnterPopup();
	}

	/// <summary>
	/// Destroys this instance and has the main controller open the black market again, so a fresh
	/// panel is built.
	/// </summary>
	public void ButtonActionShowBlackMarket()
	{
		mMainController.mPopupState = false;
		Destroy(gameObject);
		mMainController.ButtonActionBlackMarket();
	}

	/// <summary>
	/// A visible hero-reward popup is closed first and the market stays open; otherwise the popup
	/// state is reset and the panel exits through its "Exit" animation trigger, or is destroyed at
	/// once when no animator is set.
	/// </summary>
	public override void ButtonActionClose ()
	{
		if(mGetHeroPopup != null)
		{
			if(mGetHeroPopup.activeSelf)
			{
				mGetHeroPopup.SetActive(false);
			}
			else
			{	
				mMainController.mPopupState = false;
				mMainController.mPopupController.ResetState();
				if(mPanelAnim != null)
				{
					mPanelAnim.SetTrigger("Exit");
				}
				else
				{
					Destroy(gameObject);
				}
			}
		}
		else
		{	
			mMainController.mPopupState = false;
			mMainController.mPopupController.ResetState();
			if(mPanelAnim != null)
			{
				mPanelAnim.SetTrigger("Exit");
			}
			else
			{
				Destroy(gameObject);
			}
		}
	}

	/// <summary>
	/// Order matters: Refresh draws the stored offers, TimeSetting may find the rotation expired
	/// and reroll and redraw them, and RefreshCharge then updates the currency labels.
	/// </summary>
	public void ShowMarket()
	{
		Refresh();
		TimeSetting();
		RefreshCharge();
	}
	
	/// <summary>
	/// Copies the three currency counts from csCashItemInfoManager into this panel's labels and has
	/// the main controller refresh its own display.
	/// </summary>
	public void RefreshCharge()
	{
		mRainBowStoneLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentRainBow");
		mGemLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem");
		mHonorLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentHonor");

		
		mMainController.RefreshCharge();

	}

	/// <summary>
	/// Rebuilds every slot's visuals from csPlayerSecure: the sold flag, then the price and reward
	/// from the stored counts or box type.
	/// </summary>
	private void Refresh()
	{
		for(int i=0;i<mPriceLabel.Count;i++)
		{
			string honorBuyState = csPlayerSecure.GetInstance().GetString("BlackMarket_Slot_" + i);

			// A sold slot hides its buy button and, for slots 0–2, its price row, and shows the
			// sold-out marker.
			if(honorBuyState == "Y")
			{
				if(i <= 2)
				{
					mPriceTypeObj[i].SetActive(false);
					mHalfObj[i].SetActive(false);
				}

				mBuyObj[i].SetActive(false);
				mSoldOutList[i].SetActive(true);
			}
			else
			{
				if(i <= 2)
				{
					mPriceTypeObj[i].SetActive(true);
					mHalfObj[i].SetActive(false);
				}
				mBuyObj[i].SetActive(true);
				mSoldOutList[i].SetActive(false);
			}

			// Half-price widgets start hidden in every case; the hero branch below turns them back
			// on for an owned, unsold hero.
			if(i <= 2)
			{
				mHalfObj[i].SetActive(false);
			}

			// Slot 3 stores its honor price as "Count_N" and pays N/3000 rainbow stones, e.g.
			// "Count_6000" shows price 6000 and reward 2.
			if(i == 3)
			{
				string price = csPlayerSecure.GetInstance().GetString("Black_Honor_Count");
				price = price.Replace("Count_",string.Empty);
				mPriceLabel[i].text = price;
				int min = int.Parse(price);
				min /= 3000;
				mNameLabel[i].text = min.ToString();

			}
			else if(i == 4)
			{
				// Slot 4 stores its gem price as "Count_N" and pays (N/10)*mAddGem honor, e.g.
				// "Count_30" shows 30 and 1500.
				string price = csPlayerSecure.GetInstance().GetString("Black_Gem_Count");
				price = price.Replace("Count_",string.Empty);
				mPriceLabel[i].text = price;
				int gem = int.Parse(price);
				gem = (gem/10) * mAddGem;
				mNameLabel[i].text = gem.ToString();

			}
			else
			{
				// Slots 0–2 draw the offer type that Reset rolled and stored.
				string type = csPlayerSecure.GetInstance().GetString("Black_Box_Type_" + i);
				string icon = string.Empty;
				string price = string.Empty;
				string name = string.Empty;
				
				// The icon letter picks the box sprite pair, the "_2" sprite on top and the "_1"
				// sprite at the bottom.
				if(type == "Devil")
				{
					icon = "S";
					price = mDevilBoxPrice.ToString();
					name = LO.UILabelString("Text_1_376");
					mTopSprite[i].spriteName = "box_" + icon + "_2";
					mBottomSprite[i].spriteName = "box_" + icon +  "_1";
					
					mChestType[i].SetActive(true);
					mHeroType[i].SetActive(false);
				}
				else if(type == "Angel")
				{
					icon = "W";
					price = mHeavenBoxPrice.ToString();
					name = LO.UILabelString("Text_1_378");
					mTopSprite[i].spriteName = "box_" + icon + "_2";
					mBottomSprite[i].spriteName = "box_" + icon + "_1";
					
					mChestType[i].SetActive(true);
					mHeroType[i].SetActive(false);
				}
				else if(type == "Hero")
				{
					// The stored language code picks the hero's "Name_" column and defaults to
					// "kr" when empty.
					string lan = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
					if(lan == string.Empty)
						lan = "kr";
					// Same empty-key fallback as the purchase and info paths, so the hero shown is
					// the hero sold.
					string key = mHeroKeyList[i];
					if(key == string.Empty)
					{
						key = "Hero_72";
					}
					
					name = csPlayerInfoManager.GetInstance().GetXmlData("Hero",key,"Name_" + lan );
					price = csPlayerInfoManager.GetInstance().GetXmlData("Hero",key,"BuyPrice" );	
					
					mChestType[i].SetActive(false);
					mHeroType[i].SetActive(true);
					mHeroSprite[i].spriteName = csPlayerInfoManager.GetInstance().GetXmlData("Hero",key,"Icon");					
					
					// Ownership is looked up in three collections in turn, and -1 from all three
					// means the hero is not owned.
					int haveHeroState = csPlayerInfoManager.GetInstance().HaveHeroState(key);
					
					if(haveHeroState == -1)
					{
						haveHeroState = csPlayerInfoManager.GetInstance().HouseHaveHeroState(key);
											
						if(haveHeroState == -1)
						{
							haveHeroState = csPlayerInfoManager.GetInstance().HousePopupHaveHeroState(key);
						}
					}


					// An owned, unsold hero is offered at half price with integer division, e.g.
					// BuyPrice 800 shows 400 with 800 as the original.
					if(haveHeroState != -1 && honorBuyState != "Y")
					{
						int t = int.Parse(price);
						mBuyObj[i].SetActive(false);
						mHalfObj[i].SetActive(true);
						mHalfPriceLabel[i].text = (t/2).ToString();
						mHalfDownPriceLabel[i].text = price;
					}
				}
				

				// For an unrecognized box type, price and name stay empty strings.
				mPriceLabel[i].text = price;
				mNameLabel[i].text = name;
			}
		}

	}

	/// <summary>
	/// Rerolls the stored offers, plays the panel's "Reset" animation, redraws and restarts the
	/// timer; it assumes mPanelAnim is assigned.
	/// </summary>
	private void ListTypeSetting()
	{
		Reset();
		mPanelAnim.SetTrigger("Reset");
		Refresh();
		TimeSetting();
	}

	/// <summary>
	/// Writes a new set of offers to storage and clears all sold flags. It changes only stored data
	/// and mHeroKeyList, so Refresh must run afterwards.
	/// </summary>
	private void Reset()
	{
		// Random.Range with int arguments excludes the upper bound, so the honor price is 3000,
		// 6000 or 9000.
		int min = UnityEngine.Random.Range(0,3);
		min = 3000 + (3000 * min);
		csPlayerSecure.GetInstance().SetString("Black_Honor_Count","Count_"+min.ToString());
		csPlayerSecure.GetInstance().SetString("BlackMarket_Slot_3","N");

		// Range(1,8) yields 1–7, so the gem price is 20 to 80 in steps of 10.
		int gem = UnityEngine.Random.Range(1,8);
		gem = 10 + (10 * gem);
		csPlayerSecure.GetInstance().SetString("Black_Gem_Count","Count_"+gem.ToString());
		csPlayerSecure.GetInstance().SetString("BlackMarket_Slot_4","N");
		// All three stored hero keys are cleared first; only slots that roll "Hero" below get a
		// new one.
		csPlayerSecure.GetInstance().SetString("BlackMarket_HeroKey_" + 0,string.Empty);
		csPlayerSecure.GetInstance().SetString("BlackMarket_HeroKey_" + 1,string.Empty);
		csPlayerSecure.GetInstance().SetString("BlackMarket_HeroKey_" + 2,string.Empty);

		for(int i=0;i<3;i++)
		{
			csPlayerSecure.GetInstance().SetString("BlackMarket_Slot_" + i,"N");
			mSoldOutList[i].SetActive(false);

			// Rolls 0–9: 0–5 gives Devil (6 in 10), 6–8 gives Angel (3 in 10) and 9 gives Hero (1
			// in 10).
			int type = UnityEngine.Random.Range(0,10);
			string boxType = string.Empty;
			if(type >= 0 && type <= 5)
			{
				boxType = "Devil";				
							
			}
			else if(type >= 6 && type <= 8)	
			{
				boxType = "Angel";
			}
			else
			{
				boxType = "Hero";
				string key = string.Empty;
				
					// Picks one of six hero keys with equal chance from 0–5.
					int hero = UnityEngine.Random.Range(0,6);

					if(hero == 0)
					{
						key = "Hero_72";
					}
					else if(hero == 1)
					{
						key = "Hero_77";
					}
					else if(hero == 2)
					{
						key = "Hero_78";
					}
					else if(hero == 3)
					{
						key = "Hero_79";
					}
					else if(hero == 4)
					{
						key = "Hero_80";
					}
					else if(hero == 5)
					{
						key = "Hero_81";
					}
				// Updates the in-memory list alongside storage so Refresh and purchases see the
				// new key without re-enabling the panel.
				mHeroKeyList[i] = key;
				
				csPlayerSecure.GetInstance().SetString("BlackMarket_HeroKey_" + i,key);
			}
			// Stored for every slot, whatever the type, so Refresh and "ItemBuyYes" read the same
			// type.
			csPlayerSecure.GetInstance().SetString("Black_Box_Type_" + i,boxType);
		}
	}

	/// <summary>
	/// Handles three tags: slot selection ("ButtonActionListener"), purchase confirmation
	/// ("ItemBuyYes") and hero info ("ShowHeroInfo"); _info["RESULT"] carries a slot index as text.
	/// </summary>
	public override void Listener(string _tag = "", Dictionary<string,string> _info = null, Transform _transform = null)
	{
		if(_tag == "ButtonActionListener")
		{
			mBuyIndex = int.Parse(_info["RESULT"]);
			bool isHero = false;
			string message = string.Empty;
			// Picks the confirmation text by slot: slot 3, slot 4, a box slot or a hero slot.
			if(mBuyIndex == 3)
			{
				message = LO.UILabelString("Text_1_368");
			}
			else if(mBuyIndex == 4)
			{
				message = LO.UILabelString("Text_1_370");
			}
			else
			{
				string type = csPlayerSecure.GetInstance().GetString("Black_Box_Type_" + mBuyIndex);
				if(type != "Hero")
				{
					message = LO.UILabelString("Text_1_369");
				}
				else
				{
					message = LO.UILabelString("Text_1_366");
					isHero = true;
				}
			}



			// Box and currency slots open the confirmation without a reachability check, while
			// hero slots need CheckNetwork to pass first.
			if(!isHero)
			{
				// The confirmation panel is parented to the center anchor and given "ItemBuyYes"
				// and "ItemBuyNo" tags that come back to this Listener.
				GameObject slot = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel");
				slot.transform.parent = mMainController.mAnchor_Center;
				slot.transform.position =new Vector3(0,0,0);
				slot.transform.localScale =new Vector3(1f,1f,1f);
				
				slot.GetComponent<csSlotBuyPopup>().SettingListener(this, message,"ItemBuyYes", "ItemBuyNo",false);
				
				// Registers the popup in the first of the popup controller's three free slots;
				// when all three are taken it is not registered.
				if(mMainController.mPopupController.mPopupBase_1 == null)
				{
					mMainController.mPopupController.mPopupBase_1 = slot.GetComponent<csSlotBuyPopup>();
				}
				else if(mMainController.mPopupController.mPopupBase_2 == null)
				{
					mMainController.mPopupController.mPopupBase_2 = slot.GetComponent<csSlotBuyPopup>();
				}
				else if(mMainController.mPopupController.mPopupBase_3 == null)
				{
					mMainController.mPopupController.mPopupBase_3 = slot.GetComponent<csSlotBuyPopup>();
				}
			}
			else
			{
				if(CheckNetwork())
				{
					GameObject slot = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel");
					slot.transform.parent = mMainController.mAnchor_Center;
					slot.transform.position =new Vector3(0,0,0);
					slot.transform.localScale =new Vector3(1f,1f,1f);
					
					slot.GetComponent<csSlotBuyPopup>().SettingListener(this, message,"ItemBuyYes", "ItemBuyNo",false);
					
					if(mMainController.mPopupController.mPopupBase_1 == null)
					{
						mMainController.mPopupController.mPopupBase_1 = slot.GetComponent<csSlotBuyPopup>();
					}
					else if(mMainController.mPopupController.mPopupBase_2 == null)
					{
						mMainController.mPopupController.mPopupBase_2 = slot.GetComponent<csSlotBuyPopup>();
					}
					else if(mMainController.mPopupController.mPopupBase_3 == null)
					{
						mMainController.mPopupController.mPopupBase_3 = slot.GetComponent<csSlotBuyPopup>();
					}
				}
				else
				{
					// Shown when hero buying is blocked by no reachability.
					mMainController.ShowSysMessage( LO.UILabelString("Text_1_388") , 3f);
				}

			}
		}
		else if(_tag == "ItemBuyYes")
		{
			// Slot 3 purchase: pay the stored honor count and receive count/3000 rainbow stones.
			if(mBuyIndex == 3)
			{
				
				string state = csPlayerSecure.GetInstance().GetString("BlackMarket_Slot_" + 3);
				// An already-sold slot returns without any message.
				if(state != "Y")
				{
					string count = csPlayerSecure.GetInstance().GetString("Black_Honor_Count");
					count = count.Replace("Count_",string.Empty);
					
					int min = int.Parse(count);
					int gem = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentHonor"));
					
					// E.g. 7000 honor against "Count_6000": 6000 honor is deducted, 2 rainbow
					// stones are added and the slot is marked "Y".
					if(gem >= min)
					{
						int gempah = min;
						gempah /= 3000;
						csCashItemInfoManager.GetInstance().SubItemCount("CurrentHonor",count,false);
						csCashItemInfoManager.GetInstance().AddItemCount("CurrentRainBow",gempah.ToString(),false);
						csPlayerSecure.GetInstance().SetString("BlackMarket_Slot_3","Y");							
						
						RefreshCharge();
						Refresh();
					}
					else
					{
						mMainController.ShowSysMessage(LO.UILabelString("Text_1_128"),3f);
					}
				}
				else
				{
					return;
				}
				
				
				
			}
			else if(mBuyIndex == 4)
			{
				// Slot 4 runs only when csTimerCheckedUtill reports a network; otherwise nothing
				// happens and no message is shown.
				if(csTimerCheckedUtill.GetInstance().CheckNetwork())
				{
					string state = csPlayerSecure.GetInstance().GetString("BlackMarket_Slot_" + 4);
					if(state != "Y")
					{
						string gem = csPlayerSecure.GetInstance().GetString("Black_Gem_Count");
						gem = gem.Replace("Count_",string.Empty);
						
						int gemInfo = int.Parse(gem);
						int gemhaving = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));
						
						// E.g. a price of 50 gems gives (50/10)*500 = 2500 honor.
						if(gemhaving >= gemInfo)
						{
							int gemPah = (gemInfo/10);
							int gempah = gemPah * mAddGem;
							csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem",gem,false);
							csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor",gempah.ToString(),false);
							csPlayerSecure.GetInstance().SetString("BlackMarket_Slot_" + 4,"Y");							
							
							RefreshCharge();
							Refresh();
						}
						else
						{
							mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"),3f);
						}
					}
					else
					{
						return;
					}
				}
				
			}
			else
			{
				// Slots 0–2: a hero offer paid in rainbow stones, or a box opened at once.
				string state = csPlayerSecure.GetInstance().GetString("BlackMarket_Slot_" + mBuyIndex);
				if(state != "Y")
				{
					string type = csPlayerSecure.GetInstance().GetString("Black_Box_Type_" + mBuyIndex);
					if(type == "Hero")
					{
						// Same fallback key as Refresh so the charged hero matches the displayed
						// one.
						string key = mHeroKeyList[mBuyIndex];
						if(key == string.Empty)
						{
							key = "Hero_72";
						}
						int gem = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentRainBow"));
						
						
						int honorpriceInt = int.Parse(csPlayerInfoManager.GetInstance().GetXmlData("Hero",key,"BuyPrice" ));

						// Same three-collection ownership lookup as Refresh; an owned hero costs
						// half, matching the half price shown.
						int checkInt = csPlayerInfoManager.GetInstance().HaveHeroState(key);
						if(checkInt == -1)
						{
							checkInt = csPlayerInfoManager.GetInstance().HouseHaveHeroState(key);
							
							if(checkInt == -1)
							{
								checkInt = csPlayerInfoManager.GetInstance().HousePopupHaveHeroState(key);
							}
						}
						
						if(checkInt != -1)
						{
							honorpriceInt /= 2;
						}

						
						if(gem >= honorpriceInt)
						{
							// Rainbow stones are deducted and the slot is marked sold only when
							// HeroGet reports that a hero or copy was granted.
							bool isGet = HeroGet(key);
							if(isGet)
							{
								csCashItemInfoManager.GetInstance().SubItemCount("CurrentRainBow",honorpriceInt.ToString(),false);
								
								
								csPlayerSecure.GetInstance().SetString("BlackMarket_Slot_" + mBuyIndex,"Y");
								
								RefreshCharge();
								Refresh();
							}
							
						}
						else
						{
							mMainController.ShowSysMessage(LO.UILabelString("Text_1_371"),3f);
						}
					}
					else
					{
						int gem = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentRainBow"));
						// The price starts at the Devil price, so an unrecognized type keeps that
						// price and an empty key.
						int priceint = mDevilBoxPrice;
						string key = string.Empty;
						int openCount = -3 ;
						if(type == "Devil")
						{
							key = "Box_7_5";
							openCount = -3;
						}
						else if(type == "Angel")
						{
							key = "Box_8_5";
							openCount = -4;
							priceint = mHeavenBoxPrice;
						}
						
						if(gem >= priceint)
						{
							string openSlotCount = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
							openSlotCount = openSlotCount.Replace("Count_",string.Empty);
							int openSlotCountInt = int.Parse(openSlotCount);
							int having = int.Parse(csGameInfoController.GetInstance().GetItemCount("Box"));
							int item = int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));
							// Requires room for the box: the open slot count must exceed held
							// boxes plus items, e.g. 10 slots with 6 boxes and 3 items passes,
							// while 10 held fails.
							if(openSlotCountInt > ((having + item)))
							{
								csCashItemInfoManager.GetInstance().SubItemCount("CurrentRainBow",priceint.ToString(),false);
								
								// The chest panel's main controller is set before ShowChestOpen,
								// which gets the box key, the open count and the "Box" category.
								GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ChestOpenPanel");
								obj.transform.parent = mMainController.mAnchor_Center;
								obj.transform.localScale = new Vector3(1f,1f,1f);
								obj.transform.localPosition = Vector3.zero;
								obj.GetComponent<csChestOpenController>().mMainController = mMainController;
								
								obj.GetComponent<csChestOpenController>().ShowChestOpen(key,openCount,"Box");
								obj.GetComponent<csChestOpenController>().mPopupState = true;
								
								// Marks a popup as open while the chest panel is shown, then
								// BoxOpenSaveData runs before the slot is marked sold.
								mMainController.mPopupState = true;

								mMainController.BoxOpenSaveData();
								
								csPlayerSecure.GetInstance().SetString("BlackMarket_Slot_" + mBuyIndex,"Y");

								RefreshCharge();
								Refresh();
								
							}
							else
							{
								mMainController.ShowSysMessage(LO.UILabelString("Text_1_122"),3f);
							}
						}
						else
						{
							mMainController.ShowSysMessage(LO.UILabelString("Text_1_371"),3f);
						}
					}					
				}
				else
				{
					return;
				}
			}
			

			
		}
		else if(_tag == "ShowHeroInfo")
		{
			// Opens the hero info book for the slot's hero (same empty-key fallback) with the
			// "Black" tag, then destroys this market panel.
			int indexHero = int.Parse(_info["RESULT"]);
			
			string key = mHeroKeyList[indexHero];
			if(key == string.Empty)
			{
				key = "Hero_72";
			}
			mMainController.mPopupController.HeroMaxInfoBookPopupCreate(key,"Black");
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Grants the hero with the given key, or one more copy if already owned; returns true only
	/// when something was added, so callers charge only on true.
	/// </summary>
	private bool HeroGet(string _key)
	{
		
		// The current hero count selects which "OpenHeroButtonSlot_" flag decides whether another
		// hero slot is free.
		int count = csPlayerInfoManager.GetInstance().GetHeroCount();
		
		string inputKey = _key;
		
		Dictionary<string,string> inputInfo = csPlayerInfoManager.GetInstance().GetXmlData("Hero",inputKey);
		bool isHouse = false;
		bool isPopup = false;
		// isHouse and isPopup record which collection holds the hero, so later reads and writes go
		// to that same collection.
		int heroInt = csPlayerInfoManager.GetInstance().HaveHeroState(inputKey);

		if(heroInt == -1)	
		{
			heroInt = csPlayerInfoManager.GetInstance().HouseHaveHeroState(inputKey);
			
			if(heroInt != -1)
			{
				isHouse = true;
			}	
			else if(heroInt == -1)
			{
				heroInt = csPlayerInfoManager.GetInstance().HousePopupHaveHeroState(inputKey);
				
				if(heroInt != -1)
				{
					isPopup = true;
				}
			}	
		}

		string openState = csPlayerSecure.GetInstance().GetString("OpenHeroButtonSlot_" + count);

		// A new hero can be added only when the next slot is open and fewer than 12 heroes are
		// held; otherwise the final branch only adds copies to owned heroes.
		if(openState == "Y" && count < 12 )
		{
			mProgress.gameObject.SetActive(false);
			mMaxProgress.gameObject.SetActive(false);

			if(heroInt == -1)
			{
				
				// Builds a fresh hero record at level 1 with zeroed death timers and counts, then
				// stores full HP from the hero data's MaxHp.
				Dictionary<string,string> info = new Dictionary<string,string>();
				
				info.Add("Key",inputKey);
				info.Add("Level","1");
				info.Add("BattleState","Ready");
				info.Add("CurrentDieTimeIng","0");
				csPlayerSecure.GetInstance().SetString("DieTimeIng_" + inputKey,"Time_" + 0);
				info.Add("DieServerTime","0");

				info.Add("AttackType",inputInfo["AttackType"]);
				info.Add("AttackCount",inputInfo["AttackCount"]);
				info.Add("HeroLockState","UnLock");

				// AttackType picks the trigger and prefab: Short and Sturn use "Attack" and Spear
				// uses "Degger" on Character_Base; Gold uses CharacterGold_Base; all others use
				// CharacterArrow_Base, with Long, Magic and Bullet setting their own trigger.
				if(inputInfo["AttackType"] == "Short" || inputInfo["AttackType"] == "Sturn" || inputInfo["AttackType"] == "Spear")
				{
					if(inputInfo["AttackType"] == "Short" || inputInfo["AttackType"] == "Sturn")
					{
						info.Add("AttackTriger", "Attack");
					}
					else if(inputInfo["AttackType"] == "Spear")
						info.Add("AttackTriger", "Degger");
					
					info.Add("HeroObjName", "char/Character_Base");
				}
				else if(inputInfo["AttackType"] == "Gold")
				{
					info.Add("AttackTriger", "Attack");
					info.Add("HeroObjName", "char/CharacterGold_Base");
				}
				else
				{

					if(inputInfo["AttackType"] == "Long")
					{
						info.Add("AttackTriger", "Arrow");
					}
					else if(inputInfo["AttackType"] == "Magic")
					{
						info.Add("AttackTriger", "Magic");
					}
					else if(inputInfo["AttackType"] == "Bullet")
					{
						info.Add("AttackTriger", "Bullet");
					}
					info.Add("HeroObjName", "char/CharacterArrow_Base");
				}

				csPlayerSecure.GetInstance().SetString("CurrentHp_" + inputKey,"Hp_" + inputInfo["MaxHp"]);
				info.Add("DieTimeAddCount","0");
				info.Add("CurrentDieTime",inputInfo["DieTime"]);
				info.Add("HeroCount","0");
				info.Add("HeroUpGradeCount","0");
				info.Add("Class",inputInfo["Class"]);
				
				if(isHouse)
				{				
					csPlayerInfoManager.GetInstance().AddHouseHeroInfoDic(info);
				}
				else if(isPopup)
				{
					csPlayerInfoManager.GetInstance().AddHousePopupInfoDic(info);
				}
				else
				{
					csPlayerInfoManager.GetInstance().AddHeroInfoDic(info);
				}
				
				// Counts this grant toward weekly quest "5", as the copy branches below also do.
				csWeekQuestController.GetInstance().SetQuestCount("5");
				
				mGetHeroPopup.SetActive(true);
				mBuyHeroSprite.spriteName = inputInfo["Icon"];
				
				string lan = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
				if(lan == string.Empty)
					lan = "kr";
				
				string message = LO.UILabelString("Text_1_131");
				message = message.Replace("[VALUE]",inputInfo["Name_" + lan] );
				mBuyNameLabel.text = message;
				// A newly added hero shows the normal slider at "0 / 1".
				mProgress.gameObject.SetActive(true);
				
				mCountLabel.text = "0 / 1";
				mProgress.value = 0f;
				return true;
			}
			else
			{
				
				// Owned hero: reads the copy count and grade from whichever collection holds it.
				int getHeroCount = 0;
				int getHeroGradeCount = 0;	
								
				if(isHouse)
				{					
					getHeroCount = int.Parse(csPlayerInfoManager.GetInstance().GetHouseHeroInfo(heroInt,"HeroCount"));
					getHeroGradeCount = int.Parse(csPlayerInfoManager.GetInstance().GetHouseHeroInfo(heroInt,"HeroUpGradeCount"));
				}	
				else if(isPopup)
				{
					getHeroCount = int.Parse(csPlayerInfoManager.GetInstance().GetHousePopupInfo(heroInt,"HeroCount"));
					getHeroGradeCount = int.Parse(csPlayerInfoManager.GetInstance().GetHousePopupInfo(heroInt,"HeroUpGradeCount"));
				}	
				else
				{
					getHeroCount = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(heroInt,"HeroCount"));
					getHeroGradeCount = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(heroInt,"HeroUpGradeCount"));
				}
				
				int maxGradeCount = int.Parse(inputInfo["GradeMax"]);
				
				int haveCount = 0;
				
				// Totals the copies needed for all remaining grades: grade j below 9 costs j+1,
				// and higher grades cost 9+(j-8)*5 for HONOR heroes or 10 otherwise, e.g. grade 7
				// of max 10, non-HONOR gives 8+9+10 = 27.
				for(int j=getHeroGradeCount;j<maxGradeCount;j++)
				{
					if(j < 9)
					{
						haveCount += (j + 1) ;
					}
					else
					{
						string moneyPriceType = inputInfo["BuyPriceType"];
						
						if(moneyPriceType == "HONOR")
						{
							haveCount += (9 + ((j - 8) * 5));
						}
						else
						{
							haveCount += 10;
						}
					}
				}
				
				// One more copy is accepted only while the stored count is below that total;
				// otherwise the max message is shown and false is returned.
				if(haveCount > getHeroCount)
				{
					getHeroCount++;
					if(isHouse)
					{						
						csPlayerInfoManager.GetInstance().SetHouseHeroInfo(heroInt,"HeroCount",getHeroCount.ToString());
					}
					else if(isPopup)
					{
						csPlayerInfoManager.GetInstance().SetHousePopupInfo(heroInt,"HeroCount",getHeroCount.ToString());
					}
					else
					{
						csPlayerInfoManager.GetInstance().SetHeroInfo(heroInt,"HeroCount",getHeroCount.ToString());
					}
					
					csWeekQuestController.GetInstance().SetQuestCount("5");
					
					mGetHeroPopup.SetActive(true);
					mBuyHeroSprite.spriteName = inputInfo["Icon"];
					string lan = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
					if(lan == string.Empty)
						lan = "kr";
					
					string message = LO.UILabelString("Text_1_131");
					message = message.Replace("[VALUE]",inputInfo["Name_" + lan] );
					mBuyNameLabel.text = message;
					
					// Copies needed for the next grade, using the same costs as the loop, e.g.
					// grade 3 needs 4 and an HONOR hero at grade 10 needs 9+2*5 = 19.
					int nextLevel = getHeroGradeCount + 1;
					if(getHeroGradeCount > 8)
					{
						string priceType = inputInfo["BuyPriceType"];
						
						if(priceType == "HONOR")
						{
							nextLevel = 9;
							nextLevel += ((getHeroGradeCount -8) * 5);
						}
						else
						{
							nextLevel = 10;
						}
					}
					
					// E.g. 3 copies of 4 needed gives 0.5 before and 0.75 after.
					mAgoValue = (float)(getHeroCount - 1) / (float)nextLevel;
					mCurrentValue = (float)getHeroCount / (float)nextLevel;					
					
					// Below the threshold the normal slider is used; reaching it switches to the
					// max slider.
					if(getHeroCount < nextLevel)
					{
						mProgressState = false;
						mProgress.gameObject.SetActive(true);
						mCountLabel.text = getHeroCount + "/" + (nextLevel).ToString();	
						mProgress.value = mAgoValue;
					}
					else
					{
						mProgressState = true;
						mMaxProgress.gameObject.SetActive(true);
						mMaxCountLabel.text = getHeroCount + "/" + (nextLevel).ToString();
						mMaxProgress.value = mAgoValue;						
					}				
					
					ProgressUp();
					
					RefreshCharge();
					
					return true;
				}
				else
				{
					mMainController.ShowSysMessage(LO.UILabelString("Text_1_258"),3f);
					return false;
				}
			}
		}
		else
		{
			// Hero slots full or the next one closed: plays the box sound and can only add a copy
			// to an owned hero.
			csBGMManager.PlayEffect("Sound_0_02_boxopen");
			
			mProgress.gameObject.SetActive(false);
			mMaxProgress.gameObject.SetActive(false);
			
			if(heroInt != -1)
			{
				int getHeroCount = 0;
				int getHeroGradeCount = 0;
				if(isHouse)
				{
					getHeroCount = int.Parse(csPlayerInfoManager.GetInstance().GetHouseHeroInfo(heroInt,"HeroCount"));
					getHeroGradeCount = int.Parse(csPlayerInfoManager.GetInstance().GetHouseHeroInfo(heroInt,"HeroUpGradeCount"));	
				}
				else if(isPopup)
				{
					getHeroCount = int.Parse(csPlayerInfoManager.GetInstance().GetHousePopupInfo(heroInt,"HeroCount"));
					getHeroGradeCount = int.Parse(csPlayerInfoManager.GetInstance().GetHousePopupInfo(heroInt,"HeroUpGradeCount"));
				}
				else
				{
					getHeroCount = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(heroInt,"HeroCount"));
					getHeroGradeCount = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(heroInt,"HeroUpGradeCount"));
				}
				
				int maxGradeCount = int.Parse(inputInfo["GradeMax"]);
				
				int haveCount = 0;
				
				for(int j=getHeroGradeCount;j<maxGradeCount;j++)
				{
					if(j < 9)
					{
						haveCount += (j + 1) ;
					}
					else
					{						
						string moneyPriceType = inputInfo["BuyPriceType"];
						
						if(moneyPriceType == "HONOR")
						{
							haveCount += (9 + ((j - 8) * 5));
						}
						else
						{
							haveCount += 10;
						}
					}
				}
				
				if(haveCount > getHeroCount)
				{
					getHeroCount++;
					if(isHouse)
					{
						csPlayerInfoManager.GetInstance().SetHouseHeroInfo(heroInt,"HeroCount",getHeroCount.ToString());	
					}
					else if(isPopup)
					{
						csPlayerInfoManager.GetInstance().SetHousePopupInfo(heroInt,"HeroCount",getHeroCount.ToString());
					}
					else
					{
						csPlayerInfoManager.GetInstance().SetHeroInfo(heroInt,"HeroCount",getHeroCount.ToString());
					}
					csWeekQuestController.GetInstance().SetQuestCount("5");
					
					// Refreshes the main controller directly before this panel's RefreshCharge,
					// which refreshes it again.
					mMainController.RefreshCharge();
					RefreshCharge();
					
					mGetHeroPopup.SetActive(true);
					mBuyHeroSprite.spriteName = inputInfo["Icon"];
					
					string lan = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
					if(lan == string.Empty)
						lan = "kr";
					
					string message = LO.UILabelString("Text_1_131");
					message = message.Replace("[VALUE]",inputInfo["Name_" + lan] );
					mBuyNameLabel.text = message;
					int nextLevel = getHeroGradeCount + 1;
					if(getHeroGradeCount > 8)
					{
						string priceType = inputInfo["BuyPriceType"];
						
						if(priceType == "HONOR")
						{
							nextLevel = 9;
							nextLevel += ((getHeroGradeCount -8) * 5);
						}
						else
						{
							nextLevel = 10;
						}
					}
					
					mAgoValue = (float)(getHeroCount - 1) / (float)nextLevel;
					mCurrentValue = (float)getHeroCount / (float)nextLevel;					
					if(getHeroCount < nextLevel)
					{
						mProgressState = false;
						mProgress.gameObject.SetActive(true);
						mCountLabel.text = getHeroCount + "/" + (nextLevel).ToString();	
						mProgress.value = mAgoValue;
					}
					else
					{
						mProgressState = true;
						mMaxProgress.gameObject.SetActive(true);
						mMaxCountLabel.text = getHeroCount + "/" + (nextLevel).ToString();
						mMaxProgress.value = mAgoValue;						
					}				
					
					ProgressUp();
					return true;
				}
				else
				{					
					mMainController.ShowSysMessage(LO.UILabelString("Text_1_258"),3f);
					return false;
				}
			}
			else
			{
				// Not owned and no free slot: shows a message and returns false, so nothing is
				// charged.
				mMainController.ShowSysMessage(LO.UILabelString("Text_1_133"),3f);
				return false;
			}
			
		}
		
	}

	/// <summary>
	/// Adds 5% of the gap every 0.05 s, about one second in total, e.g. 0.5→0.75 steps by 0.0125,
	/// and stops once the slider is no longer below mCurrentValue.
	/// </summary>
	private void ProgressUp()
	{
		float value = mCurrentValue - mAgoValue;
		value *= 0.05f;
		
		if(!mProgressState)
		{
			mProgress.value += value;	
			if(mProgress.value < mCurrentValue)
			{
				Invoke("ProgressUp",0.05f);
			}
		}
		else
		{
			mMaxProgress.value += value;
			
			if(mMaxProgress.value < mCurrentValue)
			{
				Invoke("ProgressUp",0.05f);
			}
		}
	}

	/// <summary>
	/// Derives elapsed rotation time from the stored start server time, repairs invalid values,
	/// then rerolls when it has expired or starts the one-second tick.
	/// </summary>
	private void TimeSetting()
	{
		// Both values are stored as "Time_N"; the prefix is stripped before parsing.
		string ingTime = csPlayerSecure.GetInstance().GetString("BlackIngTime");
		ingTime = ingTime.Replace("Time_",string.Empty);

		string serverTime = csPlayerSecure.GetInstance().GetString("BlackStartServerTime");
		serverTime = serverTime.Replace("Time_",string.Empty);

		int nowTime = csTimerCheckedUtill.GetInstance().GetTime();

		if(ingTime != string.Empty)
		{
			mIngTime = int.Parse(ingTime);
		}
		else
		{
			mIngTime = 0;
		}

		// A negative stored elapsed time is clamped to 0 and saved.
		if(mIngTime < 0 )
		{
			mIngTime = 0;
			csPlayerSecure.GetInstance().SetString("BlackIngTime","Time_0");
		}


		// With no recorded start, the current server time is saved as the start when it is
		// positive, and mIngTime keeps the stored value.
		if(serverTime == string.Empty || serverTime == "0")
		{
			if(nowTime > 0)
			{
				csPlayerSecure.GetInstance().SetString("BlackStartServerTime","Time_"+nowTime);
			}
		}
		else
		{
			int startTime = int.Parse(serverTime);
			// A negative start or one later than now resets both stored values to zero, so the
			// next call records a fresh start.
			if(startTime < 0 || startTime > nowTime  )
			{
				startTime = 0;
				mIngTime = 0;
				csPlayerSecure.GetInstance().SetString("BlackIngTime","Time_0");
				csPlayerSecure.GetInstance().SetString("BlackStartServerTime","Time_0");
			}
			else
			{
				// E.g. start 1000 and now 3000 gives 2000 s elapsed, shown as "00:56:40" left.
				mIngTime = (nowTime - startTime);
			}

		}

		// Expired: clears the timer and rerolls; ListTypeSetting calls TimeSetting again, which
		// records a new start.
		if(mIngTime >= mEndTime)
		{
			csPlayerSecure.GetInstance().SetString("BlackIngTime","Time_0");
			csPlayerSecure.GetInstance().SetString("BlackStartServerTime","Time_0");
			ListTypeSetting();
		}
		else
		{
			// The IsInvoking guard keeps only one pending TimeRefresh.
			if(!IsInvoking("TimeRefresh"))
			{
				Invoke("TimeRefresh",1f);
			}
			TimeLabelSetting(mIngTime);
		}
		
	}
	
	/// <summary>
	/// Advances the local counter once per second without re-reading the server time, rerolling and
	/// restarting the timer when mEndTime is reached.
	/// </summary>
	private void TimeRefresh()
	{
		mIngTime += 1;

		if(mIngTime >= mEndTime)
		{
			csPlayerSecure.GetInstance().SetString("BlackIngTime","Time_0");
			csPlayerSecure.GetInstance().SetString("BlackStartServerTime","Time_0");

			ListTypeSetting();
			TimeSetting();
		}
		else
		{
			if(!IsInvoking("TimeRefresh"))
			{
				Invoke("TimeRefresh",1f);
			}
			
			TimeLabelSetting(mIngTime);
		}
	}

	/// <summary>
	/// Shows the time left as hh:mm:ss, where the hour part is only "01" or "00"; e.g. 3700 left
	/// shows "01:" and then 100 s as "01:40".
	/// </summary>
	private void TimeLabelSetting(int _time)
	{
		int time = mEndTime - _time;
		
		if(time < 0)
			time = 0;
		if(time >= 60 * 60)
		{
			time -= 60*60;
			mTimeLabel.text = "01:";
		}
		else
		{
			mTimeLabel.text = "00:";
		}

		int minute = time / 60;
		int second = time % 60;
		string minuteString = string.Format("{0:D2}",minute.ToString() );
		string hourString = string.Format("{0:D2}",second.ToString() );
		
		// Pads single-digit minutes and seconds with a leading zero.
		if(minuteString.Length == 1)
		{			
			minuteString = "0" + minuteString;
		}
		if(hourString.Length == 1)
		{			
			hourString = "0" + hourString;
		}

		mTimeLabel.text += (minuteString + ":" + hourString);
		
	}

	/// <summary>
	/// Paid reroll: with a network and at least 10 gems it charges 10, clears the timer and
	/// rerolls; with fewer gems nothing happens.
	/// </summary>
	public void ButtonActionReset()
	{
		if(CheckNetwork())
		{
			int gem = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));
			if(gem >= 10)
			{
				csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem","10",false);
				
				csPlayerSecure.GetInstance().SetString("BlackIngTime","Time_0");
				csPlayerSecure.GetInstance().SetString("BlackStartServerTime","Time_0");
				
				TimeSetting();
				RefreshCharge();
				ListTypeSetting();
				
				mMainController.RefreshCharge();
			}
		}
		else
		{
			mMainController.ShowSysMessage( LO.UILabelString("Text_1_388") , 3f);
		}
	}

	/// <summary>
	/// Returns true for carrier-data or local-network reachability, and false for NotReachable or
	/// any other value.
	/// </summary>
	private bool CheckNetwork()
	{
		NetworkReachability internetPossible = Application.internetReachability;
		
		switch(internetPossible)
		{				    
			case NetworkReachability.NotReachable:
				return false;
			case NetworkReachability.ReachableViaCarrierDataNetwork:
				return true;
			case NetworkReachability.ReachableViaLocalAreaNetwork:
				return true;
		}
		return false;
	}

	/// <summary>
	/// Hides the hero reward popup and leaves the market open.
	/// </summary>
	public void ButtonActionGetPopupOk()
	{
		mGetHeroPopup.SetActive(false);
	}
}
