/*
 * Runs a purchase-count event popup capped at 135. Each purchase costs 10 gems after a
 * confirmation popup, raises a counter stored as "Count_N" in csPlayerSecure and reports the new
 * count to a server. The count is shown as a slider, a "n/135" label and up to five check marks.
 * Closing routes to the next event popup chosen by stored flags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class csValentinePopupController : csEventReceiver 
{
	public csMainGameController mMainController;
	public UILabel mDecLabel;
	public UISlider mCountSlider;
	public UILabel mCountLabel;
	public List<UISprite> mCheckSprite = new List<UISprite>();
	public List<GameObject> mClearObj = new List<GameObject>();

	void OnEnable()
	{
		string tempString = LO.UILabelString ("Text_1_814");
		// The stored end-time text replaces [VALUE] in the description.
		string endTime = csPlayerSecure.GetInstance ().GetString ("EVENT_VALENTINE_EndTime");
		mDecLabel.text = tempString.Replace ("[VALUE]", endTime);
		RefreshPopup ();
	}

	public void RefreshPopup()
	{
		// A missing counter reads as empty and is treated as 0.
		string countString = csPlayerSecure.GetInstance().GetString("ValentineCount");
		countString = countString.Replace("Count_","");
		if (countString == string.Empty) {
			countString = "0";
		}
		int count = int.Parse (countString);
		int maxValue = 135;
		float tempValue = (float)count / (float)maxValue;
		mCountSlider.value = tempValue;
		// Maps progress to five steps by truncating fraction * 10 / 2, e.g. 81 / 135 = 0.6 gives 3
		// check marks and 135 gives 5. Both lists therefore need five entries. This loop only
		// turns marks on and never off.
		int tempInt = (int)((tempValue * 10)/2);
		if(tempInt > 0)
		{
			for(int i  = 0;i < tempInt;i++)
			{
				mCheckSprite[i].spriteName = "Ui_check_On";
				mClearObj[i].SetActive(true);
			}
		}
		mCountLabel.text = count.ToString () + "/135";
	}

	public override void Listener (string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
	{
		// Comes from the confirmation popup. The network is checked again here, and then the order
		// is: deduct the gems, save the new count, post it to the server, and refresh the
		// displays.
		if(_tag == "GemBuyYes")
		{
			if(csTimerCheckedUtill.GetInstance().CheckNetwork())
			{
				csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem","10",false);
				string countString = csPlayerSecure.GetInstance().GetString("ValentineCount");
				countString = countString.Replace("Count_","");
				if (countString == string.Empty) {
					countString = "0";
				}
				int count = int.Parse (countString);
				count += 1;
				csPlayerSecure.GetInstance().SetString("ValentineCount","Count_" + count.ToString());
				ValentineEvent(count.ToString());
				mMainController.RefreshCharge ();
				RefreshPopup ();
			}
		}
	}

	void ValentineEvent(string _count)
	{
		StartCoroutine (ValentineServer (_count));
	}

	/// <summary>
	/// Sends the user key, the new count and the event key as a form post. It waits for the request
	/// to finish without reading the response, and the local count is already saved by then.
	/// </summary>
	public IEnumerator ValentineServer(string _count)
	{
		WWWForm form = new WWWForm ();
		form.AddField ("userId", csStringUtill.GetUniqueKeyCloud ());
		form.AddField ("eventData", _count);
		form.AddField ("eventKey", "EVENT_VALENTINE");
		WWW www = new WWW ("http://api.game.example:8888/event/target", form);
		yield return www;
	}

	/// <summary>
	/// Opens the confirmation popup only when online, below 135 and able to pay 10 gems. At the cap
	/// it shows nothing.
	/// </summary>
	public void ButtonActionBuyItem()
	{
		if (csTimerCheckedUtill.GetInstance ().CheckNetwork ()) {
			int price = 10;
			int tempValue = int.Parse (csCashItemInfoManager.GetInstance ().GetItemCount ("CurrentGem"));
			string countString = csPlayerSecure.GetInstance().GetString("ValentineCount");
			countString = countString.Replace("Count_","");
			if (countString == string.Empty) {
				countString = "0";
			}
			int count = int.Parse (countString);
			if(count < 135)
			{
				if(tempValue >= price)
				{
					GameObject slotBuyPopup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel",string.Empty);
					slotBuyPopup.transform.parent = mMainController.mAnchor_Center;							
					slotBuyPopup.transform.position = Vector3.zero;
					slotBuyPopup.transform.localScale = new Vector3(1f,1f,1f);
					// Registers this controller as the listener, so "GemBuyYes" arrives back in
					// Listener.
					slotBuyPopup.GetComponent<csSlotBuyPopup>().SettingListener(this,LO.UILabelString("Text_1_360"),"GemBuyYes","GemBuyNo",false);
					// Stores the popup in the first empty slot of three; if all three are taken,
					// it is not registered anywhere.
					if (mMainController.mPopupController.mPopupBase_1 == null) {
						mMainController.mPopupController.mPopupBase_1 = slotBuyPopup.GetComponent<csSlotBuyPopup> ();
					} else if (mMainController.mPopupController.mPopupBase_2 == null) {
						mMainController.mPopupController.mPopupBase_2 = slotBuyPopup.GetComponent<csSlotBuyPopup> ();
					} else if (mMainController.mPopupController.mPopupBase_3 == null) {
						mMainController.mPopupController.mPopupBase_3 = slotBuyPopup.GetComponent<csSlotBuyPopup> ();
					}
				}
				else
				{
					mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"),3.0f);
				}
			}
		}
	}

	public void ButtonActionClose()
	{
		// The gem-use event takes priority. Otherwise the Christmas flag picks the Christmas
		// package panel, and with neither flag set the hero event panel opens.
		string gemEvent = csPlayerSecure.GetInstance().GetString("EVENT_GEMUSE");
		if(gemEvent != "Y")
		{
			string xmas2016Event = csPlayerSecure.GetInstance().GetString("EVENT_XMAS2016_BUY");
			if(xmas2016Event != "Y")
			{
				GameObject eventHeroPopupPanel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/EventHeroPopupPanel",string.Empty);
				eventHeroPopupPanel.transform.parent = mMainController.mAnchor_Center;
				eventHeroPopupPanel.transform.localPosition = Vector3.zero;
				eventHeroPopupPanel.transform.localScale = new Vector3(1f,1f,1f);
				mMainController.mPopupController.mEventPopupController = eventHeroPopupPanel.GetComponent<csHeroEventPopupController>();
				mMainController.mPopupController.mEventPopupController.mMainController = mMainController;
			}
			else if(xmas2016Event == "Y")
			{
				GameObject christmasPackagePanel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ChristmasPackagePanel",string.Empty);
				christmasPackagePanel.transform.parent = mMainController.mAnchor_Center;
				christmasPackagePanel.transform.localPosition = Vector3.zero;
				christmasPackagePanel.transform.localScale = new Vector3(1f,1f,1f);
				mMainController.mPopupController.mChristmasEventPopupControll = christmasPackagePanel.GetComponent<csChristmasEventPopupController>();
				mMainController.mPopupController.mChristmasEventPopupControll.mMainController = mMainController;
			}
		}
		else if(gemEvent == "Y")
		{
			GameObject gemUseEventPanel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/EventPopupPanel",string.Empty);
			gemUseEventPanel.transform.parent = mMainController.mAnchor_Center;
			gemUseEventPanel.transform.localPosition = Vector3.zero;
			gemUseEventPanel.transform.localScale = new Vector3(1f,1f,1f);
			mMainController.mPopupController.mGemUseEventController = gemUseEventPanel.GetComponent<csGemUseEventController>();
			mMainController.mPopupController.mGemUseEventController.mMainController = mMainController;
		}
		Destroy (gameObject);
	}
}
