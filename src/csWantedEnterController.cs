using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Wanted panel of the dungeon popup: shows this week's wanted hero and the health it has left,
/// and spends one dungeon ticket to start the hunt in SceneWanted.
/// </summary>
public class csWantedEnterController : MonoBehaviour
{
	public csMainGameController mMainController;
	public csDungeonPopupController mDungeonController;

	public UISprite mWantedSprite;
	public UILabel mWantedNameLabel;
	public UISlider mWantedHpSlider;
	public UILabel mWantedHpLabel;
	public GameObject mClearObj;

	void OnEnable()
	{
		string key = csPlayerSecure.GetInstance().GetString("WantedKey");
		string lang = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
		if (lang == string.Empty)
		{
			lang = "kr";
		}
		mWantedSprite.spriteName = csPlayerInfoManager.GetInstance().GetXmlData("Hero", key, "Icon");
		mWantedNameLabel.text = csPlayerInfoManager.GetInstance().GetXmlData("Hero", key, "Name_" + lang);

		// "Hp_<n>" left from earlier hunts; empty means untouched.
		int maxHp = int.Parse(csPlayerInfoManager.GetInstance().GetXmlData("Hero", key, "MaxHp"));
		string hp = csPlayerSecure.GetInstance().GetString("WantedHp").Replace("Hp_", string.Empty);
		int currHp = maxHp;
		if (hp != string.Empty)
		{
			currHp = int.Parse(hp);
		}
		mWantedHpSlider.value = (float)currHp / (float)maxHp;
		mWantedHpLabel.text = ((int)(mWantedHpSlider.value * 100)).ToString() + "%";

		mClearObj.SetActive(csPlayerSecure.GetInstance().GetString("WantedClearState") == "Y");
	}

	/// <summary>
	/// A cleared wanted hero cannot be hunted again until the server names a new one.
	/// </summary>
	public void ButtonActionWantedStart()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");
		if (csPlayerSecure.GetInstance().GetString("WantedClearState") == "Y")
		{
			return;
		}
		string ticket = csPlayerSecure.GetInstance().GetString("DungeonTicketCount").Replace("Count_", string.Empty);
		int ticketCount = int.Parse(ticket);
		if (ticketCount >= 1)
		{
			ticketCount--;
			csPlayerSecure.GetInstance().SetString("DungeonTicketCount", "Count_" + ticketCount.ToString());
			csPlayerSecure.GetInstance().SetString("HouseState", "N");
			csPlayerSecure.GetInstance().SetString("DragonState", "N");
			csPlayerSecure.GetInstance().SetString("WantedState", "Y");
			SceneManager.LoadScene("SceneWanted");
		}
		else
		{
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_563"), 3f);
		}
	}

	public void ButtonActionBack()
	{
		gameObject.SetActive(false);
		mDungeonController.mSelectBaseObj.SetActive(true);
	}
}
