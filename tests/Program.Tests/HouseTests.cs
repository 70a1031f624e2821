/*
 * Plays the house scene end to end through GameDriver's console. Each test builds a save with
 * ReturningPlayer, which finishes a first launch, marks the tutorial done, writes the given key
 * and value pairs through csPlayerSecure, and relaunches into SceneHouse by way of Relaunch.
 * Console commands press buttons, drag list items, wait and print objects. The tests then check
 * both the printed text and the saved strings that Get reads. Saved values carry prefixes such as
 * Count_, Cash_ and Number_, and the asserts compare them whole, prefix included. Relaunch
 * restarts the host from SceneIntro on the same save folder, so whatever was written before it is
 * what the next launch loads.
 */
using System;
using UnityEngine;
using Xunit;

public class HouseTests
{
	/// <summary>
	/// Console paths of the party hero list, of the centre anchor that the popups open under, and
	/// of the system message box whose text several tests check.
	/// </summary>
	const string Heroes = "MainController/Tap/mHeroObj/Heroes";
	const string Anchor = "MainController/mAnchor_Center";
	const string Message = "MainController/mSysMessageController";

	/// <summary>
	/// Reads a save string through csPlayerSecure.GetInstance(), the same store that Set writes to.
	/// </summary>
	static string Get(string _key)
	{
		return csPlayerSecure.GetInstance().GetString(_key);
	}

	/// <summary>
	/// Writes a save string. A test that changes state in the middle follows the write with
	/// Relaunch so the next launch loads it, as H2 does with the ticket count.
	/// </summary>
	static void Set(string _key, string _value)
	{
		csPlayerSecure.GetInstance().SetString(_key, _value);
	}

	/// <summary>
	/// First launch (the first-install data), the tutorial's end, then _state (key, value pairs), and
	/// the next launch: tap to start, into SceneHouse.
	/// </summary>
	static GameDriver ReturningPlayer(params string[] _state)
	{
		// The driver starts in SceneIntro with an empty save folder. This first run picks English,
		// confirms and waits, so the first-install data is written.
		GameDriver game = new GameDriver();
		game.Run("wait 2\ncall IntroController/mLanguageObj ButtonActionEn\ncall IntroController/mLanguageObj ButtonActionOk\nwait 5");
		// Set before the pairs are written, so a caller can still override TutorialSate through
		// _state.
		Set("TutorialSate", "Y");
		// Walks the pairs two at a time. With an odd count the last key has no value, and i + 1 <
		// Length skips it. Example: four strings set key 0 to value 1 and key 2 to value 3, then i
		// = 4 ends the loop.
		for (int i = 0; i + 1 < _state.Length; i += 2)
		{
			Set(_state[i], _state[i + 1]);
		}
		// Relaunching makes the house load the save as it now stands, with the pairs included.
		Relaunch(game);
		return game;
	}

	/// <summary>
	/// Restarts the host on the same save folder: Reset, SceneIntro again, five seconds for the
	/// boot, then the start tap and one more second. The tests rely on this to land in SceneHouse
	/// for a player past the tutorial.
	/// </summary>
	internal static void Relaunch(GameDriver _game)
	{
		Host.Reset();
		Host.Start("SceneIntro");
		_game.Run("wait 5\ncall IntroController ButtonActionStart\nwait 1");
	}

	[Fact]
	public void S1_FirstStoryShowsTheComicAndTypesItsLinesThenMovesToBattle()
	{
		using (GameDriver game = new GameDriver())
		{
			// A new player picks English and starts. The story controller is then printed at three
			// points, 3, 20 and 24 seconds after the start tap, to catch each typed line.
			string shown = game.Run("wait 2\ncall IntroController/mLanguageObj ButtonActionEn\ncall IntroController/mLanguageObj ButtonActionOk\nwait 5\n" +
				"call IntroController ButtonActionStart\nwait 3\nscene\nshow StoryController\nwait 17\nshow StoryController\nwait 4\nshow StoryController");
			Assert.Contains("SceneStory", shown);
			Assert.Contains("StoryController/mComicBookObj_1", shown);
			Assert.Contains("mActNameLabel \"Chapter 1: Grassland\"", shown);
			Assert.Contains("mRightTalkLabel \"The road to the Grassland is open.\"", shown);
			Assert.Contains("mRightTalkLabel \"Then go", shown);
			Assert.Contains("mLeftTalkLabel \"We are ready.\"", shown);
			// Eight more seconds, 32 in all after the start tap, and the story has handed over to
			// SceneBattle. Carriage returns are dropped so the compare does not depend on the line
			// ending the console writes.
			Assert.Equal("SceneBattle\n", game.Run("wait 8\nscene").Replace("\r", ""));
			Assert.Equal("Number_1", Get("MapNumber"));
		}
	}

	[Fact]
	public void LaterStorySkipsTheComicAndMovesTheMapOn()
	{
		// Story number and map number 3 make a later chapter. The test then starts SceneStory
		// directly from the house.
		using (GameDriver game = ReturningPlayer("StorySceneNumber", "Number_3", "MapNumber", "Number_3"))
		{
			Host.Start("SceneStory");
			string shown = game.Run("wait 4\nshow StoryController");
			Assert.DoesNotContain("mComicBookObj", shown);
			Assert.Contains("Chapter 3", shown);
			game.Run("wait 15");
			// The map move is read back from the save: AgoMapNumber becomes Number_2 and
			// StageNumber becomes Number_1.
			Assert.Equal("Number_2", Get("AgoMapNumber"));
			Assert.Equal("Number_1", Get("StageNumber"));
			Assert.Equal("SceneBattle\n", game.Run("scene").Replace("\r", ""));
		}
	}

	[Fact]
	public void H1_HeroDraggedUpRestsInTheHouseUntilItIsFull()
	{
		// Count_1 makes room for one house hero. The first drag fills the house, and the second is
		// refused with the full-house message.
		using (GameDriver game = ReturningPlayer("HouseMaxHeroCount", "Count_1"))
		{
			// A drag followed by a release (press false) drops the hero. The same two steps repeat
			// for the second attempt.
			string shown = game.Run("drag " + Heroes + "/mListButton_0 640 400\npress " + Heroes + "/mListButton_0 false\nwait 1\n" +
				"show " + Heroes + "/mCountLabel\nshow HouseHeroBase(Clone)\n" +
				"drag " + Heroes + "/mListButton_0 0 10\npress " + Heroes + "/mListButton_0 false\nshow " + Message);
			Assert.Contains("mCountLabel \"(1/4)\"", shown);
			Assert.Contains("HouseHeroBase(Clone)", shown);
			Assert.Contains("\"The house is full.\"", shown);
			// The saved house count and the saved house list both hold Hero_30, the hero that was
			// placed.
			Assert.Equal("Count_1", Get("HouseHeroCount"));
			Assert.Contains("<Key>Hero_30</Key>", Get("HouseHeroInfo"));

			// After a relaunch, the house hero is rebuilt from the save.
			Relaunch(game);
			Assert.Contains("HouseHeroBase(Clone)", game.Run("show HouseHeroBase(Clone)"));
		}
	}

	[Fact]
	public void H2_LeavingTheHouseGoesToTheDragonRaidForATicketElseToTheBattleField()
	{
		using (GameDriver game = ReturningPlayer("DungeonTicketCount", "Count_0"))
		{
			// With no ticket, the dragon raid is refused and the scene stays SceneHouse. The scene
			// name is the last line printed, which is why EndsWith is used.
			string shown = game.Run("call MainController ButtonActionDragonMove\nshow " + Message + "\nwait 2\nscene");
			Assert.Contains("\"You need a dungeon ticket.\"", shown);
			Assert.EndsWith("SceneHouse\n", shown.Replace("\r", ""));

			// Leaving for battle saves HouseState as N.
			Assert.Equal("SceneBattle\n", game.Run("call MainController ButtonActionBattleMove\nwait 2\nscene").Replace("\r", ""));
			Assert.Equal("N", Get("HouseState"));

			// Two tickets are written, and the house is reloaded because the scene is now
			// SceneBattle. Entering the raid spends one ticket, leaving Count_1, and sets
			// DragonState to Y.
			Set("DungeonTicketCount", "Count_2");
			Relaunch(game);
			Assert.Equal("SceneDragon\n", game.Run("call MainController ButtonActionDragonMove\nwait 2\nscene").Replace("\r", ""));
			Assert.Equal("Count_1", Get("DungeonTicketCount"));
			Assert.Equal("Y", Get("DragonState"));
		}
	}

	[Fact]
	public void H3_HouseReportsEarnedAchievementsAndOpensTheBoardsOnceSignedIn()
	{
		// Reported achievements are kept in a static dictionary that outlives each driver, so it
		// is emptied first. The relaunch inside ReturningPlayer then reports what this save has
		// earned.
		GooglePlayGames.PlayGamesPlatform.Achievements.Clear();
		using (GameDriver game = ReturningPlayer("YearSalary", "Cash_150000000", "MapClearState_1", "Y"))
		{
			// With this salary and map 1 cleared, achievements 1, 2 and 4 are reported and 3 is
			// not.
			Assert.Contains("YOUR_ACHIEVEMENT_ID_1", GooglePlayGames.PlayGamesPlatform.Achievements.Keys);
			Assert.Contains("YOUR_ACHIEVEMENT_ID_2", GooglePlayGames.PlayGamesPlatform.Achievements.Keys);
			Assert.Contains("YOUR_ACHIEVEMENT_ID_4", GooglePlayGames.PlayGamesPlatform.Achievements.Keys);
			Assert.DoesNotContain("YOUR_ACHIEVEMENT_ID_3", GooglePlayGames.PlayGamesPlatform.Achievements.Keys);

			// Signed out: a press signs in (the first attempt fails here) instead of opening the board.
			GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
			// SignInSucceeds is static, so finally restores it even if an assert throws, and later
			// tests are not left with failing sign-ins.
			GooglePlayGames.PlayGamesPlatform.SignInSucceeds = false;
			int boards = GooglePlayGames.PlayGamesPlatform.LeaderboardUICalls;
			int achievements = GooglePlayGames.PlayGamesPlatform.AchievementsUICalls;
			try
			{
				// The first press tries to sign in and fails. The second press signs in, yet
				// neither press opens the board, so LeaderboardUICalls is unchanged.
				game.Run("call HouseController ButtonactionLeaderBoard");
				GooglePlayGames.PlayGamesPlatform.SignInSucceeds = true;
				game.Run("call HouseController ButtonactionLeaderBoard");
				Assert.Equal(boards, GooglePlayGames.PlayGamesPlatform.LeaderboardUICalls);
			}
			finally
			{
				GooglePlayGames.PlayGamesPlatform.SignInSucceeds = true;
			}
			// Once signed in, each press opens its board exactly once.
			game.Run("call HouseController ButtonactionLeaderBoard\ncall HouseController ButtonActionAchievements");
			Assert.Equal(boards + 1, GooglePlayGames.PlayGamesPlatform.LeaderboardUICalls);
			Assert.Equal(achievements + 1, GooglePlayGames.PlayGamesPlatform.AchievementsUICalls);
		}
	}

	/// <summary>
	/// Two stored heroes in the house's save format: Hero_48 at level 5 and Hero_21 at level 3,
	/// both unlocked and with no dispatch fields.
	/// </summary>
	const string StoredHeroes = "<root>" +
		"<item><Key>Hero_48</Key><Level>5</Level><HeroCount>0</HeroCount><HeroUpGradeCount>1</HeroUpGradeCount><Class>S</Class><ImageIndex>1</ImageIndex><DieTimeAddCount>0</DieTimeAddCount><HeroLockState>UnLock</HeroLockState></item>" +
		"<item><Key>Hero_21</Key><Level>3</Level><HeroCount>0</HeroCount><HeroUpGradeCount>0</HeroUpGradeCount><Class>B</Class><ImageIndex>2</ImageIndex><DieTimeAddCount>0</DieTimeAddCount><HeroLockState>UnLock</HeroLockState></item></root>";

	[Fact]
	public void H4_StoredHeroIsDispatchedRecalledAndAnotherMovedToTheParty()
	{
		using (GameDriver game = ReturningPlayer("HousePopupInfo", StoredHeroes, "YearSalary", "Cash_1200000000"))
		{
			string p = Anchor + "/HeroHousePanel(Clone)";
			// Sends the first stored hero on a dispatch with the second time button and confirms.
			// After two seconds it tries to dispatch that hero again and to open row 3.
			string shown = game.Run("call MainController ButtonActionHeroHouse\ncall " + p + "/mList_0 ButtonActionDispatch\n" +
				"call " + p + "/mTimeButton_1 ButtonAction\nshow " + p + "/mDisGoldLabel\ncall " + p + "/mDispatchObj/mStartButton ButtonAction\n" +
				"call " + Anchor + "/SlotExtendPanel(Clone)/mYesButton ButtonAction\nwait 2\nshow " + p + "/mList_0\nshow " + p + "/mDispatchCountLabel\n" +
				"call " + p + "/mList_0 ButtonActionDispatch\nshow " + Message + "\ncall " + p + "/mList_3 ButtonActionSlotOpen\nshow " + Message);
			Assert.Contains("mDisGoldLabel \"1200\"", shown);
			// 02:59:58 matches a three-hour length less the two seconds waited.
			Assert.Contains("mDispatchTimeLabel \"02:59:58\"", shown);
			Assert.Contains("mDispatchCountLabel \"Dispatch (1/10)\"", shown);
			Assert.Contains("\"Still on dispatch.\"", shown);
			Assert.Contains("\"Not enough gems.\"", shown);

			// The first move, on the dispatched hero, needs the yes button. The second move takes
			// the hero that then sits in row 0. Tapping the item tab and then the hero tab redraws
			// the party list.
			shown = game.Run("call " + p + "/mList_0 ButtonActionMoveToSlot\ncall " + Anchor + "/SlotExtendPanel(Clone)/mYesButton ButtonAction\n" +
				"call " + p + "/mList_0 ButtonActionMoveToSlot\nshow " + p + "/mTitleCount\ncall " + p + " ButtonActionClose\n" +
				"call MainController/Tap ButtonActionTapItem\ncall MainController/Tap ButtonActionTapHero\nshow " + Heroes + "/mCountLabel");
			// Both heroes have left the house: it shows 0 of 3, the party shows 4 of 4, no
			// dispatch is counted and no hero remains in the saved house list.
			Assert.Contains("mTitleCount \"House (0/3)\"", shown);
			Assert.Contains("mCountLabel \"(4/4)\"", shown);
			Assert.Equal("Count_0", Get("DispatchCount"));
			Assert.DoesNotContain("Hero_", Get("HousePopupInfo"));
		}
	}

	/// <summary>A stored hero with a one-hour dispatch that started _ago seconds back, in state _state.</summary>
	static string DispatchedHero(string _key, long _ago, string _ingTime, string _state)
	{
		// DispatchStartTime is now minus _ago in Unix seconds, and the length is fixed at 3600. So
		// _ago 3570 leaves 30 seconds, while 20000 or 90000 is long past the end.
		return "<item><Key>" + _key + "</Key><Level>2</Level><HeroCount>0</HeroCount><HeroUpGradeCount>0</HeroUpGradeCount><Class>B</Class><ImageIndex>1</ImageIndex><DieTimeAddCount>0</DieTimeAddCount>" +
			"<DispatchStartTime>" + (DateTimeOffset.UtcNow.ToUnixTimeSeconds() - _ago) + "</DispatchStartTime><DispatchIngTime>" + _ingTime + "</DispatchIngTime><DispatchEndTime>3600</DispatchEndTime><DispatchSelectTime>1</DispatchSelectTime><DispatchState>" + _state + "</DispatchState></item>";
	}

	[Fact]
	public void DispatchCancelWithTheFullPartyKeepsTheHeroDispatchedAndCounted()
	{
		// Adds a third stored hero, Hero_22, whose dispatch started just now with state Y.
		// DispatchCount is set to Count_1 to agree with it.
		string stored = StoredHeroes.Replace("</root>", DispatchedHero("Hero_22", 0, "0", "Y") + "</root>");
		using (GameDriver game = ReturningPlayer("HousePopupInfo", stored, "DispatchCount", "Count_1", "YearSalary", "Cash_1200000000"))
		{
			string p = Anchor + "/HeroHousePanel(Clone)";
			// Three moves from row 0 run into the full party, and the confirmation is refused with
			// the full-slots message. The asserts check that the refusal leaves the dispatch
			// counted (1/10 and Count_1) and Hero_22 still in state Y.
			string shown = game.Run("call MainController ButtonActionHeroHouse\ncall " + p + "/mList_0 ButtonActionMoveToSlot\ncall " + p + "/mList_0 ButtonActionMoveToSlot\n" +
				"call " + p + "/mList_0 ButtonActionMoveToSlot\ncall " + Anchor + "/SlotExtendPanel(Clone)/mYesButton ButtonAction\nshow " + Message + "\nshow " + p + "/mDispatchCountLabel");
			Assert.Contains("\"Hero slots are full.\"", shown);
			Assert.Contains("mDispatchCountLabel \"Dispatch (1/10)\"", shown);
			Assert.Equal("Count_1", Get("DispatchCount"));
			Assert.Contains("<DispatchState>Y</DispatchState>", Get("HousePopupInfo"));
		}
	}

	[Fact]
	public void CollectedDispatchStaysCollectedWhenTheRowsShiftUnderARunningOne()
	{
		// Row order: Hero_48 and Hero_22 started 90000 s back with state N and DispatchIngTime
		// 3600. Hero_21, in the middle, is still running with 30 s to go.
		string stored = "<root>" + DispatchedHero("Hero_48", 90000, "3600", "N") + DispatchedHero("Hero_21", 3570, "0", "Y") + DispatchedHero("Hero_22", 90000, "3600", "N") + "</root>";
		using (GameDriver game = ReturningPlayer("HousePopupInfo", stored, "DispatchCount", "Count_1", "YearSalary", "Cash_1200000000"))
		{
			string p = Anchor + "/HeroHousePanel(Clone)";
			// Moving row 0 out shifts Hero_21 to row 0 and Hero_22 to row 1. The 60-second wait
			// lets Hero_21 finish, and row 1 must still read Dispatch.
			string shown = game.Run("call MainController ButtonActionHeroHouse\ncall " + p + "/mList_0 ButtonActionMoveToSlot\nwait 60\nshow " + p + "/mList_1/mOpenObj/mHeroObj/mDispatchButton");
			Assert.Contains("mDispatchLabel \"Dispatch\"", shown);
		}
	}

	[Fact]
	public void FinishedDispatchPaysItsGoldWhenCollected()
	{
		// Started 20000 s ago against a 3600 s length, so the dispatch is over before the panel
		// opens.
		string stored = "<root>" + DispatchedHero("Hero_21", 20000, "0", "Y") + "</root>";
		using (GameDriver game = ReturningPlayer("HousePopupInfo", stored, "DispatchCount", "Count_1"))
		{
			string p = Anchor + "/HeroHousePanel(Clone)";
			// Pressing the row's button while it reads Done collects the reward.
			string shown = game.Run("call MainController ButtonActionHeroHouse\nwait 2\nshow " + p + "/mList_0/mOpenObj/mHeroObj/mDispatchButton/mDispatchLabel\ncall " + p + "/mList_0 ButtonActionDispatch\nshow " + p + "/mResultGoldLabel");
			Assert.Contains("mDispatchLabel \"Done\"", shown);
			Assert.Contains("mResultGoldLabel \"200\"", shown);
			// The asserts expect the 200 shown to be the whole saved gold, and the dispatch count
			// to be back to zero.
			Assert.Equal("Cash_200", Get("CurrentGold"));
			Assert.Equal("Count_0", Get("DispatchCount"));
		}
	}

	[Fact]
	public void H5_ItemGoesToHouseStorageAndBackAndARowCostsGems()
	{
		using (GameDriver game = ReturningPlayer())
		{
			string s = Anchor + "/HouseItemPanel(Clone)";
			// The test button adds an item, and the item info popup sends it to house storage.
			// Opening a row is then tried with no gems.
			string shown = game.Run("call HouseController ButtonActionTestItemAdd\ncall MainController/Tap ButtonActionTapItem\n" +
				"call MainController/Tap/mItemObj/Items/mListButton_0 ShowItemInfo\ncall " + Anchor + "/ItemInfo_Panel(Clone) ButtonActionToHouse\n" +
				"call MainController ButtonActionHouseInventory\nshow " + s + "/mItemList_0\nshow " + s + "/mCountLabel\n" +
				"call " + s + " ButtonActionSlotOpen\nshow " + Message);
			Assert.Contains("mItemSprite sprite=Icon_Item_05", shown);
			Assert.Contains("\"Storage ( 1/7 )\"", shown);
			Assert.Contains("\"Not enough gems.\"", shown);

			// With 100 gems the row opens: storage grows from 7 to 14 slots and gems fall to 60.
			// So one row adds seven slots for 40 gems.
			Set("CurrentGem", "Cash_100");
			shown = game.Run("call " + s + " ButtonActionSlotOpen\nshow " + s + "/mCountLabel\n" +
				"call " + s + "/mItemList_0 ButtonActionShowInfoPopup\ncall " + Anchor + "/ItemInfo_Panel(Clone) ButtonActionToHouse\n" +
				"show " + s + "/mCountLabel\nshow MainController/Tap/mListCountLabel_1");
			// Sending the item back empties storage (1 to 0), and the item tab's count reads
			// (1/4).
			Assert.Contains("\"Storage ( 1/14 )\"", shown);
			Assert.Contains("\"Storage ( 0/14 )\"", shown);
			Assert.Contains("mListCountLabel_1 \"(1/4)\"", shown);
			Assert.Equal("Cash_60", Get("CurrentGem"));
		}
	}

	[Fact]
	public void H10_TestPanelAddsAHeroAndSetsDebugValues()
	{
		using (GameDriver game = ReturningPlayer())
		{
			// Test panel inputs are label texts set with set_text. Hero 48 is added twice at level
			// 7, then map clear, event, salary and dark gem buttons follow.
			string shown = game.Run("call HouseController/mTestHeroIndexLabel set_text 48\ncall HouseController/mTestHeroLevelLabel set_text 7\n" +
				"call HouseController ButtonActionTestHeroAdd\ncall HouseController ButtonActionTestHeroAdd\ncall MainController/Tap ButtonActionTapItem\ncall MainController/Tap ButtonActionTapHero\n" +
				"show " + Heroes + "\n" +
				"call HouseController/mTestMapNumber set_text 2\ncall HouseController/mTestMapStage set_text 25\ncall HouseController ButtonActionTestMapClear\n" +
				"call HouseController/mTestEventKey set_text EVENT_LUCKYBOX\ncall HouseController ButtonActionTestEvent\n" +
				"call HouseController ButtonActionTestYearSalary\ncall HouseController ButtonActionTestDarkGem");
			// The list count reads (3/4) after the two adds, and the info labels show the added
			// hero's name and level.
			Assert.Contains("mCountLabel \"(3/4)\"", shown);
			Assert.Contains("mInfoNameLabel \"Hero 48\"", shown);
			Assert.Contains("mInfoLevelLabel \"7\"", shown);
			// Clearing map 2 stage 25 sets both the stage key and the map key. The event button
			// turns the typed key on and leaves EVENT_VALENTINE at N. The salary is saved as a
			// bare number, while dark gems keep the Cash_ prefix.
			Assert.Equal("Y", Get("Map_2_25_State"));
			Assert.Equal("Y", Get("MapClearState_2"));
			Assert.Equal("Y", Get("EVENT_LUCKYBOX"));
			Assert.Equal("N", Get("EVENT_VALENTINE"));
			Assert.Equal("150000000", Get("YearSalary"));
			Assert.Equal("Cash_500", Get("CurrentDarkGem"));
		}
	}

	[Fact]
	public void H11_AutoGoldUpgradeAndItsTogglesRunInTheHouse()
	{
		using (GameDriver game = ReturningPlayer("CurrentGem", "Cash_100", "Item_06_Level", "Cash_1"))
		{
			string shop = Anchor + "/ShopPanel(Clone)";
			string auto = Anchor + "/AutoPanel(Clone)";
			// Tab 2 of the shop buys the auto gold upgrade, shown as Lv.1. When button 3 of the
			// auto panel is on, it is printed as mOnObjList_2.
			string shown = game.Run("call MainController ButtonActionShop\ncall " + shop + " ButtonActionTab 2\n" +
				"call " + shop + "/mTabObjList_2/Button_GetGoldAuto ButtonAction\nshow " + shop + "/mTabObjList_2/mGoldLevelLabel\ncall " + shop + " ButtonActionClose\n" +
				"call MainController ButtonActionAutoPopup\ncall " + auto + " ButtonAction_3_On\nshow " + auto);
			Assert.Contains("mGoldLevelLabel \"Lv.1\"", shown);
			Assert.Contains("AutoPanel(Clone)/mOnObjList_2", shown);
			// Turning it off removes that object from the print.
			Assert.DoesNotContain("mOnObjList_2", game.Run("call " + auto + " ButtonAction_3_Off\nshow " + auto));
		}
	}

	[Fact]
	public void H12_AdWatchedForAutoSkillTurnsAutoSkillOn()
	{
		using (GameDriver game = ReturningPlayer())
		{
			// Ad readiness is a static switch. Finally resets it so later tests do not find an ad
			// ready.
			Ads.AdService.SetReadyForTest(true);
			try
			{
				// Turning auto 1 on asks for an ad, and the yes button watches it.
				game.Run("call MainController ButtonActionAutoPopup\ncall " + Anchor + "/AutoPanel(Clone) ButtonAction_1_On\n" +
					"call " + Anchor + "/SlotExtendPanel(Clone)/mYesButton ButtonAction");
			}
			finally
			{
				Ads.AdService.SetReadyForTest(false);
			}
			// Only the auto skill is switched on; the speed-up state must not follow.
			Assert.Equal("Y", Get("SkillAutoState"));
			Assert.NotEqual("Y", Get("HeroSpeedUpState"));
		}
	}

	[Fact]
	public void H13_HouseHeroShowsItsFramesTestPanelAddsCopiesAndEmptySlotsCount()
	{
		using (GameDriver game = ReturningPlayer())
		{
			// A hero dragged into the house prints its sprite frame. The test panel then adds hero
			// 36 with a count of 3, and adds a test item.
			string shown = game.Run("drag " + Heroes + "/mListButton_0 640 400\npress " + Heroes + "/mListButton_0 false\nwait 1\nshow HouseHeroBase(Clone)\n" +
				"call HouseController/mTestHeroIndexLabel set_text 36\ncall HouseController/mTestHeroCountLabel set_text 3\ncall HouseController ButtonActionTestHeroAdd\n" +
				"call HouseController ButtonActionTestItemAdd\ncall MainController/Tap ButtonActionTapItem\nshow MainController/Tap/mItemObj/Items");
			Assert.Contains("mSpriteRenderer sprite=chara_b_move_10_01", shown);
			// The copies are saved as HeroCount 3, and the second item slot reads (2/4).
			Assert.Contains("<HeroCount>3</HeroCount>", Get("HeroInfo"));
			Assert.Contains("mListButton_1/mCountLabel \"(2/4)\"", shown);
		}
	}

	[Fact]
	public void EmptiedSlotsCellsAndRowsOfTheHouseShowNoOldText()
	{
		// HousePopupInfo keeps only the first stored hero. IndexOf finds the first </item>, and
		// adding 7, the length of that tag, keeps the tag before </root> is appended.
		using (GameDriver game = ReturningPlayer("YearSalary", "Cash_1200000000", "HousePopupInfo", StoredHeroes.Substring(0, StoredHeroes.IndexOf("</item>") + 7) + "</root>"))
		{
			string s = Anchor + "/HouseItemPanel(Clone)";
			// An item goes to storage and back, so both the item tab's first slot and storage's
			// first cell have been emptied.
			string shown = game.Run("call HouseController ButtonActionTestItemAdd\ncall MainController/Tap ButtonActionTapItem\n" +
				"call MainController/Tap/mItemObj/Items/mListButton_0 ShowItemInfo\ncall " + Anchor + "/ItemInfo_Panel(Clone) ButtonActionToHouse\n" +
				"show MainController/Tap/mItemObj/Items/mListButton_0\ncall MainController ButtonActionHouseInventory\n" +
				"call " + s + "/mItemList_0 ButtonActionShowInfoPopup\ncall " + Anchor + "/ItemInfo_Panel(Clone) ButtonActionToHouse\nshow " + s + "/mItemList_0\ncall " + s + " ButtonActionClose");
			// Emptied cells show their empty or lock object and none of the item's old name or
			// level.
			Assert.Contains("mListButton_0/mEmptyObj", shown);
			Assert.Contains("mItemList_0/mLockObj", shown);
			Assert.DoesNotContain("Item_05", shown);
			Assert.DoesNotContain("Lv. 1", shown);

			string p = Anchor + "/HeroHousePanel(Clone)";
			// Hero_48 is dispatched, then recalled to the party with a confirmation, which empties
			// house row 0.
			shown = game.Run("call MainController ButtonActionHeroHouse\ncall " + p + "/mList_0 ButtonActionDispatch\ncall " + p + "/mTimeButton_1 ButtonAction\n" +
				"call " + p + "/mDispatchObj/mStartButton ButtonAction\ncall " + Anchor + "/SlotExtendPanel(Clone)/mYesButton ButtonAction\nwait 2\n" +
				"call " + p + "/mList_0 ButtonActionMoveToSlot\ncall " + Anchor + "/SlotExtendPanel(Clone)/mYesButton ButtonAction\nshow " + p + "/mList_0");
			// The emptied row shows the none icon, with no level 5 or dispatch text left over.
			Assert.Contains("mHeroSprite sprite=Icon_Chara_None", shown);
			Assert.DoesNotContain("Lv. 5", shown);
			Assert.DoesNotContain("Dispatch", shown);

			// Replace marks every Ready hero in the saved HeroInfo as dead, and the relaunch makes
			// the party list load that.
			Set("HeroInfo", Get("HeroInfo").Replace("<BattleState>Ready</BattleState>", "<BattleState>Die</BattleState>"));
			Relaunch(game);
			shown = game.Run("show " + Heroes + "/mListButton_0");
			// A dead hero's slot shows the death timer and no name label.
			Assert.Contains("mDieObj/mTimeLabel", shown);
			Assert.DoesNotContain("mInfoNameLabel", shown);
		}
	}
}
