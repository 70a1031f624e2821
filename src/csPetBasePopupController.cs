/*
 * Drives a shop panel for three pets: it shows each pet's buy or equip state, opens a detail popup
 * for a pet not yet bought, and carries the purchase or equip choice through to storage and the
 * pet controller. State lives in csPlayerSecure under Pet_<i>_BuyState and Pet_<i>_EquipState,
 * where i is 0 to 2 and "Y" means set. Listener handles the button tags: ButtonActionListener
 * picks a pet into mBuyPetIndex, CheckDay picks one of two durations into mBuyPetDay, and PetBuy
 * acts on both. Pet 0 is paid in gems through a confirmation popup that answers with GemUseYes,
 * while pets 1 and 2 go through csSolrofenInAppManager.PurchaseItem.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Valvivel.JSON;

public class csPetBasePopupController : csEventReceiver
{
	public csShopController					mController;
	
	public GameObject							mBuyPopupObj;
	
	public GameObject							mPriceObj;
	public GameObject							mCashObj;
	
	public UISprite								mPetSprite;
	public UILabel								mPetInfoLabel;
	public UILabel								mPetNameLabel;
	
	/// <summary>
	/// Indexed by pet number 0 to 2, as is mBuyButton; RefreshList writes entries 0, 1 and 2, so
	/// each list needs at least three.
	/// </summary>
	public List<UILabel>						mBuyLabel					= new List<UILabel>();
	public List<UIButton>					mBuyButton				= new List<UIButton>();
	
	/// <summary>
	/// Two duration check marks: entry 0 goes with mBuyPetDay "0" and entry 1 with "1".
	/// </summary>
	public List<GameObject>					mCheckObj					= new List<GameObject>();
	
	public List<UILabel>						mPriceLabel				= new List<UILabel>();
	public List<UILabel>						mCashLabel				= new List<UILabel>();

	/// <summary>
	/// Pet index as the text sent by the pressed button, "0" to "2"; PetBuy compares it as text,
	/// not as a number.
	/// </summary>
	private string							mBuyPetIndex			= string.Empty;
	/// <summary>
	/// Duration choice, "0" or "1". It is reset to "0" whenever a pet is picked and changed by
	/// CheckDay, and PetBuy, GemUseYes and PetInitFromServer all read it.
	/// </summary>
	private string							mBuyPetDay				= string.Empty;

	void OnEnable()
	{
		RefreshList();
	}

	/// <summary>
	/// Closes the detail popup, then sets each pet's button label and sprite from stored state: not
	/// bought, bought and equipped, or bought but not equipped. Any BuyState other than "Y",
	/// including an empty one, counts as not bought.
	/// </summary>
	public void RefreshList()
	{
		if(mBuyPopupObj.activeSelf)
		{
			mBuyPopupObj.SetActive(false);
		}

		for(int i = 0; i < 3; i++)
		{
			string				tempBuyState			= csPlayerSecure.GetInstance().GetString("Pet_" + i.ToString() + "_BuyState");
			if(tempBuyState == "Y")
			{
				string			tempEquipState			= csPlayerSecure.GetInstance().GetString("Pet_" + i.ToString() + "_EquipState");
				if(tempEquipState == "Y")
				{
					mBuyLabel[i].text					= LO.UILabelString("Text_1_751");
					mBuyButton[i].normalSprite			= "Ui_Button_Popup_01";
				}
				else
				{
					mBuyLabel[i].text					= LO.UILabelString("Text_1_752");
					mBuyButton[i].normalSprite			= "Ui_Button_List_Popup_able";
				}
			}
			else
			{
				mBuyLabel[i].text						= LO.UILabelString("Text_1_687");	//구매
				mBuyButton[i].normalSprite				= "Ui_Button_List_Popup_Unable";
			}
		}
	}

	public override void Listener(string _tag = "", Dictionary<string,string> _info = null, Transform _transform = null)
	{
		if(_tag == "ButtonActionListener")
		{
			// RESULT carries the pet index as text; the int.Parse below throws if it is not a
			// number.
			string				tempButtonTag			= _info["RESULT"];	
			mBuyPetIndex								= tempButtonTag;
			// A new pick always starts on the first duration, which matches mCheckObj[0] being
			// switched on below.
			mBuyPetDay									= "0";

			string				tempBuyState			= csPlayerSecure.GetInstance().GetString("Pet_" + tempButtonTag + "_BuyState");
			if(tempBuyState != "Y")
			{
				int				tempPetNumber			= int.Parse(tempButtonTag);
				// Pet numbers in sprite names and in the branches below are 1-based: index "2"
				// gives 3 and the icon Ui_Iocn_Pet_3.
				tempPetNumber								+= 1;			

				mBuyPopupObj.SetActive(true);
				mPetSprite.spriteName						= "Ui_Iocn_Pet_" + tempPetNumber.ToString();

				string			tempPetInfo					= string.Empty;
				string			tempPetName					= string.Empty;
				string			tempPetPrice1				= string.Empty;
				string			tempPetPrice2				= string.Empty;
				if(tempPetNumber == 1)
				{
					tempPetName								= LO.UILabelString("Text_1_743");
					tempPetInfo								= LO.UILabelString("Text_1_746");
					// Pet 1 has fixed gem prices for the two durations, 700 and 2500, the same
					// amounts GemUseYes deducts.
					tempPetPrice1							= "700";
					tempPetPrice2							= "2500";
				}
				else if(tempPetNumber == 2)
				{
					tempPetName								= LO.UILabelString("Text_1_744");
					tempPetInfo								= LO.UILabelString("Text_1_747");
					// Pets 2 and 3 show store prices fetched from csSolrofenInAppManager by
					// product ID.
					tempPetPrice1							= csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_pet_conure7");
					tempPetPrice2							= csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_pet_conure14");
				}
				else if(tempPetNumber == 3)
				{
					tempPetName								= LO.UILabelString("Text_1_745");
					tempPetInfo								= LO.UILabelString("Text_1_748");
					tempPetPrice1							= csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_pet_hawk7");
					tempPetPrice2							= csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_pet_hawk30");
				}
			
				mPetNameLabel.text								= tempPetName;
				mPetInfoLabel.text								= tempPetInfo;
				mCheckObj[0].SetActive(true);

				// Gem prices go to the mPriceObj panel and store prices to the mCashObj panel;
				// only one of the two panels is shown.
				if(tempPetNumber == 1)
				{
					mPriceObj.SetActive(true);
					mCashObj.SetActive(false);
					
					mPriceLabel[0].text							= tempPetPrice1;
					mPriceLabel[1].text							= tempPetPrice2;
				}
				else
				{
					mPriceObj.SetActive(false);
					mCashObj.SetActive(true);
					
					mCashLabel[0].text							= tempPetPrice1;
					mCashLabel[1].text							= tempPetPrice2;
				}
			}
			else
			{
				// For a pet already bought, the button toggles equipping instead of opening the
				// popup.
				string			tempEquipState				= csPlayerSecure.GetInstance().GetString("Pet_" + tempButtonTag + "_EquipState");
				if(tempEquipState != "Y")
				{												
					// 다른 펫이 장착됐을 수도 있으니 검사한다.
					for(int i = 0; i < 3; i++)
					{
						// Only one pet stays equipped: the first pet found with EquipState "Y" is
						// set to "N" and the search stops. The pressed pet was already seen to be
						// unequipped, so it is never the one cleared.
						string		tempCheckEquipPet				= csPlayerSecure.GetInstance().GetString("Pet_" + i.ToString() + "_EquipState");
						if(tempCheckEquipPet == "Y")
						{
							csPlayerSecure.GetInstance().SetString("Pet_" + i.ToString() + "_EquipState", "N");
							break;
						}
					}

					csPlayerSecure.GetInstance().SetString("Pet_" + tempButtonTag + "_EquipState", "Y");

					// The pet controller may not exist; storage is updated either way.
					if(mController.mMainController.mPetController != null)
					{
						// The pet controller takes the 1-based pet number as text, so index "0" is
						// sent as "1".
						mController.mMainController.mPetController.SettingPetIndex((int.Parse(tempButtonTag) + 1).ToString());
					}
				}
				else
				{
					csPlayerSecure.GetInstance().SetString("Pet_" + tempButtonTag + "_EquipState", "N");

					if(mController.mMainController.mPetController != null)
					{
						mController.mMainController.mPetController.DeletePet();
					}
				}
				
				// Redraws the buttons so the new equip state shows; this also closes the popup.
				RefreshList();
			}
		}
		else if(_tag == "CheckDay")
		{
			// The two marks act as a pair: choosing one switches the other off and sets mBuyPetDay
			// to match, which PetBuy and GemUseYes then read.
			int				tempButtonTag					= int.Parse(_info["RESULT"]);			

			mCheckObj[tempButtonTag].SetActive(true);
			
			if(tempButtonTag == 0)
			{
				mCheckObj[1].SetActive(false);
				mBuyPetDay									= "0";
			}
			else if(tempButtonTag == 1)
			{
				mCheckObj[0].SetActive(false);
				mBuyPetDay									= "1";
			}
		}
		else if(_tag == "PetBuy")
		{
			// Index "0" costs gems, so a confirmation popup is built instead of a store purchase;
			// its answer comes back to Listener as GemUseYes or GemUseNo.
			if(mBuyPetIndex == "0")
			{
				GameObject			tempUIPrefab			= csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(
																"ui/SlotExtendPanel", 
																string.Empty
															);
				tempUIPrefab.transform.parent				= mController.mMainController.mAnchor_Center;
				tempUIPrefab.transform.position				= new Vector3(0, 0, 0);
				tempUIPrefab.transform.localScale			= new Vector3(1, 1, 1);
				tempUIPrefab.GetComponent<csSlotBuyPopup>().SettingListener(
																this, 
																LO.UILabelString("Text_1_360"), 
																"GemUseYes", 
																"GemUseNo",
																false
															);
				// The popup is recorded in the first empty slot of the popup controller's three;
				// if all three are taken it is still shown but not recorded.
				if(mController.mMainController.mPopupController.mPopupBase_1 == null)
				{
					mController.mMainController.mPopupController.mPopupBase_1	= tempUIPrefab.GetComponent<csSlotBuyPopup>();		
				}
				else if(mController.mMainController.mPopupController.mPopupBase_2 == null)
				{
					mController.mMainController.mPopupController.mPopupBase_2	= tempUIPrefab.GetComponent<csSlotBuyPopup>();		
				}
				else if(mController.mMainController.mPopupController.mPopupBase_3 == null)
				{
					mController.mMainController.mPopupController.mPopupBase_3	= tempUIPrefab.GetComponent<csSlotBuyPopup>();		
				}
			}
			else if(mBuyPetIndex == "1")
			{
				// Duration "0" buys the first product and "1" the second, matching the two prices
				// shown for the same pet when the popup opened.
				if(mBuyPetDay == "0")
				{
					Debug.Log("PetBasePopup Conure 7");
					csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_pet_conure7");
				}
				else if(mBuyPetDay == "1")
				{
					Debug.Log("PetBasePopup Conure 30");
					csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_pet_conure14");
				}
			}
			else if(mBuyPetIndex == "2")
			{
				if(mBuyPetDay == "0")
				{
					Debug.Log("PetBasePopup Hawk 7");
					csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_pet_hawk7");
				}
				else if(mBuyPetDay == "1")
				{
					Debug.Log("PetBasePopup Hawk 30");
					csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_pet_hawk30");
				}
			}
		}
		else if(_tag == "GemUseYes")
		{
			// 젬 체크			
			bool								tempBuyPet									= false;
			// The gem balance is stored as text; int.Parse throws on a value that is not a number.
			string								tempBuyGem									= csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem");
			int									tempGem										= int.Parse(tempBuyGem);
			// Example: with 1000 gems, duration "0" deducts 700 and buys; duration "1" needs 2500,
			// so nothing is deducted and the message below is shown.
			if(mBuyPetDay == "0")
			{
				if(tempGem >= 700)
				{
					csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem","700", false);
					tempBuyPet									= true;
				}
			}
			else if(mBuyPetDay == "1")
			{
				if(tempGem >= 2500)
				{
					csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem","2500", false);
					tempBuyPet									= true;
				}
			}
			
			// The gem display is refreshed whether or not anything was spent.
			mController.RefreshCharge(false);

			if(tempBuyPet)
			{
				// Only pet 0 is bought this way, so its key is set directly; PetInit then reports
				// the purchase to the server with the chosen duration.
				csPlayerSecure.GetInstance().SetString("Pet_0_BuyState", "Y");
				PetInit();
			}
			
			RefreshList();

			if(!tempBuyPet)
			{
				mController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"), 3.0f);
			}
		}
	}

	public void ButtonActionPopupClose()
	{
		mBuyPopupObj.SetActive(false);
	}

	public void PetInit()
	{
		// Runs the server call as a coroutine so the request does not block the frame.
		StartCoroutine(PetInitFromServer());
	}
	
	/// <summary>
	/// Posts the device's unique key, a fixed key field and the number of days to add: 7 for
	/// duration "0" and 30 for "1". mBuyPetDay is read before the yield, so a later change does not
	/// affect a request already started.
	/// </summary>
	public IEnumerator PetInitFromServer()
	{
		WWWForm				form							= new WWWForm();
		form.AddField("userId", 							csStringUtill.GetUniqueKeyCloud());
		form.AddField("key", 								"1");
		string Day = "7";
		if(mBuyPetDay == "1"){
			Day = "30";
		}
		form.AddField("dayPlus", 							Day);	
		
		WWW					www								= new WWW(
																	"http://api.gameserver.example:8888/pet/initPet", 
																	form
																);
		yield return www;
		
		if(www.text != string.Empty)
		{
		}
	}
}
