/*
 * End-to-end tests of the battle scene. Each test builds a saved game with BattleField, then
 * drives the running game with text scripts passed to GameDriver.Run: wait seconds, call a method
 * on an object by path, show an object's subtree, drag, press, or print the scene. The tests
 * assert on the printed text and on saved values read back through csPlayerSecure. BattleField
 * plays the first launch as far as the language choice, rewrites the saved state, then resets the
 * host and starts SceneIntro and then SceneBattle, so the game loads the rewritten state. Saved
 * numbers carry prefixes such as Cash_, Number_ and Count_, which tests strip before parsing. Each
 * GameDriver is disposed by its using block.
 */
using UnityEngine;
using Xunit;

public class BattleTests
{
	/// <summary>
	/// Slash-separated paths from the scene root; scripts name objects this way in call and show,
	/// and nested objects are reached by appending "/child".
	/// </summary>
	const string Spawner = "MainController/mEnemyCreateController";
	const string Slots = "MainController/mHeroButtonController";
	const string Anchor = "MainController/mAnchor_Center";
	const string Maps = "MainController/mMapButtonController";
	const string Message = "MainController/mSysMessageController";

	/// <summary>
	/// Returns the saved string exactly as stored, prefix included (for example "Cash_10"), so
	/// assertions compare whole strings.
	/// </summary>
	static string Get(string _key)
	{
		return csPlayerSecure.GetInstance().GetString(_key);
	}

	/// <summary>
	/// Writes through the same store; most tests write before BattleField restarts the game, while
	/// two tests write mid-run just before the call whose result they check.
	/// </summary>
	static void Set(string _key, string _value)
	{
		csPlayerSecure.GetInstance().SetString(_key, _value);
	}

	/// <summary>
	/// First launch (the first-install data: heroes Hero_30 and Hero_36, map 1), the tutorial's end,
	/// then _state (key, value pairs); the game starts again and opens the battle field.
	/// </summary>
	static GameDriver BattleField(params string[] _state)
	{
		// Level 1 and only the two first-install heroes.
		return BattleField(1, false, _state);
	}

	/// <summary>
	/// The same, with both heroes at _level, and with _fourHeroes two more: Hero_23 (a spearman like
	/// Hero_30) and Hero_29 (an axeman like Hero_36).
	/// </summary>
	static GameDriver BattleField(int _level, bool _fourHeroes, params string[] _state)
	{
		GameDriver game = new GameDriver();
		// Waits 2 s, picks English, confirms, then waits 5 s on the intro; the first-install data
		// read below exists only after this.
		game.Run("wait 2\ncall IntroController/mLanguageObj ButtonActionEn\ncall IntroController/mLanguageObj ButtonActionOk\nwait 5");
		// Skips the tutorial on the next start; B9 instead plays the tutorial through and checks
		// that the game itself sets this key to "Y".
		Set("TutorialSate", "Y");
		// Levels are changed by text replacement on the saved XML, so every hero saved at
		// <Level>1</Level> becomes _level (for example 30 gives <Level>30</Level>); with _level 1
		// the string is unchanged.
		string heroes = Get("HeroInfo").Replace("<Level>1</Level>", "<Level>" + _level + "</Level>");
		if (_fourHeroes)
		{
			// Both copies are inserted just before the closing root tag, after the existing
			// heroes, each copy taking the saved fields of the hero it imitates.
			heroes = heroes.Replace("</root>", SavedHero(heroes, "Hero_30", "Hero_23") + SavedHero(heroes, "Hero_36", "Hero_29") + "</root>");
		}
		Set("HeroInfo", heroes);
		// Pairs are applied in order, so a later duplicate key wins; an odd trailing key has no
		// value and is skipped because i + 1 must be in range (5 items: pairs 0–1 and 2–3, index 4
		// ignored).
		for (int i = 0; i + 1 < _state.Length; i += 2)
		{
			Set(_state[i], _state[i + 1]);
		}
		// The same GameDriver stays in use after the host is reset; the restart through the intro
		// makes the game read the values written above.
		Host.Reset();
		Host.Start("SceneIntro");
		game.Run("wait 5");
		Host.Start("SceneBattle");
		game.Run("wait 2");
		return game;
	}

	/// <summary>
	/// Cuts the whole &lt;item&gt; of hero _like out of the XML, from its opening tag to the first
	/// &lt;/item&gt; after it, and renames every _like inside that item to _key; the item must be
	/// present in _heroes.
	/// </summary>
	static string SavedHero(string _heroes, string _like, string _key)
	{
		int start = _heroes.IndexOf("<item><Key>" + _like + "</Key>");
		// End is just past the closing tag: the index of "</item>" plus its seven characters, so
		// the substring includes the tag.
		int end = _heroes.IndexOf("</item>", start) + "</item>".Length;
		return _heroes.Substring(start, end - start).Replace(_like, _key);
	}

	[Fact]
	public void B1_FieldStageWavesFillTheKillBarBossClearsTheMapNextStageAndReview()
	{
		using (GameDriver game = BattleField())
		{
			// Next stage is refused before the current one is cleared; then both heroes are sent
			// and fight for 20 s before the spawner is shown.
			string early = game.Run("call " + Spawner + " ButtonActionNextStage\nshow " + Message +
				"\ncall " + Slots + "/mListButton_0 ButtonActionBattle\ncall " + Slots + "/mListButton_1 ButtonActionBattle\nwait 20\nshow " + Spawner);
			Assert.Contains("mMessageLabel \"Clear the current stage first.\"", early);
			Assert.Contains("mStageLabel \"Grassland 1 - 1\"", early);
			// The first decimal digit must be nonzero: the kill bar is at least a tenth full but
			// not yet at 1.
			Assert.Matches("mBossProgressbar value=0\\.[1-9]", early);

			// Another 40 s of fighting brings down the boss, which clears act 1 and opens map 2
			// (MapState_1 becomes Ready).
			string cleared = game.Run("wait 40\nshow " + Anchor);
			Assert.Contains("MapClearPanel(Clone)/mTitleLabel \"ACT. 1 Clear\"", cleared);
			Assert.Equal("Cash_10", Get("CurrentGem"));
			Assert.Equal("Y", Get("Map_1_1_State"));
			Assert.Equal("Ready", Get("MapState_1"));

			// After the clear, Next stage is accepted; closing the clear panel brings up the
			// review request, which is declined.
			string next = game.Run("call " + Spawner + " ButtonActionNextStage\nshow " + Spawner + "/mMapNameObj\n" +
				"call " + Anchor + "/MapClearPanel(Clone) ButtonActionClose\nshow " + Anchor + "\ncall " + Anchor + "/Comment(Clone) ButtonActionNo");
			Assert.Contains("mStageLabel \"Grassland 1 - 2\"", next);
			Assert.Contains("Comment(Clone)", next);
			Assert.Equal("Number_2", Get("StageNumber"));
			Assert.Equal("Y", Get("TodaySuccess"));
		}
	}

	[Fact]
	public void B2_DragAndTapHeroesOntoTheFieldTheyFightFireTheirSkillAndGoBack()
	{
		using (GameDriver game = BattleField())
		{
			// Dragged, but let go again over the slot bar: not sent.
			string back = game.Run("drag " + Slots + "/mListButton_0 640 100\npress " + Slots + "/mListButton_0 false\nshow " + Slots + "/mListButton_0/mInfoObj/mStateLabel");
			Assert.Contains("mStateLabel \"Ready\"", back);

			// Dragged up onto the field: Hero_30 fights, carries the gold of its kills and offers its skill (Skill_40).
			string fight = game.Run("drag " + Slots + "/mListButton_0 0 300\npress " + Slots + "/mListButton_0 false\nwait 30\nshow MainController/mHeroHpbarPanel\nshow " + Anchor);
			// The money label reads gold carried against a 35 capacity; the pattern requires at
			// least 1.
			Assert.Matches("mMoneyLabel \"[1-9][0-9]*/35\"", fight);
			Assert.Contains("SkillButton(Clone) button=Icon_Skill_40", fight);
			// Using the skill removes its button from the anchor.
			string skill = game.Run("call " + Anchor + "/SkillButton(Clone) ButtonAction\nshow " + Anchor);
			Assert.DoesNotContain("SkillButton", skill);

			// A tap on slot 1 sends the second hero without dragging; both slots then read In
			// battle.
			string both = game.Run("call " + Slots + "/mListButton_1 ButtonActionBattle\nshow " + Slots);
			Assert.Contains("mListButton_0/mInfoObj/mStateLabel \"In battle\"", both);
			Assert.Contains("mListButton_1/mInfoObj/mStateLabel \"In battle\"", both);
			Assert.Equal("Count_2", Get("BattleHeroCount"));

			// A second tap takes the hero back to its slot.
			string home = game.Run("call " + Slots + "/mListButton_0 ButtonActionBattle\nwait 1\nshow " + Slots + "/mListButton_0");
			Assert.Contains("mUnderStateLabel", home);
			Assert.Equal("Count_1", Get("BattleHeroCount"));
		}
	}

	[Fact]
	public void B2_ACalledBackHeroCountsDownItsWaitOnceASecondThoughItLevelsUpMeanwhile()
	{
		// 5000 gold pays for the two level-ups below.
		using (GameDriver game = BattleField("CurrentGold", "Cash_5000"))
		{
			// Sent out and called back at once (full HP): a 3-second wait; each level-up redraws the slot.
			string wait = game.Run("call " + Slots + "/mListButton_0 ButtonActionBattle\ncall " + Slots + "/mListButton_0 ButtonActionBattle\n" +
				"call " + Slots + "/mListButton_0 ButtonActionHeroLevelUp\ncall " + Slots + "/mListButton_0 ButtonActionHeroLevelUp\nwait 2.5\nshow " + Slots + "/mListButton_0/mInfoObj");
			Assert.Contains("mInfoLevelLabel \"3\"", wait);
			Assert.Contains("mUnderStateLabel \"1s\"", wait);
		}
	}

	[Fact]
	public void B4_TabsSwitchPanelsMapRowsTravelOrRefuseAndTheHouseButtonGoesHome()
	{
		// Map 2 (row 1) is open and its story was seen.
		using (GameDriver game = BattleField("MapState_1", "Ready", "StoryState_1", "Y"))
		{
			// Opens the item tab and shows it, then switches to the map tab and shows the tab bar
			// and the map list.
			string tabs = game.Run("call MainController/mBottomTapController ButtonActionTapItem\nshow MainController/mItemButtonController\n" +
				"call MainController/mBottomTapController ButtonActionTapMap\nshow MainController/mBottomTapController\nshow " + Maps);
			Assert.Contains("mItemButtonController/mListButton_0/mEmptyObj", tabs);
			Assert.Contains("mListCountLabel_1 \"(0/4)\"", tabs);
			Assert.Contains("mListCountLabel_2 \"( 2 / 7 )\"", tabs);
			Assert.Contains(Maps + "/mMapPanel", tabs);
			// Each map row exposes one state object: mIngObj (current), mReadyObj (open), mNotObj
			// (locked) or mWaitObj (cooling down), suffixed with the row index.
			Assert.Contains(Maps + "/mMapPanel/mMapListButton_0/mIngObj_0", tabs);
			Assert.Contains(Maps + "/mMapPanel/mMapListButton_1/mReadyObj_1", tabs);
			Assert.Contains(Maps + "/mMapPanel/mMapListButton_2/mNotObj_2", tabs);

			// The locked row and the current row each refuse with their own message.
			string refused = game.Run("call " + Maps + "/mMapPanel/mMapListButton_2/mNotObj_2 ButtonAction\nshow " + Message + "\ncall " + Maps + "/mMapPanel/mMapListButton_0/mIngObj_0 ButtonAction\nshow " + Message);
			Assert.Contains("\"Clear the previous map to move here.\"", refused);
			Assert.Contains("\"You are already on this map.\"", refused);

			// Travelling to map 2 puts row 0 into Wait with a ten-minute timer ("09:5…" just
			// after); tapping it refuses until stage 3; the hero tab shows slot 0 still Ready.
			string moved = game.Run("call " + Maps + "/mMapPanel/mMapListButton_1/mReadyObj_1 ButtonAction\nwait 2\nshow " + Spawner + "/mMapNameObj\nshow " + Maps + "/mMapPanel/mMapListButton_0/mWaitObj_0\n" +
				"show " + Maps + "/mMapPanel/mMapListButton_0\ncall " + Maps + "/mMapPanel/mMapListButton_0/mWaitObj_0 ButtonAction\nshow " + Message + "\n" +
				"call MainController/mBottomTapController ButtonActionTapHero\nshow MainController/mHeroButtonController/mListButton_0/mInfoObj/mStateLabel");
			Assert.Contains("mStageLabel \"Desert 2 - 1\"", moved);
			Assert.Contains(Maps + "/mMapPanel/mMapListButton_0/mWaitObj_0", moved);
			Assert.Contains("mWaitObj_0/mTimeLabel \"09:5", moved);
			Assert.Contains("\"Clear stage 3 first.\"", moved);
			Assert.Contains("mStateLabel \"Ready\"", moved);
			Assert.Equal("Number_2", Get("MapNumber"));
			Assert.Equal("Wait", Get("MapState_0"));

			// The scene command prints the loaded scene's name followed by a line break, hence
			// Trim.
			Assert.Equal("SceneHouse", game.Run("call " + Maps + " ButtonActionHouseMove\nwait 2\nscene").Trim());
			Assert.Equal("Y", Get("HouseState"));
		}
	}

	[Fact]
	public void B3_ChestsDroppedOnTheFieldAreTakenIntoTheItemSlotsUntilTheyAreFull()
	{
		// Level-30 heroes; three items already fill three of the four item slots; the treasure-hunt upgrade (Item_09) is at level 10.
		string item = "<item><Key>Item_Type_02</Key><Level>1</Level><ItemLockState>UnLock</ItemLockState></item>";
		using (GameDriver game = BattleField(30, false, "ItemInfo", "<root>" + item + item + item + "</root>", "Item_09_Level", "Cash_10"))
		{
			game.Run("call " + Slots + "/mListButton_0 ButtonActionBattle\ncall " + Slots + "/mListButton_1 ButtonActionBattle");
			// Plays stage after stage until a chest drops; the boxTop sprite name ends in _2.
			string chest = WaitForChest(game);
			Assert.Matches("mBoxTop sprite=box_[A-Z]+_2", chest);
			// Taking the chest removes it from the field and stores it in item slot 0 as a box
			// with an open button.
			string taken = game.Run("call MainController/mChestAnchor/ChestButton(Clone) ButtonActionBoxGet\nshow MainController/mChestAnchor\n" +
				"call MainController/mBottomTapController ButtonActionTapItem\nshow MainController/mItemButtonController/mListButton_0");
			Assert.DoesNotContain("ChestButton", taken);
			Assert.Contains("mListButton_0/mBoxObj/mOpenButton", taken);
			Assert.Contains("<Key>Box_1_", Get("BoxInfo"));

			// The second chest finds the four slots full: the game refuses it and leaves it on the
			// field.
			WaitForChest(game);
			string full = game.Run("call MainController/mChestAnchor/ChestButton(Clone) ButtonActionBoxGet\nshow " + Message + "\nshow MainController/mChestAnchor");
			Assert.Contains("\"Box storage is full.\"", full);
			Assert.Contains("ChestButton(Clone)", full);
		}
	}

	[Fact]
	public void B5_GoldMineLevelIsEnteredItsTargetPaysGoldThenTheMineWaits()
	{
		using (GameDriver game = BattleField())
		{
			// Both heroes go out, then row 8 (the gold mine) opens its entry panel showing its
			// small and big rewards.
			string enter = game.Run("call " + Slots + "/mListButton_0 ButtonActionBattle\ncall " + Slots + "/mListButton_1 ButtonActionBattle\n" +
				"call MainController/mBottomTapController ButtonActionTapMap\ncall " + Maps + "/mMapPanel/mMapListButton_8/mReadyObj_8 ButtonAction\nshow " + Anchor);
			Assert.Contains("GoldMineEnterPanel(Clone)/mGoldSmallLabel \"+8000G\"", enter);
			Assert.Contains("GoldMineEnterPanel(Clone)/mGoldBigLabel \"+60000G\"", enter);

			// Level 1 entered: two seconds later the two-minute timer reads "01:5…"; the mine is
			// map number 11.
			string mine = game.Run("call " + Anchor + "/GoldMineEnterPanel(Clone) ButtonActionGoldMine1\nwait 2\nshow " + Spawner);
			Assert.Contains("mTimerObj/mTimerLabel \"01:5", mine);
			Assert.Equal("Number_11", Get("MapNumber"));
			Assert.Equal("Level_1", Get("GoldMineLevel"));

			// A minute of fighting clears the target; the 8000 reward leaves the saved gold at
			// Cash_8000.
			string cleared = game.Run("wait 60\nshow " + Anchor);
			Assert.Contains("GoldmineClearPanel(Clone)/mGoldLabel \"8000G\"", cleared);
			Assert.Equal("Cash_8000", Get("CurrentGold"));

			// OK returns to Grassland 1-1; reopening the mine row (now Wait) and choosing level 2
			// is refused until stage 3.
			string back = game.Run("call " + Anchor + "/GoldmineClearPanel(Clone) ButtonActionOk\nwait 2\nshow " + Spawner + "/mMapNameObj\n" +
				"call " + Maps + "/mMapPanel/mMapListButton_8/mWaitObj_8 ButtonAction\ncall " + Anchor + "/GoldMineEnterPanel(Clone) ButtonActionGoldMine2\nshow " + Message);
			Assert.Contains("mStageLabel \"Grassland 1 - 1\"", back);
			Assert.Contains("\"Clear stage 3 first.\"", back);
			// The mine's state key is MapState_10 even though its row index is 8.
			Assert.Equal("Wait", Get("MapState_10"));
		}
	}

	[Fact]
	public void B6_TowerWavesRunUntilGivenUpTheTreeRefusesWithoutEntriesAndTheGoldTopOpens()
	{
		// No Christmas-tree entries are left today.
		using (GameDriver game = BattleField("TreeEnterCount", "Count_0"))
		{
			// Row 9 opens the tower panel at stage 1 with three of three entries.
			string start = game.Run("call " + Slots + "/mListButton_0 ButtonActionBattle\ncall " + Slots + "/mListButton_1 ButtonActionBattle\n" +
				"call " + Maps + "/mMapPanel/mMapListButton_9/mReadyObj_9 ButtonAction\nshow " + Anchor + "/TowerPanel(Clone)");
			Assert.Contains("mStartObj/mStageLabel \"1\"", start);
			Assert.Contains("mStartObj/mCountLabel \"3/3\"", start);

			// After a minute inside, the tower timer still runs (00 or 01 minutes shown), the
			// castle base stands in the scene root, one entry is used and waves have paid gems.
			string tower = game.Run("call " + Anchor + "/TowerPanel(Clone) ButtonActionEnter\nwait 60\nshow " + Spawner + "/mTimerObj\nshow CastleBase(Clone)");
			Assert.Matches("mTimerLabel \"0[01]:[0-9][0-9]\"", tower);
			Assert.Contains("CastleBase(Clone)", tower);
			Assert.Equal("Number_12", Get("MapNumber"));
			Assert.Equal("Count_2", Get("WaveEnterCount"));
			Assert.NotEqual("Wave_1", Get("WaveStage"));
			Assert.NotEqual("Count_0", Get("WaveGetGem"));

			// Another map chosen during the run gives it up: the result shows, and closing it goes there.
			string result = game.Run("call " + Maps + "/mMapPanel/mMapListButton_0/mReadyObj_0 ButtonAction\nwait 2\nshow " + Anchor + "/TowerPanel(Clone)");
			Assert.Contains("mClearObj/mClearStageLabel \"" + Get("WaveStage").Replace("Wave_", "") + "\"", result);
			string back = game.Run("call " + Anchor + "/TowerPanel(Clone) ButtonActionClose\nwait 2\nshow " + Spawner + "/mMapNameObj");
			Assert.Contains("mStageLabel \"Grassland 1 - 1\"", back);

			// The tree refuses without entries; after closing it, the gold top panel opens with
			// three of three entries and the map stays number 1.
			string tree = game.Run("call " + Maps + "/mMapPanel/mTreeButton ButtonAction\ncall " + Anchor + "/TreePanel(Clone) ButtonActionEnter\nshow " + Message +
				"\ncall " + Anchor + "/TreePanel(Clone) ButtonActionClose\ncall " + Maps + "/mMapPanel/mGoldTopButton ButtonAction\nshow " + Anchor);
			Assert.Contains("\"No entries left today.\"", tree);
			Assert.Contains("GoldTopPanel(Clone)/mStartObj/mCountLabel \"3/3\"", tree);
			Assert.Equal("Number_1", Get("MapNumber"));
		}
	}

	[Fact]
	public void B7_LuckyBoxLevelIsBrokenForItsRewardAClearedBoxIsRefusedUntilTheTestReset()
	{
		using (GameDriver game = BattleField())
		{
			// Path of the lucky-box entry panel on the anchor.
			const string Panel = Anchor + "/LuckyBoxEnterPanel(Clone)";
			// Box_2 is the second box: its name label has index 1; entering starts a two-minute
			// timer as map number 30.
			string enter = game.Run("call " + Slots + "/mListButton_0 ButtonActionBattle\ncall " + Slots + "/mListButton_1 ButtonActionBattle\n" +
				"call " + Maps + "/mMapPanel/mLuckyBoxButton ButtonAction\nshow " + Panel + "\ncall " + Panel + "/Box_2 ButtonAction\nwait 2\nshow " + Spawner + "/mTimerObj");
			Assert.Contains("mNameList_1 \"Lucky Box 2\"", enter);
			Assert.Contains("mCountLabel \"3/3\"", enter);
			Assert.Contains("mTimerLabel \"01:5", enter);
			Assert.Equal("Number_30", Get("MapNumber"));

			// A minute later the box breaks: 2000 gold and 200 honor are both shown and saved.
			string cleared = game.Run("wait 60\nshow " + Anchor + "/LuckyBoxClearPanel(Clone)");
			Assert.Contains("mGoldlabel \"2000\"", cleared);
			Assert.Contains("mHonorObj/mHonorLabel \"200\"", cleared);
			Assert.Equal("Cash_2000", Get("CurrentGold"));
			Assert.Equal("Cash_200", Get("CurrentHonor"));

			// Back on Grassland 1-1, the same box is refused: its clear mark (index 1) shows and
			// the count reads 2/3.
			string again = game.Run("call " + Anchor + "/LuckyBoxClearPanel(Clone) ButtonActionOk\nwait 2\nshow " + Spawner + "/mMapNameObj\n" +
				"call " + Maps + "/mMapPanel/mLuckyBoxButton ButtonAction\ncall " + Panel + "/Box_2 ButtonAction\nshow " + Message + "\nshow " + Panel);
			Assert.Contains("mStageLabel \"Grassland 1 - 1\"", again);
			Assert.Contains("\"No lucky box entries left.\"", again);
			Assert.Contains("mClearObj_1", again);
			Assert.Contains("mCountLabel \"2/3\"", again);

			// The test-reset action restores 3/3 and lets Box_2 in again, now at lucky-box level
			// 2.
			string reset = game.Run("call " + Panel + " ButtonActionTestReset\nshow " + Panel + "/mCountLabel\ncall " + Panel + "/Box_2 ButtonAction\nwait 1\nscene");
			Assert.Contains("mCountLabel \"3/3\"", reset);
			Assert.Equal("Number_30", Get("MapNumber"));
			Assert.Equal("Level_2", Get("LuckyBoxLevel"));
		}
	}

	[Fact]
	public void B8_DevilDomeIsEnteredFreeThenWaitsOrTakesGemsAndHeavenOpensItsOwnFloors()
	{
		// The dome's and heaven's stories were seen; the player has 50 gems.
		using (GameDriver game = BattleField("StoryState_6", "Y", "StoryState_7", "Y", "CurrentGem", "Cash_50"))
		{
			const string Dome = Anchor + "/DevilDomPanel(Clone)";
			// A timer of 00:00:00 means a free entry is available; the next floor shows a lock.
			string popup = game.Run("call " + Spawner + " ButtonActionDavilEnterPopup\nshow " + Dome);
			Assert.Contains("mTimeLabel \"00:00:00\"", popup);
			Assert.Contains("mNextMapLockObj", popup);

			// Choosing the second stage and then the first leaves floor 1 selected; after
			// entering, a hero is sent so an HP bar appears.
			string dome = game.Run("call " + Dome + " ButtonActionSecondStage\ncall " + Dome + " ButtonActionFirstStage\ncall " + Dome +
				" ButtonActionEnter\nwait 2\nshow " + Spawner + "/mMapNameObj\ncall " + Slots + "/mListButton_1 ButtonActionBattle\nwait 1\nshow MainController/mHeroHpbarPanel");
			Assert.Contains("mStageLabel \"Devil Dome 1F\"", dome);
			Assert.Contains("HeroHpBar(Clone)", dome);
			Assert.Equal("Battle", Get("MapState_6"));
			Assert.Equal("Number_1", Get("StageNumber"));

			// Out through the map list; the next free entry waits 90 minutes, so gems are asked.
			string wait = game.Run("call " + Maps + "/mMapPanel/mMapListButton_0/mReadyObj_0 ButtonAction\nwait 2\nshow " + Spawner + "/mMapNameObj\n" +
				"call " + Spawner + " ButtonActionDavilEnterPopup\ncall " + Dome + " ButtonActionEnter\nshow " + Message + "\nshow " + Dome + "/mTimeLabel");
			Assert.Contains("mStageLabel \"Grassland 1 - 1\"", wait);
			Assert.Contains("\"No entries left today.\"", wait);
			Assert.Contains("mTimeLabel \"01:29:", wait);
			Assert.Equal("Ready", Get("MapState_6"));

			// The gem entry is confirmed on the yes/no panel: 50 − 30 leaves Cash_20.
			string gem = game.Run("call " + Dome + " ButtonActionGemEnter\ncall " + Anchor + "/SlotExtendPanel(Clone)/mYesButton ButtonAction\nwait 2\nshow " + Spawner + "/mMapNameObj");
			Assert.Contains("mStageLabel \"Devil Dome 1F\"", gem);
			Assert.Equal("Cash_20", Get("CurrentGem"));

			// Heaven is map number 8 and opens at floor 1.
			string heaven = game.Run("call " + Maps + "/mMapPanel/mMapListButton_0/mReadyObj_0 ButtonAction\nwait 2\ncall " + Spawner + " ButtonActionHeavenEnterPopup\n" +
				"call " + Anchor + "/HeavenPanel(Clone) ButtonActionEnter\nwait 2\nshow " + Spawner + "/mMapNameObj");
			Assert.Contains("mStageLabel \"Heaven 1F\"", heaven);
			Assert.Equal("Number_8", Get("MapNumber"));
		}
	}

	[Fact]
	public void B9_FirstRunTutorialWalksFromTheGuideToTheChestTheHeroHireAndTheFieldStarts()
	{
		// No BattleField here: the tutorial runs on a fresh first launch.
		using (GameDriver game = new GameDriver())
		{
			const string Tutorial = "MainController/mTutorialListener";
			// One tap on the tutorial listener, with its line break so it can be concatenated into
			// scripts.
			const string Enter = "call " + Tutorial + " ButtonActionEnter\n";
			// Start on the intro, 40 s of intro, then the battle scene with the first tutorial
			// line.
			string first = game.Run("wait 2\ncall IntroController/mLanguageObj ButtonActionEn\ncall IntroController/mLanguageObj ButtonActionOk\nwait 5\n" +
				"call IntroController ButtonActionStart\nwait 40\nscene\nwait 3\nshow " + Tutorial);
			Assert.Contains("SceneBattle", first);
			Assert.Contains("mMentLabel \"Welcome, commander.\"", first);

			// A tap while a line is still being typed shows it whole at once.
			string advice = game.Run(Enter + "wait 0.2\n" + Enter + "show " + Tutorial + "\n" + Enter + "wait 1\nshow MainController/mUiCameraTransform");
			Assert.Contains("mMentLabel \"Let me show you how to fight.\"", advice);
			Assert.Contains("TutoPanel(Clone)/mButton", advice);

			// The panel's button opens the guide; five more taps with their waits reach the
			// dropped chest.
			string guide = game.Run("call MainController/mUiCameraTransform/TutoPanel(Clone)/mButton ButtonAction\nwait 2\nshow " + Anchor + "\n" +
				Enter + "wait 2\n" + Enter + "wait 3\n" + Enter + "wait 3\n" + Enter + "wait 2\n" + Enter + "wait 4\nshow " + Tutorial + "\nshow MainController/mChestAnchor");
			Assert.Contains("GuidePanel(Clone)/mAnim", guide);
			Assert.Contains("mMentLabel \"The enemy dropped a box.\"", guide);
			Assert.Contains("ChestButton(Clone)", guide);

			// The chest is taken, opened with gems from item slot 0, and confirmed, which moves
			// the tutorial to hiring.
			string chest = game.Run(Enter + "wait 2\n" + Enter + "wait 1\ncall MainController/mChestAnchor/ChestButton(Clone) ButtonActionBoxGet\nwait 3\n" + Enter + "wait 1\n" +
				"call MainController/mBottomTapController ButtonActionTapItem\ncall MainController/mItemButtonController/mListButton_0 BoxOpen\n" +
				"call MainController/mItemButtonController/mListButton_0 ButtonActionGemOpen\nwait 1\ncall " + Anchor + "/ChestOpenPanel(Clone) ButtonActionBoxOpen\nwait 2\n" +
				"call " + Anchor + "/ChestOpenPanel(Clone) ButtonActionYes\nwait 3\nshow " + Tutorial);
			Assert.Contains("mMentLabel \"Tap here to hire a hero.\"", chest);

			// A hero is bought from slot 2 and confirmed; the house move tried afterwards leaves
			// HouseState at N.
			string hire = game.Run(Enter + "wait 1\ncall MainController/mBottomTapController ButtonActionTapHero\ncall " + Slots + "/mListButton_2 ButtonActionHeroBuy\nwait 1\n" +
				"call " + Anchor + "/HeroBuyPanel(Clone)/mOpenList_0/mBuyButtonList_0 ButtonAction\ncall " + Anchor + "/SlotExtendPanel(Clone)/mYesButton ButtonAction\nwait 1\n" +
				"call " + Anchor + "/HeroBuyPanel(Clone) ButtonActionBuyPopupClose\ncall " + Anchor + "/HeroBuyPanel(Clone) ButtonActionClose\nwait 1\n" +
				"call MainController/mBottomTapController ButtonActionTapMap\ncall " + Maps + " ButtonActionHouseMove\nwait 3\nshow " + Tutorial);
			Assert.Contains("mMentLabel \"Tap here to send heroes to battle.\"", hire);
			Assert.Equal("N", Get("HouseState"));

			// Once the tutorial ends its listener is gone, so show prints an error line; enemies
			// are on the field and three heroes are owned.
			string done = game.Run(Enter + "wait 1\n" + Enter + "wait 5\nscene\nshow " + Tutorial + "\nshow MainController/mHeroHpbarPanel");
			Assert.Contains("SceneBattle", done);
			Assert.Contains("error: no object at '" + Tutorial + "'", done);
			Assert.Contains("EnemyHpBar(Clone)", done);
			Assert.Equal("Y", Get("TutorialSate"));
			Assert.Equal(3, csPlayerInfoManager.GetInstance().GetHeroCount());
		}
	}

	[Fact]
	public void B10_ResistReadOutsShowTheDamageCutsAndTheSpeedUpAndAutoBoxTimesForASecond()
	{
		// Stage 1-5 (4% physical cut); a 20-minute speed-up and the 24-hour auto box opening have just started.
		using (GameDriver game = BattleField("StageNumber", "Number_5", "HeroSpeedUpState", "Y", "HeroSpeedUpTime", "Time_1200",
			"HeroSpeedUpIngTime", "Time_0", "BoxAutoOpenState", "Y", "AutoBoxOpenIngTime", "Time_0"))
		{
			const string Resist = "MainController/mResistLabel";
			// Physical, then magic, then after 2 s the bare label: the magic read-out replaces the
			// physical one, and later both are hidden.
			string cuts = game.Run("call " + Resist + " ButtonActionPhysical\nshow " + Resist + "\ncall " + Resist + " ButtonActionMagic\nshow " + Resist + "\nwait 2\nshow " + Resist);
			Assert.Contains("mPhysicalObj/mDamageDownLabel \"4%\"", cuts);
			Assert.Contains("mMagicObj/mMagicDownLabel \"0%\"", cuts);
			// The magic read-out replaces the physical one, and a second later both are gone.
			Assert.Equal(1, Count(cuts, "mPhysicalObj/"));
			// The last show prints only the label's own path, so no child read-out is visible.
			Assert.EndsWith(Resist, cuts.Trim());

			// Labels read hours:minutes: with a minute or more gone, 20 minutes leave 18 or 19,
			// and 24 hours leave 23:58.
			string times = game.Run("wait 60\ncall " + Resist + " ButtonActionSpeedUpTime\ncall " + Resist + " ButtonActionAutoBoxTime\nshow " + Resist);
			Assert.Matches("mSpeedUpLabel \"00:1[89]\"", times);
			Assert.Contains("mAutoBoxOpenLabel \"23:58\"", times);
		}
	}

	[Fact]
	public void Rules_AtMostThreeHeroesFightOnAFieldMapAndTheFallenWaitToRevive()
	{
		// Four heroes; the player is on the lava map (map 6), whose monsters fell a level-1 hero at a blow.
		using (GameDriver game = BattleField(1, true, "MapNumber", "Number_6", "MapState_5", "Battle"))
		{
			// The fourth send is refused: three slots read In battle and the fourth stays Ready.
			string sent = game.Run("call " + Slots + "/mListButton_0 ButtonActionBattle\ncall " + Slots + "/mListButton_1 ButtonActionBattle\n" +
				"call " + Slots + "/mListButton_2 ButtonActionBattle\ncall " + Slots + "/mListButton_3 ButtonActionBattle\nshow " + Message + "\nshow " + Slots);
			Assert.Contains("\"Too many heroes on the field.\"", sent);
			Assert.Equal(3, Count(sent, "mStateLabel \"In battle\""));
			Assert.Contains("mListButton_3/mInfoObj/mStateLabel \"Ready\"", sent);
			Assert.Equal("Count_3", Get("BattleHeroCount"));

			// After 30 s all three have fallen: death timers show, no hero HP bars remain, and the
			// saved heroes carry BattleState Die.
			string fallen = game.Run("wait 30\nshow " + Slots + "\nshow MainController/mHeroHpbarPanel");
			Assert.Contains("mListButton_0/mDieObj/mTimeLabel \"00:", fallen);
			Assert.DoesNotContain("HeroHpBar", fallen);
			Assert.Equal("Count_0", Get("BattleHeroCount"));
			Assert.Contains("<BattleState>Die</BattleState>", Get("HeroInfo"));
		}
	}

	[Fact]
	public void Rules_StagesWrapBetweenOneAndTwentyFiveOnlyOverClearedEnds()
	{
		using (GameDriver game = BattleField())
		{
			// Going back from stage 1 would wrap to 25, which needs stage 24 cleared.
			string refused = game.Run("call " + Spawner + " ButtonActionPrevStage\nshow " + Message + "\nshow " + Spawner + "/mMapNameObj");
			Assert.Contains("\"24 Stage Clear required.\"", refused);
			Assert.Contains("mStageLabel \"Grassland 1 - 1\"", refused);

			// Marks stage 24 cleared so the wrap backwards is allowed.
			Set("Map_1_24_State", "Y");
			// Back wraps 1 to 25; Next from 25 wraps back to 1.
			string wrapped = game.Run("call " + Spawner + " ButtonActionPrevStage\nshow " + Spawner + "/mMapNameObj\nshow MainController/mResistLabel/mPhysicalObj/mDamageDownLabel\n" +
				"call " + Spawner + " ButtonActionNextStage\nshow " + Spawner + "/mMapNameObj");
			Assert.Contains("mStageLabel \"Grassland 1 - 25\"", wrapped);
			Assert.Contains("mStageLabel \"Grassland 1 - 1\"", wrapped);
			Assert.Equal("Number_1", Get("StageNumber"));
		}
	}

	[Fact]
	public void Rules_AGoldMineLeftStandingFailsAfterTwoMinutesAndGoesBack()
	{
		using (GameDriver game = BattleField())
		{
			// Level 3 entered with no heroes: just past the two-minute limit the fail panel shows
			// time-over, then the fail object; no gold is paid.
			string failed = game.Run("call " + Maps + "/mMapPanel/mMapListButton_8/mReadyObj_8 ButtonAction\ncall " + Anchor + "/GoldMineEnterPanel(Clone) ButtonActionGoldMine3\n" +
				"wait 120.5\nshow " + Anchor + "/GoldMineFailPanel(Clone)\nwait 2\nshow " + Anchor + "/GoldMineFailPanel(Clone)");
			Assert.Contains("GoldMineFailPanel(Clone)/mTimeOverObj", failed);
			Assert.Contains("GoldMineFailPanel(Clone)/mFailObj", failed);
			Assert.Equal("Cash_0", Get("CurrentGold"));

			string back = game.Run("call " + Anchor + "/GoldMineFailPanel(Clone) ButtonActionOk\nwait 2\nshow " + Spawner + "/mMapNameObj");
			Assert.Contains("mStageLabel \"Grassland 1 - 1\"", back);
		}
	}

	[Fact]
	public void Rules_AnEventBossIsRefusedInTheGoldTopAndSpendsNoEventCount()
	{
		using (GameDriver game = BattleField("ChristmasBossCount", "Count_10"))
		{
			// Enters the gold top (map 40) first; the event flag is set only afterwards.
			game.Run("call " + Maps + "/mMapPanel/mGoldTopButton ButtonAction\ncall " + Anchor + "/GoldTopPanel(Clone) ButtonActionEnter\nwait 2");
			Set("EVENT_CHRISTMAS", "Y");
			// The event boss is refused on this map and its count stays at 10.
			string refused = game.Run("call " + Spawner + " EventBossCreate\nshow " + Message);
			Assert.Equal("Number_40", Get("MapNumber"));
			Assert.Contains("\"The event boss cannot appear now.\"", refused);
			Assert.Equal("Count_10", Get("ChristmasBossCount"));
		}
	}

	[Fact]
	public void B11_AfterTheBossTheWavesGoOnFullPursesPayOutAndHero36HealsTheField()
	{
		using (GameDriver game = BattleField())
		{
			// Slot 1 alone; after 20 s its skill is used, and half a second later a heal ground
			// shows in the full scene listing (show with no path).
			string heal = game.Run("call " + Slots + "/mListButton_1 ButtonActionBattle\nwait 20\ncall " + Anchor + "/SkillButton(Clone) ButtonAction\nwait 0.5\nshow");
			Assert.Contains("Skill_HealGround(Clone)", heal);

			// Without Next stage, the field stays on 1-1 after the boss: waves continue, the kill
			// bar refills, and a money purse appears.
			string after = game.Run("call " + Slots + "/mListButton_0 ButtonActionBattle\nwait 40\ncall " + Anchor + "/MapClearPanel(Clone) ButtonActionClose\nwait 10\nshow " + Spawner + "\nshow MainController/mChestAnchor");
			Assert.Contains("mStageLabel \"Grassland 1 - 1\"", after);
			Assert.Matches("mBossProgressbar value=0\\.[1-9]", after);
			Assert.Contains("MoneyButton(Clone)", after);
			// Collecting the purse adds to the saved gold.
			game.Run("call MainController/mChestAnchor/MoneyButton(Clone) ButtonAction");
			Assert.NotEqual("Cash_0", Get("CurrentGold"));
		}
	}

	[Fact]
	public void B12_ATowerResultPaysWhatItsWavesHeldAndTheGoldTopAfterATreeRunIsEntered()
	{
		using (GameDriver game = BattleField())
		{
			game.Run("call " + Slots + "/mListButton_0 ButtonActionBattle\ncall " + Slots + "/mListButton_1 ButtonActionBattle\n" +
				"call " + Maps + "/mMapPanel/mMapListButton_9/mReadyObj_9 ButtonAction\ncall " + Anchor + "/TowerPanel(Clone) ButtonActionEnter\nwait 60");
			// The tower's gems and honor are captured before giving up, because the payout empties
			// them.
			string gem = Get("WaveGetGem").Replace("Count_", "");
			string honor = Get("WaveGetHonor").Replace("Count_", "");
			// The gem total before payout, so the payout can be checked as an increase.
			int gemBefore = int.Parse(Get("CurrentGem").Replace("Cash_", ""));
			game.Run("call " + Maps + "/mMapPanel/mMapListButton_0/mReadyObj_0 ButtonAction\nwait 2");
			// A wave may still end in the second before the result shows: it is paid too.
			Assert.True(int.Parse(gem) > 0 && int.Parse(Get("CurrentGem").Replace("Cash_", "")) >= gemBefore + int.Parse(gem));
			Assert.True(int.Parse(honor) > 0 && int.Parse(Get("CurrentHonor").Replace("Cash_", "")) >= int.Parse(honor));
			Assert.Equal("Count_0", Get("WaveGetGem"));

			// Tree entered, left through row 0 and closed; the gold top then opens and is entered,
			// using one of three entries.
			string top = game.Run("call " + Anchor + "/TowerPanel(Clone) ButtonActionClose\nwait 2\ncall " + Maps + "/mMapPanel/mTreeButton ButtonAction\ncall " + Anchor + "/TreePanel(Clone) ButtonActionEnter\nwait 5\n" +
				"call " + Maps + "/mMapPanel/mMapListButton_0/mReadyObj_0 ButtonAction\nwait 2\ncall " + Anchor + "/TreePanel(Clone) ButtonActionClose\nwait 2\ncall " + Maps + "/mMapPanel/mGoldTopButton ButtonAction\n" +
				"call " + Anchor + "/GoldTopPanel(Clone) ButtonActionEnter\nwait 2\nshow " + Anchor);
			Assert.DoesNotContain("TreePanel", top);
			Assert.Equal("Number_40", Get("MapNumber"));
			Assert.Equal("Count_2", Get("GoldTopEnterCount"));
		}
	}

	[Fact]
	public void B13_MapRowsNameTheirMapsAndARowStopsCountingOnceItsMapIsCurrent()
	{
		using (GameDriver game = BattleField())
		{
			// Row labels name special maps; a locked row reads Locked.
			string names = game.Run("call MainController/mBottomTapController ButtonActionTapMap\nshow " + Maps);
			Assert.Contains("mMapNameLabel_8 \"Gold Mine\"", names);
			Assert.Contains("mMapNameLabel_9 \"Castle Wave\"", names);
			Assert.Contains("mMapNameLabel_2 \"Locked\"", names);

			// A gold mine run is cleared, putting the player back on map 1.
			game.Run("call " + Slots + "/mListButton_0 ButtonActionBattle\ncall " + Slots + "/mListButton_1 ButtonActionBattle\n" +
				"call " + Maps + "/mMapPanel/mMapListButton_8/mReadyObj_8 ButtonAction\ncall " + Anchor + "/GoldMineEnterPanel(Clone) ButtonActionGoldMine1\nwait 60\n" +
				"call " + Anchor + "/GoldmineClearPanel(Clone) ButtonActionOk\nwait 2");
			// Reads the row's label component directly, to compare its text across time rather
			// than through show output.
			UILabel time = GameObject.Find(Maps + "/mMapPanel/mMapListButton_0").GetComponent<csMapButtonList>().mTimeLabel;
			string first = time.text;
			// Three seconds later row 0 is current and its label text has not changed: it no
			// longer counts down.
			Assert.Contains(Maps + "/mMapPanel/mMapListButton_0/mIngObj_0", game.Run("wait 3\nshow " + Maps));
			Assert.Equal(first, time.text);
		}
	}

	/// <summary>
	/// Plays on, stage after stage as each boss falls, until a chest lies on the field.
	/// </summary>
	static string WaitForChest(GameDriver _game)
	{
		// At most 1200 one-second waits. Every fifth second Next stage is asked, which the game
		// refuses until the boss falls (see B1), so stages advance only as they are cleared.
		for (int i = 1; i <= 1200; i++)
		{
			string shown = _game.Run("wait 1\nshow MainController/mChestAnchor");
			if (shown.Contains("ChestButton(Clone)"))
			{
				return shown;
			}
			if (i % 5 == 0)
			{
				_game.Run("call " + Spawner + " ButtonActionNextStage");
			}
		}
		// No chest within the limit: the caller's assertions then see an empty string.
		return string.Empty;
	}

	/// <summary>
	/// Counts occurrences of _part; each search resumes one character past the previous hit, so
	/// overlaps count (Count("aaa", "aa") is 2).
	/// </summary>
	static int Count(string _text, string _part)
	{
		int count = 0;
		for (int i = _text.IndexOf(_part); i >= 0; i = _text.IndexOf(_part, i + 1))
		{
			count++;
		}
		return count;
	}

	[Fact]
	public void Rules_HeavensRowIsReadyAfterLeavingItAndTheCastleRowRefusesEntryFromTheGoldMine()
	{
		// Heaven's story is marked seen so its entry panel opens directly.
		using (GameDriver game = BattleField("StoryState_7", "Y"))
		{
			// After entering heaven and leaving through row 0, heaven's row 7 is Ready rather than
			// Wait.
			string left = game.Run("call " + Spawner + " ButtonActionHeavenEnterPopup\ncall " + Anchor + "/HeavenPanel(Clone) ButtonActionEnter\nwait 2\n" +
				"call " + Maps + "/mMapPanel/mMapListButton_0/mReadyObj_0 ButtonAction\nwait 2\ncall MainController/mBottomTapController ButtonActionTapMap\nshow " + Maps);
			Assert.Contains(Maps + "/mMapPanel/mMapListButton_7/mReadyObj_7", left);
			Assert.DoesNotContain(Maps + "/mMapPanel/mMapListButton_7/mWaitObj_7", left);
			Assert.Equal("Ready", Get("MapState_7"));

			// During a gold mine run the castle row refuses entry; two seconds later the mine
			// timer still runs and the map stays number 11.
			string mine = game.Run("call " + Maps + "/mMapPanel/mMapListButton_8/mReadyObj_8 ButtonAction\ncall " + Anchor + "/GoldMineEnterPanel(Clone) ButtonActionGoldMine1\nwait 2\n" +
				"call " + Maps + "/mMapPanel/mMapListButton_9/mReadyObj_9 ButtonAction\nshow " + Message + "\nwait 2\nshow " + Spawner + "/mTimerObj");
			Assert.Contains("\"You cannot enter right now.\"", mine);
			Assert.Contains("mTimerLabel \"01:5", mine);
			Assert.Equal("Number_11", Get("MapNumber"));
		}
	}
}
