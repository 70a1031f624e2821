/*
 * Fills a scrollable list of hero buttons from the player's hero info and keeps death timers for
 * dead heroes. On every enable the scroll is reset and RefreshList runs. RefreshList shows the
 * hero count against the stored open slot count and binds each hero to a button. It links heroes
 * in battle to their field csHeroBase, then marks the remaining buttons as empty or as the next
 * openable slot. DieServerTime updates a stored elapsed time for each dead hero in csPlayerSecure,
 * and DieTimeRefresh clears each button's server time flag.
 */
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

	public void DieTimeRefresh()
	{
		// Clears the flag on every button in the list, including ones with no hero.
		for (int i = 0; i < this.mListButton.Count; i++)
		{
			this.mListButton[i].mServerTimeState = false;
		}
	}

	public void RefreshList(bool _add = false)
	{
		this.mHeroInfo = csPlayerInfoManager.GetInstance().GetHeroInfo();
		string openSlotCount = csPlayerSecure.GetInstance().GetString("OpenHeroButtonSlotCount");
		// Stored as "Count_N"; the prefix is stripped so the bare number shows in the label and
		// later parses as the open slot count.
		openSlotCount = openSlotCount.Replace("Count_", string.Empty);
		this.mCountLabel.text = string.Concat(new string[]
		{
			"(",
			this.mHeroInfo.Count.ToString(),
			"/",
			openSlotCount,
			")"
		});
		List<GameObject> fieldHeroes = new List<GameObject>();
		// The enemy controller wins over the dragon map; with neither, the list stays empty and
		// battle heroes get no field link.
		if (this.mEnemyController != null)
		{
			fieldHeroes = this.mEnemyController.mHeroObj;
		}
		else if (this.mDragonMapController != null)
		{
			fieldHeroes = this.mDragonMapController.mHeroList;
		}
		// buttonIndex counts buttons already filled, so it matches i while every hero gets a button.
		int buttonIndex = 0;
		for (int i = 0; i < this.mListButton.Count; i++)
		{
			this.mListButton[i].InvokeReset();
			this.mListButton[i].mListIndex = i;
			if (_add)
			{
				// With _add, the old field link is cleared first; without it, a button keeps its
				// previous mHeroBase unless a matching field hero replaces it.
				this.mListButton[buttonIndex].mHeroBase = null;
			}
			if (this.mHeroInfo.Count > i)
			{
				this.mListButton[i].gameObject.SetActive(true);
				string battleState = this.mHeroInfo[i]["BattleState"];
				if (battleState != "Battle")
				{
					this.mListButton[buttonIndex].mHeroInfo = this.mHeroInfo[i];
					this.mListButton[buttonIndex].mIndex = i;
					this.mListButton[buttonIndex].mKey = this.mHeroInfo[i]["Key"];
					this.mListButton[buttonIndex].RefreshInfo();
					buttonIndex++;
				}
				else if (this.mHeroInfo[i]["BattleState"] == "Battle")
				{
					// Matching is by hero key and links both ways: the button to the csHeroBase,
					// and the hero back to its button and list index. Every object in the list
					// needs a csHeroBase, or GetComponent returns null and reading mHeroKey
					// throws.
					for (int j = 0; j < fieldHeroes.Count; j++)
					{
						csHeroBase fieldHero = fieldHeroes[j].GetComponent<csHeroBase>();
						if (fieldHero.mHeroKey == this.mHeroInfo[i]["Key"])
						{
							this.mListButton[buttonIndex].mHeroBase = fieldHero;
							fieldHero.mIndex = i;
							fieldHero.mHeroButton = this.mListButton[buttonIndex];
						}
					}
					// Wanted heroes are searched after the field list, so a key match here
					// overrides one found there.
					if (this.mMainController.mWantedController != null)
					{
						List<GameObject> wantedHeroes = this.mMainController.mWantedController.mHeroObj;
						for (int k = 0; k < wantedHeroes.Count; k++)
						{
							csHeroBase wantedHero = wantedHeroes[k].GetComponent<csHeroBase>();
							if (wantedHero.mHeroKey == this.mHeroInfo[i]["Key"])
							{
								this.mListButton[buttonIndex].mHeroBase = wantedHero;
								wantedHero.mIndex = i;
								wantedHero.mHeroButton = this.mListButton[buttonIndex];
							}
						}
					}
					this.mListButton[buttonIndex].mHeroInfo = this.mHeroInfo[i];
					this.mListButton[buttonIndex].mIndex = i;
					this.mListButton[buttonIndex].mKey = this.mHeroInfo[i]["Key"];
					this.mListButton[buttonIndex].RefreshInfo();
					buttonIndex++;
				}
			}
			else
			{
				// Past the last hero, slots below the open count are flagged Y and shown empty.
				// The first slot at or past that count shows SlotOpen and ends the loop, leaving
				// later buttons untouched; e.g. 3 heroes and open count 5 give empty buttons 3 and
				// 4, and SlotOpen on button 5.
				int openSlotNumber = int.Parse(openSlotCount);
				string slotOpenState = csPlayerSecure.GetInstance().GetString("OpenHeroButtonSlot_" + i.ToString());
				if (slotOpenState == string.Empty || slotOpenState == "N")
				{
					if (openSlotNumber > i)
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
					// A slot already flagged with anything other than empty or N shows as empty,
					// whatever the open count.
					this.mListButton[i].gameObject.SetActive(true);
					this.mListButton[i].EmptySlot();
				}
			}
		}
	}

	/// <summary>
	/// For each dead hero, a DieServerTime of "0" becomes now minus the stored elapsed value, which
	/// anchors the death start. Otherwise the stored elapsed value is advanced to now minus that
	/// anchor.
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
					string storedTime = csPlayerSecure.GetInstance().GetString("DieTimeIng_" + key);
					storedTime = storedTime.Replace("Time_", string.Empty);
					// An empty stored value counts as zero; any other non-numeric text left after
					// stripping the prefix makes int.Parse throw.
					if (storedTime == string.Empty)
					{
						storedTime = "0";
					}
					int countedTime = int.Parse(storedTime);
					int time = csTimerCheckedUtill.GetInstance().GetTime();
					// E.g. now 1000 with 30 stored gives an anchor of 970.
					time -= countedTime;
					csPlayerInfoManager.GetInstance().SetHeroInfo(i, "DieServerTime", time.ToString(), false);
				}
				else
				{
					string storedTime = csPlayerSecure.GetInstance().GetString("DieTimeIng_" + key);
					storedTime = storedTime.Replace("Time_", string.Empty);
					if (storedTime == string.Empty)
					{
						storedTime = "0";
					}
					int countedTime = int.Parse(storedTime);
					int newElapsed = csTimerCheckedUtill.GetInstance().GetTime();
					int dieServerTime = int.Parse(this.mHeroInfo[i]["DieServerTime"]);
					// E.g. now 1100, anchor 970 and 30 stored give 100 new, so the stored value
					// becomes 130; a difference of zero or less leaves it unchanged.
					newElapsed -= dieServerTime;
					newElapsed -= countedTime;
					if (newElapsed > 0)
					{
						countedTime += newElapsed;
					}
					csPlayerSecure.GetInstance().SetString("DieTimeIng_" + key, "Time_" + countedTime.ToString());
				}
			}
		}
	}

	public csMainGameController mMainController;

	public csEnemyCreateController mEnemyController;

	public csDragonMapController mDragonMapController;

	public UILabel mCountLabel;

	public UIScrollView mScrollView;

	/// <summary>
	/// The loop bound for RefreshList; heroes beyond the button count get no button.
	/// </summary>
	public List<csHeroButtonDragDrop> mListButton = new List<csHeroButtonDragDrop>();

	/// <summary>
	/// Reloaded at the start of RefreshList and DieServerTime; the rows are read by the keys
	/// BattleState, Key and DieServerTime.
	/// </summary>
	private List<Dictionary<string, string>> mHeroInfo = new List<Dictionary<string, string>>();
}
