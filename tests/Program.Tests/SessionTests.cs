/*
 * Drives the game through scripted taps on the house popups and checks what the screens show and
 * what gets saved. Each test starts a fresh game with FirstLaunch, then seeds saved keys and the
 * test server and relaunches into SceneHouse. It then runs one script of wait, call, show and
 * scene commands and searches the text that Run returns for labels and messages. The player store
 * behind Get and the static event-popup flag are set before the relaunch, so they are in place
 * when the game starts. Tests that add server events remove them in a finally block.
 */
using System;
using System.Net.Http;
using System.Reflection;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>
/// The popups of the house (and battle field) screens: quests, the salary deal, the mailbox, the
/// options, rankings and nick name, and the chain of popups that opens a session. A returning player
/// in SceneHouse each time.
/// </summary>
public class SessionTests
{
	/// <summary>
	/// The centre anchor holds the popup panels as "(Clone)" objects, so a show of Anchor lists
	/// which popups are still open.
	/// </summary>
	const string Anchor = "MainController/mAnchor_Center";
	/// <summary>
	/// A show of this controller gives the one-line system message, such as "Not enough honor.",
	/// that a refused action raises.
	/// </summary>
	const string Message = "MainController/mSysMessageController";

	/// <summary>
	/// Reads the value the game stored under _key; the asserts show values carrying prefixes such
	/// as "Cash_", "Count_" and "Time_".
	/// </summary>
	static string Get(string _key)
	{
		return csPlayerSecure.GetInstance().GetString(_key);
	}

	/// <summary>
	/// A first launch (English), to the end of the tutorial.
	/// </summary>
	static GameDriver FirstLaunch()
	{
		// The intro script taps English and Ok, then waits for the scene to settle.
		GameDriver game = new GameDriver();
		game.Run("wait 2\ncall IntroController/mLanguageObj ButtonActionEn\ncall IntroController/mLanguageObj ButtonActionOk\nwait 5");
		// TutorialSate (the key name as the game spells it) is set to "Y" after the intro, the
		// state a finished tutorial leaves.
		csPlayerSecure.GetInstance().SetString("TutorialSate", "Y");
		return game;
	}

	/// <summary>
	/// The next launch with _state (key, value pairs) saved: tap to start, into SceneHouse. The
	/// session's event popups show once a run of the game; without _eventPopups the house is entered
	/// as later in the same run.
	/// </summary>
	static void Relaunch(GameDriver _game, bool _eventPopups, params string[] _state)
	{
		// Walks _state two at a time, so an odd last element has no value and is skipped; with
		// five elements, pairs 0/1 and 2/3 are stored and element 4 is ignored.
		for (int i = 0; i + 1 < _state.Length; i += 2)
		{
			csPlayerSecure.GetInstance().SetString(_state[i], _state[i + 1]);
		}
		// The flag is private and static, so it is set through reflection and stays set across
		// Host.Reset. It holds the negation: with _eventPopups true it is false, which means not
		// yet shown, so the session's popups open.
		typeof(csMainGameController).GetField("mEventPopupShown", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, !_eventPopups);
		// The saved state and flag are in place before the scene restarts, so the launch reads
		// them.
		Host.Reset();
		Host.Start("SceneIntro");
		_game.Run("wait 5\ncall IntroController ButtonActionStart\nwait 2");
	}

	/// <summary>
	/// What another player (or another day) leaves on the game server: a form posted to _path.
	/// </summary>
	static void Post(GameDriver _game, string _path, string _form)
	{
		using (HttpClient client = new HttpClient())
		{
			// Blocks on .Result so the form is on the server before the relaunch reads it; the
			// response is disposed and its status is not checked.
			client.PostAsync(_game.Server.BaseUrl + _path, new StringContent(_form, Encoding.UTF8, "application/x-www-form-urlencoded")).Result.Dispose();
		}
	}

	[Fact]
	public void M11_DoveQuestIsAcceptedThenADoneQuestIsClaimedAndTheOtherGivenUp()
	{
		using (GameDriver game = FirstLaunch())
		{
			// The seeded quest has CurrentCount equal to Count (6 of 6), so it can be claimed, and
			// its RewardValue of 500 is what the gold label shows after the claim.
			Relaunch(game, false, "QuestCount", "Cash_7", "QuestInfo", "<root><item><Key>Monster02</Key><Type>Monster</Type><Count>6</Count>" +
				"<CurrentCount>6</CurrentCount><EnemyKey>Monster02</EnemyKey><Map>1-3</Map><RewardValue>500</RewardValue></item></root>");
			string quest = Anchor + "/QuestPanel(Clone)";
			// The script accepts the white dove's quest, then tries Get on list 1 and on list 0,
			// gives up the remaining quest and opens the weekly tab.
			string shown = game.Run("wait 61\ncall MainController ButtonActionWhiteDove\nshow " + Anchor + "/QuestScrollPanel(Clone)/mInfoLabel\n" +
				"call " + Anchor + "/QuestScrollPanel(Clone) ButtonActionOk\ncall MainController ButtonActionQuest\n" +
				"call " + quest + "/mDailyObj/mQuestList_1 ButtonActionSelect\ncall " + quest + " ButtonActionGet\nshow " + Message + "\n" +
				"call " + quest + "/mDailyObj/mQuestList_0 ButtonActionSelect\ncall " + quest + " ButtonActionGet\nshow MainController/mGoldLabel\n" +
				"call " + quest + " ButtonActionGiveUp\ncall " + quest + " ButtonActionGiveUpOk\ncall " + quest + " ButtonActionWeekOn\nshow " + quest);
			Assert.Contains("mInfoLabel \"< 01-01 >  Defeat", shown);
			// Get on the dove's new quest is refused, since none of its count is done yet.
			Assert.Contains("\"Quest not completed yet.\"", shown);
			Assert.Contains("mGoldLabel \"500\"", shown);
			Assert.Contains("mWeekObj/mQuestLabel_0 \"", shown);
			// One quest claimed and one given up leaves none.
			Assert.Equal(0, csPlayerInfoManager.GetInstance().GetQuestCount());
			// The seeded QuestCount is read back unchanged by the claim and the give-up.
			Assert.Equal("Cash_7", Get("QuestCount"));
		}
	}

	[Fact]
	public void M12_BlackDoveDealRaisesTheOfferForGemsAndTheSignedSalaryIsSaved()
	{
		using (GameDriver game = FirstLaunch())
		{
			// Seeds 50 Honor and 10 gems, with DoveStartServerTime and DoevCreateTime (names as
			// stored) set so that the deal panel can open.
			Relaunch(game, false, "DoveStartServerTime", "Time_1", "DoevCreateTime", "Time_300", "CurrentHonor", "Cash_50", "CurrentGem", "Cash_10");
			string deal = Anchor + "/DealPanel(Clone)";
			// The normal deal is refused for honor; the gem deal is confirmed through the shared
			// Yes button; then the deal is signed, shared and closed.
			string shown = game.Run("wait 2\ncall " + deal + " ButtonActionShow\ncall " + deal + " ButtonActionNormalDeal\nshow " + Message + "\n" +
				"call " + deal + " ButtonActionGemDeal\ncall " + Anchor + "/SlotExtendPanel(Clone)/mYesButton ButtonAction\nwait 3\n" +
				"call " + deal + " ButtonActionShow\ncall " + deal + " ButtonActionSign\nwait 3\nshow " + deal + "\n" +
				"call " + deal + " ButtonActionTwitter\ncall " + deal + " ButtonActionExit\nshow " + Anchor + "\nshow MainController/mGemLabel");
			Assert.Contains("\"Not enough honor.\"", shown);
			Assert.Contains("mSuccessObj", shown);
			// The stored salary is in gold; the label shows it in units of 10,000, so a salary of
			// 745,000 reads "74 x10,000 G".
			int salary = int.Parse(Get("YearSalary").Replace("Cash_", ""));
			Assert.InRange(salary, 730000, 760000);
			Assert.Contains("mSuccessLabel_2 \"" + (salary / 10000) + " x10,000 G\"", shown);
			// 10 gems seeded, 5 left after the gem deal.
			Assert.Contains("mGemLabel \"5\"", shown);
			// Only the text after the last listing of the anchor is checked. If that listing were
			// absent, LastIndexOf would give -1 and Substring would throw.
			Assert.DoesNotContain("DealPanel", shown.Substring(shown.LastIndexOf(Anchor + "\n", StringComparison.Ordinal)));
			Assert.Equal("Count_2", Get("DealCount"));
			Assert.Equal("Y", Get("TwitterState"));
		}
	}

	[Fact]
	public void M12_SigningADealNearTheIntLimitKeepsTheSalaryPositiveAtTheCap()
	{
		using (GameDriver game = FirstLaunch())
		{
			// Seeds a salary of 2,140,000,000 G, close enough to int.MaxValue (2,147,483,647) that
			// the next raise overflows.
			Relaunch(game, false, "DoveStartServerTime", "Time_1", "DoevCreateTime", "Time_300", "YearSalary", "Cash_2140000000");
			string deal = Anchor + "/DealPanel(Clone)";
			string shown = game.Run("wait 2\ncall " + deal + " ButtonActionShow\nshow " + deal + "\n" +
				"call " + deal + " ButtonActionSign\nwait 3\nshow " + deal);
			// Over 500,000,000 the raise is 1%: 2,161,400,000 G is past int, so it stops at int.MaxValue / 10000 units.
			Assert.Contains("mNextYearLabel \"214748 x10,000 G\"", shown);
			Assert.Contains("mSuccessLabel_2 \"214748 x10,000 G\"", shown);
			// 214,748 units times 10,000 is 2,147,480,000, the largest whole number of units that
			// still fits in an int.
			Assert.Equal("Cash_2147480000", Get("YearSalary"));
		}
	}

	[Fact]
	public void M13_MailboxPagesClaimsWhatFitsAndDeletesTheClaimedMail()
	{
		using (GameDriver game = FirstLaunch())
		{
			// The player's id on the server; mails and restore rewards are filed under it.
			string uid = Get("UniqueKeyCloud");
			game.Server.AddMail(uid, "Gift", "Fifty gems", "Gem", "", "50");
			game.Server.AddMail(uid, "Big chests", "Five A chests", "ItemBox", "A", "5");
			game.Server.AddMail(uid, "Notice", "Maintenance at noon", "NOTICE", "", "0");
			game.Server.AddMail(uid, "Chests", "Two B chests", "ItemBox", "B", "2");
			Relaunch(game, false);
			string mail = Anchor + "/MailPanel(Clone)";
			// Reads slot 2 and slot 0 on the first page, opens slot 1, claims slot 0 on the next
			// page, then goes back and deletes the claimed mail.
			string shown = game.Run("call MainController ButtonActionMail\nwait 1\nshow " + mail + "/mListObj_2\n" +
				"call " + mail + "/mListObj_2 ButtonActionRead\ncall " + mail + " ButtonActionGetItem\nshow " + Message + "\ncall " + mail + " ReadPopupClose\n" +
				"call " + mail + "/mListObj_0 ButtonActionRead\ncall " + mail + " ButtonActionGetItem\nshow " + mail + "/mGetPopup\ncall " + mail + "/mGetPopup ButtonActionOk\n" +
				"call " + mail + "/mListObj_1 ButtonActionRead\nshow " + mail + "/mReadPopupObj\ncall " + mail + " ReadPopupClose\n" +
				"call " + mail + " ButtonActionNextPage\ncall " + mail + "/mListObj_0 ButtonActionRead\ncall " + mail + " ButtonActionGetItem\n" +
				"call " + mail + "/mGetPopup ButtonActionOk\nshow MainController/mGemLabel\ncall " + mail + " ButtonActionPrevPage\n" +
				"call " + mail + " ButtonAcionDeleteMail\nshow " + mail);
			Assert.Contains("mListObj_2/mTitleLabel \"Big chests\"", shown);
			// The five A chests are refused, so that mail stays in the box.
			Assert.Contains("\"Box storage is full.\"", shown);
			Assert.Contains("mGetTypeLabel \"You got Box!\"", shown);
			Assert.Contains("mMessageLabel \"Maintenance at noon\"", shown);
			Assert.Contains("mGemLabel \"50\"", shown);
			// The count comes back as text; the claimed mail gave two boxes.
			Assert.Equal("2", csGameInfoController.GetInstance().GetItemCount("Box"));
			// After the delete, everything left fits on one page.
			Assert.Contains("mListLabel \"1 / 1\"", shown);
			// Only the text after the last gem label is checked, so the first page's listing
			// before the delete does not count. The refused Big chests mail now leads the list.
			Assert.Contains("mListObj_0/mTitleLabel \"Big chests\"", shown.Substring(shown.LastIndexOf("mGemLabel", StringComparison.Ordinal)));
		}
	}

	[Fact]
	public void M13_AHeroMailForAHeroAtItsCapPaysTheHerosPriceOnce()
	{
		using (GameDriver game = FirstLaunch())
		{
			game.Server.AddMail(Get("UniqueKeyCloud"), "A hero", "Hero 30 for you", "Hero", "Hero_30", "1");
			// Hero_30 (GradeMax 4) holds 1 + 2 + 3 + 4 = 10 copies at most; at the cap its BuyPrice, 1500 Honor, is paid.
			Relaunch(game, false, "HeroInfo", Get("HeroInfo").Replace("<HeroCount>0</HeroCount>", "<HeroCount>10</HeroCount>"));
			string mail = Anchor + "/MailPanel(Clone)";
			string shown = game.Run("call MainController ButtonActionMail\nwait 1\ncall " + mail + "/mListObj_0 ButtonActionRead\n" +
				"call " + mail + " ButtonActionGetItem\nshow " + mail + "/mGetPopup\nshow MainController/mHonorLabel");
			Assert.Contains("mMoneyCountLabel \"1500\"", shown);
			// Honor goes from 0 to 1500, which is one price, not one for each copy.
			Assert.Contains("mHonorLabel \"1500\"", shown);
			Assert.Equal("Cash_1500", Get("CurrentHonor"));
		}
	}

	[Fact]
	public void M14_OptionsToggleRedeemACouponOnceRestoreAndChangeTheLanguage()
	{
		using (GameDriver game = FirstLaunch())
		{
			string uid = Get("UniqueKeyCloud");
			// A coupon for 100 gems, and a restore reward of 5000 gold filed under this player's
			// id.
			game.Server.AddCoupon("SESSION100", "A", "Gem", "", "100");
			game.Server.AddRestoreReward(uid, "SESSIONR", "S", "Gold", "", "5000");
			Relaunch(game, false);
			string option = Anchor + "/OptionPanel(Clone)";
			// Opens the coupon popup. The third send sets no text, so it sends what the input last
			// held, SESSION100 again.
			string coupon = "call " + option + "/mCouponButton ButtonAction\n";
			string shown = game.Run("call MainController ButtonActionOption\ncall " + option + " ButtonActionBgm\ncall " + option + " ButtonActionDamageLabel\n" +
				coupon + "call " + option + "/mCouponPopupObj/mInputLabel set_text NOSUCH\ncall " + option + " ButtonActionCouponSend\nwait 1\n" +
				"show " + option + "/mCouponMsgPopupObj\ncall " + option + " ButtonActionCouponMsgOk\n" +
				coupon + "call " + option + "/mCouponPopupObj/mInputLabel set_text SESSION100\ncall " + option + " ButtonActionCouponSend\nwait 1\n" +
				"call " + option + " ButtonActionCouponMsgOk\n" + coupon + "call " + option + " ButtonActionCouponSend\nwait 1\n" +
				"show " + option + "/mCouponMsgPopupObj\ncall " + option + " ButtonActionCouponMsgOk\ncall " + option + " ButtonactionRestored\nwait 1\n" +
				"call " + option + " ButtonActionUserCodePopup\nshow " + option + "/mUserCodeObj\nshow MainController/mGemLabel\nshow MainController/mGoldLabel\n" +
				"call " + option + " ButtonActionLanguage\ncall " + Anchor + "/Language_Panel(Clone) ButtonActionJp\n" +
				"call " + Anchor + "/Language_Panel(Clone) ButtonActionOk\nwait 1\nscene");
			// Each toggle starts from on, so one tap stores "N".
			Assert.Equal("N", Get("BGM_AudioOption"));
			Assert.Equal("N", Get("DamageLabelState"));
			Assert.Contains("\"Invalid coupon number.\"", shown);
			Assert.Contains("\"This coupon has already been used.\"", shown);
			Assert.Contains("mGemLabel \"100\"", shown);
			Assert.Contains("mGoldLabel \"5000\"", shown);
			// The expected code label wraps every "l" of the id in the markup shown here.
			Assert.Contains("mUserCodeLabel \"" + uid.Replace("l", "[5CD1E5]l[-]") + "\"", shown);
			// Changing the language leaves the house, and the final scene command prints
			// SceneIntro.
			Assert.EndsWith("SceneIntro", shown.TrimEnd());
			Assert.Equal("jp", Get("CURRENT_PLAYER_LANGUAGE"));
		}
	}

	[Fact]
	public void M15_NickNameIsCheckedBeforeItIsMadeThenTheRankingsShow()
	{
		using (GameDriver game = FirstLaunch())
		{
			// A rival takes the nickname "Taken" and posts an M result at floor 31.
			Post(game, "/user/nick", "userId=session-rival&userNick=Taken");
			Post(game, "/rank/userResult", "userId=session-rival&rankGb=M&rankFloor=31&rankTime=620");
			Relaunch(game, false);
			string nick = Anchor + "/NickName_Panel(Clone)";
			string rank = Anchor + "/RankPanel(Clone)";
			// With no nickname saved, the rank button leads to the nickname panel. After Sally is
			// made, the same commands open RankPanel instead.
			string option = "call MainController ButtonActionOption\ncall " + Anchor + "/OptionPanel(Clone) ButtonActionRankPopup\nwait 1\n";
			// The order is: check an empty name, create without a check, check a taken name, then
			// check and create Sally.
			string shown = game.Run(option + "call " + nick + " ButtonActionNickNameIdentify\nshow " + nick + "/mNoticeLabel\n" +
				"call " + nick + " ButtonActionNickNameCreate\nshow " + nick + "/mNoticeLabel\n" +
				"call " + nick + "/mNickNameLabel set_text Taken\ncall " + nick + " ChangeInput\ncall " + nick + " ButtonActionNickNameIdentify\nwait 1\n" +
				"show " + nick + "/mNoticeLabel\ncall " + nick + "/mNickNameLabel set_text Sally\ncall " + nick + " ChangeInput\n" +
				"call " + nick + " ButtonActionNickNameIdentify\nwait 1\ncall " + nick + " ButtonActionNickNameCreate\nwait 1\n" +
				"call " + Anchor + "/OptionPanel(Clone) ButtonActionClose\n" + option + "show " + rank + "\ncall " + rank + " ButtonActionHeavenTap\n" +
				"call " + rank + " ButtonActionInfo\ncall " + rank + "/mRankInfo ButtonActionTapDevilOn\nshow " + rank + "/mRankInfo/mGemCountLabelList_0\n" +
				"call " + rank + "/mRankInfo ButtonActionTapPvp\ncall " + rank + "/mRankInfo ButtonActionClose\ncall " + rank + " ButtonActionClose\n" +
				"call " + Anchor + "/OptionPanel(Clone) ButtonActionClose\nshow " + Anchor);
			Assert.Contains("\"[FF5219FF]A nickname has 2 to 8 characters.\"", shown);
			Assert.Contains("\"[FF5219FF]Check the nickname first.\"", shown);
			Assert.Contains("\"[FF5219FF]This nickname is already taken.\"", shown);
			Assert.Equal("Sally", Get("UserNickName"));
			Assert.Contains("mRankNickNameList_0 \"Taken\"", shown);
			Assert.Contains("mRankFloorList_0 \"31F\"", shown);
			Assert.Contains("mMyNickNameLabel \"Sally\"", shown);
			// The Devil tab of the info popup lists 500 gems for its first place.
			Assert.Contains("mGemCountLabelList_0 \"500\"", shown);
			// Closing both panels leaves no panel clone under the anchor.
			Assert.DoesNotContain("Panel(Clone)", shown.Substring(shown.LastIndexOf(Anchor + "\n", StringComparison.Ordinal)));
		}
	}

	[Fact]
	public void M15_PvpTabOfAPlayerWithoutPvpRankShowsNoRank()
	{
		using (GameDriver game = FirstLaunch())
		{
			// The nickname exists both on the server and locally, but no PvP result is posted, so
			// there is no rank to show.
			Post(game, "/user/nick", "userId=" + Get("UniqueKeyCloud") + "&userNick=Rookie");
			Relaunch(game, false, "UserNickName", "Rookie");
			string rank = Anchor + "/RankPanel(Clone)";
			string shown = game.Run("call MainController ButtonActionOption\ncall " + Anchor + "/OptionPanel(Clone) ButtonActionRankPopup\nwait 1\n" +
				"call " + rank + " ButtonActionPvpTap\nwait 1\nshow " + rank);
			Assert.Contains("mMyCountLabel \"0P\"", shown);
			Assert.Contains("mMyPerLabel \"In Top -\"", shown);
		}
	}

	[Fact]
	public void M16_SessionOpensWithTheEventsThenTheLoginStampAndTheNewPlayersLastDay()
	{
		using (GameDriver game = FirstLaunch())
		{
			// A hero event for Hero_67 and two game events; the finally block removes all of them
			// even when an assert fails.
			game.Server.SetHeroEvent("Hero_67", "2016-12-01", "2016-12-31");
			game.Server.AddGameEvent("EVENT_VALENTINE", "2016-02-14");
			game.Server.AddGameEvent("EVENT_GEMUSE", "2016-02-14");
			try
			{
				// 15 gems seeded; NewPlayerGetCount 6 means this login is day 7, which is why the
				// label reads "7/7".
				Relaunch(game, true, "CurrentGem", "Cash_15", "NewPlayerGetCount", "Count_6");
				string valentine = Anchor + "/ValentinePanel(Clone)";
				string check = Anchor + "/CheckPopupPanel(Clone)";
				// The first Valentine buy is confirmed and the second is refused. Then the event,
				// hero, stamp and new-player popups are closed in the order they open.
				string shown = game.Run("call " + valentine + " ButtonActionBuyItem\ncall " + Anchor + "/SlotExtendPanel(Clone)/mYesButton ButtonAction\n" +
					"call " + valentine + " ButtonActionBuyItem\nshow " + valentine + "\nshow " + Message + "\ncall " + valentine + " ButtonActionClose\n" +
					"call " + Anchor + "/EventPopupPanel(Clone) ButtonActionClose\nshow " + Anchor + "\n" +
					"call " + Anchor + "/EventHeroPopupPanel(Clone) ButtonActionBookInfo\nwait 1\ncall " + Anchor + "/HeroBookPanel(Clone) ButtonActionClose\n" +
					"call " + check + " ButtonActionClose\nwait 2\nshow " + check + "\ncall " + check + " ButtonActionClose\n" +
					"show " + Anchor + "\ncall " + Anchor + "/NewUserCheckPopupPanel(Clone) ButtonActionClose");
				Assert.Contains("mCountLabel \"1/135\"", shown);
				Assert.Contains("\"Not enough gems.\"", shown);
				Assert.Equal("Count_1", Get("ValentineCount"));
				// Requests is the server's log of request lines, each starting with the method and
				// path.
				Assert.Contains(game.Server.Requests, r => r.StartsWith("POST /event/target ") && r.Contains("eventData=1"));
				Assert.Contains("EventHeroPopupPanel(Clone)/mNormalObj/mHeroName \"Hero 67\"", shown);
				Assert.Contains("CheckPopupPanel(Clone)/mStampObj_0", shown);
				Assert.Contains("mDayLabel \"7/7\"", shown);
				Assert.Equal("N", Get("NewPlayerState"));
				// The new player's last-day reward of 50 gems goes into the local mail state
				// rather than the gem count.
				Assert.Contains("\"item\":\"Gem\",\"Desc\":\"C\",\"Count\":\"50\"", Get("UserLocalMailReadState"));
				// 15 gems less the one Valentine buy leaves 5, too few for the second buy.
				Assert.Equal("Cash_5", Get("CurrentGem"));
				Assert.DoesNotContain("(Clone)", game.Run("show " + Anchor));
			}
			finally
			{
				game.Server.RemoveGameEvent("EVENT_VALENTINE");
				game.Server.RemoveGameEvent("EVENT_GEMUSE");
				game.Server.SetHeroEvent(null, null, null);
			}
		}
	}

	[Fact]
	public void M16_ReturningAfterHoursGivesTheAwayGemsThenYesterdaysRankReward()
	{
		using (GameDriver game = FirstLaunch())
		{
			string uid = Get("UniqueKeyCloud");
			// A hero event of "ALL" makes the hero popup show its hidden object.
			game.Server.SetHeroEvent("ALL", "2016-12-01", "2016-12-31");
			Post(game, "/user/nick", "userId=" + uid + "&userNick=Vet");
			// The rank result is posted with the server clock a day back, so it counts as
			// yesterday's ranking; the clock is then restored.
			game.Server.ClockOffset = TimeSpan.FromDays(-1);
			Post(game, "/rank/userResult", "userId=" + uid + "&rankGb=M&rankFloor=35&rankTime=650");
			game.Server.ClockOffset = TimeSpan.Zero;
			try
			{
				string yesterday = DateTime.UtcNow.AddDays(-1).ToString("yyyy-MM-dd");
				// The quit time is 18,000 seconds (5 hours) before now in Unix seconds; the screen
				// later reports "Away for 4 hours".
				string away = (DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 5 * 3600).ToString();
				// RankEndTime is yesterday's date, so yesterday's rank reward is due on this
				// launch.
				Relaunch(game, true, "NewPlayerState", "N", "OneDayRewardState", "Y", "QuitServerTime", "Time_" + away,
					"RankEndTime", "Time_" + yesterday, "UserNickName", "Vet");
				string shown = game.Run("show " + Anchor + "\ncall " + Anchor + "/EventHeroPopupPanel(Clone) ButtonActionClose\nwait 1\n" +
					"call " + Anchor + "/CheckPopupPanel(Clone) ButtonActionClose\nwait 2\ncall " + Anchor + "/CheckPopupPanel(Clone) ButtonActionClose\nwait 1\n" +
					"show " + Anchor + "\ncall " + Anchor + "/TimeRewardPanel(Clone) ButtonActionClose\nwait 1\nshow " + Anchor + "\n" +
					"call " + Anchor + "/RankRewardPanel(Clone) ButtonActionClose\nshow " + Anchor);
				Assert.Contains("EventHeroPopupPanel(Clone)/mHiddenObj", shown);
				Assert.Contains("TimeRewardPanel(Clone)/mGemCountLabel \"2\"", shown);
				Assert.Contains("mTimeLabel \"Away for 4 hours\"", shown);
				Assert.Contains("mDevilRankLabel \"1\"", shown);
				Assert.Contains("mDevilGemLabel \"500\"", shown);
				// The only result posted is an M one, so the Devil rank is 1 and Heaven shows "-".
				Assert.Contains("mHeavenRankLabel \"-\"", shown);
				Assert.EndsWith(Anchor, shown.TrimEnd());
				// Showing the rank reward sets RankEndState to "N".
				Assert.Equal("N", Get("RankEndState"));
				Assert.Contains("\"title\":\"Devil Dome ranking reward\"", Get("UserLocalMailReadState"));
				Assert.Contains("\"title\":\"Away reward\"", Get("UserLocalMailReadState"));
			}
			finally
			{
				game.Server.SetHeroEvent(null, null, null);
			}
		}
	}

	[Fact]
	public void M17_SingleUseCouponIsMarkedUsedAndMyRankShowsThePlaceNotTheFloor()
	{
		using (GameDriver game = FirstLaunch())
		{
			string uid = Get("UniqueKeyCloud");
			game.Server.AddCoupon("SESSIONONCE", "S", "Gem", "", "30");
			Post(game, "/user/nick", "userId=" + uid + "&userNick=Sam");
			// Two C results: another player at floor 999 and this player at floor 998.
			Post(game, "/rank/userResult", "userId=session-top&rankGb=C&rankFloor=999&rankTime=600");
			Post(game, "/rank/userResult", "userId=" + uid + "&rankGb=C&rankFloor=998&rankTime=600");
			Relaunch(game, false, "UserNickName", "Sam");
			string option = Anchor + "/OptionPanel(Clone)";
			// One full coupon round trip, run twice in a row.
			string send = "call " + option + "/mCouponButton ButtonAction\ncall " + option + "/mCouponPopupObj/mInputLabel set_text SESSIONONCE\n" +
				"call " + option + " ButtonActionCouponSend\nwait 1\nshow " + option + "/mCouponMsgPopupObj\ncall " + option + " ButtonActionCouponMsgOk\n";
			string shown = game.Run("call MainController ButtonActionOption\n" + send + send + "call " + option + " ButtonActionRankPopup\nwait 1\n" +
				"call " + Anchor + "/RankPanel(Clone) ButtonActionHeavenTap\nwait 1\nshow " + Anchor + "/RankPanel(Clone)/mMyRankLabel");
			Assert.Contains("\"This coupon has already been used.\"", shown);
			// The label shows the place, 2 behind floor 999, not the floor 998.
			Assert.Contains("mMyRankLabel \"[D1C49AFF]My Rank[-] [D4B542FF]2\"", shown);
			// The gems come from one redemption only, 30.
			Assert.Equal("Cash_30", Get("CurrentGem"));
		}
	}
}
