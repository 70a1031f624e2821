/*
 * Runs one timed PvP battle in Unity between the local player's roster and an opponent's roster.
 * Start loads both sides' hero, item and extra info, and Listener tags move the scene from intro
 * to start to exit. Invoke-scheduled methods then drive the match: HeroCreate/EnemyCreate spawn up
 * to three live units per side, PvPTimeRefresh ticks the clock, and the two HpRefresh methods heal
 * periodically. Each spawn builds its stats in order: HeroValueSetting, then ItemValueAdd, then
 * SkillAllTypeSetting. All three act on the last entry of that side's base list and on the shared
 * mXml row. mGameState is the end-of-match flag; a wipeout, a confirmed home exit or the timer
 * sets it, and GameStateSendFromServer posts the W/L/D result.
 */
using System;
using System.Text;
using UnityEngine;
using System.Collections;
using Valvivel.JSON;
using System.Collections.Generic;

public class csPvPController : csEventReceiver {

	/// <summary>
	/// Multiplier on every unit's max HP in HeroValueSetting. Start overwrites it from the stored
	/// "PvpHpAdd" string with the "Value_" prefix removed, so "Value_10" becomes 10.
	/// </summary>
	public int mHpAddValue = 10;

	/// <summary>
	/// Multiplier on every unit's attack, parsed the same way from "PvpAtkAdd". With 0.1 an attack
	/// of 264 becomes 26 after the int cast; HeroValueSetting then raises any result of 0 or less
	/// to 1.
	/// </summary>
	public float mAtkAddValue = 0.1f;

	public csMainGameController mMainController;

	public UnityEngine.Camera mUiCam;

	public UnityEngine.Camera mMainCam;

	public UnityEngine.Animator mMapMoveAnim;

	public UnityEngine.Animator mMapAnim;

	public UILabel mTimeLabel;

	public GameObject mStartObj;

	public UISprite mHeroEmblem;

	public UISprite mEnemyEmblem;

	/// <summary>
	/// Match length in PvPTimeRefresh ticks, one per second. The clock label shows mEndTime minus
	/// mIngTime, and reaching it triggers point scoring.
	/// </summary>
	private int mEndTime = 180;

	/// <summary>
	/// Live hero units on the field. HeroDie removes dead ones. Once this is empty and the roster
	/// is used up, the match ends as a loss.
	/// </summary>
	public List<GameObject> mHeroObj;

	/// <summary>
	/// Live enemy units, mirrored from mHeroObj. Once this is empty and the enemy roster is used
	/// up, the match ends as a win.
	/// </summary>
	public List<GameObject> mEnemyObj;

	/// <summary>
	/// Bottom HP bars, indexed by roster position. HeroBattle hands slot mCreateHeroIndex to the
	/// new unit.
	/// </summary>
	public List<UISlider> mHeroBottomHpSlider = new List<UISlider>();

	public List<UISprite> mHeroBottomSprite = new List<UISprite>();

	/// <summary>
	/// InitInfoSetting's loop count comes from this list, so the other bottom lists must be at
	/// least this long.
	/// </summary>
	public List<GameObject> mHeroBottomCover = new List<GameObject>();

	public List<UILabel> mHeroBottomStateLabel = new List<UILabel>();

	/// <summary>
	/// Top slot objects for heroes. InitInfoSetting and NextHeroInfoSetting use slot 3 as the
	/// preview of the next roster entry to spawn.
	/// </summary>
	public List<GameObject> mHeroTopObj = new List<GameObject>();

	public List<UISlider> mHeroTopHpSlider = new List<UISlider>();

	public List<UISprite> mHeroTopSprite = new List<UISprite>();

	/// <summary>
	/// One flag per top slot, true while a live unit holds it. HeroBattle takes the first false
	/// slot and HeroDie clears it through the unit's mTopIndex.
	/// </summary>
	public List<bool> mHeroTopState = new List<bool>();

	public List<GameObject> mEnemyTopObj = new List<GameObject>();

	public List<UISlider> mEnemyTopHpSlider = new List<UISlider>();

	public List<UISprite> mEnemyTopSprite = new List<UISprite>();

	/// <summary>
	/// Enemy twin of mHeroTopState, set by NextEnemyInfoSetting and cleared by EnemyDie.
	/// </summary>
	public List<bool> mEnemyTopState = new List<bool>();

	/// <summary>
	/// Selects the "MoveMent" branch in Listener: true loads the house scene, false shows the start
	/// panel.
	/// </summary>
	public bool mSceneMoveState;

	public Animator mSceneMoveAnim;

	public UILabel mHeroNickNameLabel;

	public UILabel mEnemyNickNameLabel;

	public UILabel mKillCountLabel;

	/// <summary>
	/// Grade from the server's result JSON, with quotes stripped. RankUpState compares it with
	/// mMyRank to choose the new-rank text and sprite.
	/// </summary>
	private string mServerRank = string.Empty;

	/// <summary>
	/// Local rank before the match, read in Start from "PvpRank" with "Rank_" removed, e.g.
	/// "Rank_3" becomes "3".
	/// </summary>
	private string mMyRank = string.Empty;

	/// <summary>
	/// Starts as the number of enemies killed and is shown in mKillCountLabel. At timeout
	/// PvPTimeRefresh turns it into the hero's point total.
	/// </summary>
	private int mHeroKillCount;

	/// <summary>
	/// Heroes not yet killed, starting at the roster size. HeroDie keeps it from dropping below
	/// zero.
	/// </summary>
	private int mHeroRemainingCount;

	/// <summary>
	/// Heroes killed by the enemy. At timeout it becomes the enemy's point total.
	/// </summary>
	private int mEnemyKillCount;

	private int mEnemyRemainingCount;

	public UILabel mHeroCount;

	public UILabel mEnemyCount;

	private List<Dictionary<string, string>> mHeroInfo = new List<Dictionary<string, string>>();

	private List<Dictionary<string, string>> mHeroItemInfo = new List<Dictionary<string, string>>();

	private List<Dictionary<string, string>> mHeroEtcInfo = new List<Dictionary<string, string>>();

	/// <summary>
	/// Every hero unit spawned this match, in spawn order; this file only appends to it. The stat
	/// setup methods always act on its last entry, so a unit must be added here before they run.
	/// </summary>
	private List<csHeroBase> mHeroBaseList = new List<csHeroBase>();

	/// <summary>
	/// XML row of the unit being created, shared between the two sides. HeroCreate/EnemyCreate set
	/// it just before HeroBattle/EnemyBattle. HeroValueSetting reads the max-level stats from it,
	/// and ItemValueAdd reads Class, AttackType and Type_kr from it, so it must match the unit in
	/// progress.
	/// </summary>
	private Dictionary<string, string> mXml = new Dictionary<string, string>();

	/// <summary>
	/// Seconds elapsed, counted up by PvPTimeRefresh.
	/// </summary>
	private int mIngTime;

	/// <summary>
	/// Becomes true once the match is decided. Creation and timer ticks check it and stop, and the
	/// end paths check it so only one result is produced.
	/// </summary>
	private bool mGameState;

	private List<Dictionary<string, string>> mEnemyInfo = new List<Dictionary<string, string>>();

	private List<Dictionary<string, string>> mEnemyItemInfo = new List<Dictionary<string, string>>();

	private List<Dictionary<string, string>> mEnemyEtcInfo = new List<Dictionary<string, string>>();

	private List<csHeroBase> mEnemyBaseList = new List<csHeroBase>();

	private Dictionary<string, string> mEnemyXml = new Dictionary<string, string>();

	/// <summary>
	/// Most hero units alive at once. HeroCreate stops rescheduling itself when mCurrentHeroCount
	/// reaches it.
	/// </summary>
	private int mMaxHeroCount = 3;

	/// <summary>
	/// Live hero count, raised on spawn and lowered (floored at 0) in HeroDie.
	/// </summary>
	private int mCurrentHeroCount;

	/// <summary>
	/// Roster index of the next hero to spawn. It only moves forward, so each roster entry spawns
	/// at most once.
	/// </summary>
	private int mCreateHeroIndex;

	/// <summary>
	/// Delay in seconds between spawns and before a replacement after a death.
	/// </summary>
	private float mHeroCreateTime = 5f;

	private int mMaxEnemyCount = 3;

	private int mCurrentEnemyCount;

	private int mCreateEnemyIndex;

	private float mEnemyCreateTime = 5f;

	private float mHeroSkillHpAdd;

	private float mEnemySkillHpAdd;

	private float mHeroItemHpAdd;

	private float mEnemyItemHpAdd;

	/// <summary>
	/// Parent transform for every floating HP bar created in HeroBattle/EnemyBattle.
	/// </summary>
	public Transform mHeroHpbarPanel;

	/// <summary>
	/// Interval in seconds between hero-side periodic heals. Skill_59 sets it to 1, but each new
	/// value only applies from the next Invoke, because the interval is read when the heal is
	/// scheduled.
	/// </summary>
	public float mHeroRefreshHpTime = 6f;

	/// <summary>
	/// Extra fraction added to each hero-side periodic heal, summed from Skill_56. With 0.1, a heal
	/// of 87 gains 8.
	/// </summary>
	public float mHeroRefreshHpAdd;

	public float mEnemyRefreshHpTime = 6f;

	public float mEnemyRefreshHpAdd;

	/// <summary>
	/// Result code sent as the "type" form field: "W", "L" or "D", set by GameWin, GameLose or
	/// GameDraw.
	/// </summary>
	private string mEndGameState = string.Empty;

	/// <summary>
	/// Set while an enemy-side adjustment from Skill_81 is active. Every enemy unit spawned while
	/// it is set gets +0.5 mAttackSpeed in EnemyBattle.
	/// </summary>
	private bool mSkill81AttSpdDown;

	/// <summary>
	/// Hero-side twin of mSkill81AttSpdDown, applied to hero units in HeroBattle and in
	/// HeroAttSpdDwonSetting.
	/// </summary>
	private bool mSkill81AttSpdDownHero;

	private void Start()
	{
		csBGMManager.PlayBGM("BGM_Renich_Mi_changa");
		// Marks a PvP match as in progress. GameStateSendFromServer sets it back to "N" once the
		// server accepts the result.
		csPlayerSecure.GetInstance().SetString("PvpGameState", "Y");
		this.mHeroNickNameLabel.text = csPlayerSecure.GetInstance().GetString("UserNickName");
		this.mEnemyNickNameLabel.text = csPlayerSecure.GetInstance().GetString("PvpUserNick");
		// int.Parse throws if the stored value isn't an integer after "Value_" is removed, which
		// would stop Start before any setup below runs.
		this.mHpAddValue = int.Parse(csPlayerSecure.GetInstance().GetString("PvpHpAdd").Replace("Value_", string.Empty));
		this.mAtkAddValue = float.Parse(csPlayerSecure.GetInstance().GetString("PvpAtkAdd").Replace("Value_", string.Empty));
		// Each side's data comes in three lists. "Hero" is the roster in spawn order, "Item" is
		// the equipped items, and "Etc" is read only at index 0 for item levels and emblem.
		this.mHeroInfo = csGameInfoController.GetInstance().GetPvpHeroInfo("Hero");
		this.mHeroItemInfo = csGameInfoController.GetInstance().GetPvpHeroInfo("Item");
		this.mHeroEtcInfo = csGameInfoController.GetInstance().GetPvpHeroInfo("Etc");
		this.mEnemyInfo = csGameInfoController.GetInstance().GetPvpEnemyInfo("Hero");
		this.mEnemyItemInfo = csGameInfoController.GetInstance().GetPvpEnemyInfo("Item");
		this.mEnemyEtcInfo = csGameInfoController.GetInstance().GetPvpEnemyInfo("Etc");
		this.mMapMoveAnim.SetTrigger("Off");
		// Must follow the Get*Info calls because it sizes the counters and icons from mHeroInfo
		// and mEnemyInfo.
		this.InitInfoSetting();
		this.mMyRank = csPlayerSecure.GetInstance().GetString("PvpRank").Replace("Rank_", string.Empty);
	}

	/// <summary>
	/// Resets counters and fills slot icons before the match. Roster entry 0 goes to top slot 0,
	/// and entry 1 goes to top slot 3, the next-in-line preview. Bottom slots past the roster get
	/// the "Icon_Hero_None" look and a cover. Example: an enemy with one hero has top slot 1 and
	/// preview slot 3 hidden; a hero roster of one hides slot 3.
	/// </summary>
	private void InitInfoSetting()
	{
		this.mKillCountLabel.text = "0";
		this.mHeroKillCount = 0;
		this.mEnemyKillCount = 0;
		this.mHeroRemainingCount = this.mHeroInfo.Count;
		this.mEnemyRemainingCount = this.mEnemyInfo.Count;
		this.mHeroCount.text = this.mHeroRemainingCount.ToString();
		this.mEnemyCount.text = this.mEnemyRemainingCount.ToString();
		for (int i = 0; i < this.mHeroBottomCover.Count; i++)
		{
			if (i < this.mHeroInfo.Count)
			{
				this.mHeroBottomSprite[i].spriteName = csPlayerInfoManager.GetInstance().GetXmlData("Hero", this.mHeroInfo[i]["Key"], "SlotIcon");
				if (i < 2)
				{
					// The top row holds slot 0 for the first unit and slot 3 for the next-in-line
					// preview, so roster index 1 is mapped to 3.
					int topSlot = i;
					if (topSlot == 1)
					{
						topSlot = 3;
					}
					this.mHeroTopSprite[topSlot].spriteName = csPlayerInfoManager.GetInstance().GetXmlData("Hero", this.mHeroInfo[i]["Key"], "SlotIcon");
				}
			}
			else
			{
				this.mHeroBottomSprite[i].spriteName = "Icon_Hero_None";
				this.mHeroBottomHpSlider[i].value = 0f;
				this.mHeroBottomCover[i].SetActive(true);
				this.mHeroBottomStateLabel[i].text = "None";
				if (i < 2)
				{
					this.mHeroTopObj[3].SetActive(false);
				}
			}
			if (i < 2)
			{
				if (i < this.mEnemyInfo.Count)
				{
					int topSlot = i;
					if (topSlot == 1)
					{
						topSlot = 3;
					}
					this.mEnemyTopSprite[topSlot].spriteName = csPlayerInfoManager.GetInstance().GetXmlData("Hero", this.mEnemyInfo[i]["Key"], "SlotIcon");
				}
				else
				{
					this.mEnemyTopObj[i].SetActive(false);
					// With fewer than two enemies there is no next enemy to preview, so slot 3 is
					// hidden as well.
					if (this.mEnemyInfo.Count < 2)
					{
						this.mEnemyTopObj[3].SetActive(false);
					}
				}
			}
		}
	}

	/// <summary>
	/// Runs from HeroBattle once a top slot is chosen. It first updates preview slot 3 to show
	/// roster entry _nextIndex at full HP, or hides it when the roster has no such entry. Then, if
	/// _createIndex is inside the roster, it shows slot _topIndex, gives it the new unit's icon and
	/// a full bar, and marks it occupied. Example: roster 3, create 2, next 3 hides the preview and
	/// fills the slot with hero 2.
	/// </summary>
	private void NextHeroInfoSetting(int _topIndex, int _createIndex, int _nextIndex)
	{
		if (_nextIndex >= this.mHeroInfo.Count || this.mHeroInfo.Count <= _nextIndex)
		{
			this.mHeroTopObj[3].SetActive(false);
		}
		else
		{
			this.mHeroTopSprite[3].spriteName = csPlayerInfoManager.GetInstance().GetXmlData("Hero", this.mHeroInfo[_nextIndex]["Key"], "SlotIcon");
			this.mHeroTopHpSlider[3].value = 1f;
		}
		if (_createIndex >= this.mHeroInfo.Count)
		{
			return;
		}
		if (!this.mHeroTopObj[_topIndex].activeSelf)
		{
			this.mHeroTopObj[_topIndex].SetActive(true);
		}
		this.mHeroTopSprite[_topIndex].spriteName = csPlayerInfoManager.GetInstance().GetXmlData("Hero", this.mHeroInfo[_createIndex]["Key"], "SlotIcon");
		this.mHeroTopHpSlider[_topIndex].value = 1f;
		this.mHeroTopState[_topIndex] = true;
	}

	/// <summary>
	/// Enemy mirror of NextHeroInfoSetting. It hides the preview for negative or out-of-range
	/// _nextIndex and returns early when _createIndex is negative. The upper bound of _createIndex
	/// is ensured by EnemyCreate's roster check.
	/// </summary>
	private void NextEnemyInfoSetting(int _topIndex, int _createIndex, int _nextIndex)
	{
		if (_nextIndex <= -1 || this.mEnemyInfo.Count <= _nextIndex)
		{
			this.mEnemyTopObj[3].SetActive(false);
		}
		else
		{
			this.mEnemyTopSprite[3].spriteName = csPlayerInfoManager.GetInstance().GetXmlData("Hero", this.mEnemyInfo[_nextIndex]["Key"], "SlotIcon");
			this.mEnemyTopHpSlider[3].value = 1f;
		}
		if (_createIndex <= -1)
		{
			return;
		}
		if (!this.mEnemyTopObj[_topIndex].activeSelf)
		{
			this.mEnemyTopObj[_topIndex].SetActive(true);
		}
		this.mEnemyTopSprite[_topIndex].spriteName = csPlayerInfoManager.GetInstance().GetXmlData("Hero", this.mEnemyInfo[_createIndex]["Key"], "SlotIcon");
		this.mEnemyTopHpSlider[_topIndex].value = 1f;
		this.mEnemyTopState[_topIndex] = true;
	}

	/// <summary>
	/// Receives UI event tags from popups and animations and routes them to scene changes, match
	/// start or match end.
	/// </summary>
	public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
	{
		if (_tag == "MoveMent")
		{
			// The first "MoveMent" call, with the flag false, shows both rank emblems and the
			// start panel and hides the move animation object. With the flag true it writes the
			// house-scene flags and leaves.
			if (this.mSceneMoveState)
			{
				csPlayerSecure.GetInstance().SetString("HouseState", "Y");
				csPlayerSecure.GetInstance().SetString("WantedState", "N");
				csPlayerSecure.GetInstance().SetString("DragonState", "N");
				UnityEngine.SceneManagement.SceneManager.LoadScene("SceneHouse");
			}
			else
			{
				csBGMManager.PlayEffect("Start");
				this.mHeroEmblem.spriteName = csPlayerSecure.GetInstance().GetString("HeroRankSprite");
				this.mEnemyEmblem.spriteName = csPlayerSecure.GetInstance().GetString("EnemyRankSprite");
				this.mStartObj.SetActive(true);
				this.mSceneMoveAnim.gameObject.SetActive(false);
			}
		}
		else if (_tag == "GameStart")
		{
			this.mStartObj.SetActive(false);
			// The clock starts one second later. mIsPlay is set so the home button asks for
			// confirmation from now on.
			base.Invoke("PvPTimeRefresh", 1f);
			this.mIsPlay = true;
			// Both first units spawn right away in PvPSetting; later ones follow by Invoke.
			this.PvPSetting();
		}
		else if (_tag == "ExitYes")
		{
			// Both exit tags leave for the house scene directly, without scoring or sending a
			// result.
			this.TimeOverGameEnd();
		}
		else if (_tag == "TimeOver")
		{
			this.TimeOverGameEnd();
		}
		else if (_tag == "GoToHome")
		{
			// Reached when the home-exit popup is confirmed. It counts as a loss, and the
			// mGameState guard makes sure only one result is sent.
			if (!this.mGameState)
			{
				// Units are reset before the flag is set and the clock is cancelled, so nothing
				// keeps fighting while the loss is processed.
				this.HeroStop();
				this.mGameState = true;
				if (base.IsInvoking("PvPTimeRefresh"))
				{
					base.CancelInvoke("PvPTimeRefresh");
				}
				this.GameLose();
			}
		}
	}

	/// <summary>
	/// Starts the battle in a fixed order: first unit of each side, then the periodic heal timers.
	/// The heal timers need mEnemyEtcInfo, which Start has already loaded.
	/// </summary>
	public void PvPSetting()
	{
		this.HeroCreate();
		this.EnemyCreate();
		this.BattleHeroHpRefreshSetting();
	}

	/// <summary>
	/// Spawns the next roster hero when the match is running, fewer than mMaxHeroCount are alive
	/// and the roster has entries left. It then reschedules itself every mHeroCreateTime seconds
	/// until the cap is reached. Example with roster 5: heroes 0, 1 and 2 spawn at 0s, 5s and 10s;
	/// when one dies, HeroDie schedules hero 3 five seconds later.
	/// </summary>
	public void HeroCreate()
	{
		if (this.mGameState)
		{
			return;
		}
		if (this.mCurrentHeroCount >= this.mMaxHeroCount)
		{
			return;
		}
		if (this.mCreateHeroIndex >= this.mHeroInfo.Count)
		{
			return;
		}
		// mXml is set before HeroBattle because HeroValueSetting and ItemValueAdd read the
		// max-level stats and class data from it.
		this.mXml = csPlayerInfoManager.GetInstance().GetXmlData("Hero", this.mHeroInfo[this.mCreateHeroIndex]["Key"]);
		string objName = this.mHeroInfo[this.mCreateHeroIndex]["HeroObjName"];
		// Swaps the two generic character prefab paths for their PvP variants. Any other path is
		// used as stored.
		if (objName == "char/Character_Base")
		{
			objName = "char/PvpCharacter_Base";
		}
		else if (objName == "char/CharacterArrow_Base")
		{
			objName = "char/PvpCharacterArrow_Base";
		}
		this.HeroBattle(objName);
		// The counters move only after HeroBattle, which reads mCreateHeroIndex to pick the roster
		// entry and the bottom HP bar.
		this.mCurrentHeroCount++;
		this.mCreateHeroIndex++;
		// The IsInvoking check stops two pending HeroCreate calls from stacking when HeroDie has
		// already scheduled one.
		if (this.mCurrentHeroCount < this.mMaxHeroCount && !base.IsInvoking("HeroCreate"))
		{
			base.Invoke("HeroCreate", this.mHeroCreateTime);
		}
	}

	/// <summary>
	/// Enemy mirror of HeroCreate, using the enemy prefab variants. It also writes the shared mXml
	/// field, because the stat methods read only that field.
	/// </summary>
	public void EnemyCreate()
	{
		if (this.mGameState)
		{
			return;
		}
		if (this.mCurrentEnemyCount >= this.mMaxEnemyCount)
		{
			return;
		}
		if (this.mCreateEnemyIndex >= this.mEnemyInfo.Count)
		{
			return;
		}
		this.mXml = csPlayerInfoManager.GetInstance().GetXmlData("Hero", this.mEnemyInfo[this.mCreateEnemyIndex]["Key"]);
		string objName = this.mEnemyInfo[this.mCreateEnemyIndex]["HeroObjName"];
		if (objName == "char/Character_Base")
		{
			objName = "char/EnemyPvpCharacter_Base";
		}
		else if (objName == "char/CharacterArrow_Base")
		{
			objName = "char/EnemyPvpArrow_Base";
		}
		this.EnemyBattle(objName);
		this.mCurrentEnemyCount++;
		this.mCreateEnemyIndex++;
		if (this.mCurrentEnemyCount < this.mMaxEnemyCount && !base.IsInvoking("EnemyCreate"))
		{
			base.Invoke("EnemyCreate", this.mEnemyCreateTime);
		}
	}

	/// <summary>
	/// Handles a hero unit's death. It credits the enemy with a kill, lowers the remaining label,
	/// frees the unit's top slot and drops it from mHeroObj. If roster entries remain, it schedules
	/// a replacement; if none remain and no heroes are alive, it ends the match as a loss.
	/// </summary>
	public void HeroDie(GameObject _obj)
	{
		this.mEnemyKillCount++;
		if (this.mHeroRemainingCount > 0)
		{
			this.mHeroRemainingCount--;
			this.mHeroCount.text = this.mHeroRemainingCount.ToString();
		}
		this.mCurrentHeroCount--;
		// mTopIndex was assigned in HeroBattle when the unit claimed a free top slot.
		int topIndex = _obj.GetComponent<csHeroBase>().mTopIndex;
		this.mHeroTopState[topIndex] = false;
		if (this.mHeroObj.Contains(_obj))
		{
			this.mHeroObj.Remove(_obj);
		}
		if (this.mCurrentHeroCount < 0)
		{
			this.mCurrentHeroCount = 0;
		}
		// The decision uses the creation index, not the live count, so a dead unit is replaced
		// only while the roster still has unspawned entries.
		if (this.mCreateHeroIndex < this.mHeroInfo.Count)
		{
			if (!base.IsInvoking("HeroCreate"))
			{
				base.Invoke("HeroCreate", this.mHeroCreateTime);
			}
		}
		else if (this.mHeroObj.Count == 0)
		{
			if (!this.mGameState)
			{
				this.mGameState = true;
				if (base.IsInvoking("PvPTimeRefresh"))
				{
					base.CancelInvoke("PvPTimeRefresh");
				}
				this.GameLose();
			}
		}
	}

	/// <summary>
	/// Enemy mirror of HeroDie. It also refreshes the kill label, which shows only the hero side's
	/// kills, and ends the match as a win when the enemy side is wiped out.
	/// </summary>
	public void EnemyDie(GameObject _obj)
	{
		this.mHeroKillCount++;
		this.mKillCountLabel.text = this.mHeroKillCount.ToString();
		if (this.mEnemyRemainingCount > 0)
		{
			this.mEnemyRemainingCount--;
			this.mEnemyCount.text = this.mEnemyRemainingCount.ToString();
		}
		this.mCurrentEnemyCount--;
		int topIndex = _obj.GetComponent<csHeroBase>().mTopIndex;
		this.mEnemyTopState[topIndex] = false;
		if (this.mEnemyObj.Contains(_obj))
		{
			this.mEnemyObj.Remove(_obj);
		}
		if (this.mCurrentEnemyCount < 0)
		{
			this.mCurrentEnemyCount = 0;
		}
		if (this.mCreateEnemyIndex < this.mEnemyInfo.Count)
		{
			if (!base.IsInvoking("EnemyCreate"))
			{
				base.Invoke("EnemyCreate", this.mEnemyCreateTime);
			}
		}
		else if (this.mEnemyObj.Count == 0)
		{
			if (!this.mGameState)
			{
				this.mGameState = true;
				if (base.IsInvoking("PvPTimeRefresh"))
				{
					base.CancelInvoke("PvPTimeRefresh");
				}
				this.GameWin();
			}
		}
	}

	/// <summary>
	/// Spawns a hero unit on the left side at (-1.6, 0.02) with scale 0.26 and sets it up. The
	/// component is added to mHeroBaseList first, so index Count-1 is this unit. HeroValueSetting
	/// and SkillAllTypeSetting rely on the same last-entry rule to find it.
	/// </summary>
	private void HeroBattle(string _objName)
	{
		GameObject heroObject = null;
		heroObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(_objName, string.Empty);
		heroObject.transform.localScale = new UnityEngine.Vector3(0.26f, 0.26f, 1f);
		heroObject.transform.position = new UnityEngine.Vector3(-1.6f, 0.02f, 0f);
		this.mHeroBaseList.Add(heroObject.GetComponent<csHeroBase>());
		int index = this.mHeroBaseList.Count - 1;
		// Four values from the first "Etc" entry, in a fixed order the unit receives as
		// mHeroEtcInfo. A missing key throws KeyNotFoundException.
		List<string> etcList = new List<string>();
		etcList.Add(this.mHeroEtcInfo[0]["Item_12_Level"]);
		etcList.Add(this.mHeroEtcInfo[0]["Item_03_Level"]);
		etcList.Add(this.mHeroEtcInfo[0]["Item_2_02_Level"]);
		etcList.Add(this.mHeroEtcInfo[0]["Pet_2_EquipState"]);
		this.mHeroBaseList[index].mHeroEtcInfo = etcList;
		this.mHeroBaseList[index].mUiCam = this.mUiCam;
		this.mHeroBaseList[index].mMainCam = this.mMainCam;
		this.mHeroBaseList[index].mMainController = this.mMainController;
		this.mHeroBaseList[index].mHeroKey = this.mHeroInfo[this.mCreateHeroIndex]["Key"];
		// These three keys are marked "Angel", which ItemValueAdd checks for item type 100.
		if (this.mHeroInfo[this.mCreateHeroIndex]["Key"] == "Hero_68" || this.mHeroInfo[this.mCreateHeroIndex]["Key"] == "Hero_72" || this.mHeroInfo[this.mCreateHeroIndex]["Key"] == "Hero_76")
		{
			this.mHeroBaseList[index].mHeroType = "Angel";
		}
		this.mHeroBaseList[index].mWantedState = false;
		// Stats, items and team skills are applied here, before Setting() and before the unit
		// joins mHeroObj.
		string targetValue = this.HeroValueSetting(this.mHeroInfo[this.mCreateHeroIndex], false);
		this.mHeroBaseList[index].mAnimation.mPackerString = csPlayerInfoManager.GetInstance().GetXmlData("Hero", this.mHeroInfo[this.mCreateHeroIndex]["Key"], "Packer");
		this.mHeroBaseList[index].Setting();
		// Bottom bar chosen by roster index; top bar chosen by the first free top slot below.
		this.mHeroBaseList[index].mBottomHpBar = this.mHeroBottomHpSlider[this.mCreateHeroIndex];
		for (int i = 0; i < this.mHeroTopState.Count; i++)
		{
			if (!this.mHeroTopState[i])
			{
				this.mHeroBaseList[index].mTopIndex = i;
				this.mHeroBaseList[index].mTopHpBar = this.mHeroTopHpSlider[i];
				this.NextHeroInfoSetting(i, this.mCreateHeroIndex, this.mCreateHeroIndex + 1);
				break;
			}
		}
		// The unit joins mHeroObj only now. The SkillAllTypeSetting pass inside HeroValueSetting
		// therefore saw only the allies already alive, which is why it also applies each effect to
		// the new unit separately.
		this.mHeroObj.Add(heroObject);
		// A floating HP bar that follows the unit in screen space using both cameras. Its money
		// display is turned off in PvP.
		GameObject hpBarObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HeroHpBar", string.Empty);
		hpBarObj.transform.parent = this.mHeroHpbarPanel;
		hpBarObj.transform.localScale = new UnityEngine.Vector3(1f, 1f, 1f);
		hpBarObj.transform.position = UnityEngine.Vector3.zero;
		hpBarObj.GetComponent<csHeroProgressBarController>().target = heroObject.transform;
		hpBarObj.GetComponent<csHeroProgressBarController>().gameCamera = this.mMainCam;
		hpBarObj.GetComponent<csHeroProgressBarController>().uiCamera = this.mUiCam;
		hpBarObj.GetComponent<csHeroProgressBarController>().mMoneyObj.SetActive(false);
		this.mHeroBaseList[index].mProgressController = hpBarObj.GetComponent<csHeroProgressBarController>();
		this.mHeroBaseList[index].HeroMoneyAdd();
		this.mHeroBaseList[index].HeroHpItemAdd(true);
		// A unit that spawns while the Skill_81 effect is active gets the same +0.5 that
		// HeroAttSpdDwonSetting gave the units already on the field.
		if (this.mSkill81AttSpdDownHero)
		{
			this.mHeroBaseList[index].mAttackSpeed += 0.5f;
		}
		// Emblem "5" adds the emblem table's Value as a flat amount to the unit's skill chance.
		if (this.mHeroEtcInfo[0]["Emblem"] == "5")
		{
			int emblemSkillPer = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Emblem", "5", "Value"));
			this.mHeroBaseList[index].mSkillPer += (float)emblemSkillPer;
		}
	}

	/// <summary>
	/// Enemy mirror of HeroBattle: spawns on the right at (1.6, 0.02), sets mWantedState true and
	/// mCurrentDir false, and gets no bottom HP bar.
	/// </summary>
	private void EnemyBattle(string _objName)
	{
		GameObject enemyObject = null;
		enemyObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(_objName, string.Empty);
		enemyObject.transform.localScale = new UnityEngine.Vector3(0.26f, 0.26f, 1f);
		enemyObject.transform.position = new UnityEngine.Vector3(1.6f, 0.02f, 0f);
		this.mEnemyBaseList.Add(enemyObject.GetComponent<csHeroBase>());
		int index = this.mEnemyBaseList.Count - 1;
		List<string> etcList = new List<string>();
		etcList.Add(this.mEnemyEtcInfo[0]["Item_12_Level"]);
		etcList.Add(this.mEnemyEtcInfo[0]["Item_03_Level"]);
		etcList.Add(this.mEnemyEtcInfo[0]["Item_2_02_Level"]);
		etcList.Add(this.mEnemyEtcInfo[0]["Pet_2_EquipState"]);
		this.mEnemyBaseList[index].mHeroEtcInfo = etcList;
		this.mEnemyBaseList[index].mUiCam = this.mUiCam;
		this.mEnemyBaseList[index].mMainCam = this.mMainCam;
		this.mEnemyBaseList[index].mMainController = this.mMainController;
		this.mEnemyBaseList[index].mHeroKey = this.mEnemyInfo[this.mCreateEnemyIndex]["Key"];
		if (this.mEnemyInfo[this.mCreateEnemyIndex]["Key"] == "Hero_68" || this.mEnemyInfo[this.mCreateEnemyIndex]["Key"] == "Hero_72" || this.mEnemyInfo[this.mCreateEnemyIndex]["Key"] == "Hero_76")
		{
			this.mEnemyBaseList[index].mHeroType = "Angel";
		}
		this.mEnemyBaseList[index].mWantedState = true;
		this.mEnemyBaseList[index].mCurrentDir = false;
		string targetValue = this.HeroValueSetting(this.mEnemyInfo[this.mCreateEnemyIndex], true);
		this.mEnemyBaseList[index].mAnimation.mPackerString = csPlayerInfoManager.GetInstance().GetXmlData("Hero", this.mEnemyInfo[this.mCreateEnemyIndex]["Key"], "Packer");
		this.mEnemyBaseList[index].Setting();
		for (int i = 0; i < this.mEnemyTopState.Count; i++)
		{
			if (!this.mEnemyTopState[i])
			{
				this.mEnemyBaseList[index].mTopIndex = i;
				this.mEnemyBaseList[index].mTopHpBar = this.mEnemyTopHpSlider[i];
				this.NextEnemyInfoSetting(i, this.mCreateEnemyIndex, this.mCreateEnemyIndex + 1);
				break;
			}
		}
		this.mEnemyObj.Add(enemyObject);
		GameObject hpBarObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HeroHpBar", string.Empty);
		hpBarObj.transform.parent = this.mHeroHpbarPanel;
		hpBarObj.transform.localScale = new UnityEngine.Vector3(1f, 1f, 1f);
		hpBarObj.transform.position = UnityEngine.Vector3.zero;
		hpBarObj.GetComponent<csHeroProgressBarController>().target = enemyObject.transform;
		hpBarObj.GetComponent<csHeroProgressBarController>().gameCamera = this.mMainCam;
		hpBarObj.GetComponent<csHeroProgressBarController>().uiCamera = this.mUiCam;
		hpBarObj.GetComponent<csHeroProgressBarController>().mMoneyObj.SetActive(false);
		this.mEnemyBaseList[index].mProgressController = hpBarObj.GetComponent<csHeroProgressBarController>();
		this.mEnemyBaseList[index].HeroMoneyAdd();
		this.mEnemyBaseList[index].HeroHpItemAdd(true);
		if (this.mSkill81AttSpdDown)
		{
			this.mEnemyBaseList[index].mAttackSpeed += 0.5f;
		}
		// The local player's emblem "3" weakens each enemy at spawn. Max and current HP both drop
		// by the emblem rate. Example: mMaxHp 1000 at rate 0.15 loses 150, leaving 850.
		if (this.mHeroEtcInfo[0]["Emblem"] == "3")
		{
			int reduceHp = this.mEnemyBaseList[index].mMaxHp;
			float emblemRate = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Emblem", "3", "Value"));
			reduceHp = (int)((float)reduceHp * emblemRate);
			this.mEnemyBaseList[index].mMaxHp -= reduceHp;
			this.mEnemyBaseList[index].mCurrHp -= reduceHp;
		}
	}

	/// <summary>
	/// Runs once per second through Invoke. It advances the clock and, at mEndTime, decides the
	/// match by points. Each side scores kills × 120 plus the percent of HP its opponent has lost
	/// in the first three top slots, each truncated. Example: 2 kills = 240; enemy slots at 0.5, 1
	/// and 0.75 add 50 + 0 + 25, for 315. More points wins and equal points draws.
	/// </summary>
	private void PvPTimeRefresh()
	{
		// A CancelInvoke elsewhere may miss an already running tick, so the flag is checked again
		// here.
		if (this.mGameState)
		{
			return;
		}
		this.mIngTime++;
		this.WantedTimeLabelSetting(this.mIngTime);
		// The tick reschedules itself only while time remains. On the last tick it scores instead.
		if (this.mIngTime < this.mEndTime)
		{
			base.Invoke("PvPTimeRefresh", 1f);
		}
		else if (!this.mGameState)
		{
			this.mGameState = true;
			this.HeroStop();
			this.mHeroKillCount *= 120;
			this.mEnemyKillCount *= 120;
			int heroDamagePoint = 0;
			int enemyDamagePoint = 0;
			// Slots are read only up to each roster's size, so an empty slot of a small roster is
			// skipped rather than counted as 100 lost.
			for (int i = 0; i < 3; i++)
			{
				if (i < this.mEnemyInfo.Count)
				{
					float enemyHpLost = this.mEnemyTopHpSlider[i].value;
					enemyHpLost = 1f - enemyHpLost;
					heroDamagePoint += (int)(enemyHpLost * 100f);
				}
				if (i < this.mHeroInfo.Count)
				{
					float heroHpLost = this.mHeroTopHpSlider[i].value;
					heroHpLost = 1f - heroHpLost;
					enemyDamagePoint += (int)(heroHpLost * 100f);
				}
			}
			this.mHeroKillCount += heroDamagePoint;
			this.mEnemyKillCount += enemyDamagePoint;
			Debug.Log("Hero Pvp Point == " + this.mHeroKillCount.ToString());
			Debug.Log("Enemy Pvp Point == " + this.mEnemyKillCount.ToString());
			if (this.mHeroKillCount > this.mEnemyKillCount)
			{
				this.GameWin();
			}
			else if (this.mEnemyKillCount > this.mHeroKillCount)
			{
				this.GameLose();
			}
			else
			{
				this.GameDraw();
			}
		}
	}

	/// <summary>
	/// Shows the remaining time as MM:SS. Example: _ing 55 leaves 125 s, which becomes 2 and 5 and
	/// shows "02:05".
	/// </summary>
	private void WantedTimeLabelSetting(int _ing)
	{
		int remain = this.mEndTime - _ing;
		int minutes = remain / 60;
		int seconds = remain % 60;
		// The argument is already a string, so the two-digit padding comes from the length checks
		// that follow.
		string minuteText = string.Format("{0:D2}", minutes.ToString());
		string secondText = string.Format("{0:D2}", seconds.ToString());
		if (minuteText.Length == 1)
		{
			minuteText = "0" + minuteText;
		}
		if (secondText.Length == 1)
		{
			secondText = "0" + secondText;
		}
		this.mTimeLabel.text = minuteText + ":" + secondText;
	}

	/// <summary>
	/// Calls ResetInfo on every live unit of both sides when the match ends. Destroyed entries
	/// compare equal to null in Unity and are skipped.
	/// </summary>
	private void HeroStop()
	{
		for (int i = 0; i < this.mHeroObj.Count; i++)
		{
			if (this.mHeroObj[i] != null)
			{
				this.mHeroObj[i].GetComponent<csHeroBase>().ResetInfo();
			}
		}
		for (int j = 0; j < this.mEnemyObj.Count; j++)
		{
			if (this.mEnemyObj[j] != null)
			{
				this.mEnemyObj[j].GetComponent<csHeroBase>().ResetInfo();
			}
		}
	}

	/// <summary>
	/// Leaves for the house scene with house mode on and PvP mode off. It sends no result, unlike
	/// the win/lose/draw paths.
	/// </summary>
	public void TimeOverGameEnd()
	{
		csPlayerSecure.GetInstance().SetString("HouseState", "Y");
		csPlayerSecure.GetInstance().SetString("PvpState", "N");
		UnityEngine.SceneManagement.SceneManager.LoadScene("SceneHouse");
	}

	/// <summary>
	/// Builds one unit's combat stats and writes them to the side's last base-list entry. Example
	/// with level 11, Att 102, MaxLevel 20 and 2 upgrades: levelRate 1.0 makes attack 204.
	/// Max-level attack is 102 + ceil(193.8) = 296, the upgrade adds ceil(296 × 0.2) = 60, for 264,
	/// and × mAtkAddValue 0.1 gives 26. Returns money as a string after items and team skills are
	/// applied.
	/// </summary>
	private string HeroValueSetting(Dictionary<string, string> _info, bool _enemy = false)
	{
		Dictionary<string, string> xmlData = csPlayerInfoManager.GetInstance().GetXmlData("Hero", _info["Key"]);
		// Level becomes a growth rate: (Level - 1) × 0.1, so level 1 adds nothing and level 11
		// doubles base attack and HP.
		float levelRate = float.Parse(_info["Level"]);
		levelRate -= 1f;
		levelRate *= 0.1f;
		int attack = int.Parse(xmlData["Att"]);
		int maxHp = int.Parse(xmlData["MaxHp"]);
		int money = int.Parse(xmlData["Money"]);
		// The upgrade values start as the base stats but are only used, after being recomputed,
		// when upgradeCount is above zero.
		int upgradeHp = int.Parse(xmlData["MaxHp"]);
		int upgradeAtk = int.Parse(xmlData["Att"]);
		int upgradeMoney = int.Parse(xmlData["Money"]);
		int statusHp = 0;
		int statusGold = 0;
		int statusAtk = 0;
		float statusCri = 0f;
		int upgradeCount = int.Parse(_info["HeroUpGradeCount"]);
		int emblemUpgrade = 0;
		// Emblem "6" or "7" on the unit's own side adds extra upgrade levels. When both match, "7"
		// is read last and its value wins.
		if (!_enemy)
		{
			if (this.mHeroEtcInfo[0]["Emblem"] == "6")
			{
				emblemUpgrade = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Emblem", "6", "Value"));
			}
			if (this.mHeroEtcInfo[0]["Emblem"] == "7")
			{
				emblemUpgrade = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Emblem", "7", "Value"));
			}
		}
		else
		{
			if (this.mEnemyEtcInfo[0]["Emblem"] == "6")
			{
				emblemUpgrade = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Emblem", "6", "Value"));
			}
			if (this.mEnemyEtcInfo[0]["Emblem"] == "7")
			{
				emblemUpgrade = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Emblem", "7", "Value"));
			}
		}
		upgradeCount += emblemUpgrade;
		if (levelRate != 0f)
		{
			attack = this.MultiplicationInfo(attack, levelRate);
			maxHp = this.MultiplicationInfo(maxHp, levelRate);
		}
		if (upgradeCount > 0)
		{
			float upgradeRate = (float)upgradeCount * 0.1f;
			// Upgrades scale from max-level stats. MaxLevel from mXml plus a per-class bonus count
			// gives (MaxLevel + plus - 1) × 0.1, and each upgrade adds 10% of the resulting
			// max-level attack and HP.
			int maxLevelPlus = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Class_" + xmlData["Class"] + "_MaxLevelPlus"));
			float maxLevelRate = float.Parse(this.mXml["MaxLevel"]);
			maxLevelRate += (float)maxLevelPlus;
			maxLevelRate -= 1f;
			maxLevelRate *= 0.1f;
			int maxAtk = int.Parse(this.mXml["Att"]);
			int maxLevelHp = int.Parse(this.mXml["MaxHp"]);
			int baseMoney = int.Parse(this.mXml["Money"]);
			maxAtk = this.MultiplicationInfo(maxAtk, maxLevelRate);
			maxLevelHp = this.MultiplicationInfo(maxLevelHp, maxLevelRate);
			upgradeAtk = this.UpGradeValue(maxAtk, upgradeRate);
			upgradeHp = this.UpGradeValue(maxLevelHp, upgradeRate);
			// Integer division comes first: Money 15 with 2 upgrades gives 7 × 2 = 14.
			upgradeMoney = baseMoney / 2 * upgradeCount;
			// Optional status rolls add rounded-up percentages. HP uses max-level HP, gold uses
			// base money and attack uses max-level attack. Crit is added raw to mCri further down.
			// All of this applies only when the unit has upgrades.
			if (_info.ContainsKey("StatusCount"))
			{
				int statusCount = int.Parse(_info["StatusCount"]);
				if (statusCount > 0)
				{
					float statusHpRate = float.Parse(_info["StatusHp"]);
					float statusGoldRate = float.Parse(_info["StatusGold"]);
					float statusAtkRate = float.Parse(_info["StatusAtk"]);
					statusCri = float.Parse(_info["StatusCri"]);
					if (statusHpRate > 0f)
					{
						statusHp = (int)Mathf.Ceil((float)maxLevelHp * statusHpRate);
					}
					if (statusGoldRate > 0f)
					{
						statusGold = (int)Mathf.Ceil((float)money * statusGoldRate);
					}
					if (statusAtkRate > 0f)
					{
						statusAtk = (int)Mathf.Ceil((float)maxAtk * statusAtkRate);
					}
				}
			}
			attack += upgradeAtk + statusAtk;
			maxHp += upgradeHp + statusHp;
			money += upgradeMoney + statusGold;
		}
		// The PvP multipliers come last, so they scale every earlier bonus.
		maxHp *= this.mHpAddValue;
		attack = (int)((float)attack * this.mAtkAddValue);
		if (attack <= 0)
		{
			attack = 1;
		}
		// The new unit is the last entry of its side's list, as set up by HeroBattle or
		// EnemyBattle.
		List<csHeroBase> list = new List<csHeroBase>();
		int index = this.mHeroBaseList.Count - 1;
		if (_enemy)
		{
			index = this.mEnemyBaseList.Count - 1;
			list = this.mEnemyBaseList;
		}
		else
		{
			index = this.mHeroBaseList.Count - 1;
			list = this.mHeroBaseList;
		}
		list[index].mMaxHp = maxHp;
		list[index].mCurrHp = maxHp;
		list[index].mItemMaxHp = maxHp;
		list[index].mCri = float.Parse(xmlData["Cri"]);
		list[index].mCri += statusCri;
		list[index].mAttack = attack;
		list[index].mAttackSpeed = float.Parse(xmlData["AttSpeed"]);
		list[index].mItemAttackSpeed = float.Parse(xmlData["AttSpeed"]);
		list[index].mRange = float.Parse(xmlData["Range"]);
		list[index].mIndex = 0;
		list[index].mCharDragObj = null;
		list[index].mIconName = xmlData["Icon"];
		list[index].mClass = xmlData["Class"];
		list[index].mMaxMoney = money;
		list[index].mItemMaxMoney = money;
		list[index].mMoveSpeed = float.Parse(xmlData["MoveSpeed"]);
		list[index].mItemMoveSpeed = float.Parse(xmlData["MoveSpeed"]);
		list[index].mSkillKey = xmlData["SkillType"];
		// A second or third skill is unlocked when the hero table names one (not "NULL") and
		// either its OpenLevel is "NULL" or the roster Level is at least OpenLevel.
		string skillType2 = xmlData["SkillType2"];
		bool skill1Open = false;
		if (skillType2 != "NULL")
		{
			string openLevel = csGameInfoController.GetInstance().GetItemXmlInfo("Skill", skillType2, "OpenLevel");
			if (openLevel != "NULL")
			{
				int openLevelValue = int.Parse(openLevel);
				int heroLevel = int.Parse(_info["Level"]);
				if (heroLevel >= openLevelValue)
				{
					skill1Open = true;
				}
			}
			else
			{
				skill1Open = true;
			}
		}
		string skillType3 = xmlData["SkillType3"];
		bool skill2Open = false;
		if (skillType3 != "NULL")
		{
			string openLevel2 = csGameInfoController.GetInstance().GetItemXmlInfo("Skill", skillType3, "OpenLevel");
			if (openLevel2 != "NULL")
			{
				int openLevelValue2 = int.Parse(openLevel2);
				int heroLevel2 = int.Parse(_info["Level"]);
				if (heroLevel2 >= openLevelValue2)
				{
					skill2Open = true;
				}
			}
			else
			{
				skill2Open = true;
			}
		}
		list[index].mAttackType = xmlData["AttackType"];
		// The roster's attack trigger is used unless AttackCount is 8, 10, 12 or 21, which have
		// their own triggers.
		string attackTrigger = _info["AttackTriger"];
		int attackCount = int.Parse(xmlData["AttackCount"]);
		if (attackCount == 10)
		{
			attackTrigger = "Attack_10";
		}
		else if (attackCount == 8)
		{
			attackTrigger = "Attack_8";
		}
		else if (attackCount == 12)
		{
			attackTrigger = "Attack_12";
		}
		else if (attackCount == 21)
		{
			attackTrigger = "Attack_21";
		}
		list[index].mAnimation.mAttackType = attackTrigger;
		list[index].mAnimation.mAttackCount = attackCount;
		list[index].mHeroKey = _info["Key"];
		list[index].mHeroButton = null;
		// Skill chance is SkillPer plus AddSkillPer(upgrades, SkillPerAdd), then halved. Example:
		// SkillPer 10, add 1 and 12 upgrades give 10 + 10.5 = 20.5, so 10.25.
		if (xmlData["SkillType"] != "NULL")
		{
			float skillPer = float.Parse(xmlData["SkillPer"]);
			float skillPerAdd = float.Parse(xmlData["SkillPerAdd"]);
			if (upgradeCount > 0)
			{
				skillPerAdd = this.AddSkillPer(upgradeCount, skillPerAdd);
				skillPer += skillPerAdd;
			}
			list[index].mSkillPer = skillPer;
			list[index].mSkillPer /= 2f;
		}
		if (skill1Open)
		{
			list[index].mSkillKey_1 = xmlData["SkillType2"];
		}
		if (skill2Open)
		{
			list[index].mSkillKey_2 = xmlData["SkillType3"];
		}
		// The third skill comes only from the roster entry, not from the hero table.
		if (_info.ContainsKey("SkillKey_3"))
		{
			list[index].mSkillKey_3 = _info["SkillKey_3"];
		}
		string imageIndex = xmlData["ImageIndex"];
		// Single-digit image indices are zero-padded, e.g. "5" becomes "05".
		if (imageIndex.Length == 1)
		{
			imageIndex = "0" + imageIndex;
		}
		list[index].mImageIndex = imageIndex;
		// Emblem "4" of the unit's own side sets its emblem damage reduction from the emblem
		// table.
		if ((_enemy ? this.mEnemyEtcInfo : this.mHeroEtcInfo)[0]["Emblem"] == "4")
		{
			float emblemDamageDown = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Emblem", "4", "Value"));
			list[index].mEmblemDamageDown = emblemDamageDown;
		}
		// Items must be applied before team skills. ItemValueAdd starts with ResetAddValue, which
		// would otherwise come after the skill bonuses.
		this.ItemValueAdd(list[index], _enemy);
		this.SkillAllTypeSetting(skill1Open, skill2Open, _info, _enemy);
		return money.ToString();
	}

	/// <summary>
	/// Applies passive team skills when a unit is created. allyList holds that side's live units,
	/// which don't yet include the new unit. A skill on the new unit pushes its effect to every
	/// ally and to itself. A skill found on an ally gives the effect to the new unit only. Most
	/// values are table percents turned into fractions rounded up to 0.01, e.g. 7.5 becomes 0.08.
	/// </summary>
	private void SkillAllTypeSetting(bool _skill_1_state, bool _skill_2_state, Dictionary<string, string> _info, bool _enemy = false)
	{
		Dictionary<string, string> xmlData = csPlayerInfoManager.GetInstance().GetXmlData("Hero", _info["Key"]);
		bool allySkill25 = false;
		bool allySkill34 = false;
		bool allySkill43 = false;
		bool allySkill50 = false;
		bool allySkill54 = false;
		bool allySkill68 = false;
		bool allySkill80 = false;
		bool allySkill72 = false;
		bool allySkill73 = false;
		bool isHero71 = false;
		bool otherHero63 = false;
		bool isHero63 = false;
		bool otherHero67 = false;
		bool isHero67 = false;
		bool otherHero71 = false;
		bool hasHero69 = false;
		bool allySkill41 = false;
		bool hasSkill45 = false;
		List<GameObject> allyList = new List<GameObject>();
		List<csHeroBase> baseList = new List<csHeroBase>();
		int index = 0;
		if (_enemy)
		{
			// Reads the live list through the main controller's PvP controller reference, not this
			// instance's own field.
			allyList = this.mMainController.mPvpController.mEnemyObj;
			index = this.mEnemyBaseList.Count - 1;
			baseList = this.mEnemyBaseList;
			if (this.mEnemyBaseList[index].mHeroKey == "Hero_71")
			{
				isHero71 = true;
			}
			if (this.mEnemyBaseList[index].mHeroKey == "Hero_63")
			{
				isHero63 = true;
			}
			if (this.mEnemyBaseList[index].mHeroKey == "Hero_67")
			{
				isHero67 = true;
			}
			if (this.mEnemyBaseList[index].mHeroKey == "Hero_69")
			{
				hasHero69 = true;
			}
		}
		else
		{
			allyList = this.mMainController.mPvpController.mHeroObj;
			index = this.mHeroBaseList.Count - 1;
			baseList = this.mHeroBaseList;
			if (this.mHeroBaseList[index].mHeroKey == "Hero_71")
			{
				isHero71 = true;
			}
			if (this.mHeroBaseList[index].mHeroKey == "Hero_63")
			{
				isHero63 = true;
			}
			if (this.mHeroBaseList[index].mHeroKey == "Hero_67")
			{
				isHero67 = true;
			}
			if (this.mHeroBaseList[index].mHeroKey == "Hero_69")
			{
				hasHero69 = true;
			}
		}
		// This first pass only records which skills and partner heroes the allies have. The paired
		// damage skills below are the exception: they update the ally right away.
		if (allyList.Count > 0)
		{
			for (int i = 0; i < allyList.Count; i++)
			{
				csHeroBase ally = allyList[i].GetComponent<csHeroBase>();
				if (ally.mSkillKey_1 == "Skill_25" || ally.mSkillKey_2 == "Skill_25")
				{
					allySkill25 = true;
				}
				if (ally.mSkillKey_1 == "Skill_34" || ally.mSkillKey_2 == "Skill_34")
				{
					allySkill34 = true;
				}
				if (ally.mSkillKey_1 == "Skill_43" || ally.mSkillKey_2 == "Skill_43")
				{
					allySkill43 = true;
				}
				if (ally.mSkillKey_1 == "Skill_50" || ally.mSkillKey_2 == "Skill_50")
				{
					allySkill50 = true;
				}
				if (ally.mSkillKey_1 == "Skill_54" || ally.mSkillKey_2 == "Skill_54")
				{
					allySkill54 = true;
				}
				if (ally.mSkillKey_1 == "Skill_68" || ally.mSkillKey_2 == "Skill_68")
				{
					allySkill68 = true;
				}
				if (ally.mSkillKey_3 == "Skill_80")
				{
					allySkill80 = true;
				}
				if (ally.mSkillKey_1 == "Skill_72" || ally.mSkillKey_2 == "Skill_72")
				{
					allySkill72 = true;
				}
				if (ally.mSkillKey_1 == "Skill_73" || ally.mSkillKey_2 == "Skill_73")
				{
					allySkill73 = true;
				}
				// The paired skills 36, 38 and 39 belong with heroes 71, 63 and 67. When the new
				// unit is the partner hero, an ally with the skill has mDamageUpSkill raised to
				// the value. It takes the larger value rather than adding, so repeats don't stack.
				if ((ally.mSkillKey_1 == "Skill_36" || ally.mSkillKey_2 == "Skill_36") && isHero71)
				{
					float skillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_36", "SkillPer"));
					skillValue *= 0.01f;
					skillValue = Mathf.Ceil(skillValue / 0.01f) * 0.01f;
					if (ally.mDamageUpSkill < skillValue)
					{
						ally.mDamageUpSkill = skillValue;
					}
				}
				if (ally.mSkillKey_1 == "Skill_41" || ally.mSkillKey_2 == "Skill_41")
				{
					allySkill41 = true;
				}
				if (ally.mSkillKey_1 == "Skill_45" || ally.mSkillKey_2 == "Skill_45")
				{
					hasSkill45 = true;
				}
				if (ally.mHeroKey == "Hero_69")
				{
					hasHero69 = true;
				}
				// The identity check stops the new unit from counting as its own partner.
				if (ally.mHeroKey == "Hero_71" && ally != baseList[index])
				{
					otherHero71 = true;
				}
				if ((ally.mSkillKey_1 == "Skill_38" || ally.mSkillKey_2 == "Skill_38") && isHero63)
				{
					float skillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_38", "SkillPer"));
					skillValue *= 0.01f;
					skillValue = Mathf.Ceil(skillValue / 0.01f) * 0.01f;
					if (ally.mDamageUpSkill < skillValue)
					{
						ally.mDamageUpSkill = skillValue;
					}
				}
				if (ally.mHeroKey == "Hero_63" && ally != baseList[index])
				{
					otherHero63 = true;
				}
				if ((ally.mSkillKey_1 == "Skill_39" || ally.mSkillKey_2 == "Skill_39") && isHero67)
				{
					float skillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_39", "SkillPer"));
					skillValue *= 0.01f;
					skillValue = Mathf.Ceil(skillValue / 0.01f) * 0.01f;
					if (ally.mDamageUpSkill < skillValue)
					{
						ally.mDamageUpSkill = skillValue;
					}
				}
				if (ally.mHeroKey == "Hero_67" && ally != baseList[index])
				{
					otherHero67 = true;
				}
			}
		}
		// Skill_25 on the new unit raises mFriendAttAdd for every live ally and itself. A Skill_25
		// ally gives the new unit one increment; several Skill_25 allies still give only one.
		if (baseList[index].mSkillKey_1 == "Skill_25" || baseList[index].mSkillKey_2 == "Skill_25")
		{
			float skillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_25", "SkillPer"));
			skillValue *= 0.01f;
			skillValue = Mathf.Ceil(skillValue / 0.01f) * 0.01f;
			for (int i = 0; i < allyList.Count; i++)
			{
				csHeroBase hero = allyList[i].GetComponent<csHeroBase>();
				hero.mFriendAttAdd += skillValue;
			}
			baseList[index].mFriendAttAdd += skillValue;
		}
		if (allySkill25)
		{
			float skillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_25", "SkillPer"));
			skillValue *= 0.01f;
			skillValue = Mathf.Ceil(skillValue / 0.01f) * 0.01f;
			baseList[index].mFriendAttAdd += skillValue;
		}
		if (baseList[index].mSkillKey_1 == "Skill_34" || baseList[index].mSkillKey_2 == "Skill_34")
		{
			float skillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_34", "SkillPer"));
			skillValue *= 0.01f;
			skillValue = Mathf.Ceil(skillValue / 0.01f) * 0.01f;
			for (int i = 0; i < allyList.Count; i++)
			{
				csHeroBase hero = allyList[i].GetComponent<csHeroBase>();
				hero.mAllDamageDown += skillValue;
			}
			baseList[index].mAllDamageDown += skillValue;
		}
		if (allySkill34)
		{
			float skillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_34", "SkillPer"));
			skillValue *= 0.01f;
			skillValue = Mathf.Ceil(skillValue / 0.01f) * 0.01f;
			baseList[index].mAllDamageDown += skillValue;
		}
		// Skills 35, 53 and 44 add to side-wide totals on the shared PvP skill controller instead
		// of to units.
		if (baseList[index].mSkillKey_1 == "Skill_35" || baseList[index].mSkillKey_2 == "Skill_35")
		{
			float skillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_35", "SkillPer"));
			skillValue *= 0.01f;
			skillValue = Mathf.Ceil(skillValue / 0.01f) * 0.01f;
			if (_enemy)
			{
				this.mMainController.mPvpSkillController.mEnemySkillAdd += skillValue;
			}
			else
			{
				this.mMainController.mPvpSkillController.mSkillAdd += skillValue;
			}
		}
		if (baseList[index].mSkillKey_1 == "Skill_53" || baseList[index].mSkillKey_2 == "Skill_53")
		{
			float skillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_53", "SkillPer"));
			skillValue *= 0.01f;
			skillValue = Mathf.Ceil(skillValue / 0.01f) * 0.01f;
			if (_enemy)
			{
				this.mMainController.mPvpSkillController.mEnemySkillAdd += skillValue;
			}
			else
			{
				this.mMainController.mPvpSkillController.mSkillAdd += skillValue;
			}
		}
		if (baseList[index].mSkillKey_1 == "Skill_44" || baseList[index].mSkillKey_2 == "Skill_44")
		{
			float skillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_44", "SkillPer"));
			skillValue *= 0.01f;
			skillValue = Mathf.Ceil(skillValue / 0.01f) * 0.01f;
			if (_enemy)
			{
				this.mMainController.mPvpSkillController.mEnemySkillAdd += skillValue;
			}
			else
			{
				this.mMainController.mPvpSkillController.mSkillAdd += skillValue;
			}
		}
		if (baseList[index].mSkillKey_1 == "Skill_43" || baseList[index].mSkillKey_2 == "Skill_43")
		{
			// Skill_43's table value is added raw, not turned into a fraction.
			float skillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_43", "SkillPer"));
			for (int i = 0; i < allyList.Count; i++)
			{
				csHeroBase hero = allyList[i].GetComponent<csHeroBase>();
				hero.mAllCriAddSkill += skillValue;
			}
			baseList[index].mAllCriAddSkill += skillValue;
		}
		if (allySkill43)
		{
			int skillCri = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_43", "SkillPer"));
			baseList[index].mAllCriAddSkill += (float)skillCri;
		}
		if (baseList[index].mSkillKey_1 == "Skill_50" || baseList[index].mSkillKey_2 == "Skill_50")
		{
			// Skill_50 is also added raw, to the crit attack bonus of every ally and the new unit.
			float skillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_50", "SkillPer"));
			for (int i = 0; i < allyList.Count; i++)
			{
				csHeroBase hero = allyList[i].GetComponent<csHeroBase>();
				hero.mSkill_50_CriAtkAdd += skillValue;
			}
			baseList[index].mSkill_50_CriAtkAdd += skillValue;
		}
		if (allySkill50)
		{
			float skillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_50", "SkillPer"));
			baseList[index].mSkill_50_CriAtkAdd += skillValue;
		}
		if (baseList[index].mSkillKey_1 == "Skill_58" || baseList[index].mSkillKey_2 == "Skill_58")
		{
			float skillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_58", "SkillPer"));
			skillValue *= 0.01f;
			skillValue = Mathf.Ceil(skillValue / 0.01f) * 0.01f;
			baseList[index].mSkillHpAdd += skillValue;
		}
		// Skill_41 also adds to the skill controller's mResistDown whichever side the unit is on.
		if (baseList[index].mSkillKey_1 == "Skill_41" || baseList[index].mSkillKey_2 == "Skill_41")
		{
			float skillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_41", "SkillPer"));
			skillValue *= 0.01f;
			skillValue = Mathf.Ceil(skillValue / 0.01f) * 0.01f;
			for (int i = 0; i < allyList.Count; i++)
			{
				csHeroBase hero = allyList[i].GetComponent<csHeroBase>();
				hero.mEnemyResistDown += skillValue;
			}
			baseList[index].mEnemyResistDown += skillValue;
			this.mMainController.mPvpSkillController.mResistDown += skillValue;
		}
		if (allySkill41)
		{
			float skillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_41", "SkillPer"));
			skillValue *= 0.01f;
			skillValue = Mathf.Ceil(skillValue / 0.01f) * 0.01f;
			baseList[index].mEnemyResistDown += skillValue;
		}
		if (baseList[index].mSkillKey_1 == "Skill_54" || baseList[index].mSkillKey_2 == "Skill_54")
		{
			// The new unit's Skill_54 adds the raw table value; the ally branch below turns it
			// into a fraction first.
			float skillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_54", "SkillPer"));
			for (int i = 0; i < allyList.Count; i++)
			{
				csHeroBase hero = allyList[i].GetComponent<csHeroBase>();
				hero.mSkillPerAdd += skillValue;
			}
			baseList[index].mSkillPerAdd += skillValue;
		}
		if (allySkill54)
		{
			float skillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_54", "SkillPer"));
			skillValue *= 0.01f;
			skillValue = Mathf.Ceil(skillValue / 0.01f) * 0.01f;
			baseList[index].mSkillPerAdd += skillValue;
		}
		if (baseList[index].mSkillKey_1 == "Skill_68" || baseList[index].mSkillKey_2 == "Skill_68")
		{
			// Skill_68 sets the value rather than adding it, turns on the flag and has each
			// affected unit recompute its HP bonus right away.
			float skillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_68", "SkillPer"));
			skillValue *= 0.01f;
			skillValue = Mathf.Ceil(skillValue / 0.01f) * 0.01f;
			for (int i = 0; i < allyList.Count; i++)
			{
				csHeroBase hero = allyList[i].GetComponent<csHeroBase>();
				hero.mSkill_68_Value = skillValue;
				hero.mSkill_68_State = true;
				hero.RefreshHeroHpAdd();
			}
			baseList[index].mSkill_68_Value = skillValue;
			baseList[index].mSkill_68_State = true;
			baseList[index].RefreshHeroHpAdd();
		}
		if (allySkill68)
		{
			float skillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_68", "SkillPer"));
			skillValue *= 0.01f;
			skillValue = Mathf.Ceil(skillValue / 0.01f) * 0.01f;
			baseList[index].mSkill_68_Value = skillValue;
			baseList[index].mSkill_68_State = true;
			baseList[index].RefreshHeroHpAdd();
		}
		// Skill_80 is checked only on the third skill slot, which comes from the roster entry.
		if (baseList[index].mSkillKey_3 == "Skill_80")
		{
			float skillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_80", "SkillPer"));
			skillValue *= 0.01f;
			skillValue = Mathf.Ceil(skillValue / 0.01f) * 0.01f;
			for (int i = 0; i < allyList.Count; i++)
			{
				csHeroBase hero = allyList[i].GetComponent<csHeroBase>();
				hero.mSkill80HealAdd += skillValue;
			}
			baseList[index].mSkill80HealAdd += skillValue;
		}
		if (allySkill80)
		{
			float skillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_80", "SkillPer"));
			skillValue *= 0.01f;
			skillValue = Mathf.Ceil(skillValue / 0.01f) * 0.01f;
			baseList[index].mSkill80HealAdd += skillValue;
		}
		if (baseList[index].mSkillKey_1 == "Skill_72" || baseList[index].mSkillKey_2 == "Skill_72")
		{
			float skillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_72", "SkillPer"));
			skillValue *= 0.01f;
			skillValue = Mathf.Ceil(skillValue / 0.01f) * 0.01f;
			for (int i = 0; i < allyList.Count; i++)
			{
				csHeroBase hero = allyList[i].GetComponent<csHeroBase>();
				hero.mSkill72AttAdd += skillValue;
			}
			baseList[index].mSkill72AttAdd += skillValue;
		}
		if (allySkill72)
		{
			float skillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_72", "SkillPer"));
			skillValue *= 0.01f;
			skillValue = Mathf.Ceil(skillValue / 0.01f) * 0.01f;
			baseList[index].mSkill72AttAdd += skillValue;
		}
		if (baseList[index].mSkillKey_1 == "Skill_73" || baseList[index].mSkillKey_2 == "Skill_73")
		{
			float skillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_73", "SkillPer"));
			skillValue *= 0.01f;
			skillValue = Mathf.Ceil(skillValue / 0.01f) * 0.01f;
			for (int i = 0; i < allyList.Count; i++)
			{
				csHeroBase hero = allyList[i].GetComponent<csHeroBase>();
				hero.mSKill73EnemyDamDown += skillValue;
			}
			baseList[index].mSKill73EnemyDamDown += skillValue;
		}
		if (allySkill73)
		{
			float skillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_73", "SkillPer"));
			skillValue *= 0.01f;
			skillValue = Mathf.Ceil(skillValue / 0.01f) * 0.01f;
			baseList[index].mSKill73EnemyDamDown += skillValue;
		}
		// Skill_81 in the new unit's third slot changes the opposing side. An enemy holder calls
		// HeroAttSpdDwonSetting and a hero holder calls EnemyAttSpdDonwSetting. Each adds 0.5 to
		// that side's mAttackSpeed once, however many holders there are.
		if (baseList[index].mSkillKey_3 == "Skill_81")
		{
			if (_enemy)
			{
				this.mMainController.mPvpController.HeroAttSpdDwonSetting(true);
			}
			else
			{
				this.mMainController.mPvpController.EnemyAttSpdDonwSetting(true);
			}
		}
		if (baseList[index].mSkillKey_1 == "Skill_30" || baseList[index].mSkillKey_2 == "Skill_30")
		{
			float skillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_30", "SkillPer"));
			skillValue *= 0.01f;
			skillValue = Mathf.Ceil(skillValue / 0.01f) * 0.01f;
			baseList[index].mDamageDown += skillValue;
		}
		if (baseList[index].mSkillKey_1 == "Skill_47" || baseList[index].mSkillKey_2 == "Skill_47")
		{
			float skillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_47", "SkillPer"));
			skillValue *= 0.01f;
			skillValue = Mathf.Ceil(skillValue / 0.01f) * 0.01f;
			baseList[index].mDamageDown += skillValue;
		}
		// Skills 31 and 60 overwrite mDamageUp, so when a unit has both, the later check (60)
		// decides.
		if (baseList[index].mSkillKey_1 == "Skill_31" || baseList[index].mSkillKey_2 == "Skill_31")
		{
			int attack = baseList[index].mAttack;
			float skillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_31", "SkillPer"));
			skillValue *= 0.01f;
			skillValue = Mathf.Ceil(skillValue / 0.01f) * 0.01f;
			baseList[index].mDamageUp = skillValue;
		}
		// The reverse of the paired-skill check: the new unit has the skill and another partner
		// hero is alive.
		if ((baseList[index].mSkillKey_1 == "Skill_36" || baseList[index].mSkillKey_2 == "Skill_36") && otherHero71)
		{
			float skillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_36", "SkillPer"));
			skillValue *= 0.01f;
			skillValue = Mathf.Ceil(skillValue / 0.01f) * 0.01f;
			if (baseList[index].mDamageUpSkill < skillValue)
			{
				baseList[index].mDamageUpSkill = skillValue;
			}
		}
		if ((baseList[index].mSkillKey_1 == "Skill_38" || baseList[index].mSkillKey_2 == "Skill_38") && otherHero63)
		{
			float skillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_38", "SkillPer"));
			skillValue *= 0.01f;
			skillValue = Mathf.Ceil(skillValue / 0.01f) * 0.01f;
			if (baseList[index].mDamageUpSkill < skillValue)
			{
				baseList[index].mDamageUpSkill = skillValue;
			}
		}
		if ((baseList[index].mSkillKey_1 == "Skill_39" || baseList[index].mSkillKey_2 == "Skill_39") && otherHero67)
		{
			float skillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_39", "SkillPer"));
			skillValue *= 0.01f;
			skillValue = Mathf.Ceil(skillValue / 0.01f) * 0.01f;
			if (baseList[index].mDamageUpSkill < skillValue)
			{
				baseList[index].mDamageUpSkill = skillValue;
			}
		}
		if (baseList[index].mSkillKey_1 == "Skill_45" || baseList[index].mSkillKey_2 == "Skill_45")
		{
			hasSkill45 = true;
		}
		if (baseList[index].mSkillKey_1 == "Skill_48" || baseList[index].mSkillKey_2 == "Skill_48")
		{
			float skillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_48", "SkillPer"));
			skillValue *= 0.01f;
			skillValue = Mathf.Ceil(skillValue / 0.01f) * 0.01f;
			baseList[index].mBossDamageAdd = skillValue;
		}
		// Skill_45 takes effect when any unit of the side has it and hero 69 is on the side, the
		// new unit included. mSkill45State makes sure each ally gets the bonus only once.
		if (hasSkill45 && hasHero69)
		{
			float skillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_45", "SkillPer"));
			skillValue *= 0.01f;
			skillValue = Mathf.Ceil(skillValue / 0.01f) * 0.01f;
			for (int i = 0; i < allyList.Count; i++)
			{
				csHeroBase hero = allyList[i].GetComponent<csHeroBase>();
				if (!hero.mSkill45State)
				{
					hero.mFriendAttAdd += skillValue;
					hero.mSkill45State = true;
				}
			}
			baseList[index].mFriendAttAdd += skillValue;
			baseList[index].mSkill45State = true;
		}
		if (baseList[index].mSkillKey_1 == "Skill_51" || baseList[index].mSkillKey_2 == "Skill_51")
		{
			// Attack bonus from max money: 5000 money gives about 1.5.
			float moneyAtkAdd = (float)baseList[index].mMaxMoney * 0.0003f;
			baseList[index].mSkill_51_AtkAdd = moneyAtkAdd;
		}
		if (baseList[index].mSkillKey_1 == "Skill_59" || baseList[index].mSkillKey_2 == "Skill_59")
		{
			if (_enemy)
			{
				this.mEnemyRefreshHpTime = 1f;
			}
			else
			{
				this.mHeroRefreshHpTime = 1f;
			}
		}
		if (baseList[index].mSkillKey_1 == "Skill_56" || baseList[index].mSkillKey_2 == "Skill_56")
		{
			float skillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_56", "SkillPer"));
			skillValue *= 0.01f;
			skillValue = Mathf.Ceil(skillValue / 0.01f) * 0.01f;
			if (_enemy)
			{
				this.mEnemyRefreshHpAdd += skillValue;
			}
			else
			{
				this.mHeroRefreshHpAdd += skillValue;
			}
		}
		if (baseList[index].mSkillKey_1 == "Skill_60" || baseList[index].mSkillKey_2 == "Skill_60")
		{
			int attack2 = baseList[index].mAttack;
			float skillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_60", "SkillPer"));
			skillValue *= 0.01f;
			skillValue = Mathf.Ceil(skillValue / 0.01f) * 0.01f;
			baseList[index].mDamageUp = skillValue;
		}
		if (baseList[index].mSkillKey_1 == "Skill_61" || baseList[index].mSkillKey_2 == "Skill_61")
		{
			int attack3 = baseList[index].mAttack;
			float skillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_61", "SkillPer"));
			skillValue *= 0.01f;
			skillValue = Mathf.Ceil(skillValue / 0.01f) * 0.01f;
			baseList[index].mHpMaxAtkAdd = skillValue;
		}
		// Skill_63 halves mSkillPer of opponents alive right now. Opponents spawned later are not
		// affected by this call.
		if (baseList[index].mSkillKey_1 == "Skill_63" || baseList[index].mSkillKey_2 == "Skill_63")
		{
			List<GameObject> opponentList = new List<GameObject>();
			if (_enemy)
			{
				opponentList = this.mMainController.mPvpController.mHeroObj;
			}
			else
			{
				opponentList = this.mMainController.mPvpController.mEnemyObj;
			}
			for (int i = 0; i < opponentList.Count; i++)
			{
				if (opponentList[i] != null)
				{
					opponentList[i].GetComponent<csHeroBase>().mSkillPer /= 2f;
				}
			}
		}
		if (baseList[index].mSkillKey_1 == "Skill_64" || baseList[index].mSkillKey_2 == "Skill_64")
		{
			baseList[index].mSilenceState = true;
		}
		if (baseList[index].mSkillKey_1 == "Skill_67" || baseList[index].mSkillKey_2 == "Skill_67")
		{
			float skillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_67", "SkillPer"));
			skillValue *= 0.01f;
			skillValue = Mathf.Ceil(skillValue / 0.01f) * 0.01f;
			baseList[index].mDamageDown += skillValue;
		}
		if (baseList[index].mSkillKey_3 == "Skill_82")
		{
			baseList[index].mSkill82DoubleSkill = true;
		}
		if (baseList[index].mSkillKey_3 == "Skill_83")
		{
			baseList[index].mSkill83SkillCri = true;
		}
		// Third-slot skill 84 sets its flag and then calls HeroAttUpSKill on the unit.
		if (baseList[index].mSkillKey_3 == "Skill_84")
		{
			baseList[index].mSkill84AttackUp = true;
			baseList[index].HeroAttUpSKill();
		}
	}

	/// <summary>
	/// Rebuilds a unit's item bonuses from its side's item list. Each item's value is the table
	/// Value plus either its stored UpgradeValue, when the table ValueAdd contains "-", or ValueAdd
	/// × (level - 1). Example: Value 5, ValueAdd 1.5, level 4 gives 9.5. Most types then become a
	/// fraction rounded up to 0.01, so 0.095 becomes 0.10.
	/// </summary>
	private void ItemValueAdd(csHeroBase _hero, bool _enemy)
	{
		List<Dictionary<string, string>> itemList = new List<Dictionary<string, string>>();
		if (_enemy)
		{
			itemList = this.mEnemyItemInfo;
		}
		else
		{
			itemList = this.mHeroItemInfo;
		}
		List<float> damageSubList = new List<float>();
		_hero.ResetAddValue();
		float bestType103 = 0f;
		float bestType104 = 0f;
		float bestType105 = 0f;
		float bestType106 = 0f;
		float bestType107 = 0f;
		float bestType108 = 0f;
		float bestType109 = 0f;
		float bestType110 = 0f;
		float bestType111 = 0f;
		float bestType112 = 0f;
		float bestType113 = 0f;
		for (int i = 0; i < itemList.Count; i++)
		{
			Dictionary<string, string> itemXml = csGameInfoController.GetInstance().GetItemXmlInfo("Item", itemList[i]["Key"]);
			int itemLevel = int.Parse(itemList[i]["Level"]);
			float itemValue = float.Parse(itemXml["Value"]);
			float valueAdd = 0f;
			if (itemXml["ValueAdd"].Contains("-"))
			{
				if (!itemList[i].ContainsKey("UpgradeValue"))
				{
					// A missing UpgradeValue is written back as "0" into the shared info
					// dictionary, so the key stays there for later units.
					itemList[i]["UpgradeValue"] = "0";
				}
				valueAdd = float.Parse(itemList[i]["UpgradeValue"]);
				itemValue += valueAdd;
			}
			else
			{
				valueAdd = float.Parse(itemXml["ValueAdd"]);
				if (itemLevel > 1)
				{
					valueAdd *= (float)(itemLevel - 1);
					itemValue += valueAdd;
				}
			}
			// The type number is the key's suffix, e.g. "Item_Type_12" gives 12. A non-numeric
			// suffix throws FormatException.
			int itemType = int.Parse(itemList[i]["Key"].Replace("Item_Type_", string.Empty));
			// The types listed here keep their raw value and are not turned into fractions.
			if (itemType != 7 && itemType != 8 && itemType != 9 && itemType != 52 && itemType != 53 && itemType != 54 && itemType != 43 && itemType != 44 && itemType != 45 && itemType != 70 && itemType != 71 && itemType != 72 && itemType != 16 && itemType != 17 && itemType != 18 && itemType != 84 && itemType != 86 && itemType != 97 && itemType != 102 && itemType != 105 && itemType != 110)
			{
				itemValue *= 0.01f;
				itemValue = Mathf.Ceil(itemValue / 0.01f) * 0.01f;
			}
			if (itemType == 1 || itemType == 2 || itemType == 3 || itemType == 98)
			{
				_hero.mAllAttAdd += itemValue;
			}
			else if (itemType == 4 || itemType == 5 || itemType == 6 || itemType == 101)
			{
				_hero.mAllCriValueAdd += itemValue;
			}
			else if (itemType == 7 || itemType == 8 || itemType == 9 || itemType == 102)
			{
				_hero.mAllCriAdd += itemValue;
			}
			else if (itemType == 10 || itemType == 11 || itemType == 12 || itemType == 99)
			{
				_hero.mAllHpAdd += itemValue;
			}
			else if (itemType >= 13 && itemType <= 15)
			{
				_hero.mAllHealAdd += itemValue;
			}
			else if (itemType >= 16 && itemType <= 18)
			{
				_hero.mAllSkillPerAdd += itemValue;
			}
			else if (itemType >= 19 && itemType <= 21)
			{
				_hero.mAllBossAttAdd += itemValue;
			}
			else if (itemType >= 22 && itemType <= 24)
			{
				_hero.mAllSpeedAdd += itemValue;
			}
			else if (itemType >= 28 && itemType <= 30)
			{
				_hero.mAllSpeedAdd += itemValue;
			}
			else if (itemType >= 31 && itemType <= 33)
			{
				_hero.mAllGoldMaxAttAdd += itemValue;
			}
			else if (itemType >= 34 && itemType <= 36)
			{
				damageSubList.Add(itemValue);
			}
			else if (itemType == 83)
			{
				_hero.mGetGoldAdd += itemValue;
			}
			else if (itemType == 90)
			{
				_hero.mGoldMaxMoveSpeed = true;
			}
			else if (itemType == 91)
			{
				_hero.mLightSwordAuraAdd += itemValue;
			}
			else if (itemType == 92)
			{
				_hero.mAgainSwordAuraAdd += itemValue;
			}
			else if (itemType == 93)
			{
				_hero.mDarkThunderAdd += itemValue;
			}
			else if (itemType == 94)
			{
				_hero.mHellBoomAdd += itemValue;
			}
			else if (itemType == 95)
			{
				_hero.mMeteorAdd += itemValue;
			}
			else if (itemType == 96)
			{
				_hero.mDarkSwordAuraAdd += itemValue;
			}
			else if (itemType == 97)
			{
				_hero.mArrowPassAdd += itemValue;
			}
			else if (itemType == 100)
			{
				if (_hero.mHeroType == "Angel")
				{
					_hero.mAngelSkillOff = true;
					_hero.mAngelSkillOffValue += itemValue;
				}
			}
			else if (itemType == 103)
			{
				if (bestType103 < itemValue)
				{
					bestType103 = itemValue;
				}
			}
			else if (itemType == 104)
			{
				if (bestType104 < itemValue)
				{
					bestType104 = itemValue;
				}
			}
			else if (itemType == 105)
			{
				if (bestType105 < itemValue)
				{
					bestType105 = itemValue;
				}
			}
			else if (itemType == 106)
			{
				if (bestType106 < itemValue)
				{
					bestType106 = itemValue;
				}
			}
			else if (itemType == 107)
			{
				if (bestType107 < itemValue)
				{
					bestType107 = itemValue;
				}
			}
			else if (itemType == 108)
			{
				if (bestType108 < itemValue)
				{
					bestType108 = itemValue;
				}
			}
			else if (itemType == 109)
			{
				if (bestType109 < itemValue)
				{
					bestType109 = itemValue;
				}
			}
			else if (itemType == 110)
			{
				if (bestType110 < itemValue)
				{
					bestType110 = itemValue;
				}
			}
			else if (itemType == 111)
			{
				if (bestType111 < itemValue)
				{
					bestType111 = itemValue;
				}
			}
			else if (itemType == 112)
			{
				if (bestType112 < itemValue)
				{
					bestType112 = itemValue;
				}
			}
			else if (itemType == 113 && bestType113 < itemValue)
			{
				bestType113 = itemValue;
			}
			// An item may carry its own status line. Cri and SkillPer are added raw, the other
			// stats as fractions, and SkillPer goes straight to mSkillPer.
			if (itemList[i].ContainsKey("StatusType"))
			{
				string statusType = itemList[i]["StatusType"];
				float statusValue = float.Parse(itemList[i]["StatusValue"]);
				if (statusType != "Cri" && statusType != "SkillPer")
				{
					statusValue *= 0.01f;
					statusValue = Mathf.Ceil(statusValue / 0.01f) * 0.01f;
				}
				if (statusType == "Atk")
				{
					_hero.mAllAttAdd += statusValue;
				}
				else if (statusType == "Cri")
				{
					_hero.mAllCriAdd += statusValue;
				}
				else if (statusType == "Hp")
				{
					_hero.mAllHpAdd += statusValue;
				}
				else if (statusType == "AtkSpeed")
				{
					_hero.mAllSpeedAdd += statusValue;
				}
				else if (statusType == "SkillPer")
				{
					_hero.mSkillPer += statusValue;
				}
			}
			// These class and attack-type items check mXml, the row of the unit being created, so
			// they depend on HeroCreate/EnemyCreate having set it.
			if (itemType == 85 && this.mXml["Class"] == "S")
			{
				_hero.mAllAttAdd += itemValue;
			}
			if (itemType == 86 && this.mXml["AttackType"] == "Long")
			{
				_hero.mRange += itemValue;
			}
			if (itemType == 84 && this.mXml["AttackType"] == "Sturn")
			{
				_hero.mStunPerAdd += itemValue;
			}
			if (itemType == 88 && this.mXml["AttackType"] == "Short")
			{
				_hero.mSwordSplashDamage = true;
			}
			if (itemType == 89 && this.mXml["AttackType"] == "Magic")
			{
				_hero.mMagicSplashDamage = true;
			}
			// The unit's Type_kr category selects which three item ranges add attack, crit and
			// other bonuses. The values are compared as stored strings.
			if (this.mXml["Type_kr"] == "만능형")
			{
				if (itemType >= 37 && itemType <= 39)
				{
					_hero.mAllAttAdd += itemValue;
				}
				if (itemType >= 40 && itemType <= 42)
				{
					_hero.mAllCriValueAdd += itemValue;
				}
				if (itemType >= 43 && itemType <= 45)
				{
					_hero.mAllCriAdd += itemValue;
				}
			}
			else if (this.mXml["Type_kr"] == "공격형")
			{
				if (itemType >= 46 && itemType <= 48)
				{
					_hero.mAllAttAdd += itemValue;
				}
				if (itemType >= 49 && itemType <= 51)
				{
					_hero.mAllCriValueAdd += itemValue;
				}
				if (itemType >= 52 && itemType <= 54)
				{
					_hero.mAllCriAdd += itemValue;
				}
			}
			else if (this.mXml["Type_kr"] == "방어형")
			{
				if (itemType >= 55 && itemType <= 57)
				{
					_hero.mAllAttAdd += itemValue;
				}
				if (itemType >= 58 && itemType <= 60)
				{
					_hero.mAllHpAdd += itemValue;
				}
				if (itemType >= 61 && itemType <= 63)
				{
					_hero.mAllHealAdd += itemValue;
				}
			}
			else if (this.mXml["Type_kr"] == "회복형")
			{
				if (itemType >= 64 && itemType <= 66)
				{
					_hero.mAllAttAdd += itemValue;
				}
				if (itemType >= 67 && itemType <= 69)
				{
					_hero.mHealerHealAdd += itemValue;
				}
				if (itemType >= 70 && itemType <= 72)
				{
					_hero.mAllCriAdd += itemValue;
				}
			}
			else if (this.mXml["Type_kr"] == "부자형")
			{
				if (itemType >= 73 && itemType <= 75)
				{
					_hero.mRichMoneyAdd += itemValue;
				}
				if (itemType >= 76 && itemType <= 78)
				{
					_hero.mAllHpAdd += itemValue;
				}
				if (itemType >= 79 && itemType <= 81)
				{
					_hero.mAllHealAdd += itemValue;
				}
			}
		}
		if (bestType103 > 0f)
		{
			_hero.mAllAttAdd += bestType103;
		}
		if (bestType104 > 0f)
		{
			_hero.mAllCriValueAdd += bestType104;
		}
		if (bestType105 > 0f)
		{
			_hero.mAllCriAdd += bestType105;
		}
		if (bestType106 > 0f)
		{
			_hero.mAllHpAdd += bestType106;
		}
		if (bestType107 > 0f)
		{
			damageSubList.Add(bestType107);
		}
		if (bestType108 > 0f)
		{
			_hero.mAllAttAdd += bestType108;
		}
		if (bestType109 > 0f)
		{
			_hero.mAllCriValueAdd += bestType109;
		}
		if (bestType110 > 0f)
		{
			_hero.mAllCriAdd += bestType110;
		}
		if (bestType111 > 0f)
		{
			_hero.mAllHpAdd += bestType111;
		}
		if (bestType112 > 0f)
		{
			damageSubList.Add(bestType112);
		}
		if (bestType113 > 0f)
		{
			_hero.mDragonAttAdd = bestType113;
		}
		// Damage reductions combine by multiplication. 0.1 and 0.2 leave 0.9 × 0.8 = 0.72 of the
		// damage, so 0.28 is the total reduction.
		if (damageSubList.Count > 0)
		{
			float remainRate = 0f;
			for (int j = 0; j < damageSubList.Count; j++)
			{
				float rate = 1f - damageSubList[j];
				// Zero marks an empty product. An entry of exactly 1.0 gives a rate of 0, so the
				// next entry starts a new product.
				if (remainRate == 0f)
				{
					remainRate = rate;
				}
				else
				{
					remainRate *= rate;
				}
			}
			remainRate = 1f - remainRate;
			_hero.mAllHitDamageSub = remainRate;
		}
		// Movement and attack speed are recomputed after the item sums change.
		_hero.HeroMoveSpeedAdd();
		_hero.HeroAttSpeedAdd();
	}

	/// <summary>
	/// Returns only the rounded-up increase: ceil(value × add). For 296 and 0.2 that is 60.
	/// </summary>
	private int UpGradeValue(int _value, float _add)
	{
		float result = (float)_value * _add;
		result = Mathf.Ceil(result);
		_value = (int)result;
		return _value;
	}

	/// <summary>
	/// Returns the value plus its rounded-up increase: 150 with 0.3 gives 150 + 45 = 195.
	/// </summary>
	private int MultiplicationInfo(int _value, float _add)
	{
		float result = (float)_value * _add;
		result = Mathf.Ceil(result);
		_value += (int)result;
		return _value;
	}

	/// <summary>
	/// Skill chance growth: each of the first 9 levels adds the full amount, and each level after
	/// adds half. Level 12 with 2 gives 18 + 3 = 21; level 5 gives 10.
	/// </summary>
	private float AddSkillPer(int _level, float _add)
	{
		if (_level > 9)
		{
			float half = _add / 2f;
			_add *= 9f;
			half *= (float)(_level - 9);
			_add += half;
		}
		else
		{
			_add *= (float)_level;
		}
		return _add;
	}

	/// <summary>
	/// Schedules the first periodic heal for each side once; after that the refresh methods
	/// reschedule themselves. Hero healing needs a local Item_05_Level other than "0". Enemy
	/// healing needs that key in the enemy's first etc entry with a value other than "0".
	/// </summary>
	public void BattleHeroHpRefreshSetting()
	{
		string itemCount = csCashItemInfoManager.GetInstance().GetItemCount("Item_05_Level");
		if (itemCount != "0" && !base.IsInvoking("BattleHeroHpRefresh"))
		{
			base.Invoke("BattleHeroHpRefresh", this.mHeroRefreshHpTime);
		}
		if (this.mEnemyEtcInfo[0].ContainsKey("Item_05_Level"))
		{
			string enemyItemLevel = this.mEnemyEtcInfo[0]["Item_05_Level"];
			if (enemyItemLevel != "0" && !base.IsInvoking("BattleEnemyHpRefresh"))
			{
				base.Invoke("BattleEnemyHpRefresh", this.mEnemyRefreshHpTime);
			}
		}
	}

	/// <summary>
	/// Heals the live hero with the lowest current/max HP ratio; ties keep the earlier unit. Heal =
	/// Item_05 Value + (level - 1) × Value_Add, raised by the Item_22 (+Item_2_05) percent and then
	/// by mHeroRefreshHpAdd. Example: base 70 at 25% becomes 87, and with 0.1 becomes 95.
	/// </summary>
	private void BattleHeroHpRefresh()
	{
		if (this.mHeroObj.Count != 0)
		{
			int targetIndex = 0;
			for (int i = 1; i < this.mHeroObj.Count; i++)
			{
				int maxHp = this.mHeroObj[i].GetComponent<csHeroBase>().mMaxHp;
				int currHp = this.mHeroObj[i].GetComponent<csHeroBase>().mCurrHp;
				int targetMaxHp = this.mHeroObj[targetIndex].GetComponent<csHeroBase>().mMaxHp;
				int targetCurrHp = this.mHeroObj[targetIndex].GetComponent<csHeroBase>().mCurrHp;
				float hpRate = (float)currHp / (float)maxHp;
				float targetHpRate = (float)targetCurrHp / (float)targetMaxHp;
				if (hpRate < targetHpRate)
				{
					targetIndex = i;
				}
			}
			int healLevel = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Item_05_Level"));
			int healValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_05", "Value"));
			int healValueAdd = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_05", "Value_Add"));
			healValue += (healLevel - 1) * healValueAdd;
			int item22Level = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Item_22_Level"));
			if (item22Level > 0)
			{
				int healPercent = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_22", "Value"));
				int healPercentAdd = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_22", "Value_Add"));
				healPercent += (item22Level - 1) * healPercentAdd;
				int item205Level = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Item_2_05_Level"));
				if (item205Level > 0)
				{
					int item205Value = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_05", "Value"));
					int item205ValueAdd = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_05", "Value_Add"));
					if (item205Level > 1)
					{
						item205Value += (item205Level - 1) * item205ValueAdd;
					}
					healPercent += item205Value;
				}
				float healRate = (float)healPercent * 0.01f;
				healRate = Mathf.Ceil(healRate / 0.01f) * 0.01f;
				// The percent bonus is truncated to an int before it is added: 70 × 0.25 = 17.5
				// adds 17.
				healValue += (int)((float)healValue * healRate);
			}
			if (this.mHeroRefreshHpAdd > 0f)
			{
				float extraHeal = (float)healValue * this.mHeroRefreshHpAdd;
				healValue += (int)extraHeal;
			}
			csHeroBase target = this.mHeroObj[targetIndex].GetComponent<csHeroBase>();
			target.NaturalHeal(healValue, true, false);
		}
		// The heal is rescheduled even when no heroes are alive, so healing resumes once
		// replacements spawn.
		base.Invoke("BattleHeroHpRefresh", this.mHeroRefreshHpTime);
	}

	/// <summary>
	/// Enemy mirror of BattleHeroHpRefresh. Item levels come from the enemy's first etc entry
	/// instead of the local item store, and NaturalHeal gets true as its third argument.
	/// </summary>
	private void BattleEnemyHpRefresh()
	{
		if (this.mEnemyObj.Count != 0)
		{
			int targetIndex = 0;
			for (int i = 1; i < this.mEnemyObj.Count; i++)
			{
				int maxHp = this.mEnemyObj[i].GetComponent<csHeroBase>().mMaxHp;
				int currHp = this.mEnemyObj[i].GetComponent<csHeroBase>().mCurrHp;
				int targetMaxHp = this.mEnemyObj[targetIndex].GetComponent<csHeroBase>().mMaxHp;
				int targetCurrHp = this.mEnemyObj[targetIndex].GetComponent<csHeroBase>().mCurrHp;
				float hpRate = (float)currHp / (float)maxHp;
				float targetHpRate = (float)targetCurrHp / (float)targetMaxHp;
				if (hpRate < targetHpRate)
				{
					targetIndex = i;
				}
			}
			int healLevel = int.Parse(this.mEnemyEtcInfo[0]["Item_05_Level"]);
			int healValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_05", "Value"));
			int healValueAdd = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_05", "Value_Add"));
			healValue += (healLevel - 1) * healValueAdd;
			int item22Level = int.Parse(this.mEnemyEtcInfo[0]["Item_22_Level"]);
			if (item22Level > 0)
			{
				int healPercent = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_22", "Value"));
				int healPercentAdd = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_22", "Value_Add"));
				healPercent += (item22Level - 1) * healPercentAdd;
				int item205Level = int.Parse(this.mEnemyEtcInfo[0]["Item_2_05_Level"]);
				if (item205Level > 0)
				{
					int item205Value = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_05", "Value"));
					int item205ValueAdd = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_05", "Value_Add"));
					if (item205Level > 1)
					{
						item205Value += (item205Level - 1) * item205ValueAdd;
					}
					healPercent += item205Value;
				}
				float healRate = (float)healPercent * 0.01f;
				healRate = Mathf.Ceil(healRate / 0.01f) * 0.01f;
				healValue += (int)((float)healValue * healRate);
			}
			if (this.mEnemyRefreshHpAdd > 0f)
			{
				float extraHeal = (float)healValue * this.mEnemyRefreshHpAdd;
				healValue += (int)extraHeal;
			}
			csHeroBase target = this.mEnemyObj[targetIndex].GetComponent<csHeroBase>();
			target.NaturalHeal(healValue, true, true);
		}
		base.Invoke("BattleEnemyHpRefresh", this.mEnemyRefreshHpTime);
	}

	/// <summary>
	/// GameWin, GameLose and GameDraw differ only in the code stored in mEndGameState and the sound
	/// effect. Each stops the music and sends the result.
	/// </summary>
	private void GameWin()
	{
		csBGMManager.CompusionStopBGM();
		this.mEndGameState = "W";
		csBGMManager.PlayEffect("Victory");
		this.GaemStateSend();
		Debug.Log("GameWin");
	}

	private void GameLose()
	{
		csBGMManager.CompusionStopBGM();
		this.mEndGameState = "L";
		csBGMManager.PlayEffect("Depeat");
		this.GaemStateSend();
		Debug.Log("GameLosd");
	}

	private void GameDraw()
	{
		csBGMManager.CompusionStopBGM();
		this.mEndGameState = "D";
		csBGMManager.PlayEffect("Draw");
		this.GaemStateSend();
		Debug.Log("GameDraw");
	}

	/// <summary>
	/// Starts the coroutine that posts the stored result.
	/// </summary>
	public void GaemStateSend()
	{
		StartCoroutine(GameStateSendFromServer());
	}

	/// <summary>
	/// Set from the server's "type" field, with "2" meaning true and "1" false. RankUpState reads
	/// it to choose between leaving and showing the rank-up panel.
	/// </summary>
	private bool mRankUpState;

	public GameObject mRankUpObj;

	public UILabel mRankUpLabel;

	public UISprite mAgoRankSprite;

	public UISprite mCurrRankSprite;

	/// <summary>
	/// Posts the user id, result code and room key (with "Key_" removed) to the PvP result
	/// endpoint. On success it reads GRADE_KEY, POINT and type from result.maxGradeInfo, clears the
	/// in-progress flag and shows the result panel. On an error or empty reply it exits to the
	/// house scene.
	/// </summary>
	public IEnumerator GameStateSendFromServer()
	{
		WWWForm form = new WWWForm();
		form.AddField("userId", csStringUtill.GetUniqueKeyCloud());
		form.AddField("type", this.mEndGameState);
		string RoomKey = csPlayerSecure.GetInstance().GetString("PvpRoomKey");
		RoomKey = RoomKey.Replace("Key_", string.Empty);
		form.AddField("pvpKey", RoomKey);
		Debug.Log("CheckEventHeroFromServer Start");
		WWW www = new WWW("http://api.game.example:8888/pvp/setPvpResult", form);
		yield return www;
		if (string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text))
		{
			JSONObject JsonTemp = new JSONObject(www.text, -2, false, false);
			// ToString on a JSON string keeps its quotes, so they are removed before the value is
			// stored or parsed.
			this.mServerRank = JsonTemp.GetField("result").GetField("maxGradeInfo").GetField("rankInfo").GetField("GRADE_KEY").ToString().Replace("\"", string.Empty);
			csPlayerSecure.GetInstance().SetString("PvpGameState", "N");
			GameObject TimeOver = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/PvpResultPanel", string.Empty);
			TimeOver.transform.parent = this.mMainController.mAnchor_Center;
			TimeOver.transform.localScale = new UnityEngine.Vector3(1f, 1f, 1f);
			TimeOver.transform.localPosition = Vector3.zero;
			string UserNick = csPlayerSecure.GetInstance().GetString("PvpUserNick");
			string Point = csPlayerSecure.GetInstance().GetString("PvpPoint");
			Point = Point.Replace("Point_", string.Empty);
			string ServerPoint = JsonTemp.GetField("result").GetField("maxGradeInfo").GetField("rankInfo").GetField("POINT").ToString().Replace("\"", string.Empty);
			int TempServerPoint = int.Parse(ServerPoint);
			int MyPoint = int.Parse(Point);
			// Points shown are the absolute difference between the stored and returned points:
			// 1200 and 1170 give 30 either way.
			int GetPoint = MyPoint - TempServerPoint;
			if (GetPoint < 0)
			{
				GetPoint *= -1;
			}
			// The result panel gets 1 for a win and 2 for both a loss and a draw.
			int GameState = 1;
			if (this.mEndGameState.Equals("L"))
			{
				GameState = 2;
			}
			else if (this.mEndGameState.Equals("D"))
			{
				GameState = 2;
			}
			else if (this.mEndGameState.Equals("W"))
			{
				GameState = 1;
			}
			string Nick = csPlayerSecure.GetInstance().GetString("UserNickName");
			TimeOver.GetComponent<csPvpResultController>().mPvpController = this;
			TimeOver.GetComponent<csPvpResultController>().SettingResult(GameState, Point, GetPoint.ToString(), Nick, UserNick);
			string RankUpType = JsonTemp.GetField("result").GetField("maxGradeInfo").GetField("type").ToString().Replace("\"", string.Empty);
			// Both ranks are parsed as integers, so a non-numeric rank throws here, before
			// mRankUpState is set.
			int MyRank = int.Parse(this.mMyRank);
			Debug.Log("MyRank === " + this.mMyRank);
			int ServerRank = int.Parse(this.mServerRank);
			Debug.Log("ServerRank === " + this.mServerRank);
			if (RankUpType == "2")
			{
				this.mRankUpState = true;
			}
			else if (RankUpType == "1")
			{
				this.mRankUpState = false;
			}
		}
		else
		{
			this.ButtonActionExit();
		}
		yield break;
	}

	/// <summary>
	/// Without a rank-up it leaves for the house scene. Otherwise it fills the rank-up panel from
	/// the old rank (mMyRank "1"–"7") and the new rank (mServerRank "2"–"8"). A rank outside those
	/// lists leaves its text key and sprite empty.
	/// </summary>
	public void RankUpState()
	{
		if (!this.mRankUpState)
		{
			csPlayerSecure.GetInstance().SetString("HouseState", "Y");
			csPlayerSecure.GetInstance().SetString("PvpState", "N");
			UnityEngine.SceneManagement.SceneManager.LoadScene("SceneHouse");
		}
		else
		{
			string key = string.Empty;
			string key2 = string.Empty;
			string emblemSprite = string.Empty;
			string emblemSprite2 = string.Empty;
			if (this.mMyRank == "1")
			{
				key = "Text_1_757";
				emblemSprite = "Ui_Icon_Rank_Bronze";
			}
			else if (this.mMyRank == "2")
			{
				key = "Text_1_758";
				emblemSprite = "Ui_Icon_Rank_Silver";
			}
			else if (this.mMyRank == "3")
			{
				key = "Text_1_759";
				emblemSprite = "Ui_Icon_Rank_Gold";
			}
			else if (this.mMyRank == "4")
			{
				key = "Text_1_760";
				emblemSprite = "Ui_Icon_Rank_Pla";
			}
			else if (this.mMyRank == "5")
			{
				key = "Text_1_761";
				emblemSprite = "Ui_Icon_Rank_Em";
			}
			else if (this.mMyRank == "6")
			{
				key = "Text_1_762";
				emblemSprite = "Ui_Icon_Rank_Sap";
			}
			else if (this.mMyRank == "7")
			{
				key = "Text_1_763";
				emblemSprite = "Ui_Icon_Rank_Ruby";
			}
			if (this.mServerRank == "2")
			{
				key2 = "Text_1_758";
				emblemSprite2 = "Ui_Icon_Rank_Silver";
			}
			else if (this.mServerRank == "3")
			{
				key2 = "Text_1_759";
				emblemSprite2 = "Ui_Icon_Rank_Gold";
			}
			else if (this.mServerRank == "4")
			{
				key2 = "Text_1_760";
				emblemSprite2 = "Ui_Icon_Rank_Pla";
			}
			else if (this.mServerRank == "5")
			{
				key2 = "Text_1_761";
				emblemSprite2 = "Ui_Icon_Rank_Em";
			}
			else if (this.mServerRank == "6")
			{
				key2 = "Text_1_762";
				emblemSprite2 = "Ui_Icon_Rank_Sap";
			}
			else if (this.mServerRank == "7")
			{
				key2 = "Text_1_763";
				emblemSprite2 = "Ui_Icon_Rank_Ruby";
			}
			else if (this.mServerRank == "8")
			{
				key2 = "Text_1_764";
				emblemSprite2 = "Ui_Icon_Rank_Dia";
			}
			// The template's [VALUE] placeholder gets the old rank text and [VALUE_1] the new one.
			string rankUpText = LO.UILabelString("Text_1_765");
			rankUpText = rankUpText.Replace("[VALUE]", LO.UILabelString(key));
			rankUpText = rankUpText.Replace("[VALUE_1]", LO.UILabelString(key2));
			this.mRankUpLabel.text = rankUpText;
			this.mAgoRankSprite.spriteName = emblemSprite;
			this.mCurrRankSprite.spriteName = emblemSprite2;
			this.mRankUpObj.SetActive(true);
		}
	}

	public void ButtonActionExit()
	{
		csPlayerSecure.GetInstance().SetString("HouseState", "Y");
		csPlayerSecure.GetInstance().SetString("PvpState", "N");
		UnityEngine.SceneManagement.SceneManager.LoadScene("SceneHouse");
	}

	/// <summary>
	/// While a match is running, opens a confirmation popup whose confirm tag "GoToHome" comes back
	/// to Listener. The popup takes the first empty of the controller's three popup slots; when all
	/// three are taken it is shown but not recorded.
	/// </summary>
	public void ButtonActionHome()
	{
		if (this.mIsPlay)
		{
			GameObject gameObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel", string.Empty);
			gameObject.transform.parent = this.mMainController.mAnchor_Center;
			gameObject.transform.position = Vector3.zero;
			gameObject.transform.localScale = new UnityEngine.Vector3(1f, 1f, 1f);
			gameObject.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_755"), "GoToHome", "No", false);
			if (this.mMainController.mPopupController.mPopupBase_1 == null)
			{
				this.mMainController.mPopupController.mPopupBase_1 = gameObject.GetComponent<csSlotBuyPopup>();
			}
			else if (this.mMainController.mPopupController.mPopupBase_2 == null)
			{
				this.mMainController.mPopupController.mPopupBase_2 = gameObject.GetComponent<csSlotBuyPopup>();
			}
			else if (this.mMainController.mPopupController.mPopupBase_3 == null)
			{
				this.mMainController.mPopupController.mPopupBase_3 = gameObject.GetComponent<csSlotBuyPopup>();
			}
		}
	}

	/// <summary>
	/// Turns the Skill_81 enemy-side adjustment on or off. Calls that don't change the flag do
	/// nothing, so repeated true calls add 0.5 only once. Every non-null enemy base entry gets +0.5
	/// or -0.5 mAttackSpeed, and later spawns are handled in EnemyBattle.
	/// </summary>
	public void EnemyAttSpdDonwSetting(bool _state)
	{
		if (this.mSkill81AttSpdDown != _state)
		{
			this.mSkill81AttSpdDown = _state;
			for (int i = 0; i < this.mEnemyBaseList.Count; i++)
			{
				if (this.mEnemyBaseList[i] != null)
				{
					if (_state)
					{
						this.mEnemyBaseList[i].mAttackSpeed += 0.5f;
					}
					else
					{
						this.mEnemyBaseList[i].mAttackSpeed -= 0.5f;
					}
				}
			}
		}
	}

	/// <summary>
	/// Hero-side mirror of EnemyAttSpdDonwSetting, acting on mHeroBaseList and the flag HeroBattle
	/// reads.
	/// </summary>
	public void HeroAttSpdDwonSetting(bool _state)
	{
		if (this.mSkill81AttSpdDownHero != _state)
		{
			this.mSkill81AttSpdDownHero = _state;
			for (int i = 0; i < this.mHeroBaseList.Count; i++)
			{
				if (this.mHeroBaseList[i] != null)
				{
					if (_state)
					{
						this.mHeroBaseList[i].mAttackSpeed += 0.5f;
					}
					else
					{
						this.mHeroBaseList[i].mAttackSpeed -= 0.5f;
					}
				}
			}
		}
	}

	/// <summary>
	/// Set when "GameStart" arrives. ButtonActionHome shows its confirmation popup only while this
	/// is true.
	/// </summary>
	private bool mIsPlay;
}
