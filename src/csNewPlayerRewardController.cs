using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// New-player reward popup (ui/NewUserCheckPopupPanel), opened by csLoginCheckController while
/// NewPlayerState is "Y". Once a day (the intro resets NewPlayerGetState to "N" each new day) it
/// stamps the next day in NewPlayerGetCount and mails that day's gems (mGemCount, one entry a
/// day); after the last day NewPlayerState goes to "N" and the usual login chain takes over.
/// </summary>
public class csNewPlayerRewardController : MonoBehaviour
{
	public csMainGameController mMainController;
	public List<GameObject> mStampObj = new List<GameObject>();
	public List<int> mGemCount = new List<int>();
	public UILabel mDayLabel;

	void Start()
	{
		string countString = csPlayerSecure.GetInstance().GetString("NewPlayerGetCount").Replace("Count_", string.Empty);
		if (countString == string.Empty)
		{
			countString = "0";
		}
		int count = int.Parse(countString);

		if (csPlayerSecure.GetInstance().GetString("NewPlayerGetState") != "Y" && count < mGemCount.Count)
		{
			count++;
			csPlayerSecure.GetInstance().SetString("NewPlayerGetCount", "Count_" + count.ToString());
			csPlayerSecure.GetInstance().SetString("NewPlayerGetState", "Y");
			csSolrofenMailController.AddLocalMail(LO.UILabelString("Text_1_659"), LO.UILabelString("Text_1_660"), "Gem", "C", mGemCount[count - 1].ToString());

			if (count >= mGemCount.Count)
			{
				csPlayerSecure.GetInstance().SetString("NewPlayerState", "N");
			}
		}

		for (int i = 0; i < mStampObj.Count; i++)
		{
			mStampObj[i].SetActive(i < count);
		}
		mDayLabel.text = count.ToString() + "/" + mGemCount.Count.ToString();
	}

	public void ButtonActionClose()
	{
		mMainController.mPopupState = false;
		Destroy(this.gameObject);
	}
}
