/*
 * Plays the PvP lobby and the PvP match through GameDriver command scripts, with one GameServer
 * for each test. Hero and Melee build the player's saved HeroInfo XML, and LineUp and User build
 * the server's user records. Enter and Start build the scripts that reach the lobby or the match.
 * World writes gameserver.json, starts the server on that folder, points the game at the server
 * and fills the player's save, so it must exist before any script runs. Tests then check shown
 * text, saved values and the server's request log, and World's Dispose stops the server and
 * restores GAME_SERVER_URL.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

// The PvP lobby in the dungeon hub (H8) and the PvP scene (P1-P3), played from the intro. Each test has a
// server of its own whose saved state (gameserver.json) holds the foe's line-up from an earlier run.
public class PvpTests
{
	/// <summary>
	/// Path of the lobby object under the hub's dungeon panel clone; the hero, item and emblem
	/// setting popups are its children.
	/// </summary>
	const string Lobby = "MainController/mAnchor_Center/DungeonPanel(Clone)/mPvpBaseObj";
	/// <summary>
	/// The match controller in ScenePvP; the start panel, top slots, timer and rank-up panel are
	/// found under it.
	/// </summary>
	const string Match = "MainController/mPvpController";
	/// <summary>
	/// One command per line: wait, press the intro's start button, open the dungeon popup and enter
	/// PvP. The final wait lets the lobby load before the next command.
	/// </summary>
	const string Enter = "wait 3\ncall IntroController ButtonActionStart\nwait 1\ncall MainController ButtonActionDungeonEnterPopup\ncall MainController/mAnchor_Center/DungeonPanel(Clone) ButtonActionPvpEnter\nwait 1";

	/// <summary>
	/// Reads a saved value from the csPlayerSecure singleton, the same store World fills and the
	/// game writes.
	/// </summary>
	static string Saved(string _key) { return csPlayerSecure.GetInstance().GetString(_key); }

	/// <summary>
	/// Builds one HeroInfo item in the saved XML form: Ready to fight, class C, no upgrades. Only
	/// the key, level, attack trigger and object name vary.
	/// </summary>
	static string Hero(string _key, string _level, string _triger, string _obj)
	{
		return "<item><Key>" + _key + "</Key><Level>" + _level + "</Level><BattleState>Ready</BattleState><DieServerTime>0</DieServerTime><AttackCount>1</AttackCount><AttackTriger>" + _triger
			+ "</AttackTriger><HeroObjName>" + _obj + "</HeroObjName><DieTimeAddCount>0</DieTimeAddCount><CurrentDieTime>30</CurrentDieTime><HeroCount>0</HeroCount><HeroUpGradeCount>0</HeroUpGradeCount><Class>C</Class></item>";
	}

	// A line-up as the lobby uploads it (HERO_INFO, URL-escaped JSON): melee heroes of these keys and levels.
	static string LineUp(params string[] _heroes)
	{
		// Each argument is "key:level"; an argument without a colon makes kl[1] throw.
		string json = "{";
		for (int i = 0; i < _heroes.Length; i++)
		{
			string[] kl = _heroes[i].Split(':');
			// Each hero entry ends with a comma, and the EtcInfo entry after the loop follows it.
			// For example, ("Hero_02:2", "Hero_08:1") gives HeroInfo_0 = Hero_02 level 2 and
			// HeroInfo_1 = Hero_08 level 1.
			json += "\"HeroInfo_" + i + "\":{\"Key\":\"" + kl[0] + "\",\"Level\":\"" + kl[1] + "\",\"HeroUpGradeCount\":\"0\",\"StatusCount\":\"0\",\"StatusHp\":\"0\",\"StatusGold\":\"0\",\"StatusAtk\":\"0\",\"StatusCri\":\"0\",\"HeroObjName\":\"char/Character_Base\",\"AttackTriger\":\"Attack\"},";
		}
		// All item levels are "0" and no pet is equipped. A test can change one by replacing its
		// escaped text, as the Item05 test does.
		json += "\"EtcInfo\":{\"Emblem\":\"0\",\"Item_05_Level\":\"0\",\"Item_22_Level\":\"0\",\"Item_2_05_Level\":\"0\",\"Item_12_Level\":\"0\",\"Item_03_Level\":\"0\",\"Item_2_02_Level\":\"0\",\"Pet_2_EquipState\":\"N\"}}";
		// The escaped result contains no quotes, so User can place it inside a JSON string
		// unchanged.
		return Uri.EscapeDataString(json);
	}

	/// <summary>
	/// _heroInfo is inserted without escaping, so it must be a LineUp result or empty. The empty
	/// string gives a player who has no line-up on the server yet.
	/// </summary>
	static string User(string _nick, int _point, string _heroInfo)
	{
		return "{\"Nick\":\"" + _nick + "\",\"Point\":" + _point + ",\"HeroInfo\":\"" + _heroInfo + "\"}";
	}

	// From the intro through the hub's PvP lobby into ScenePvP: the team of the player's heroes (all of them), one ticket for the foe.
	static string Start(int _heroes)
	{
		string commands = Enter;
		// Adds heroes 0 to _heroes-1 of the saved HeroInfo in order, so the team slots follow the
		// order of the save.
		for (int i = 0; i < _heroes; i++) commands += "\ncall " + Lobby + "/mHeroSetting ButtonActionAddHero " + i;
		// Closing the setup uploads the line-up. Finding the foe spends the ticket, and the battle
		// start loads ScenePvP.
		return commands + "\ncall " + Lobby + "/mHeroSetting ButtonActionClose\nwait 1\ncall " + Lobby + " ButtonActionEnemyFind\ncall " + Lobby + " ButtonActionBattleStart\nwait 1";
	}

	static string Melee(params string[] _keys)
	{
		// Level 1 heroes with the plain Attack trigger and the base object, in the order given.
		return string.Concat(_keys.Select(k => Hero(k, "1", "Attack", "char/Character_Base")));
	}

	/// <summary>
	/// A server of the test's own, started from a saved state of earlier runs (users by id), and a player
	/// who finished the tutorial with the heroes given (HeroInfo items).
	/// </summary>
	sealed class World : IDisposable
	{
		/// <summary>
		/// Each World gets a fresh folder, so tests never read each other's saved server state.
		/// </summary>
		readonly string mFolder = Path.Combine(Path.GetTempPath(), "program-tests-pvp-" + Guid.NewGuid().ToString("N"));
		/// <summary>
		/// Captured before the constructor overwrites the variable, so Dispose can put back the
		/// value from before the test.
		/// </summary>
		readonly string mUrlSetting = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
		public readonly GameServer.Server Server = new GameServer.Server();

		public World(string _foes, string _me, string _nick, int _point, string _heroes, string _lineUp = "")
		{
			Directory.CreateDirectory(mFolder);
			// _foes is one or more "id":record pairs placed before the player's own record. It
			// cannot be empty, or the comma that follows it would make the JSON invalid.
			File.WriteAllText(Path.Combine(mFolder, "gameserver.json"), "{\"Users\":{" + _foes + ",\"" + _me + "\":" + User(_nick, _point, _lineUp) + "}}");
			// GAME_SERVER_DATA points at the folder only around Start and is restored afterwards.
			// The address Start returns becomes GAME_SERVER_URL, which the game's requests use.
			string dataSetting = Environment.GetEnvironmentVariable("GAME_SERVER_DATA");
			Environment.SetEnvironmentVariable("GAME_SERVER_DATA", mFolder);
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", Server.Start(0));
			Environment.SetEnvironmentVariable("GAME_SERVER_DATA", dataSetting);
			csPlayerSecure.GetInstance().SetString("CURRENT_PLAYER_LANGUAGE", "en");
			// UniqueKeyCloud equals _me, so the game acts as the user whose record the server file
			// holds. TutorialSate Y skips the tutorial.
			csPlayerSecure.GetInstance().SetString("UniqueKeyCloud", _me);
			csPlayerSecure.GetInstance().SetString("UserNickName", _nick);
			csPlayerSecure.GetInstance().SetString("TutorialSate", "Y");
			csPlayerSecure.GetInstance().SetString("OpenHeroButtonSlot_0", "Y");
			csPlayerSecure.GetInstance().SetString("OpenHeroButtonSlotCount", "Count_4");
			csPlayerSecure.GetInstance().SetString("MapNumber", "Number_6");
			// The heroes are wrapped in one root element, the form the lobby's hero setup reads.
			csPlayerSecure.GetInstance().SetString("HeroInfo", "<root>" + _heroes + "</root>");
		}

		/// <summary>
		/// Each log entry is split on spaces and its second field is compared exactly with _path.
		/// Only that path's requests are kept, in the order the server logged them.
		/// </summary>
		public List<string> Requests(string _path) { return Server.Requests.Where(r => r.Split(' ')[1] == _path).ToList(); }

		public void Dispose()
		{
			Server.Stop();
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", mUrlSetting);
			// A folder that cannot be deleted is left behind rather than failing the test.
			try { Directory.Delete(mFolder, true); } catch (IOException) { }
		}
	}

	[Fact]
	public void H8_LobbySetsUpTheTeamFindsTheFoeAndStartsTheMatch()
	{
		// The game is created first and disposed last, after World has stopped the server and
		// restored the URL.
		using (GameDriver game = new GameDriver())
		using (World world = new World("\"pvp-bob\":" + User("Bob", 1040, LineUp("Hero_02:2", "Hero_08:1")), "pvp-ann", "Ann", 1000,
			Hero("Hero_01", "3", "Attack", "char/Character_Base") + Hero("Hero_04", "2", "Arrow", "char/CharacterArrow_Base")))
		{
			// No line-up on the server yet: the lobby opens the team setup.
			string shown = game.Run(Enter + "\nshow " + Lobby + "/mHeroSetting");
			// Slot 1 shows the save's second hero, Hero_04.
			Assert.Contains("mHeroSetting/mHeroSprite_1 sprite=Icon_Hero_04", shown);

			// The same hero twice is refused.
			shown = game.Run("call " + Lobby + "/mHeroSetting ButtonActionAddHero 0\ncall " + Lobby + "/mHeroSetting ButtonActionAddHero 0\nshow MainController/mSysMessageController");
			Assert.Contains("\"This hero is already in the team, or the team is full.\"", shown);

			// Adding hero 1 after hero 0 and closing uploads the line-up. The lobby then shows the
			// player's name and points, with the foe still covered.
			shown = game.Run("call " + Lobby + "/mHeroSetting ButtonActionAddHero 1\ncall " + Lobby + "/mHeroSetting ButtonActionClose\nwait 1\nshow " + Lobby);
			Assert.Contains("mHeroNickName \"Ann\"", shown);
			Assert.Contains("mHeroPoitLabel \"Point : 1000\"", shown);
			Assert.Contains("mEnemyCover", shown);
			// The heroInfo field is escaped twice: once by the line-up's own escaping and once as
			// request data, so it is unescaped twice. Single fails if the line-up was uploaded
			// more or fewer than once.
			string lineUp = Uri.UnescapeDataString(Uri.UnescapeDataString(world.Requests("/pvp/initHero").Single().Split("heroInfo=")[1]));
			// Hero 1 was the second pick, so it fills HeroInfo_1 with its saved level 2.
			Assert.Contains("\"HeroInfo_1\":{\"Key\":\"Hero_04\",\"Level\":\"2\"", lineUp);

			// Finding the foe takes a dungeon ticket; his team shows in the info popup.
			shown = game.Run("call " + Lobby + " ButtonActionEnemyFind\ncall " + Lobby + " ButtonActionEnemyInfo\nshow " + Lobby);
			Assert.Equal("Count_2", Saved("DungeonTicketCount"));
			Assert.Contains("mEnemyNickName \"Bob\"", shown);
			Assert.Contains("mEnemyPointLabel \"Point : 1040\"", shown);
			// The foe's record is LineUp("Hero_02:2", "Hero_08:1"): slot 1 holds Hero_08, and slot
			// 0's level is 2.
			Assert.Contains("mEnemyInfoPopup/mHeroSprite_1 sprite=Icon_Hero_08", shown);
			Assert.Contains("mEnemyInfoPopup/mLevelLabel_0 \"Lv.2\"", shown);

			// The notice and the PvP ranking (the player and the foe, by points).
			shown = game.Run("call " + Lobby + " ButtonActionNotice\ncall " + Lobby + " ButtonActionRankPopup\nwait 1\nshow MainController/mAnchor_Center");
			Assert.Contains(Lobby + "/mNoticePopupObj", shown);
			// Ranked by points, the foe's 1040 is at index 0 and the player's 1000 at index 1.
			Assert.Contains("RankPanel(Clone)/mRankNickNameList_0 \"Bob\"", shown);
			Assert.Contains("RankPanel(Clone)/mRankCountList_1 \"1000P\"", shown);

			shown = game.Run("call " + Lobby + " ButtonActionBattleStart\nwait 1\nscene");
			Assert.EndsWith("ScenePvP" + Environment.NewLine, shown);
			// The match start names the foe's id, and the room key and PvpState are saved as the
			// scene loads.
			Assert.Contains("targetUserId=pvp-bob", world.Requests("/pvp/setPvpStart").Single());
			Assert.Equal("Key_1", Saved("PvpRoomKey"));
			Assert.Equal("Y", Saved("PvpState"));
		}
	}

	[Fact]
	public void AHeroAddedAfterTheOneThatFillsAFreedSlotJoinsTheEndOfTheLineUp()
	{
		using (GameDriver game = new GameDriver())
		using (World world = new World("\"pvp-uma\":" + User("Uma", 1000, LineUp("Hero_02:1")), "pvp-vic", "Vic", 1000,
			Melee("Hero_01", "Hero_02", "Hero_07", "Hero_08", "Hero_09"), LineUp("Hero_01:1", "Hero_02:1", "Hero_07:1")))
		{
			// The middle hero leaves; the next pick takes his slot, the one after goes to the end.
			string shown = game.Run(Enter + "\ncall " + Lobby + " ShowSettingPopup\ncall " + Lobby + " ShowHeroSettingPoup\ncall " + Lobby + "/mHeroSetting ButtonActionSubHero 1\ncall " + Lobby
				+ "/mHeroSetting ButtonActionAddHero 3\ncall " + Lobby + "/mHeroSetting ButtonActionAddHero 4\nshow " + Lobby + "/mHeroSetting");
			// Removing slot 1 frees Hero_02's place. AddHero 3 puts Hero_08 into slot 1, and
			// AddHero 4 puts Hero_09 into slot 3, after Hero_07 in slot 2.
			Assert.Contains("mHeroSetting/mTeamSprite_1 sprite=Icon_Hero_08", shown);
			Assert.Contains("mHeroSetting/mTeamSprite_3 sprite=Icon_Hero_09", shown);

			game.Run("call " + Lobby + "/mHeroSetting ButtonActionClose\nwait 1");
			// The upload made on closing keeps the same slot order.
			string lineUp = Uri.UnescapeDataString(Uri.UnescapeDataString(world.Requests("/pvp/initHero").Single().Split("heroInfo=")[1]));
			Assert.Contains("\"HeroInfo_1\":{\"Key\":\"Hero_08\"", lineUp);
			Assert.Contains("\"HeroInfo_3\":{\"Key\":\"Hero_09\"", lineUp);
		}
	}

	[Fact]
	public void P1_TheMatchFightsOnItsOwnFor180SecondsAndScoresKillsAndDamage()
	{
		using (GameDriver game = new GameDriver())
		using (World world = new World("\"pvp-dan\":" + User("Dan", 1000, LineUp("Hero_01:1", "Hero_02:1", "Hero_07:1", "Hero_08:1", "Hero_09:1", "Hero_14:1", "Hero_15:1", "Hero_16:1", "Hero_22:1")), "pvp-eve", "Eve", 1000,
			Melee("Hero_01", "Hero_02", "Hero_07", "Hero_08", "Hero_09", "Hero_14", "Hero_15", "Hero_16", "Hero_22")))
		{
			// The map cover opens (MoveMent): the start panel with both ranks; its clip starts the match (GameStart).
			string shown = game.Run(Start(9) + "\nscene\nwait 1.5\nshow " + Match);
			Assert.StartsWith("ScenePvP", shown);
			Assert.Equal("Y", Saved("PvpGameState"));
			Assert.Contains(Match + "/mStartObj", shown);
			// At 1000 points the player's emblem is Bronze.
			Assert.Contains("mHeroEmblem sprite=Ui_Icon_Rank_Bronze", shown);
			Assert.Contains("mEnemyNickNameLabel \"Dan\"", shown);

			// Three heroes a side take the field, one every 5 s; the fourth waits (slot 3 shows it next).
			shown = game.Run("wait 13\nshow");
			Assert.DoesNotContain(Match + "/mStartObj", shown);
			// Only lines that are exactly the clone's name are counted, so the clones' children do
			// not add to the count.
			Assert.Equal(3, shown.Split('\n').Count(l => l.TrimEnd() == "PvpCharacter_Base(Clone)"));
			Assert.Equal(3, shown.Split('\n').Count(l => l.TrimEnd() == "EnemyPvpCharacter_Base(Clone)"));
			// Hero_08 is the fourth hero added, so it is the one waiting in top slot 3.
			Assert.Contains("mHeroTopSprite_3 sprite=Icon_HeroSlot_08", shown);
			Assert.Contains("mTimeLabel \"02:49\"", shown);

			// Time over: each kill is worth 120, each lost percent of a fielded hero's HP one more; the more points win.
			shown = game.Run("wait 172\nshow " + Match + "/mTimeLabel\nshow MainController/mAnchor_Center");
			Assert.Contains("mTimeLabel \"00:00\"", shown);
			// The fight's outcome is not fixed, so the expected panel and points come from the
			// result the game sent: the first letter after "type=".
			string type = world.Requests("/pvp/setPvpResult").Single().Split("type=")[1].Substring(0, 1);
			int change = type == "W" ? 20 : type == "D" ? 0 : -20;
			Assert.Contains(type == "W" ? "PvpResultPanel(Clone)/mWinObj" : "PvpResultPanel(Clone)/mLoseObj", shown);
			// A win gives "Rank Point 1000 -> 1020 (+20)", and a loss gives 980 with (-20).
			Assert.Contains("\"Rank Point 1000 -> " + (1000 + change) + " (" + (change > 0 ? "+" : "-") + Math.Abs(change) + ")\"", shown);
			// PvpGameState returns to N once the server has taken the result.
			Assert.Equal("N", Saved("PvpGameState"));
		}
	}

	[Fact]
	public void P2_GivingUpMidMatchIsALossAndItsResultLeadsHome()
	{
		using (GameDriver game = new GameDriver())
		using (World world = new World("\"pvp-gus\":" + User("Gus", 1000, LineUp("Hero_01:1", "Hero_02:1")), "pvp-hal", "Hal", 1000, Melee("Hero_01", "Hero_02")))
		{
			// Path of the confirmation popup that the home button opens.
			const string Popup = "MainController/mAnchor_Center/SlotExtendPanel(Clone)";
			// Before the match has started the button does nothing.
			string shown = game.Run(Start(2) + "\ncall " + Match + " ButtonActionHome\nshow MainController/mAnchor_Center");
			Assert.DoesNotContain("SlotExtendPanel", shown);

			// "No" keeps playing.
			shown = game.Run("wait 6\ncall " + Match + " ButtonActionHome\nshow " + Popup);
			Assert.Contains("mTextLabel \"Leave the match?\"", shown);
			// Each button is pressed and then released: true, then false.
			shown = game.Run("press " + Popup + "/mNoButton true\npress " + Popup + "/mNoButton false\nwait 1\nshow");
			Assert.DoesNotContain("SlotExtendPanel", shown);
			Assert.Contains("EnemyPvpCharacter_Base(Clone)", shown);

			// "Yes" gives up: a loss on the server, then the result panel and home.
			shown = game.Run("call " + Match + " ButtonActionHome\npress " + Popup + "/mYesButton true\npress " + Popup + "/mYesButton false\nwait 1\nshow MainController/mAnchor_Center");
			Assert.Contains("type=L", world.Requests("/pvp/setPvpResult").Single());
			Assert.Contains("PvpResultPanel(Clone)/mLoseObj", shown);
			Assert.Contains("mHeroNickLabel \"Hal\"", shown);
			Assert.Contains("mEnemyNickLabel \"Gus\"", shown);
			// A loss costs 20 points, so 1000 becomes 980.
			Assert.Contains("mPointLabel \"Rank Point 1000 -> 980 (-20)\"", shown);

			shown = game.Run("call MainController/mAnchor_Center/PvpResultPanel(Clone) ButtonActionOk\nwait 1\nscene");
			Assert.EndsWith("SceneHouse" + Environment.NewLine, shown);
			// Going home sets HouseState and clears PvpState.
			Assert.Equal("Y", Saved("HouseState"));
			Assert.Equal("N", Saved("PvpState"));
		}
	}

	[Fact]
	public void AResultTheServerCannotTakeLeadsHomeAndStaysPendingForTheLobby()
	{
		using (GameDriver game = new GameDriver())
		using (World world = new World("\"pvp-wes\":" + User("Wes", 1000, LineUp("Hero_01:1")), "pvp-xia", "Xia", 1000, Melee("Hero_01")))
		{
			const string Popup = "MainController/mAnchor_Center/SlotExtendPanel(Clone)";
			// Six seconds in, the match is running.
			game.Run(Start(1) + "\nwait 6");
			// The server is gone when the player gives up: no result panel, home, the result still to send.
			world.Server.Stop();
			string shown = game.Run("call " + Match + " ButtonActionHome\npress " + Popup + "/mYesButton true\npress " + Popup + "/mYesButton false\nwait 1\nscene");
			Assert.EndsWith("SceneHouse" + Environment.NewLine, shown);
			// PvpGameState stays Y, which marks a result not yet sent for the lobby to report
			// later.
			Assert.Equal("Y", Saved("PvpGameState"));
		}
	}

	[Fact]
	public void P3_AWinThatCrossesAGradeShowsTheRankUpAndItsButtonLeadsHome()
	{
		using (GameDriver game = new GameDriver())
		using (World world = new World("\"pvp-ivy\":" + User("Ivy", 1000, LineUp("Hero_01:1")), "pvp-jon", "Jon", 1090,
			Hero("Hero_15", "10", "Attack", "char/Character_Base") + Hero("Hero_16", "10", "Degger", "char/Character_Base")))
		{
			string shown = game.Run(Start(2) + "\nwait 60\nshow MainController/mAnchor_Center");
			Assert.Contains("type=W", world.Requests("/pvp/setPvpResult").Single());
			Assert.Contains("PvpResultPanel(Clone)/mWinObj", shown);
			// 1090 plus 20 is 1110, which crosses from Bronze into Silver.
			Assert.Contains("mPointLabel \"Rank Point 1090 -> 1110 (+20)\"", shown);

			// The rank-up panel appears only after the result panel's OK.
			shown = game.Run("call MainController/mAnchor_Center/PvpResultPanel(Clone) ButtonActionOk\nwait 1\nshow " + Match + "/mRankUpObj\nshow " + Match);
			Assert.Contains("mRankUpLabel \"Rank up! Bronze to Silver\"", shown);
			Assert.Contains("mAgoRankSprite sprite=Ui_Icon_Rank_Bronze", shown);
			Assert.Contains("mCurrRankSprite sprite=Ui_Icon_Rank_Silver", shown);

			shown = game.Run("press " + Match + "/mRankUpObj/mOkButton true\npress " + Match + "/mRankUpObj/mOkButton false\nwait 1\nscene");
			Assert.EndsWith("SceneHouse" + Environment.NewLine, shown);
			Assert.Equal("N", Saved("PvpState"));
		}
	}

	[Fact]
	public void SearchingAgainTakesATicketThenTwoFreeSearchesThenTenGemsEach()
	{
		using (GameDriver game = new GameDriver())
		using (World world = new World("\"pvp-kim\":" + User("Kim", 1000, LineUp("Hero_02:1")), "pvp-lee", "Lee", 1000, Melee("Hero_01"), LineUp("Hero_01:1")))
		{
			const string Popup = "MainController/mAnchor_Center/SlotExtendPanel(Clone)";
			const string Yes = "\npress " + Popup + "/mYesButton true\npress " + Popup + "/mYesButton false\nwait 1";
			// One ticket and 15 gems: enough for one gem search at 10 gems, but not two.
			csPlayerSecure.GetInstance().SetString("DungeonTicketCount", "Count_1");
			csPlayerSecure.GetInstance().SetString("CurrentGem", "Cash_15");
			string find = "\ncall " + Lobby + " ButtonActionEnemyFind\nwait 1";

			// The first search uses the ticket and the next two are free. Each sends one getPvp
			// request, three in all, and the counter shows 0/2 free searches left.
			string shown = game.Run(Enter + find + find + find + "\nshow " + Lobby);
			Assert.Equal("Count_0", Saved("DungeonTicketCount"));
			Assert.Contains("mFindButtonLabel \"Free search 0/2\"", shown);
			Assert.Contains(Lobby + "/mLastButton", shown);
			Assert.Equal(3, world.Requests("/pvp/getPvp").Count);

			// The fourth search asks to use gems; Yes spends 10 (15 to 5) and sends a fourth
			// request.
			shown = game.Run(find + "\nshow " + Popup + Yes);
			Assert.Contains("mTextLabel \"Use gems?\"", shown);
			Assert.Equal("Cash_5", Saved("CurrentGem"));
			Assert.Equal(4, world.Requests("/pvp/getPvp").Count);

			// With 5 gems left, Yes on the fifth search is refused, and neither the gems nor the
			// request count change.
			shown = game.Run(find + Yes + "\nshow MainController/mSysMessageController");
			Assert.Contains("\"Not enough gems.\"", shown);
			Assert.Equal("Cash_5", Saved("CurrentGem"));
			Assert.Equal(4, world.Requests("/pvp/getPvp").Count);
		}
	}

	[Fact]
	public void LeavingWithoutGivingUpIsAForfeitTheLobbyReportsOnTheNextVisit()
	{
		using (GameDriver game = new GameDriver())
		using (World world = new World("\"pvp-max\":" + User("Max", 1000, LineUp("Hero_02:1")), "pvp-ned", "Ned", 1000, Melee("Hero_01"), LineUp("Hero_01:1")))
		{
			// Exit, unlike giving up with the home button, leaves without sending a result and
			// keeps PvpGameState at Y.
			string shown = game.Run(Enter + "\ncall " + Lobby + " ButtonActionEnemyFind\ncall " + Lobby + " ButtonActionBattleStart\nwait 8\ncall " + Match + " ButtonActionExit\nwait 1\nscene");
			Assert.EndsWith("SceneHouse" + Environment.NewLine, shown);
			Assert.Equal("Y", Saved("PvpGameState"));
			Assert.Empty(world.Requests("/pvp/setPvpResult"));

			// The next lobby visit finds the pending match and sends it as type P. It then shows
			// the popup with the 20 points lost; the asserted text keeps the label's markup.
			shown = game.Run("wait 1\ncall MainController ButtonActionDungeonEnterPopup\ncall MainController/mAnchor_Center/DungeonPanel(Clone) ButtonActionPvpEnter\nwait 1\nshow " + Lobby);
			Assert.Contains(Lobby + "/mGiveUpPopup", shown);
			Assert.Contains("type=P", world.Requests("/pvp/setPvpResult").Single());
			Assert.Equal("N", Saved("PvpGameState"));
			Assert.Contains("Rank Point\\n1000-> 980[-][C40000FF](-20)", shown);

			// After OK the popup closes and the lobby shows the lowered 980 points.
			shown = game.Run("call " + Lobby + " ButtonActionGiveUpOk\nwait 1\nshow " + Lobby);
			Assert.DoesNotContain(Lobby + "/mGiveUpPopup", shown);
			Assert.Contains("mHeroPoitLabel \"Point : 980\"", shown);
		}
	}

	[Fact]
	public void ItemsAndAnEmblemUpToTheRankJoinTheLineUp()
	{
		using (GameDriver game = new GameDriver())
		using (World world = new World("\"pvp-ola\":" + User("Ola", 1000, LineUp("Hero_02:1")), "pvp-pia", "Pia", 1100, Melee("Hero_01"), LineUp("Hero_01:1")))
		{
			// Two owned items; item 1 is Item_Type_02 at level 1.
			csPlayerSecure.GetInstance().SetString("ItemInfo", "<root><item><Key>Item_Type_01</Key><Level>2</Level></item><item><Key>Item_Type_02</Key><Level>1</Level></item></root>");
			// Adding item 1 puts it in slot 0 and marks it in the saved ItemInfo with PvpItemSet
			// Y.
			string shown = game.Run(Enter + "\ncall " + Lobby + " ShowSettingPopup\ncall " + Lobby + " ShwoItemSettingPopup\ncall " + Lobby + "/mItemSetting ButtonActionAddItem 1\nshow " + Lobby + "/mItemSetting");
			Assert.Contains("mItemSprite_0 sprite=Icon_Item_01", shown);
			Assert.Contains("mSlotSprite_0 sprite=Icon_Item_02", shown);
			Assert.Contains("mSlotSprite_1 sprite=Item_Bg_None", shown);
			Assert.Contains("<PvpItemSet>Y</PvpItemSet>", Saved("ItemInfo"));

			// Rank 2 (Silver) opens emblem 2 only; emblem 3 stays locked.
			shown = game.Run("call " + Lobby + "/mItemSetting ButtonActionClose\nwait 1\ncall " + Lobby + " ShowEmblemSettingPopup\ncall " + Lobby + "/mEmblemSetting ButtonActionSelect 3\ncall " + Lobby + "/mEmblemSetting ButtonActionSelect 2\nshow " + Lobby + "/mEmblemSetting");
			// Emblems 2 and 3 are at indices 0 and 1. Selecting locked emblem 3 selects nothing,
			// and selecting emblem 2 marks index 0.
			Assert.Contains("mEmblemSetting/mLockObj_1", shown);
			Assert.DoesNotContain("mEmblemSetting/mLockObj_0", shown);
			Assert.Contains("mEmblemSetting/mSelectObj_0", shown);
			Assert.DoesNotContain("mEmblemSetting/mSelectObj_1", shown);

			game.Run("call " + Lobby + "/mEmblemSetting ButtonActionClose\nwait 1");
			// Closing a setting popup can upload the line-up, so the last upload is the one
			// checked.
			string lineUp = Uri.UnescapeDataString(Uri.UnescapeDataString(world.Requests("/pvp/initHero").Last().Split("heroInfo=")[1]));
			Assert.Contains("\"ItemInfo_0\":{\"Key\":\"Item_Type_02\",\"Level\":\"1\"}", lineUp);
			Assert.Contains("\"Emblem\":\"2\"", lineUp);
		}
	}

	[Fact]
	public void AFoeHoldingItem05HealsHisHurtHeroEverySixSeconds()
	{
		// LineUp returns escaped text, so the item level is replaced in its escaped form; only
		// Item_05_Level goes from 0 to 10.
		string lineUp = LineUp("Hero_07:1").Replace(Uri.EscapeDataString("\"Item_05_Level\":\"0\""), Uri.EscapeDataString("\"Item_05_Level\":\"10\""));
		using (GameDriver game = new GameDriver())
		using (World world = new World("\"pvp-ron\":" + User("Ron", 1000, lineUp), "pvp-sue", "Sue", 1000, Melee("Hero_01")))
		{
			// The eight seconds let the foe's hero reach the field and take damage.
			game.Run(Start(1) + "\nwait 8");
			List<float> hp = new List<float>();
			// Twenty samples, taken one second apart, of the foe's first top HP bar, read from the
			// text after "value=".
			for (int i = 0; i < 20; i++)
			{
				hp.Add(float.Parse(game.Run("wait 1\nshow " + Match + "/mEnemyTopObj_0/mEnemyTopHpSlider_0").Split("value=")[1]));
			}
			// Hurt by the fight, his hero's bar still rises at each heal.
			Assert.True(Enumerable.Range(1, 19).Any(i => hp[i] > hp[i - 1]), string.Join(" ", hp));
		}
	}
}
