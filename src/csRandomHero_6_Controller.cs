/*
 * Shows the result of a random hero draw: the "StartEnd" tag swaps the base view for the end view
 * and fills each slot with the stored hero's icon and name. Normal mode shows four results stored
 * under RandomHeroGetKey_<i>. With mRandom3State set, it shows one result under
 * RandomHero_3_GetKey_ and puts an item in slot 1. Each stored key is cleared once shown.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Valvivel.JSON;

public class csRandomHero_6_Controller : csEventReceiver
{
	public GameObject						mBaseObj;
	public GameObject						mEndObj;

	public Animator							mStartAnim;

	public List<UISprite>					mHeroSpriteList						= new List<UISprite>();
	public List<UILabel>					mHeroNameList						= new List<UILabel>();

	private string							mHeroKey							= string.Empty;

	public bool								mRandom3State						= false;

	// 버튼 끊기
	private bool							mButtonState						= true;

	public override void Listener(string _tag = "", Dictionary<string,string> _info = null, Transform _transform = null)
	{
		if(_tag == "StartEnd")
		{
			mBaseObj.SetActive(false);
			mEndObj.SetActive(true);

			string							tempCurLanguage						= csPlayerSecure.GetInstance().GetString(
																					"CURRENT_PLAYER_LANGUAGE"
																				  );
	        // An empty language setting falls back to "kr", which selects the Name_kr column.
	        if(tempCurLanguage == string.Empty)
	        {
	            tempCurLanguage													= "kr";
	        }					
			mHeroKey															= "RandomHeroGetKey_";

			int								tempEndMaxAd						= 4;
			if(mRandom3State)
			{
				tempEndMaxAd													= 1;
				mHeroKey														= "RandomHero_3_GetKey_";
			}

			// AD			
			for(int i = 0; i < tempEndMaxAd; i++)
			{
				// Each stored value is a hero ID; prefixing "Hero_" gives the key used to look up
				// SlotIcon and the language-specific name in the Hero data.
				string						tempHeroKey							= csPlayerSecure.GetInstance().GetString(
																						mHeroKey + i.ToString()
																					  );	
				tempHeroKey															= "Hero_" + tempHeroKey;
				mHeroSpriteList[i].spriteName										= csPlayerInfoManager.GetInstance().GetXmlData(
																						"Hero",
																						tempHeroKey,
																						"SlotIcon"
																					  );
				mHeroNameList[i].text												= csPlayerInfoManager.GetInstance().GetXmlData(
																						"Hero",
																						tempHeroKey,
																						"Name_" + tempCurLanguage
																					  );
				
				// Because the key is cleared after display, a second StartEnd would look up
				// "Hero_" with no ID.
				csPlayerSecure.GetInstance().SetString(mHeroKey + i.ToString(), string.Empty);
			}

			// 3개보기
			if(mRandom3State)
			{
				string						tempItemID							= csPlayerSecure.GetInstance().GetString(
																						"RandomHeroGet_Item"
																					  );
				// In this mode slot 0 holds the hero and slot 1 the item from RandomHeroGet_Item,
				// so the sprite and name lists need at least two entries.
				mHeroSpriteList[1].spriteName									= csGameInfoController.GetInstance().GetItemXmlInfo(
																						"Item",
																						tempItemID,
																						"Icon"
																					  );
				mHeroNameList[1].text											= csGameInfoController.GetInstance().GetItemXmlInfo(
																						"Item",
																						tempItemID,
																						"Name_" + tempCurLanguage
																					  );
			}
		}
	}

	public void ButtonActionStart()
	{
		// mButtonState starts true and is never set back, so the start animation can be triggered
		// only once per instance.
		if(mButtonState)
		{
			mButtonState                                = false;
			mStartAnim.SetTrigger("Show");
		}
	}

	public void ButtonActionClose()
	{
		UnityEngine.Object.Destroy(gameObject);
	}
}
