/*
 * Shows a reward track for accumulated in-app purchase points: it fetches the player's point
 * totals from a web service, works out whether a reward tier can be claimed, and draws the
 * progress bar, reward preview and claim button. CustomStart reads the player key and starts
 * InappRewardInfo, which fills the shared tier and point fields and then calls RefreshInfo.
 * ButtonActionGetReward posts a claim for the tier in mGetItemLevel through InappRewardGetItem,
 * which on success runs CustomStart again so the panel reloads. NextLevel and NextPoint hold the
 * same tier table, once as cumulative bounds and once as tier sizes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Valvivel.JSON;

public class csInappChargeRewardPopup : MonoBehaviour {

	public csShopController	mShopController;
	public Transform			mBaseTransform;
	public UIGrid 				mGrid;

	public GameObject 			mCoverObj;
	public GameObject			mInfoPopup;
	/// <summary>
	/// ButtonActionInfoPopup activates the leading entries, one per tier it counts as already
	/// claimed.
	/// </summary>
	public List<GameObject>		mInfoStampObj = new List<GameObject>();
	/// <summary>
	/// Three reward views picked by RefreshInfo: entry 0 is shown with the box sprites, entry 1
	/// with mGemSprite, entry 2 with no sprite change, so at least three entries are needed.
	/// </summary>
	public List<GameObject>		mRewardList = new List<GameObject>();
	public UILabel				mRewardInfoLabel;
	public UILabel				mNextInfoLabel;

	public UISprite				mBoxTopSprite;
	public UISprite				mBoxBottomSprite;
	public UISprite				mGemSprite;
	public UISlider				mChargeBar;
	public UILabel				mChargeLabel;
	public UIButton				mGetButton;
	/// <summary>
	/// Player key used in every request; when empty, mCoverObj stays shown and no request is made.
	/// </summary>
	private string				mUserCode = string.Empty;
	/// <summary>
	/// Server tier as text, sent as "th" when claiming and parsed by the info popup; it stays empty
	/// until InappRewardInfo succeeds.
	/// </summary>
	private string				mGetItemLevel = string.Empty;

	/// <summary>
	/// True only while a reward can be claimed; cleared before a claim is sent so repeated taps
	/// send one request.
	/// </summary>
	private bool				mState = false;
	private int 				mTotalPoint = 0;
	private int					mRemainingPoint = 0;
	/// <summary>
	/// First set to the tier that the total reaches, then overwritten with the server tier for
	/// display.
	/// </summary>
	private int					mNextLevel = 0;
	private int					mServerLevel = 0;
	/// <summary>
	/// Points that make up the displayed tier, written by both NextLevel and NextPoint.
	/// </summary>
	private int					mNextMaxPoint = 0;

	// Use this for initialization
	void Start () {
		CustomStart ();
	}

	public void CustomStart()
	{
		mUserCode = csStringUtill.GetUniqueKeyCloud ();
		Debug.Log ("InappCharge Uid == " + mUserCode );
		if( mUserCode == string.Empty )
		{
			mCoverObj.SetActive( true );
		}
		else
		{
			mCoverObj.SetActive( false );
			StartCoroutine (InappRewardInfo ());
		}
	}

	public void SlotDelete()
	{
		// Reparenting first removes the popup from its current parent at once, because Destroy
		// only takes effect later in the frame.
		this.gameObject.transform.parent = mBaseTransform;
		Destroy (this.gameObject);
	}

	public IEnumerator InappRewardInfo()
	{
		// Requests this player's accumulated in-app points; the coroutine resumes when the
		// response arrives.
		WWW www = new WWW ("http://api.game.valvivel.example:8888/event_accumulate/info?userId=" + mUserCode + "&event_type=inapp");
		yield return www;
		
		if (www != null)
		{
			if( www.text != string.Empty )
			{
				JSONObject JsonTemp = new JSONObject(www.text);
				
				// ToString gives the value as JSON text, so quotes around a string status are
				// stripped before comparing with "1".
				string Status = JsonTemp.GetField("status").ToString();
				Status = Status.Replace("\"", string.Empty);
				if( Status.Equals("1") )
				{
					mGetItemLevel = string.Empty;
					Dictionary<string, string> Info = JsonTemp.GetField("data").ToDictionary();
					mTotalPoint = int.Parse(Info["TOTAL_POINT"]);
					// Compares the tier reached by TOTAL_POINT with the server's NEXT_TH: for
					// example, a total of 130 is below 305, so NextLevel gives 3, and with NEXT_TH
					// 2 a reward is claimable and the button takes the claim sprite.
					mNextLevel = NextLevel(mTotalPoint);
					mServerLevel = int.Parse(Info["NEXT_TH"]);
					if( mNextLevel > mServerLevel )
					{
						mState = true;
						mGetButton.normalSprite = "Ui_Button_Popup_02";
					}
					else
					{
						mState = false;
						mGetButton.normalSprite = "Ui_Button_Popup_01";
					}
					// From here on the panel describes the server tier. NextPoint keeps
					// mNextMaxPoint for tiers outside 1–12, so in that case the size NextLevel
					// just wrote is used, and NextLevel has to run first.
					mNextLevel = mServerLevel;
					mNextMaxPoint = NextPoint(mNextLevel);
					mRemainingPoint = int.Parse(Info["REMAINING_POINT"]);
					// Progress within the tier: REMAINING_POINT 50 in tier 2, which is 80 points,
					// shows "50/80" and sets the bar to 0.625.
					mChargeLabel.text = mRemainingPoint.ToString() + "/" + (mNextMaxPoint).ToString();
					mChargeBar.value = (float)mRemainingPoint / (float)mNextMaxPoint;
					mGetItemLevel = mServerLevel.ToString();
					RefreshInfo();
				}
			}
				
		}
	}

	public void ButtonActionGetReward()
	{
		if( mState )
		{
			mState = false;
			StartCoroutine (InappRewardGetItem ());
		}
	}

	public IEnumerator InappRewardGetItem()
	{
		WWWForm form = new WWWForm ();
		form.AddField ("userId", mUserCode);
		form.AddField ("event_type", "inapp");
		// The claimed tier is the server tier saved by InappRewardInfo.
		form.AddField ("th", mGetItemLevel);
		WWW www = new WWW ("http://api.game.valvivel.example:8888/event_accumulate/getReword", form);
		yield return www;
		
		if (www != null)
		{
			if( www.text != string.Empty )
			{
				JSONObject JsonTemp = new JSONObject(www.text);
				
				string Status = JsonTemp.GetField("status").ToString();
				Status = Status.Replace("\"", string.Empty);
				// Success reloads the whole panel from the server, which recomputes mState and the
				// button sprite.
				if( Status == "1")
				{
					CustomStart();
				}
				// The server message is shown whether or not the claim succeeded.
				string Message = JsonTemp.GetField("message").ToString();
				Message = Message.Replace("\"", string.Empty);
				mShopController.mMainController.ShowSysMessage(Message, 3.0f);
			}
		}
	}

	public void ButtonActionInfoPopup()
	{
		if (!mInfoPopup.activeSelf) {
			mInfoPopup.SetActive (true);
			// Server tier minus one is the number of tiers treated as claimed; mGetItemLevel must
			// already be filled, because int.Parse throws on an empty string.
			int Level = int.Parse(mGetItemLevel) - 1;
			if( mNextLevel == 13 && Level == 11 )
				Level = 12;


			// Turns on the first Level stamps: server tier 4 lights stamps 0 to 2.
			for (int i = 0; i < mInfoStampObj.Count; i++) {
				if(i < Level){
					mInfoStampObj[i].SetActive(true);
				}
			}
		}
	}

	public void ButtonActionCloseInfoPopup()
	{
		if (mInfoPopup.activeSelf) {
			mInfoPopup.SetActive (false);
		}
	}

	/// <summary>
	/// Describes the reward of tier mNextLevel and the one after it. Each label is a localized
	/// reward name followed by the Text_1_84 template with [VALUE] set to the amount. The next
	/// label reuses the filled text and swaps the amount with string.Replace, which also changes
	/// any matching digits elsewhere in that text.
	/// </summary>
	private void RefreshInfo()
	{
		// All three views are hidden first; every branch below shows exactly one.
		mRewardList [0].SetActive (false);
		mRewardList [1].SetActive (false);
		mRewardList [2].SetActive (false);
	
		if (mNextLevel == 1) {
			mRewardList[0].SetActive(true);
			mBoxTopSprite.spriteName ="box_A_2";
			mBoxBottomSprite.spriteName = "box_A_1";
			string Temp = LO.UILabelString("Text_1_84");
			Temp = Temp.Replace("[VALUE]", "1");
			mRewardInfoLabel.text = LO.UILabelString("Text_1_85") + Temp;
			Temp = Temp.Replace("1", "3");
			mNextInfoLabel.text = LO.UILabelString("Text_1_85") + Temp;
		} else if (mNextLevel == 2) {
			mRewardList[0].SetActive(true);
			mBoxTopSprite.spriteName = "box_A_2";
			mBoxBottomSprite.spriteName = "box_A_1";
			string Temp = LO.UILabelString("Text_1_84");
			Temp = Temp.Replace("[VALUE]", "3");
			mRewardInfoLabel.text = LO.UILabelString("Text_1_85") + Temp;
			Temp = Temp.Replace("3", "50");
			mNextInfoLabel.text = LO.UILabelString("Text_1_212") + Temp;
		} else if (mNextLevel == 3) {
			mRewardList[1].SetActive(true);
			mGemSprite.spriteName = "Ui_Icon_Shop_Dia_02";
			string Temp = LO.UILabelString("Text_1_84");
			Temp = Temp.Replace("[VALUE]", "50");
			mRewardInfoLabel.text = LO.UILabelString("Text_1_212") + Temp;
			Temp = Temp.Replace("50", "3");
			mNextInfoLabel.text = LO.UILabelString("Text_1_376") + Temp;
		} else if (mNextLevel == 4) {
			mRewardList[0].SetActive(true);
			mBoxTopSprite.spriteName = "box_S_2";
			mBoxBottomSprite.spriteName ="box_S_1";
			string Temp = LO.UILabelString("Text_1_84");
			Temp = Temp.Replace("[VALUE]", "3");
			mRewardInfoLabel.text = LO.UILabelString("Text_1_376") + Temp;
			// Tier 4 and the tier after it share the amount 3, so the filled text is used
			// unchanged.
			mNextInfoLabel.text = LO.UILabelString("Text_1_378") + Temp;
		} else if (mNextLevel == 5) {
			mRewardList[0].SetActive(true);
			mBoxTopSprite.spriteName = "box_W_2";
			mBoxBottomSprite.spriteName = "box_W_1";
			string Temp = LO.UILabelString("Text_1_84");
			Temp = Temp.Replace("[VALUE]", "3");
			mRewardInfoLabel.text = LO.UILabelString("Text_1_378") +  Temp;
			Temp = Temp.Replace("3", "2");
			mNextInfoLabel.text = LO.UILabelString("Text_1_652") + Temp;
		} else if (mNextLevel == 6) {
			mRewardList[0].SetActive(true);
			mBoxTopSprite.spriteName = "box_A_2";
			mBoxBottomSprite.spriteName = "box_A_1";
			string Temp = LO.UILabelString("Text_1_84");
			Temp = Temp.Replace("[VALUE]", "1");
			mRewardInfoLabel.text = LO.UILabelString("Text_1_652") + Temp;
			Temp = Temp.Replace("1", "1");
			mNextInfoLabel.text = LO.UILabelString("Text_1_702") + Temp;
		} else if (mNextLevel == 7) {
			mRewardList[2].SetActive(true);
			string Temp = LO.UILabelString("Text_1_84");
			Temp = Temp.Replace("[VALUE]", "1");
			mRewardInfoLabel.text = LO.UILabelString("Text_1_702") + Temp;
			Temp = Temp.Replace("1", "800");
			mNextInfoLabel.text = LO.UILabelString("Text_1_212") + Temp;
		} else if (mNextLevel == 8) {
			mRewardList[1].SetActive(true);
			mGemSprite.spriteName = "Ui_Icon_Shop_Dia_02";
			string Temp = LO.UILabelString("Text_1_84");
			Temp = Temp.Replace("[VALUE]", "800");
			mRewardInfoLabel.text = LO.UILabelString("Text_1_212") + Temp;
			Temp = Temp.Replace("800", "4");
			mNextInfoLabel.text = LO.UILabelString("Text_1_703") + Temp;
		} else if (mNextLevel == 9) {
			mRewardList[0].SetActive(true);
			mBoxTopSprite.spriteName = "box_A_2";
			mBoxBottomSprite.spriteName = "box_A_1";
			string Temp = LO.UILabelString("Text_1_84");
			Temp = Temp.Replace("[VALUE]", "4");
			mRewardInfoLabel.text = LO.UILabelString("Text_1_703") + Temp;
			Temp = Temp.Replace("4", "3");
			mNextInfoLabel.text = LO.UILabelString("Text_1_702") + Temp;
		} else if (mNextLevel == 10) {
			mRewardList[2].SetActive(true);
			string Temp = LO.UILabelString("Text_1_84");
			Temp = Temp.Replace("[VALUE]", "3");
			mRewardInfoLabel.text = LO.UILabelString("Text_1_702") + Temp;
			Temp = Temp.Replace("3", "200");
			mNextInfoLabel.text = LO.UILabelString("Text_1_396") + Temp;
		} else if (mNextLevel == 11) {
			mRewardList[1].SetActive(true);
			mGemSprite.spriteName = "Ui_Icon_Shop_Dia_04";
			string Temp = LO.UILabelString("Text_1_84");
			Temp = Temp.Replace("[VALUE]", "200");
			mRewardInfoLabel.text = LO.UILabelString("Text_1_396") + Temp;
			Temp = Temp.Replace("200", "7");
			mNextInfoLabel.text = LO.UILabelString("Text_1_702") + Temp;
		} else if (mNextLevel == 12) {
			mRewardList[2].SetActive(true);
			string Temp = LO.UILabelString("Text_1_84");
			Temp = Temp.Replace("[VALUE]", "7");
			mRewardInfoLabel.text = LO.UILabelString("Text_1_702") + Temp;
			// Tier 12 is the last tier in NextLevel's table, so the next label carries no amount.
			mNextInfoLabel.text = LO.UILabelString("Text_1_704");
		} else {
			// Any tier outside 1–12, such as 13, shows fixed texts with no amount.
			mRewardList [2].SetActive (true);
			mRewardInfoLabel.text = LO.UILabelString ("Text_1_714");
			mNextInfoLabel.text = LO.UILabelString ("Text_1_704");
		}


	}

	/// <summary>
	/// Maps a cumulative total to its tier and stores that tier's size in mNextMaxPoint. Each upper
	/// bound is the previous bound plus the tier size: 40, 40+80=120, 120+185=305, and so on up to
	/// 11995. Any total of 11995 or more gives tier 13 with size 2600.
	/// </summary>
	private int NextLevel(int _total)
	{
		if (_total < 40) {
			mNextMaxPoint = 40;
			return 1;
		} else if (_total < 120) {
			mNextMaxPoint = 80;
			return 2;
		} else if (_total < 305) {
			mNextMaxPoint = 185;
			return 3;
		} else if (_total < 625){
			mNextMaxPoint = 320;
			return 4;
		} else if (_total < 1105) {
			mNextMaxPoint = 480;
			return 5;
		} else if (_total < 1775) {
			mNextMaxPoint = 670;
			return 6;
		} else if (_total < 2665) {
			mNextMaxPoint = 890;
			return 7;
		} else if (_total < 3845) {
			mNextMaxPoint = 1180;
			return 8;
		} else if (_total < 5345) {
			mNextMaxPoint = 1500;
			return 9;
		} else if (_total < 7195) {
			mNextMaxPoint = 1850;
			return 10;
		} else if (_total < 9395) {
			mNextMaxPoint = 2200;
			return 11;
		} else if (_total < 11995) {
			mNextMaxPoint = 2600;
			return 12;
		} else {
			mNextMaxPoint = 2600;
			mRemainingPoint = _total;
			return 13;
		}
	}

	/// <summary>
	/// Returns the point size of tiers 1–12, matching NextLevel; any other level returns whatever
	/// mNextMaxPoint already holds.
	/// </summary>
	private int NextPoint(int _level)
	{
		if (_level == 1) {
			mNextMaxPoint = 40;
		} else if (_level == 2) {
			mNextMaxPoint = 80;
		} else if (_level == 3) {
			mNextMaxPoint = 185;
		} else if (_level == 4) {
			mNextMaxPoint = 320;
		} else if (_level == 5) {
			mNextMaxPoint = 480;
		} else if (_level == 6) {
			mNextMaxPoint = 670;
		} else if (_level == 7) {
			mNextMaxPoint = 890;
		} else if (_level == 8) {
			mNextMaxPoint = 1180;
		} else if (_level == 9) {
			mNextMaxPoint = 1500;
		} else if (_level == 10) {
			mNextMaxPoint = 1850;
		} else if (_level == 11) {
			mNextMaxPoint = 2200;
		} else if (_level == 12) {
			mNextMaxPoint = 2600;
		}
		return mNextMaxPoint;
	}
}
