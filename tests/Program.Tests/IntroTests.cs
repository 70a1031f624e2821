/*
 * Checks the boot in SceneIntro: the language choice, the order of calls to the game server, the
 * gates that stop the boot, the test buttons and the away reward. Tests either run a first launch
 * through the console, or seed a returning player's save with ReturningPlayer before the boot's
 * waits run. PathsSince slices the server's request log from a count taken before the boot, so
 * only that boot's calls are compared. DataVersionGate, ForcedUpdate, ClockOffset and the
 * GAME_SERVER_URL setting belong to the one server every driver shares, so each test that changes
 * them puts them back in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xunit;

public class IntroTests
{
	/// <summary>
	/// Reads a save string. After a wipe, deleted keys read back as empty strings, as I4 asserts.
	/// </summary>
	static string Saved(string _key) { return csPlayerSecure.GetInstance().GetString(_key); }

	// The save of a player who has finished the tutorial in an earlier run.
	static void ReturningPlayer(string _userId, string _nick)
	{
		csPlayerSecure.GetInstance().SetString("CURRENT_PLAYER_LANGUAGE", "en");
		csPlayerSecure.GetInstance().SetString("UniqueKeyCloud", _userId);
		csPlayerSecure.GetInstance().SetString("UserNickName", _nick);
		csPlayerSecure.GetInstance().SetString("TutorialSate", "Y");
		csPlayerSecure.GetInstance().SetString("OpenHeroButtonSlot_0", "Y");
		csPlayerSecure.GetInstance().SetString("MapNumber", "Number_2");
	}

	static List<string> PathsSince(GameDriver _game, int _from)
	{
		// Each logged request starts with a method and a path separated by spaces, so element 1 of
		// the split is the path. Skip drops the requests logged before _from.
		return _game.Server.Requests.Skip(_from).Select(r => r.Split(' ')[1]).ToList();
	}

	[Fact]
	public void I1_FirstLaunchAsksForTheLanguageAndBootsInTheOneChosen()
	{
		using (GameDriver game = new GameDriver())
		{
			// scene prints the current scene before any wait, and the first language row starts
			// out enabled.
			string shown = game.Run("scene\nwait 1\nshow IntroController/mLanguageObj");
			Assert.StartsWith("SceneIntro", shown);
			Assert.Contains("mCheckList_0 button=Ui_Button_List_Popup_able", shown);

			// Pressing two languages leaves only the second one marked: row 7 enabled and row 2
			// disabled.
			shown = game.Run("call IntroController/mLanguageObj ButtonActionJp\ncall IntroController/mLanguageObj ButtonActionEs\nshow IntroController/mLanguageObj");
			Assert.Contains("mCheckList_7 button=Ui_Button_List_Popup_able", shown);
			Assert.Contains("mCheckList_2 button=Ui_Button_List_Popup_Unable", shown);

			// OK saves the choice as es, closes the list and starts loading.
			shown = game.Run("call IntroController/mLanguageObj ButtonActionOk\nshow");
			Assert.Equal("es", Saved("CURRENT_PLAYER_LANGUAGE"));
			Assert.DoesNotContain("mLanguageObj", shown);
			Assert.Contains("IntroController/mLoading/mLoadingObj/mMessageLabel \"Loading...\"", shown);
		}
	}

	[Fact]
	public void I2_NewPlayerBootChecksTheServerInOrderAndGetsTheStarterHeroes()
	{
		using (GameDriver game = new GameDriver())
		{
			// The server outlives each driver, so requests are counted first to keep earlier
			// traffic out of the comparison.
			int from = game.Server.Requests.Count;
			string shown = game.Run("wait 1\ncall IntroController/mLanguageObj ButtonActionEn\ncall IntroController/mLanguageObj ButtonActionOk\nwait 3\nshow IntroController/mLoading\ncall IntroController ButtonActionStart\nwait 1\nscene");

			// The ten paths must arrive in exactly this order with nothing between them. The
			// version check posts the game version along with the saved user id.
			Assert.Equal(new[] { "/util/timestamp", "/check/heroEvent", "/check/gameEvent", "/user/nickGet", "/rank/rankInfo", "/wanted/load",
				"/quest/week", "/check/gameVersion", "/util/time", "/pet/getPets" }, PathsSince(game, from));
			Assert.Contains("version=" + csStringUtill.CURRENT_GAME_VERSION, game.Server.Requests.Single(r => r.StartsWith("POST /check/gameVersion") && r.Contains(Saved("UniqueKeyCloud"))));
			Assert.DoesNotContain("mLoadingObj", shown);
			Assert.EndsWith("SceneStory" + Environment.NewLine, shown);

			// The boot fills in the new player's save: starter heroes Hero_30 and Hero_36, the
			// salary, the new-player flag and the first wave.
			string heroes = Saved("HeroInfo");
			Assert.Contains("<Key>Hero_30</Key>", heroes);
			Assert.Contains("<Key>Hero_36</Key>", heroes);
			Assert.Equal("Cash_700000", Saved("YearSalary"));
			Assert.Equal("Y", Saved("NewPlayerState"));
			Assert.Equal("Wave_1", Saved("WaveStage"));
		}
	}

	[Fact]
	public void I2_BootStopsAtTheDataVersionGateAndAtAForcedUpdate()
	{
		// Declared outside the using blocks so finally can switch the shared server back even when
		// an assert throws inside them.
		GameServer.Server server = null;
		try
		{
			using (GameDriver game = new GameDriver())
			{
				server = game.Server;
				ReturningPlayer("intro-gate-user", "Gate");
				game.Server.DataVersionGate = true;
				int from = game.Server.Requests.Count;
				// With the gate on, the date label shows today's UTC date, the start tap stays in
				// SceneIntro and the boot never reaches the hero event check.
				string shown = game.Run("wait 3\nshow IntroController/mDataVerSionCheck\ncall IntroController ButtonActionStart\nscene");
				Assert.Contains("mDateLabel \"" + DateTime.UtcNow.ToString("yyyy-MM-dd") + "\"", shown);
				Assert.DoesNotContain("/check/heroEvent", PathsSince(game, from));
				Assert.EndsWith("SceneIntro" + Environment.NewLine, shown);
				game.Server.DataVersionGate = false;
			}
			using (GameDriver game = new GameDriver())
			{
				ReturningPlayer("intro-update-user", "Update");
				game.Server.ForcedUpdate = true;
				int from = game.Server.Requests.Count;
				// The popup's button is pressed down and released. This opens the store page,
				// recorded as the last entry of mOpenUrlList, and the boot stops before
				// /util/time.
				string shown = game.Run("wait 3\nshow IntroController/mMessagePopup\npress IntroController/mMessagePopup/mButtonListner true\npress IntroController/mMessagePopup/mButtonListner false\ncall IntroController ButtonActionStart\nscene");
				Assert.Contains("mMsgLabel \"A new version is out. Please update the game.\"", shown);
				Assert.Equal("https://play.google.com/store/apps/details?id=com.solrofen.salaryglobal", csAndroidPlugInManager.GetInstance().mOpenUrlList.Last());
				Assert.DoesNotContain("/util/time", PathsSince(game, from));
				Assert.EndsWith("SceneIntro" + Environment.NewLine, shown);
			}
		}
		finally
		{
			server.DataVersionGate = false;
			server.ForcedUpdate = false;
		}
	}

	[Fact]
	public void I2_BootGoesOnPastEventRankWantedAndQuestChecksThatGetNoAnswer()
	{
		using (GameDriver game = new GameDriver())
		{
			ReturningPlayer("intro-no-answer-user", "Quiet");
			int from = game.Server.Requests.Count;
			try
			{
				// The game server cannot be reached for the first seven checks of the boot (one a frame).
				Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:1");
				// Each Step runs one frame of the boot while the address points at a port with
				// nothing listening.
				for (int i = 0; i < 7; i++) UnityEngine.Host.Step();
			}
			finally
			{
				// The real address is put back for the rest of the boot. Only the last three calls
				// then reach the server, and the boot still ends in SceneHouse.
				Environment.SetEnvironmentVariable("GAME_SERVER_URL", game.Server.BaseUrl);
			}
			string shown = game.Run("wait 3\nshow IntroController/mLoading\ncall IntroController ButtonActionStart\nwait 1\nscene");
			Assert.Equal(new[] { "/check/gameVersion", "/util/time", "/pet/getPets" }, PathsSince(game, from));
			Assert.DoesNotContain("mLoadingObj", shown);
			Assert.EndsWith("SceneHouse" + Environment.NewLine, shown);
		}
	}

	[Fact]
	public async Task I3_ReturningPlayerTapsStartIntoTheHouseWithTheNickTheServerKeptAcrossRuns()
	{
		// One data folder is shared by two server objects, so the nick written through the first
		// must be read back from disk by the second.
		string folder = Path.Combine(Path.GetTempPath(), "program-tests-intro-server-" + Guid.NewGuid().ToString("N"));
		// The shared server's settings are kept here and restored in finally, and the folder is
		// deleted there too.
		string dataSetting = Environment.GetEnvironmentVariable("GAME_SERVER_DATA");
		string urlSetting = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
		using (GameDriver game = new GameDriver())
		{
			try
			{
				// An earlier run: the player chose the nick "Tom" on that run's server.
				Environment.SetEnvironmentVariable("GAME_SERVER_DATA", folder);
				using (GameServer.Server earlier = new GameServer.Server())
				using (HttpClient http = new HttpClient())
				{
					string url = earlier.Start(0);
					(await http.PostAsync(url + "/user/nick", new FormUrlEncodedContent(new Dictionary<string, string> { { "userId", "intro-tom" }, { "userNick", "Tom" } }))).EnsureSuccessStatusCode();
				}
				using (GameServer.Server now = new GameServer.Server())
				{
					Environment.SetEnvironmentVariable("GAME_SERVER_URL", now.Start(0));
					ReturningPlayer("intro-tom", "Tom");
					// The last quit is set five hours back, and the asserts expect Count_2 away
					// rewards for that gap.
					csPlayerSecure.GetInstance().SetString("QuitServerTime", "Time_" + (DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 5 * 3600));

					// A start tap before loading has finished leaves the scene at SceneIntro.
					// After three seconds, the second tap enters SceneHouse.
					string shown = game.Run("call IntroController ButtonActionStart\nscene\nwait 3\ncall IntroController ButtonActionStart\nwait 1\nscene");
					Assert.Equal("SceneIntro" + Environment.NewLine + "SceneHouse" + Environment.NewLine, shown);
					Assert.Equal("Tom", Saved("UserNickName"));
					Assert.Equal("Y", Saved("HouseState"));
					Assert.Equal("Count_2", Saved("QuitRewardCount"));
				}
			}
			finally
			{
				Environment.SetEnvironmentVariable("GAME_SERVER_DATA", dataSetting);
				Environment.SetEnvironmentVariable("GAME_SERVER_URL", urlSetting);
				Directory.Delete(folder, true);
			}
		}
	}

	[Fact]
	public void I4_TestButtonsSetTheLanguageWipeTheSaveAndReplayAStory()
	{
		using (GameDriver game = new GameDriver())
		{
			ReturningPlayer("intro-test-buttons", "Tester");
			// TestCh sets the saved language to ch.
			game.Run("wait 3\ncall IntroController TestCh");
			Assert.Equal("ch", Saved("CURRENT_PLAYER_LANGUAGE"));

			// DeleteAll empties the saved strings, yet three seconds later the hero list again
			// holds Hero_30.
			game.Run("call IntroController ButtonActionDeleteAll\nwait 3");
			Assert.Equal("", Saved("CURRENT_PLAYER_LANGUAGE"));
			Assert.Equal("", Saved("UserNickName"));
			Assert.Equal("", Saved("TutorialSate"));
			Assert.Contains("<Key>Hero_30</Key>", Saved("HeroInfo"));

			// The story test button saves story 3 and StoryState_2 and then opens SceneStory.
			string shown = game.Run("call IntroController TestStoryScene\nwait 1\nscene");
			Assert.EndsWith("SceneStory" + Environment.NewLine, shown);
			Assert.Equal("Number_3", Saved("StorySceneNumber"));
			Assert.Equal("Y", Saved("StoryState_2"));
		}
	}

	[Fact]
	public void I5_QuitSavesTheServerTimeAndTwoHoursLaterTheAwayGemsAreDue()
	{
		using (GameDriver game = new GameDriver())
		{
			// A first launch as a new player. The tutorial is then marked done and the host
			// restarted, so the start tap reaches the house before quit.
			game.Run("wait 2\ncall IntroController/mLanguageObj ButtonActionEn\ncall IntroController/mLanguageObj ButtonActionOk\nwait 5");
			csPlayerSecure.GetInstance().SetString("TutorialSate", "Y");
			UnityEngine.Host.Reset();
			UnityEngine.Host.Start("SceneIntro");
			game.Run("wait 5\ncall IntroController ButtonActionStart\nwait 1\nquit");
			Assert.StartsWith("Time_", Saved("QuitServerTime"));
			// The server clock moves 121 minutes ahead, just over two hours, and the next boot
			// grants one away reward. Finally resets the offset because the server is shared.
			game.Server.ClockOffset = TimeSpan.FromMinutes(121);
			try
			{
				UnityEngine.Host.Reset();
				UnityEngine.Host.Start("SceneIntro");
				game.Run("wait 5");
				Assert.Equal("Y", Saved("QuitRewardState"));
				Assert.Equal("Count_1", Saved("QuitRewardCount"));
			}
			finally
			{
				game.Server.ClockOffset = TimeSpan.Zero;
			}
		}
	}
}
