/*
 * Shows an event counter out of 60, fetched from the server, with a progress bar and three
 * milestone marks. Opening the panel fills in the description with the stored end time and
 * requests the count. Buying costs 10 gems and goes through a confirmation popup. Its QuartzYes
 * answer starts the server call, which on success deducts the gems locally and fetches the count
 * again so the display follows.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Valvivel.JSON;

public class csQuartzmineController : csPopupBase
{
	public UIProgressBar					mCountProgress;
	public UILabel							mCountLabel;
	public UILabel							mDecLabel;

	public List<GameObject>					mCheckObj					= new List<GameObject>();

	private string							mCount						= string.Empty;

	void OnEnable()
	{
		string								tempDecLabel				= LO.UILabelString("Text_1_814");
		string								tempDate					= csPlayerSecure.GetInstance().GetString("EVENT_QUARTZ_EndTime");
		// The [VALUE] placeholder is replaced by the stored end time exactly as stored, with no
		// formatting.
		mDecLabel.text													= tempDecLabel.Replace("[VALUE]", tempDate);

		GetCountFromServer();
	}

	public override void Listener(string _tag = "", Dictionary<string,string> _info = null, Transform _transform = null)
	{
		if(_tag == "QuartzYes")
		{
			StartCoroutine(QuartzmineBuyServer());
		}
	}

	public void ButtonActionQuartzmineBuy()
	{		
		int									tempItemCount				= int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));
		// With fewer than 10 gems nothing happens and no message is shown.
		if(tempItemCount >= 10)
		{			
			GameObject						tempUIPrefab				= csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(
																			"ui/SlotExtendPanel", 
																			string.Empty
																		);
			tempUIPrefab.transform.parent								= mMainController.mAnchor_Center;
			tempUIPrefab.transform.position								= new Vector3(0, 0, 0);
			tempUIPrefab.transform.localScale							= new Vector3(1, 1, 1);
			tempUIPrefab.GetComponent<csSlotBuyPopup>().SettingListener(
																			this, 
																			LO.UILabelString("Text_1_360"), 
																			"QuartzYes", 
																			"QuartzNo",
																			false
																		);
			
			// Records the popup in the first free slot of three; if none is free it is still shown
			// but not recorded.
			if(mMainController.mPopupController.mPopupBase_1 == null)
			{
				mMainController.mPopupController.mPopupBase_1			= tempUIPrefab.GetComponent<csSlotBuyPopup>();		
			}	
			else if(mMainController.mPopupController.mPopupBase_2 == null)
			{
				mMainController.mPopupController.mPopupBase_2			= tempUIPrefab.GetComponent<csSlotBuyPopup>();		
			}	
			else if(mMainController.mPopupController.mPopupBase_3 == null)
			{
				mMainController.mPopupController.mPopupBase_3			= tempUIPrefab.GetComponent<csSlotBuyPopup>();		
			}			
		}
	}

	public IEnumerator QuartzmineBuyServer()
	{
		string								Uid							= csStringUtill.GetUniqueKeyCloud();
		
		// Without a unique key no request is made.
		if(Uid != string.Empty)
		{
			WWW								www							= new WWW(
																				"http://api.gameserver.example:8888/"
																			  + "event/gemCrystalGet?"
																			  + "userId="
																			  + Uid
																			  + "&type=buy"
																			);
			yield return www;
			
			// Gems are deducted only after the server replies with no error and a non-empty body.
			if(string.IsNullOrEmpty(www.error) && www.text != string.Empty)
			{
				csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem","10", false);		//잼을 사용했다
				mMainController.RefreshCharge();

				GetCountFromServer();
			}
		}
	}

	private void GetCountFromServer()
	{
		StartCoroutine(QuartzmineCountFromServer());
	}

	private IEnumerator QuartzmineCountFromServer()
	{
		string								Uid							= csStringUtill.GetUniqueKeyCloud();
		
		if(Uid != string.Empty)
		{
			WWW								www							= new WWW(
																				"http://api.gameserver.example:8888/event/gemCrystalList?"
																			  + "userId="
																			  + Uid
																			);
			
			yield return www;
			
			if(www.text != string.Empty)
			{
				JSONObject					JsonTemp					= new JSONObject(www.text);

				// If TOTAL comes back as a JSON string, its ToString keeps the quotes, so they are
				// stripped before RefreshSetting parses the value.
				string						Count						= JsonTemp.GetField("result").GetField("TOTAL").ToString();
				Count														= Count.Replace("\"", string.Empty);

				mCount														= Count;

				RefreshSetting();
			}
		}
	}

	private void RefreshSetting()
	{
		// 카운트
		int				tempCountInt								= int.Parse(mCount);
		// The count is taken as a fraction of 60. For example, 12 gives 0.2 and lights the first
		// mark, 36 gives 0.6 and lights the second, and 60 gives 1.0 and lights the third. Marks
		// are only switched on here, never off.
		float			tempCountFloat								= (float)tempCountInt / 60.0f;
		mCountProgress.value										= tempCountFloat;

		mCountLabel.text											= mCount + "/60";

		// 치크
		if(tempCountFloat >= 0.2f)
		{
			mCheckObj[0].SetActive(true);
		}

		if(tempCountFloat >= 0.6f)
		{
			mCheckObj[1].SetActive(true);
		}

		if(tempCountFloat >= 1.0f)
		{
			mCheckObj[2].SetActive(true);
		}
	}

	public override void ButtonActionClose()
	{
		// Lets the popup controller move to its next event popup before this one is destroyed.
		mMainController.mPopupController.SecondEventPopup();
		UnityEngine.Object.Destroy(gameObject);
	}
}
