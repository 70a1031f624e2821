/*
 * Builds a reward popup when it starts. It reads the stored reward count, shows that many gems and
 * a time text of twice the count, grants the gems through a local mail, clears the reward flag and
 * stamps the current server time. On close it may open the nickname panel or the rank reward panel
 * before destroying itself.
 */
using UnityEngine;

public class csTimeRewardPopup : MonoBehaviour 
{
	public csMainGameController mMainController;
	public UILabel mGemCountLabel;
	public UILabel mTimeLabel;

	// Use this for initialization
	void Start () 
	{
		// The count is stored as "Count_N". For example, "Count_5" shows 5 gems and puts 10 into
		// the [VALUE] slot of the Text_1_601 text.
		string gemCount = csPlayerSecure.GetInstance().GetString("QuitRewardCount");
		gemCount = gemCount.Replace("Count_","");
		int gemCountInt = int.Parse(gemCount);
		mGemCountLabel.text = gemCount;
		string quitTime = (gemCountInt * 2).ToString();
		string textString = LO.UILabelString("Text_1_601");
		textString = textString.Replace("[VALUE]",quitTime.ToString());
		mTimeLabel.text = textString;
		string nameString = LO.UILabelString("Text_1_600");
		// The gems are granted through a local mail; the state is then set to "N" and the server
		// time saved as "Time_" plus the value GetTime returns.
		csSolrofenMailController.AddLocalMail(nameString,nameString,"Gem","1",gemCount);
		csPlayerSecure.GetInstance().SetString("QuitRewardState","N");
		int currentServerTime = csTimerCheckedUtill.GetInstance().GetTime();
		csPlayerSecure.GetInstance().SetString("QuitServerTime","Time_" + currentServerTime);
	}

	public void ButtonActionClose()
	{
		// With no cloud key, both follow-up panels are skipped; the popup is destroyed in every
		// case.
		string userID = csStringUtill.GetUniqueKeyCloud();
		if(userID != string.Empty)
		{
			//닉네임이 있는지 본다
			string nickName = csPlayerSecure.GetInstance().GetString ("UserNickName");
			// An empty name, "-" and "NoName" all count as having no nickname.
			if (nickName == string.Empty || nickName == "-" || nickName == "NoName") {
				mMainController.mPopupState = true;
				GameObject nickNamePanel = csGameObjectManager.GetInstance ().GetGameObjectFromPrefabString ("ui/NickName_Panel", string.Empty);
				nickNamePanel.transform.parent = mMainController.mAnchor_Center;
				nickNamePanel.transform.localScale = new Vector3 (1f, 1f, 1f);	
				nickNamePanel.transform.localPosition = Vector3.zero;
				nickNamePanel.GetComponent<csNickNameCreateController> ().mMainController = mMainController;
			} else {
				// The rank reward panel is considered only when a nickname already exists.
				string rankEndState = csPlayerSecure.GetInstance().GetString("RankEndState");
				if(rankEndState == "Y")
				{
					mMainController.mPopupState = true;
					GameObject rankRewardPanel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/RankRewardPanel",string.Empty);
					rankRewardPanel.transform.parent = mMainController.mAnchor_Center;
					rankRewardPanel.transform.localScale = new Vector3(1f,1.0f,1f);
					rankRewardPanel.transform.localPosition = Vector3.zero;
					rankRewardPanel.GetComponent<csRankRewardController>().mMainController = mMainController;
					rankRewardPanel.GetComponent<csRankRewardController>().ShowRankReward();
				}
			}
			
		}
		Destroy (gameObject);
	}
}
