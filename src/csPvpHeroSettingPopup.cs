using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// PvP team setup: up to nine team slots (the lobby's list, where a removed hero leaves a null
/// slot) and the player's heroes, party first and then house, to pick from. Picks and removals go
/// through the lobby, and closing saves the team to the server.
/// </summary>
public class csPvpHeroSettingPopup : MonoBehaviour
{
	public csPvpEnterController mPvpEnterController;

	public List<UISprite> mTeamSprite = new List<UISprite>();
	public List<UISprite> mHeroSprite = new List<UISprite>();

	private List<Dictionary<string, string>> mTeamInfo = new List<Dictionary<string, string>>();
	private List<Dictionary<string, string>> mHeroInfo = new List<Dictionary<string, string>>();
	private bool mFirst = false;

	/// <summary>
	/// _first is true when the server holds no team yet; it is handed to ServerSaveData on close.
	/// </summary>
	public void ShowPopup(List<Dictionary<string, string>> _teamInfo, bool _first)
	{
		gameObject.SetActive(true);
		mTeamInfo = _teamInfo;
		mFirst = _first;

		mHeroInfo = new List<Dictionary<string, string>>(csPlayerInfoManager.GetInstance().GetHeroInfo());
		mHeroInfo.AddRange(csPlayerInfoManager.GetInstance().GetHouseHeroInfo());

		RefreshList();
	}

	void RefreshList()
	{
		for (int i = 0; i < mTeamSprite.Count; i++)
		{
			if (i < mTeamInfo.Count && mTeamInfo[i] != null && mTeamInfo[i].Count > 0)
			{
				mTeamSprite[i].spriteName = csPlayerInfoManager.GetInstance().GetXmlData("Hero", mTeamInfo[i]["Key"], "Icon");
			}
			else
			{
				mTeamSprite[i].spriteName = "Icon_Hero_None";
			}
		}
		for (int i = 0; i < mHeroSprite.Count; i++)
		{
			if (i < mHeroInfo.Count)
			{
				mHeroSprite[i].gameObject.SetActive(true);
				mHeroSprite[i].spriteName = csPlayerInfoManager.GetInstance().GetXmlData("Hero", mHeroInfo[i]["Key"], "Icon");
			}
			else
			{
				mHeroSprite[i].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Adds the player's hero at _index. The copy holds what the PvP battle and the lobby's
	/// checks read; the stat roll fields are "0" for a hero that never rolled.
	/// </summary>
	public void ButtonActionAddHero(int _index)
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");
		Dictionary<string, string> hero = mHeroInfo[_index];
		Dictionary<string, string> info = new Dictionary<string, string>();
		info.Add("Key", hero["Key"]);
		info.Add("Level", hero["Level"]);
		info.Add("HeroUpGradeCount", hero["HeroUpGradeCount"]);
		string[] status = { "StatusCount", "StatusHp", "StatusGold", "StatusAtk", "StatusCri" };
		for (int i = 0; i < status.Length; i++)
		{
			if (hero.ContainsKey(status[i]))
			{
				info.Add(status[i], hero[status[i]]);
			}
			else
			{
				info.Add(status[i], "0");
			}
		}
		info.Add("HeroObjName", hero["HeroObjName"]);
		info.Add("AttackTriger", hero["AttackTriger"]);
		if (hero.ContainsKey("SkillKey_3"))
		{
			info.Add("SkillKey_3", hero["SkillKey_3"]);
		}
		mPvpEnterController.SetHeroInfo(info);
	}

	/// <summary>
	/// Removes the hero in team slot _slot; the last hero cannot be removed.
	/// </summary>
	public void ButtonActionSubHero(int _slot)
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");
		if (_slot < mTeamInfo.Count && mPvpEnterController.SubHeroInfo(_slot))
		{
			RefreshList();
		}
	}

	public void ButtonActionClose()
	{
		gameObject.SetActive(false);
		mPvpEnterController.ServerSaveData(mFirst);
	}
}
