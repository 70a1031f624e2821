/*
 * Runs the chest tab of the shop: a free chest on a timer of mMaxTime seconds, chests from a
 * stored ShopFreeBox count, and a dragon chest bought with gems up to five times. Counters and
 * timer values are stored as text with a "Count_" or "Time_" prefix that is stripped before
 * parsing. Each opening checks for slot room and a reachable network, spawns a ChestOpenPanel and
 * saves through the main controller. The free timer keeps elapsed seconds in ShopFreeBoxIngTime
 * and a back-dated start in ShopFreeBoxStartTime, and ticks each second until it sets
 * ShopFreeBoxOpenState to "End".
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Valvivel.JSON;

public class csShopChestBaseController : csEventReceiver
{
	public csShopController				mShopController;
	
	public UILabel						mFreeBoxTime;
	public UISlider						mFreeBoxTimeProgress;
	public UILabel						mFreeBoxCount;
	public UIButton						mFreeOpenButton;

	public UILabel						mDragonBoxCountLable;
	
	/// <summary>
	/// Length of the free-chest wait in seconds; 28800 is 8 hours. Because the field is public, a
	/// value set on the component overrides this default.
	/// </summary>
	public int							mMaxTime								= 28800;

	void OnEnable()
	{
		Refresh();
	}

	private void Refresh()
	{
		// 무료 박스.
		mFreeBoxCount.text														= csCashItemInfoManager.GetInstance().GetItemCount(
																					"ShopFreeBox"
																				  );
		// "End" means the wait is over and the free chest can be opened; any other value resumes
		// or restarts the countdown.
		string								tempOpenState						= csPlayerSecure.GetInstance().GetString("ShopFreeBoxOpenState");
		if(tempOpenState == "End")
		{
			mFreeBoxTime.text													= "00:00:00";
			mFreeBoxTimeProgress.value											= 1;
			mFreeOpenButton.normalSprite										= "Ui_Button_Popup_02";
		}
		else
		{
			FreeBoxTimeSetting();
		}

		string								tempDragonBoxBuyCount				= csPlayerSecure.GetInstance().GetString(
																					"DragonBoxBuyCount"
																				  );
		tempDragonBoxBuyCount													= tempDragonBoxBuyCount.Replace("Count_", string.Empty);
		// A missing purchase count means none have been used yet, so the full 5 is assumed;
		// Listener and ButtonActionDragonBoxBuy use the same default.
		if(tempDragonBoxBuyCount == string.Empty)
		{
			tempDragonBoxBuyCount												= "5";
		}

		int									tempDragonBoxBuyCountInt			= int.Parse(tempDragonBoxBuyCount);
		// Shows the purchases left; for example, stored "Count_3" becomes "3/5".
		mDragonBoxCountLable.text												= tempDragonBoxBuyCountInt.ToString() + "/5";
	}

	public void ButtonActionFreeBoxGet()
	{
		// openHeroItemButton 슬롯 사이즈가 가득찼는지 확인.
		string									tempButtonSlotCount				= csPlayerSecure.GetInstance().GetString(
																					"OpenHeroItemButtonSlotCount"
																				  );
		tempButtonSlotCount														= tempButtonSlotCount.Replace("Count_", string.Empty);
		int										tempButtonSlotCountInt			= int.Parse(tempButtonSlotCount);
		string    			                    tempPlayerDataItemCount			= csGameInfoController.GetInstance().GetItemCount("Box");
		int    					                tempItemCount					= int.Parse(tempPlayerDataItemCount);	

		string                 	                tempPlayerDataItemCount2		= csGameInfoController.GetInstance().GetItemCount("Item");
		int        				                tempItemCount2					= int.Parse(tempPlayerDataItemCount2);	
		// Room check: slot capacity must be strictly greater than boxes plus items held. For
		// example, 10 slots with 6 boxes and 3 items passes (10 > 9), but 9 slots fails. The
		// stored capacity must hold a number after "Count_", or int.Parse throws.
		if(tempButtonSlotCountInt > (tempItemCount + tempItemCount2))
		{
			string								tempOpenState					= csPlayerSecure.GetInstance().GetString(
																					"ShopFreeBoxOpenState"
																				  );
			if(tempOpenState == "End")
			{
				// 오픈 가능.
				if(CheckNetwork())
				{
					// Leaving "End" blocks a second free open until the timer runs out again.
					csPlayerSecure.GetInstance().SetString("ShopFreeBoxOpenState", "Ready");
					mFreeOpenButton.normalSprite								= "Ui_Button_Popup_01";
					
					// Elapsed time is reset to 0 and the start time cleared before
					// FreeBoxTimeStart runs. FreeBoxTimeStart then takes the branch with no start
					// time and stores the current time as the new start, giving a full mMaxTime
					// wait.
					csPlayerSecure.GetInstance().SetString("ShopFreeBoxIngTime", "Time_0");
					csPlayerSecure.GetInstance().SetString("ShopFreeBoxStartTime", string.Empty);
					
					GameObject					tempUIPrefab					= csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(
																					"ui/ChestOpenPanel", 
																					string.Empty
																				);
					
					tempUIPrefab.transform.parent								= mShopController.mMainController.mAnchor_Center;
					tempUIPrefab.transform.localScale							= new Vector3(1, 1, 1);
					tempUIPrefab.transform.localPosition						= new Vector3(0, 0, 0);
					tempUIPrefab.GetComponent<csChestOpenController>().mMainController
																				= mShopController.mMainController;
					// The free chest and the stored chests open with the same arguments; the
					// dragon chest uses different ones.
					tempUIPrefab.GetComponent<csChestOpenController>().ShowChestOpen(
																				"Box_0_4",
																				-1,
																				"Box"
																			  );
					tempUIPrefab.GetComponent<csChestOpenController>().mPopupState	= true;
					
					// Marks a popup as open on the main controller while the chest panel is up.
					mShopController.mMainController.mPopupState					= true;
					
					FreeBoxTimeStart();
					
					mShopController.mMainController.BoxOpenSaveData();
				}
				else
				{
					mShopController.mMainController.ShowSysMessage(
						LO.UILabelString("Text_1_312"),
						3.0f
					);
				}
			}
			else
			{
				// 열 수 없다.
				mShopController.mMainController.ShowSysMessage(
					LO.UILabelString("Text_1_148"),
					3.0f
				);
			}
		}
		else
		{
			mShopController.mMainController.ShowSysMessage(
				LO.UILabelString("Text_1_122"),
				3.0f
			);
		}
	}
	
	bool CheckNetwork()
	{
		// Checks only that some network is reachable, not that a server answers.
		if(Application.internetReachability != NetworkReachability.NotReachable)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	// 상점 박스 오픈.
	public void ButtonActionShopBoxGet()
	{
		string									tempShopBoxCount				= csCashItemInfoManager.GetInstance().GetItemCount(
																					"ShopFreeBox"
																				  );
		int										tempShopBoxCountInt				= int.Parse(tempShopBoxCount);
		// Stored chests need a count above 0. The count is reduced by one before the panel opens,
		// and the label is read back afterwards to show the new value.
		if(tempShopBoxCountInt > 0)
		{
			// openHeroItemButtonSlotCount
			string								tempButtonSlotCount				= csPlayerSecure.GetInstance().GetString(
																					"OpenHeroItemButtonSlotCount"
																				  );
			tempButtonSlotCount													= tempButtonSlotCount.Replace("Count_", string.Empty);

			int									tempButtonSlotCountInt			= int.Parse(tempButtonSlotCount);
			int				                    tempPlayerDataItemCount			= int.Parse(
																					csGameInfoController.GetInstance().GetItemCount("Box")
												                  				);
			int    				                tempPlayerDataItemCount2		= int.Parse(
																					csGameInfoController.GetInstance().GetItemCount("Item")
												               						);
			// Same room check as the free chest: capacity must exceed boxes plus items.
			if(tempButtonSlotCountInt > (tempPlayerDataItemCount + tempPlayerDataItemCount2))
			{
				if(CheckNetwork())
				{
					csCashItemInfoManager.GetInstance().SubItemCount("ShopFreeBox", "1", false);
					
					GameObject					tempUIPrefab					= csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(
																					"ui/ChestOpenPanel", 
																					string.Empty
																				);
					
					tempUIPrefab.transform.parent								= mShopController.mMainController.mAnchor_Center;
					tempUIPrefab.transform.localScale							= new Vector3(1, 1, 1);
					tempUIPrefab.transform.localPosition						= new Vector3(0, 0, 0);
					tempUIPrefab.GetComponent<csChestOpenController>().mMainController
																				= mShopController.mMainController;
					tempUIPrefab.GetComponent<csChestOpenController>().ShowChestOpen(
																				"Box_0_4",
																				-1,
																				"Box"
																			  );
					tempUIPrefab.GetComponent<csChestOpenController>().mPopupState	= true;
					
					mShopController.mMainController.mPopupState					= true;
					
					mFreeBoxCount.text											= csCashItemInfoManager.GetInstance().GetItemCount(
																					"ShopFreeBox"
																				  );
					
					mShopController.mMainController.BoxOpenSaveData();
				}
				else
				{
					mShopController.mMainController.ShowSysMessage(
						LO.UILabelString("Text_1_312"),
						3.0f
					);
				}
			}
			else
			{
				mShopController.mMainController.ShowSysMessage(
					LO.UILabelString("Text_1_122"),						// 보유한 상자가 최대치에 도달해써요.
					3.0f
				);
			}	
		}
		else
		{
			mShopController.mMainController.ShowSysMessage(
				LO.UILabelString("Text_1_149"),
				3.0f
			);
		}
	}

	public override void Listener(string _tag = "", Dictionary<string,string> _info = null, Transform _transform = null)
	{
		if(_tag == "GemBoxOpenYes")
		{
			// Reached from the confirmation popup built in ButtonActionDragonBoxBuy, which already
			// required at least 240 gems, a remaining count above 0, room for another box and a
			// reachable network.
			if(csTimerCheckedUtill.GetInstance().CheckNetwork() == true)
			{
				string									tempDragonBoxBuyCount			= csPlayerSecure.GetInstance().GetString(
																							"DragonBoxBuyCount"
																						  );
				tempDragonBoxBuyCount													= tempDragonBoxBuyCount.Replace("Count_", string.Empty);
				if(tempDragonBoxBuyCount == string.Empty)
				{
					tempDragonBoxBuyCount												= "5";
				}
				
				int										tempBuyCountInt					= int.Parse(tempDragonBoxBuyCount);
				
				// Uses one purchase: for example, "Count_5" becomes "Count_4". At "Count_0",
				// ButtonActionDragonBoxBuy stops offering the chest.
				tempBuyCountInt															-= 1;			
				csPlayerSecure.GetInstance().SetString("DragonBoxBuyCount", "Count_" + tempBuyCountInt.ToString());

				csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem","240", false);
				
				GameObject								tempUIPrefab					= csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(
																							"ui/ChestOpenPanel", 
																							string.Empty
																						  );
				
				tempUIPrefab.transform.parent											= mShopController.mMainController.mAnchor_Center;
				tempUIPrefab.transform.localScale										= new Vector3(1, 1, 1);
				tempUIPrefab.transform.localPosition									= new Vector3(0, 0, 0);
				tempUIPrefab.GetComponent<csChestOpenController>().mMainController
																						= mShopController.mMainController;						
				tempUIPrefab.GetComponent<csChestOpenController>().ShowChestOpen(
																							"Box_10_5",
																							-8,
																							"Box"
																						);
				tempUIPrefab.GetComponent<csChestOpenController>().mPopupState			= true;
				
				mShopController.mMainController.mPopupState								= true;
				
				// Refreshes the gem display after the 240 gems are taken; the Refresh below then
				// redraws the purchase count label.
				mShopController.RefreshCharge(false);
				
				mShopController.mMainController.BoxOpenSaveData();

				Refresh();
			}
		}
	}

	public void ButtonActionDragonBoxBuy()
	{
		if(csTimerCheckedUtill.GetInstance().CheckNetwork() == true)
		{
			// The purchase sound plays whenever the network is reachable, before the gem and count
			// checks.
			csBGMManager.PlayEffect("Sound_0_10_item_buy");
			
			string									tempCurrentGem					= csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem");
			int                    					tempCashMonery					= int.Parse(tempCurrentGem);
			// The order of checks decides the message: too few gems first, then no purchases left,
			// then no room, then no network. If the first network check fails, nothing is shown.
			if(tempCashMonery >= 240)
			{
				string								tempDragonBoxBuyCount			= csPlayerSecure.GetInstance().GetString(
																						"DragonBoxBuyCount"
																					  );
				tempDragonBoxBuyCount												= tempDragonBoxBuyCount.Replace("Count_", string.Empty);
				if(tempDragonBoxBuyCount == string.Empty)
				{
					tempDragonBoxBuyCount											= "5";
				}
				
				int									tempBuyCountInt					= int.Parse(tempDragonBoxBuyCount);
				
				if(tempBuyCountInt > 0)
				{
					// 슬롯 확인
					string							tempButtonSlotCount				= csPlayerSecure.GetInstance().GetString(
																						"OpenHeroItemButtonSlotCount"
																					  );
					tempButtonSlotCount												= tempButtonSlotCount.Replace("Count_", string.Empty);
					int								tempButtonSlotCountInt			= int.Parse(tempButtonSlotCount);
				    string                					tempPlayerDataItemCount			= csGameInfoController.GetInstance().GetItemCount("Box");
				    int                    					tempItemCount					= int.Parse(tempPlayerDataItemCount);	
				
				    string       		                	tempPlayerDataItemCount2		= csGameInfoController.GetInstance().GetItemCount("Item");
				    int         		                	tempItemCount2					= int.Parse(tempPlayerDataItemCount2);	
					if(tempButtonSlotCountInt > (tempItemCount + tempItemCount2))
					{
						if(CheckNetwork())
						{
							GameObject					tempUIPrefab					= csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(
																							"ui/SlotExtendPanel", 
																							string.Empty
																						);
							tempUIPrefab.transform.parent								= 
								 												mShopController.mMainController.mAnchor_Center;
							tempUIPrefab.transform.position								= new Vector3(0, 0, 0);
							tempUIPrefab.transform.localScale							= new Vector3(1, 1, 1);
							tempUIPrefab.GetComponent<csSlotBuyPopup>().SettingListener(
																							this, 
																							LO.UILabelString("Text_1_360"), 
																							"GemBoxOpenYes", 
																							"GemBoxOpenNo",
																							false
																						);
							
							// Stored in the first of three free popup slots; if all are taken the
							// popup is still shown but not recorded.
							if(mShopController.mMainController.mPopupController.mPopupBase_1 == null)
							{
								mShopController.mMainController.mPopupController.mPopupBase_1
																						= 
										 													tempUIPrefab.GetComponent<csSlotBuyPopup>();
							}	
							else if(mShopController.mMainController.mPopupController.mPopupBase_2 == null)
							{
								mShopController.mMainController.mPopupController.mPopupBase_2
																						= tempUIPrefab.GetComponent<csSlotBuyPopup>();		
							}	
							else if(mShopController.mMainController.mPopupController.mPopupBase_3 == null)
							{
								mShopController.mMainController.mPopupController.mPopupBase_3
																						= 
										 												tempUIPrefab.GetComponent<csSlotBuyPopup>();		
							}
						}
						else
						{
							mShopController.mMainController.ShowSysMessage(
								LO.UILabelString("Text_1_312"),
								3.0f
							);
						}
					}
					else
					{
						mShopController.mMainController.ShowSysMessage(
							LO.UILabelString("Text_1_122"),						// 보유한 상자가 최대치에 도달해써요.
							3.0f
						);
					}
				}
				else
				{
					mShopController.mMainController.ShowSysMessage(
						LO.UILabelString("Text_1_667"),
						3.0f
					);
				}
			}
			else
			{
				mShopController.mMainController.ShowSysMessage(
					LO.UILabelString("Text_1_127"),
					3.0f
				);
			}
		}
	}

	private void FreeBoxTimeSetting()
	{
		string									tempOpenState							= csPlayerSecure.GetInstance().GetString("ShopFreeBoxOpenState");
		// Refresh has already handled "End", so when called from there this goes straight on to
		// FreeBoxTimeStart.
		if(tempOpenState == "End")
		{
			mFreeBoxTime.text														= "00:00:00";
			mFreeBoxTimeProgress.value												= 1;
			mFreeOpenButton.normalSprite											= "Ui_Button_Popup_02";
		}
		else
		{
			FreeBoxTimeStart();
		}
	}

	private void FreeBoxTimeStart()
	{
		// Start and elapsed times are stored with a "Time_" prefix. Empty values count as 0, and
		// negative ones are reset to 0 in storage as well.
		string										tempStartTimeString					= csPlayerSecure.GetInstance().GetString("ShopFreeBoxStartTime");
		string										tempIngTimeString					= csPlayerSecure.GetInstance().GetString("ShopFreeBoxIngTime");
		
		tempStartTimeString																= tempStartTimeString.Replace("Time_", string.Empty);
		tempIngTimeString																= tempIngTimeString.Replace("Time_", string.Empty);

		if(tempIngTimeString == string.Empty)
		{
			tempIngTimeString															= "0";
		}

		if(tempStartTimeString == string.Empty)
		{
			tempStartTimeString															= "0";
		}
		
		int											tempStartTimeInt					= int.Parse(tempStartTimeString);
		if(tempStartTimeInt < 0)
		{
			tempStartTimeString															= "0";
			tempStartTimeInt															= 0;
			csPlayerSecure.GetInstance().SetString("ShopFreeBoxStartTime", "Time_0");
		}
		
		int											tempIngTimeInt						= int.Parse(tempIngTimeString);
		if(tempIngTimeInt < 0)
		{
			tempIngTimeString															= "0";
			tempIngTimeInt																= 0;
			csPlayerSecure.GetInstance().SetString("ShopFreeBoxIngTime", "Time_0");
		}
		
		// A nonzero start time means a countdown was already running, so elapsed time is worked
		// out again from the clock.
		if(tempStartTimeString != string.Empty && tempStartTimeString != "0")
		{
			// A result of 0 from GetTime is treated as having no clock reading: the stored elapsed
			// time is shown and the per-second tick carries on from it.
			int										tempCheckTime						= csTimerCheckedUtill.GetInstance().GetTime();
			if(tempCheckTime == 0)
			{
				TimeLabel();
				
				// Cancelling any pending TimeCount first keeps a single tick chain; without it
				// each call would add another chain and the timer would run faster.
				if(IsInvoking("TimeCount") == true)
				{
					CancelInvoke("TimeCount");
				}
				
				Invoke("TimeCount", 1.0f);
			}
			else
			{
				// Elapsed time is now minus start, made positive; for example, start 4900 and now
				// 5000 give 100 seconds. Time that passed while the game was closed counts as
				// elapsed.
				tempIngTimeInt															= tempCheckTime - tempStartTimeInt;
				if(tempIngTimeInt < 0)
				{
					tempIngTimeInt														*= -1;
				}
				
				csPlayerSecure.GetInstance().SetString("ShopFreeBoxIngTime", "Time_" + tempIngTimeInt.ToString());
				
				// If the wait ended while the game was away, the chest is marked ready at once and
				// no tick is scheduled.
				if(tempIngTimeInt >= mMaxTime)	//꺼진 시간이 보상 시간보다 높다면
				{					
					mFreeBoxTime.text												= "00:00:00";
					mFreeBoxTimeProgress.value										= 1;
					mFreeOpenButton.normalSprite									= "Ui_Button_Popup_02";
					csPlayerSecure.GetInstance().SetString("ShopFreeBoxOpenState", "End");
				}
				else
				{
					TimeLabel();
					
					if(IsInvoking("TimeCount") == true)
					{
						CancelInvoke("TimeCount");
					}
					
					Invoke("TimeCount", 1.0f);	
				}
			}
		}
		else
		{
			// 시작 시간이 없다면 최초로 들어온 경우, 게임이 나갔었던 경우 등등일 것이다.
			if(tempIngTimeString == string.Empty)
			{
				tempIngTimeString													= "0";
				csPlayerSecure.GetInstance().SetString("ShopFreeBoxIngTime", "Time_0");
			}
			
			int										tempCheckTime				= csTimerCheckedUtill.GetInstance().GetTime();
			if(tempCheckTime == 0)
			{
				TimeLabel();
				
				if(IsInvoking("TimeCount") == true)
				{
					CancelInvoke("TimeCount");
				}
				
				Invoke("TimeCount", 1.0f);
			}
			else
			{
				// With no start time yet, the start is back-dated by the elapsed time already
				// stored. For example, now 5000 with 100 elapsed stores Time_4900, so a later
				// restart resumes from 100 seconds.
				int									tempPlayCheckTime			= tempCheckTime - tempIngTimeInt;
				csPlayerSecure.GetInstance().SetString("ShopFreeBoxStartTime", "Time_" + tempPlayCheckTime.ToString());
				
				TimeLabel();
				
				if(IsInvoking("TimeCount") == true)
				{
					CancelInvoke("TimeCount");
				}
				
				Invoke("TimeCount", 1.0f);
			}
		}
	}
	
	/// <summary>
	/// Adds one second per call and schedules itself again, saving the count each time so it
	/// survives a restart. On reaching mMaxTime it sets "End" and stops. For example, stored 28799
	/// becomes 28800, the chest is marked ready, and that last value is not written back.
	/// </summary>
	private void TimeCount()
	{
		string										tempIngTimeString					= csPlayerSecure.GetInstance().GetString("ShopFreeBoxIngTime");
		tempIngTimeString																= tempIngTimeString.Replace("Time_", string.Empty);
		if(tempIngTimeString == string.Empty)
		{
			tempIngTimeString															= "0";
		}
		
		int											tempIngTimeInt						= int.Parse(tempIngTimeString);
		tempIngTimeInt																	+= 1;
		
		if(tempIngTimeInt >= mMaxTime)	//꺼진 시간이 보상 시간보다 높다면
		{
			mFreeBoxTime.text														= "00:00:00";
			mFreeBoxTimeProgress.value												= 1;
			mFreeOpenButton.normalSprite											= "Ui_Button_Popup_02";
			csPlayerSecure.GetInstance().SetString("ShopFreeBoxOpenState", "End");			
		}
		else
		{
			csPlayerSecure.GetInstance().SetString("ShopFreeBoxIngTime", "Time_" + tempIngTimeInt.ToString());
			
			TimeLabel();
				
			Invoke("TimeCount", 1.0f);
		}
	}
	
	/// <summary>
	/// Formats the remaining time, mMaxTime minus elapsed, as hours:minutes:seconds and sets the
	/// bar to the remaining fraction.
	/// </summary>
	private void TimeLabel()
	{
		string										tempIngTimeString					= csPlayerSecure.GetInstance().GetString("ShopFreeBoxIngTime");
		tempIngTimeString																= tempIngTimeString.Replace("Time_", string.Empty);
		if(tempIngTimeString == string.Empty)
		{
			tempIngTimeString															= "0";
		}
		
		int											tempIngTimeInt						= int.Parse(tempIngTimeString);
		int											tempSecurTimeIntSun					= mMaxTime - tempIngTimeInt;
		
		// Above one hour the hours are split off first. For example, 100 elapsed leaves 28700
		// seconds, which is 7 hours, 58 minutes and 20 seconds, shown as 07:58:20 with the bar at
		// 28700/28800.
		if(tempSecurTimeIntSun > 3600)
		{
			int										tempSun								= tempSecurTimeIntSun / 3600;
			tempSecurTimeIntSun															-= 3600 * tempSun;
			int										tempS1								= tempSecurTimeIntSun / 60;
			int										tempS2								= tempSecurTimeIntSun % 60;
			
			string									tempS1String						= string.Format("{0:D2}", tempS1.ToString());
			string									tempS2String						= string.Format("{0:D2}", tempS2.ToString());

			// Minutes and seconds below 10 come out as a single digit; these checks add the
			// leading zero.
			if(tempS1String.Length == 1)
			{
				tempS1String															= "0" + tempS1String;
			}

			if(tempS2String.Length == 1)
			{
				tempS2String															= "0" + tempS2String;
			}
			
			// Hours get a fixed leading "0", which gives two digits for the default wait of up to
			// 8 hours.
			mFreeBoxTime.text															= "0" + tempSun.ToString() + ":" + tempS1String + ":" + tempS2String;
			mFreeBoxTimeProgress.value													= (float)(mMaxTime - tempIngTimeInt) / (float)mMaxTime;
		}
		else
		{
			int										tempS1								= tempSecurTimeIntSun / 60;
			int										tempS2								= tempSecurTimeIntSun % 60;
			
			string									tempS1String						= string.Format("{0:D2}", tempS1.ToString());
			string									tempS2String						= string.Format("{0:D2}", tempS2.ToString());			
			
			if(tempS1String.Length == 1)
			{
				tempS1String															= "0" + tempS1String;
			}

			if(tempS2String.Length == 1)
			{
				tempS2String															= "0" + tempS2String;
			}
			
			// At one hour or less the hours read 00; for example, 125 seconds left shows 00:02:05
			// with the bar at 125/28800.
			mFreeBoxTime.text															= "00:" + tempS1String + ":" + tempS2String;
			mFreeBoxTimeProgress.value													= (float)tempSecurTimeIntSun / (float)mMaxTime;
		}
	}

	public void ButtonActionTestReset()
	{
		// Restores the full 5 dragon chest purchases and redraws the count.
		csPlayerSecure.GetInstance().SetString("DragonBoxBuyCount", "Count_5");
		Refresh();
	}
}
