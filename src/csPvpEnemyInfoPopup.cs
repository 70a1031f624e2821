using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows the opponent's PvP team: one icon and level a hero, "Icon_Hero_None" for empty slots.
/// </summary>
public class csPvpEnemyInfoPopup : MonoBehaviour
{
	public List<UISprite> mHeroSprite = new List<UISprite>();
	public List<UILabel> mLevelLabel = new List<UILabel>();

	public void ShowPoup(List<Dictionary<string, string>> _enemyInfo)
	{
		gameObject.SetActive(true);
		for (int i = 0; i < mHeroSprite.Count; i++)
		{
			if (i < _enemyInfo.Count)
			{
				mHeroSprite[i].spriteName = csPlayerInfoManager.GetInstance().GetXmlData("Hero", _enemyInfo[i]["Key"], "Icon");
				mLevelLabel[i].text = "Lv." + _enemyInfo[i]["Level"];
			}
			else
			{
				mHeroSprite[i].spriteName = "Icon_Hero_None";
				mLevelLabel[i].text = string.Empty;
			}
		}
	}

	public void ButtonActionClose()
	{
		gameObject.SetActive(false);
	}
}
