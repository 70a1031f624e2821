/*
 * Lets the player choose a nickname through two server round trips. The identify step checks the
 * name's length and asks the server whether the name is free; the create step registers it with
 * the device's unique key. mIdentifyState gates creation: a successful check sets it, and
 * ChangeInput clears it, so editing the name forces a new check.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Valvivel.JSON;


public class csNickNameCreateController : MonoBehaviour {

	public csMainGameController mMainController;
	public UILabel mNickNameLabel;
	public UILabel mNoticeLabel;
	bool mIdentifyState;
	public GameObject mExitObj;
	public bool mPopupSate = false;
	/// <summary>
	/// Only carrier-data or local-network reachability counts as online.
	/// </summary>
	bool CheckNetwork()
	{
		switch(Application.internetReachability)
		{
			case NetworkReachability.ReachableViaCarrierDataNetwork:
			return true;
			case NetworkReachability.ReachableViaLocalAreaNetwork:
			return true;
			default:
			{		
				return false;
			}		
		}
	}
	public void ChangeInput()
	{
		mIdentifyState = false;		
	}
	public void ButtonActionNickNameCreate()
	{
		if(CheckNetwork()){
			if(mIdentifyState)
			{
				StartCoroutine(CreateNickName());
			}
			else
			{
				mNoticeLabel.text = "[FF5219FF]" + LO.UILabelString("Text_1_553"); // 닉네임중복체크를해주세요.
			}
		}
		else
		{
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"), 3f); // 인터넷접속을 확인해주세요.
		}
	}
	public IEnumerator CreateNickName()
	{
		WWWForm form = new WWWForm();
		form.AddField("userId", csStringUtill.GetUniqueKeyCloud());
		form.AddField("userNick", mNickNameLabel.text);
		
		WWW www = new WWW("http://api.game.example:8888/user/nick", form);
		
		yield return www;		

		// Quotes are stripped from the status text before it is compared with "1". Success saves
		// the name locally and closes the panel; any other status shows the exit object.
		JSONObject JsonTemp = new JSONObject(www.text);		
		string Status = JsonTemp.GetField("status").ToString();
		Status = Status.Replace("\"", string.Empty);	
		
		if(Status == "1")
		{
			csPlayerSecure.GetInstance().SetString("UserNickName", mNickNameLabel.text);
			ButtonActionClose();
		}
		else
		{
			mExitObj.SetActive(true);
		}
	}
	public void ButtonActionNickNameIdentify()
	{
		if(CheckNetwork()){
		
			string Name = mNickNameLabel.text;
			// Names of 2 to 8 characters pass.
			if(Name.Length < 2 || Name.Length > 8)
			{
				mNoticeLabel.text = "[FF5219FF]" + LO.UILabelString("Text_1_442");
			}
			else
			{
				string UUID = csStringUtill.GetUniqueKeyCloud();
				// With no unique key, the server check is skipped: the name is marked identified,
				// "-" is saved as the nickname, and the exit object is shown.
				if(UUID != string.Empty)
				{
					StartCoroutine(CheckNickName());
				}
				else
				{
					mNoticeLabel.text = "[FF5219FF]" + LO.UILabelString("Text_1_552");
					mExitObj.SetActive(true);
					mIdentifyState = true;
					csPlayerSecure.GetInstance().SetString("UserNickName", "-");
				}
			}
		}
		else
		{
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"), 3f); // 인터넷접속을 확인해주세요.
		}
	}
	public IEnumerator CheckNickName()
	{
		WWWForm form = new WWWForm();
		form.AddField("userNick", mNickNameLabel.text);
		WWW www = new WWW("http://api.game.example:8888/user/nickCheck", form);
		yield return www;
		
		Debug.Log("Result:" + www.text);		
		JSONObject JsonTemp = new JSONObject(www.text);
		Dictionary<string, string> Info = JsonTemp.ToDictionary();
		
		// The server message is decoded and shown, with one colour tag for success and another for
		// failure.
		if(Info["status"] == "1")
		{
			mIdentifyState = true;
			string Msg = Info["message"];
			Msg = csStringUtill.DecodeEncodedNonAsciiCharacters(Msg);
			mNoticeLabel.text = "[5DA210FF]"+Msg;
		}
		else
		{
			mIdentifyState = false;
			string Msg = Info["message"];
			
			Msg = csStringUtill.DecodeEncodedNonAsciiCharacters(Msg);
			mNoticeLabel.text = "[FF5219FF]"+Msg;			
		}
	}
	/// <summary>
	/// When mPopupSate is set, the main controller's popup flag is left unchanged.
	/// </summary>
	public void ButtonActionClose()
	{
		if(!mPopupSate)
		{
			mMainController.mPopupState = false;
		}
		
		Destroy(this.gameObject);
	}
}
