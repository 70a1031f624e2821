using System;
using System.Collections.Generic;
using UnityEngine;

public class csHeroButtonController : MonoBehaviour
{
	private void OnEnable()
	{
		this.mScrollView.SetDragAmount(0f, 0f, false);
		this.RefreshList(false);
	}

	/// <summary>
	/// Clears each button's server time flag.
	/// </summary>
	public void DieTimeRefresh()
	{
		for (int i = 0; i < this.mListButton.Count; i++)
		{
			this.mListButton[i].mServerTimeState = false;
		}
	}

	/// <summary>
	/// Fills buttons in hero order; _add clears the hero link of each button before it is refilled.
	/// </summary>
	public void RefreshList(bool _add = false)
	{
		this.mHeroInfo = csPlayerInfoManager.GetInstance().GetHeroInfo();
		string @string = csPlayerSecure.GetInstance().GetString("OpenHeroButtonSlotCount");
		// The stored count carries a "Count_" prefix, stripped before display and parsing; a
		// non-numeric value makes int.Parse throw.
		@string = @string.Replace("Count_", string.Empty);
		this.mCountLabel.text = string.Concat(new string[]
		{
			"(",
			this.mHeroInfo.Count.ToString(),
			"/",
			@string,
			")"
		});
		List<GameObject> list = new List<GameObject>();
		// The enemy controller's heroes take precedence over the dragon map's; with neither, no
		// fighting hero is linked from them.
		if (this.mEnemyController != null)
		{
			list = this.mEnemyController.mHeroObj;
		}
		else if (this.mDragonMapController != null)
		{
			list = this.mDragonMapController.mHeroList;
		}
		// num counts buttons already filled, so it matches i while every hero gets a button.
		int num = 0;
		for (int i = 0; i < this.mListButton.Count; i++)
		{
			this.mListButton[i].InvokeReset();
			this.mListButton[i].mListIndex = i;
			if (_add)
			{
				this.mListButton[num].mHeroBase = null;
			}
			if (this.mHeroInfo.Count > i)
			{
				this.mListButton[i].gameObject.SetActive(true);
				string text = this.mHeroInfo[i]["BattleState"];
				if (text != "Battle")
				{
					this.mListButton[num].mHeroInfo = this.mHeroInfo[i];
					this.mListButton[num].mIndex = i;
					this.mListButton[num].mKey = this.mHeroInfo[i]["Key"];
					this.mListButton[num].RefreshInfo();
					num++;
				}
				else if (this.mHeroInfo[i]["BattleState"] == "Battle")
				{
					// A fighting hero is linked both ways: the button gets the hero and the hero
					// gets its button and info index.
					for (int j = 0; j < list.Count; j++)
					{
						csHeroBase component = list[j].GetComponent<csHeroBase>();
						if (component.mHeroKey == this.mHeroInfo[i]["Key"])
						{
							this.mListButton[num].mHeroBase = component;
							component.mIndex = i;
							component.mHeroButton = this.mListButton[num];
						}
					}
					if (this.mMainController.mWantedController != null)
					{
						List<GameObject> mHeroObj = this.mMainController.mWantedController.mHeroObj;
						for (int k = 0; k < mHeroObj.Count; k++)
						{
							csHeroBase component2 = mHeroObj[k].GetComponent<csHeroBase>();
							if (component2.mHeroKey == this.mHeroInfo[i]["Key"])
							{
								this.mListButton[num].mHeroBase = component2;
								component2.mIndex = i;
								component2.mHeroButton = this.mListButton[num];
							}
						}
					}
					this.mListButton[num].mHeroInfo = this.mHeroInfo[i];
					this.mListButton[num].mIndex = i;
					this.mListButton[num].mKey = this.mHeroInfo[i]["Key"];
					this.mListButton[num].RefreshInfo();
					num++;
				}
			}
			else
			{
				// Past the last hero, slots below the stored open count are marked open ("Y") and
				// shown empty; the first slot beyond it shows the unlock option and stops the
				// loop, leaving later buttons as they were.
				int num2 = int.Parse(@string);
				string string2 = csPlayerSecure.GetInstance().GetString("OpenHeroButtonSlot_" + i.ToString());
				if (string2 == string.Empty || string2 == "N")
				{
					if (num2 > i)
					{
						csPlayerSecure.GetInstance().SetString("OpenHeroButtonSlot_" + i.ToString(), "Y");
						this.mListButton[i].gameObject.SetActive(true);
						this.mListButton[i].EmptySlot();
					}
					else
					{
						this.mListButton[i].gameObject.SetActive(true);
						this.mListButton[i].SlotOpen();
						break;
					}
				}
				else
				{
					this.mListButton[i].gameObject.SetActive(true);
					this.mListButton[i].EmptySlot();
				}
			}
		}
	}

	/// <summary>
	/// For each dead hero, the first call stores the current time minus the time already counted as
	/// its reference; later calls add any new elapsed time to the stored "DieTimeIng_" value.
	/// </summary>
	public void DieServerTime()
	{
		this.mHeroInfo = csPlayerInfoManager.GetInstance().GetHeroInfo();
		for (int i = 0; i < this.mHeroInfo.Count; i++)
		{
			if (this.mHeroInfo[i]["BattleState"] == "Die")
			{
				string key = this.mHeroInfo[i]["Key"];
				if (this.mHeroInfo[i]["DieServerTime"] == "0")
				{
					string text = csPlayerSecure.GetInstance().GetString("DieTimeIng_" + key);
					text = text.Replace("Time_", string.Empty);
					// A missing stored time counts as zero elapsed.
					if (text == string.Empty)
					{
						text = "0";
					}
					int num = int.Parse(text);
					int time = csTimerCheckedUtill.GetInstance().GetTime();
					time -= num;
					csPlayerInfoManager.GetInstance().SetHeroInfo(i, "DieServerTime", time.ToString(), false);
				}
				else
				{
					string text2 = csPlayerSecure.GetInstance().GetString("DieTimeIng_" + key);
					text2 = text2.Replace("Time_", string.Empty);
					if (text2 == string.Empty)
					{
						text2 = "0";
					}
					int num2 = int.Parse(text2);
					int time2 = csTimerCheckedUtill.GetInstance().GetTime();
					int num3 = int.Parse(this.mHeroInfo[i]["DieServerTime"]);
					time2 -= num3;
					time2 -= num2;
					// Only forward progress is added, so a clock that moved backwards never lowers
					// the counted time.
					if (time2 > 0)
					{
						num2 += time2;
					}
					csPlayerSecure.GetInstance().SetString("DieTimeIng_" + key, "Time_" + num2.ToString());
				}
			}
		}
	}

	public csMainGameController mMainController;

	public csEnemyCreateController mEnemyController;

	public csDragonMapController mDragonMapController;

	public UILabel mCountLabel;

	public UIScrollView mScrollView;

	public List<csHeroButtonDragDrop> mListButton = new List<csHeroButtonDragDrop>();

	private List<Dictionary<string, string>> mHeroInfo = new List<Dictionary<string, string>>();
}
