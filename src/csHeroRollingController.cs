using UnityEngine;

/// <summary>
/// Panel that reveals the hero a random-hero pack gave: its icon, name and class.
/// </summary>
public class csHeroRollingController : MonoBehaviour
{
	public UISprite mHeroSprite;
	public UILabel mNameLabel;
	public UILabel mClassLabel;

	public void ShowRandomHeroRolling(string _heroKey, string _class)
	{
		string currentLanguage = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
		if(currentLanguage == string.Empty)
		{
			currentLanguage = "kr";
		}

		mHeroSprite.spriteName = csPlayerInfoManager.GetInstance().GetXmlData("Hero", _heroKey, "Icon");
		mNameLabel.text = csPlayerInfoManager.GetInstance().GetXmlData("Hero", _heroKey, "Name_" + currentLanguage);
		mClassLabel.text = _class;
	}

	public void ButtonActionClose()
	{
		Destroy(gameObject);
	}
}
