/*
 * Plays a returning player through the dungeon hub, ticket sales, dragon raids and wanted hunts by
 * feeding console lines to GameDriver.Run, then checks both the printed text and the saved keys
 * read back through csPlayerSecure. Each test first calls ReturningPlayer, which needs a finished
 * first launch before it can edit the saved heroes and keys. Only after those edits does it
 * restart the host, so the game loads the edited save. Saved values carry prefixes such as Count_,
 * Cash_, Level_ and Hp_, and the assertions compare them as whole strings. The tests share the
 * static Host and save store, so they rely on GameDriver's assembly-wide setting that turns off
 * parallel runs.
 */
using UnityEngine;
using Xunit;

public class DungeonTests
{
	const string Hub = "MainController/mAnchor_Center/DungeonPanel(Clone)";
	const string Heroes = "MainController/mHeroButtonController";
	const string Message = "MainController/mSysMessageController";
	/// <summary>
	/// Ends in a newline so it can be put in front of more commands in one Run string, which splits
	/// on '\n'.
	/// </summary>
	const string OpenHub = "call MainController ButtonActionDungeonEnterPopup\n";

	/// <summary>
	/// Reads from the same store instance the game reads and writes; the result keeps its prefix,
	/// e.g. "Count_2".
	/// </summary>
	static string Get(string _key)
	{
		return csPlayerSecure.GetInstance().GetString(_key);
	}

	static void Set(string _key, string _value)
	{
		csPlayerSecure.GetInstance().SetString(_key, _value);
	}

	/// <summary>
	/// First launch (the first-install data: Hero_30 and Hero_36), the tutorial's end, stage 6-1
	/// cleared, this week's wanted hero Hero_78 (attack type), then _state (key, value pairs), and
	/// the next launch: tap to start, into SceneHouse. _strong grows the starter heroes to level 30
	/// and adds an SS hero (Hero_77, healer type) at level 60.
	/// </summary>
	static GameDriver ReturningPlayer(bool _strong, params string[] _state)
	{
		GameDriver game = new GameDriver();
		// The first launch: picking English and confirming writes the first-install data, which
		// the HeroInfo edit below reads and rewrites.
		game.Run("wait 2\ncall IntroController/mLanguageObj ButtonActionEn\ncall IntroController/mLanguageObj ButtonActionOk\nwait 5");
		Set("TutorialSate", "Y");
		Set("Map_6_1_State", "Y");
		Set("WantedKey", "Hero_78");
		if (_strong)
		{
			// A plain text replace on the saved XML: every hero saved with exactly
			// <Level>1</Level> becomes level 30, and a level written any other way is left as it
			// is.
			string heroes = Get("HeroInfo").Replace("<Level>1</Level>", "<Level>30</Level>");
			// Hero_77 is added by swapping the closing </root> for a new item followed by </root>,
			// so it becomes the last saved hero.
			Set("HeroInfo", heroes.Replace("</root>", "<item><Key>Hero_77</Key><Level>60</Level><BattleState>Ready</BattleState><DieServerTime>0</DieServerTime>" +
				"<AttackType>Short</AttackType><AttackCount>1</AttackCount><AttackTriger>Attack</AttackTriger><HeroObjName>char/Character_Base</HeroObjName>" +
				"<DieTimeAddCount>0</DieTimeAddCount><CurrentDieTime>70</CurrentDieTime><HeroCount>0</HeroCount><HeroUpGradeCount>0</HeroUpGradeCount><Class>SS</Class></item></root>"));
		}
		// Walks _state two at a time as key and value; a trailing key with no value is skipped
		// because i + 1 must stay inside the array.
		for (int i = 0; i + 1 < _state.Length; i += 2)
		{
			Set(_state[i], _state[i + 1]);
		}
		// Reset and a fresh SceneIntro stand for closing and reopening the game, so the next
		// launch starts from the edited save.
		Host.Reset();
		Host.Start("SceneIntro");
		game.Run("wait 5\ncall IntroController ButtonActionStart\nwait 1");
		return game;
	}

	/// <summary>
	/// With one ticket stored, the hub shows 1/3 and a refill timer that drops from 02:00:00 to
	/// 01:59:59 after one second. A ticket costs 30 gems, so 40 gems buy one (40 - 30 = 10), and
	/// the next purchase is refused with the count still at 2.
	/// </summary>
	[Fact]
	public void H6_DungeonHubCountsTicketsAndSellsOneForGems()
	{
		using (GameDriver game = ReturningPlayer(false, "DungeonTicketCount", "Count_1", "CurrentGem", "Cash_40"))
		{
			// No lock object in the house listing means the dungeon entry is open, with stage 6-1
			// marked cleared by ReturningPlayer.
			Assert.DoesNotContain("mDungeonLockObj", game.Run("show HouseController"));
			// The second show comes after wait 1, so the same timer is printed once before and
			// once after a second passes.
			string hub = game.Run(OpenHub + "show " + Hub + "\nwait 1\nshow " + Hub + "/mTimeLabel");
			Assert.Contains("mCountLabel \"1/3\"", hub);
			Assert.Contains("mTimeLabel \"02:00:00\"", hub);
			Assert.Contains("mTimeLabel \"01:59:59\"", hub);
			Assert.Contains("mWantedSprite sprite=Icon_Hero_78", hub);
			Assert.Contains("mWantedTypeLabel \"Attack type\"", hub);
			Assert.Contains("mGemLabel \"40\"", hub);

			// press true then false is one press and release of the confirm popup's Yes button.
			string bought = game.Run("call " + Hub + " ButtonActionChargeTicket\nshow MainController/mAnchor_Center/SlotExtendPanel(Clone)\n" +
				"press MainController/mAnchor_Center/SlotExtendPanel(Clone)/mYesButton true\npress MainController/mAnchor_Center/SlotExtendPanel(Clone)/mYesButton false\nshow " + Hub);
			Assert.Contains("mTextLabel \"Use gems?\"", bought);
			Assert.Contains("mCountLabel \"2/3\"", bought);
			Assert.Contains("mGemLabel \"10\"", bought);
			Assert.Equal("Count_2", Get("DungeonTicketCount"));
			Assert.Equal("Cash_10", Get("CurrentGem"));

			// 10 gems are too few for the next one.
			Assert.Contains("\"Not enough gems.\"", game.Run("call " + Hub + " ButtonActionChargeTicket\nshow " + Message));
			Assert.Equal("Count_2", Get("DungeonTicketCount"));
		}
	}

	/// <summary>
	/// No ticket count is written here, so the hub shows the full 3/3. A purchase is refused and
	/// the 100 gems stay; the rank button opens the nickname panel.
	/// </summary>
	[Fact]
	public void FullTicketsAreNotSoldAndTheRankButtonAsksForANickName()
	{
		using (GameDriver game = ReturningPlayer(false, "CurrentGem", "Cash_100"))
		{
			string shown = game.Run(OpenHub + "show " + Hub + "/mCountLabel\ncall " + Hub + " ButtonActionChargeTicket\nshow " + Message);
			Assert.Contains("mCountLabel \"3/3\"", shown);
			Assert.Contains("\"You already have the most tickets.\"", shown);
			Assert.Equal("Cash_100", Get("CurrentGem"));
			Assert.Contains("NickName_Panel(Clone)", game.Run("call " + Hub + " ButtonActionRankPopup\nshow MainController/mAnchor_Center"));
		}
	}

	/// <summary>
	/// Type G gives the Gold dragon names. Entering level 2 by a press and release moves to
	/// SceneDragon at full HP, and the save then holds one ticket less (2 to 1), Level_2 and
	/// DragonState Y.
	/// </summary>
	[Fact]
	public void H7_DragonLevelSpendsATicketAndOpensTheRaid()
	{
		using (GameDriver game = ReturningPlayer(false, "DragonDungeonType", "G", "DungeonTicketCount", "Count_2"))
		{
			string levels = game.Run(OpenHub + "call " + Hub + " ButtonActionDragonEnter\nshow " + Hub + "/mDragonBaseObj");
			Assert.Contains("mDragonNameList_1 \"Gold Dragon Lv.2\"", levels);
			Assert.Contains("mCoverObjList_0", levels);
			// Back from the level list returns to the hub's selection view.
			Assert.Contains("mSelectBaseObj", game.Run("call " + Hub + "/mDragonBaseObj ButtonActionBack\nshow " + Hub));

			string raid = game.Run("call " + Hub + " ButtonActionDragonEnter\npress " + Hub + "/mDragonBaseObj/mLevel_2 true\npress " + Hub + "/mDragonBaseObj/mLevel_2 false\nwait 1\nscene\nshow DragonMapController/mDragonObj");
			Assert.StartsWith("SceneDragon", raid);
			Assert.Contains("mHpPerLabel \"100%\"", raid);
			Assert.Equal("Count_1", Get("DungeonTicketCount"));
			Assert.Equal("Level_2", Get("DragonDungeonLevel"));
			Assert.Equal("Y", Get("DragonState"));
		}
	}

	/// <summary>
	/// With Count_0 both entries stop in SceneHouse: the dragon level shows the ticket message, the
	/// wanted start changes no scene, and the count stays at 0.
	/// </summary>
	[Fact]
	public void WithoutATicketNeitherTheDragonNorTheWantedHuntOpens()
	{
		using (GameDriver game = ReturningPlayer(false, "DungeonTicketCount", "Count_0"))
		{
			string shown = game.Run(OpenHub + "call " + Hub + " ButtonActionDragonEnter\npress " + Hub + "/mDragonBaseObj/mLevel_1 true\npress " + Hub + "/mDragonBaseObj/mLevel_1 false\nwait 1\nscene\nshow " + Message);
			Assert.StartsWith("SceneHouse", shown);
			Assert.Contains("\"You need a dungeon ticket.\"", shown);
			shown = game.Run("call " + Hub + "/mDragonBaseObj ButtonActionBack\ncall " + Hub + " ButtonActionWantedEnter\ncall " + Hub + "/mWantedController ButtonActionWantedStart\nwait 1\nscene");
			Assert.StartsWith("SceneHouse", shown);
			Assert.Equal("Count_0", Get("DungeonTicketCount"));
		}
	}

	/// <summary>
	/// A strong team (starters at level 30 plus Hero_77) fights the red dragon and has hurt it
	/// within 8 seconds. After 60 more the game is home with one hunt counted, a chest of class D_R
	/// saved, DragonState back to N and no hero left in Battle.
	/// </summary>
	[Fact]
	public void D1_HeroesBringTheDragonDownAndTakeItsChestHome()
	{
		using (GameDriver game = ReturningPlayer(true, "DragonDungeonType", "R"))
		{
			game.Run(OpenHub + "call " + Hub + " ButtonActionDragonEnter\npress " + Hub + "/mDragonBaseObj/mLevel_1 true\npress " + Hub + "/mDragonBaseObj/mLevel_1 false\nwait 1");
			// One hero dragged up onto the field, two sent in by a tap.
			string fight = game.Run("drag " + Heroes + "/mListButton_0 640 400\npress " + Heroes + "/mListButton_0 false\ncall " + Heroes + "/mListButton_1 ButtonActionBattle\n" +
				"call " + Heroes + "/mListButton_2 ButtonActionBattle\nshow " + Heroes + "/mListButton_0\nwait 8\nshow DragonMapController/mDragonObj");
			// show with no path is used to find the spawned DragonCharacter_Base(Clone) anywhere
			// in the listing.
			Assert.Contains("DragonCharacter_Base(Clone)", game.Run("show"));
			Assert.Contains("mUnderStateLabel \"Deployed\"", fight);
			Assert.DoesNotContain("mHpPerLabel \"100%\"", fight);

			Assert.StartsWith("SceneHouse", game.Run("wait 60\nscene"));
			Assert.Equal("Count_1", Get("DragonHuntingCount"));
			Assert.Contains("<Class>D_R</Class><Name>Red</Name>", Get("BoxInfo"));
			Assert.Equal("N", Get("DragonState"));
			Assert.DoesNotContain("<BattleState>Battle</BattleState>", Get("HeroInfo"));
		}
	}

	/// <summary>
	/// WantedHp Hp_830 prints as 50%, which fits a full HP of 1660 (830 / 1660). Starting the hunt
	/// moves to SceneWanted, spends one of the three tickets and sets WantedState Y.
	/// </summary>
	[Fact]
	public void H9_WantedPanelShowsTheHuntedHeroAndStartsTheHunt()
	{
		using (GameDriver game = ReturningPlayer(false, "WantedHp", "Hp_830"))
		{
			string panel = game.Run(OpenHub + "call " + Hub + " ButtonActionWantedEnter\nshow " + Hub + "/mWantedController");
			Assert.Contains("mWantedNameLabel \"Hero 78\"", panel);
			Assert.Contains("mWantedHpLabel \"50%\"", panel);
			Assert.Contains("WantedController", game.Run("call " + Hub + "/mWantedController ButtonActionWantedStart\nwait 1\nscene\nshow WantedController"));
			// scene prints the scene name and a line break; \r is removed so the check holds with
			// either line ending.
			Assert.Equal("SceneWanted\n", game.Run("scene").Replace("\r", ""));
			Assert.Equal("Count_2", Get("DungeonTicketCount"));
			Assert.Equal("Y", Get("WantedState"));
		}
	}

	/// <summary>
	/// With WantedClearState Y the panel shows the cleared mark, and the start button leaves the
	/// player in SceneHouse with all 3 tickets.
	/// </summary>
	[Fact]
	public void ACaughtWantedHeroCannotBeHuntedAgain()
	{
		using (GameDriver game = ReturningPlayer(false, "WantedClearState", "Y"))
		{
			string shown = game.Run(OpenHub + "call " + Hub + " ButtonActionWantedEnter\nshow " + Hub + "/mWantedController\ncall " + Hub + "/mWantedController ButtonActionWantedStart\nwait 1\nscene");
			Assert.Contains("mWantedController/mClearObj", shown);
			Assert.Contains("SceneHouse", shown);
			Assert.Equal("Count_3", Get("DungeonTicketCount"));
		}
	}

	/// <summary>
	/// Hero_36 shares the attack type of the wanted Hero_78 and is refused, so no fighter spawns.
	/// The other two heroes bring the wanted HP to 0% within 4 seconds, and 4 more bring the player
	/// home with the hunt cleared, Hp_0 saved and a mail naming Hero_78.
	/// </summary>
	[Fact]
	public void W1_HeroesOfOtherTypesCatchTheWantedHero()
	{
		using (GameDriver game = ReturningPlayer(true))
		{
			game.Run(OpenHub + "call " + Hub + " ButtonActionWantedEnter\ncall " + Hub + "/mWantedController ButtonActionWantedStart\nwait 1");
			// Hero_36 is of the wanted hero's own type (attack) and is turned away.
			Assert.Contains("\"Only the wanted hero can fight here.\"", game.Run("call " + Heroes + "/mListButton_1 ButtonActionBattle\nshow " + Message));
			Assert.DoesNotContain("WantedCharacter_Base(Clone)", game.Run("show"));

			string hunt = game.Run("call " + Heroes + "/mListButton_0 ButtonActionBattle\ncall " + Heroes + "/mListButton_2 ButtonActionBattle\nshow\nwait 4\nshow WantedController");
			Assert.Contains("WantedCharacter_Base(Clone)", hunt);
			Assert.Contains("WantedEnemy_Base(Clone)", hunt);
			Assert.Contains("mWantedHpLabel \"0%\"", hunt);

			Assert.StartsWith("SceneHouse", game.Run("wait 4\nscene"));
			Assert.Equal("Y", Get("WantedClearState"));
			Assert.Equal("Hp_0", Get("WantedHp"));
			// UserLocalMailReadState holds JSON text, hence the quoted "Desc" key.
			Assert.Contains("\"Desc\":\"Hero_78\"", Get("UserLocalMailReadState"));
		}
	}

	/// <summary>
	/// Leaving the raid counts no hunt and saves no chest.
	/// </summary>
	[Fact]
	public void LeavingTheRaidOrRunningOutOfTimeEndsWithoutAReward()
	{
		using (GameDriver game = ReturningPlayer(false))
		{
			game.Run(OpenHub + "call " + Hub + " ButtonActionDragonEnter\npress " + Hub + "/mDragonBaseObj/mLevel_1 true\npress " + Hub + "/mDragonBaseObj/mLevel_1 false\nwait 1");
			Assert.StartsWith("SceneHouse", game.Run("call DragonMapController ButtonActionExit\nwait 1\nscene"));
			Assert.Equal("Count_0", Get("DragonHuntingCount"));
			Assert.Equal("<root />", Get("BoxInfo"));

			// Three seconds into the hunt the timer already reads under three minutes (02:5x).
			string hunt = game.Run(OpenHub + "call " + Hub + " ButtonActionWantedEnter\ncall " + Hub + "/mWantedController ButtonActionWantedStart\nwait 3\nshow WantedController/mTimeLabel");
			Assert.Contains("mTimeLabel \"02:5", hunt);
			// 182 seconds later the hunt has ended without a clear, and the HP is back at the full
			// 1660. Tickets went 3 to 2 for the dragon and 2 to 1 for the hunt.
			Assert.StartsWith("SceneHouse", game.Run("wait 182\nscene"));
			Assert.Equal("Hp_1660", Get("WantedHp"));
			Assert.Equal("N", Get("WantedClearState"));
			Assert.Equal("Count_1", Get("DungeonTicketCount"));
		}
	}
}
