/*
 * Exercises the house popups for hero slots, recruiting, the hero book, chests, items and
 * research, plus one level-up on the battle field. It sends console lines through GameDriver.Run
 * and checks the printed listings and the saved keys. ReturningPlayer builds each starting save: a
 * first launch, the tutorial marked done, then plain keys or one field spliced inside a saved
 * hero's XML, and finally a restart at SceneIntro and Start. Box builds BoxInfo XML for one ready
 * chest; two are joined by dropping the first's </root> and the second's <root>. Prices are
 * checked as the drop in the saved Cash_ values.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The hero-slot, hero-book, chest, item and research popups (issue 7), run by a returning player in
/// SceneHouse, and one on the battle field.
/// </summary>
public class HeroItemTests
{
	const string Heroes = "MainController/Tap/mHeroObj/Heroes";
	const string Items = "MainController/Tap/mItemObj/Items";
	const string Anchor = "MainController/mAnchor_Center";
	/// <summary>
	/// A path plus its method name, so "call " + Yes presses Yes on the open confirm popup.
	/// </summary>
	const string Yes = Anchor + "/SlotExtendPanel(Clone)/mYesButton ButtonAction";

	static string Get(string _key)
	{
		return csPlayerSecure.GetInstance().GetString(_key);
	}

	/// <summary>
	/// First launch (the new player's data, in English), the tutorial's end, then _state (key, value
	/// pairs; "hero:Hero_NN:Field" edits that saved hero), and the next launch: Start, into SceneHouse.
	/// </summary>
	static GameDriver ReturningPlayer(params string[] _state)
	{
		GameDriver game = new GameDriver();
		// The first launch writes the new player's data, which the hero edits below read and
		// rewrite.
		game.Run("wait 2\ncall IntroController/mLanguageObj ButtonActionEn\ncall IntroController/mLanguageObj ButtonActionOk\nwait 5");
		csPlayerSecure.GetInstance().SetString("TutorialSate", "Y");
		for (int i = 0; i + 1 < _state.Length; i += 2)
		{
			// A "hero:Hero_NN:Field" key changes only the text between <Field> and </Field>, in
			// the first such field after that hero's <Key>. The hero's own item must hold the
			// field. A key not in the save gives at = -1, and the next IndexOf throws.
			if (_state[i].StartsWith("hero:"))
			{
				string[] part = _state[i].Split(':');
				string heroes = Get("HeroInfo");
				int at = heroes.IndexOf("<Key>" + part[1] + "</Key>");
				int from = heroes.IndexOf("<" + part[2] + ">", at);
				int to = heroes.IndexOf("</" + part[2] + ">", from);
				// For HeroCount, from points at the '<' of <HeroCount>, and from + 9 + 2 is just
				// past its '>'. The new value is placed between the kept opening tag and the
				// closing tag found at to.
				heroes = heroes.Substring(0, from + part[2].Length + 2) + _state[i + 1] + heroes.Substring(to);
				// Written back after each pair, so later hero edits work on the text the earlier
				// ones left.
				csPlayerSecure.GetInstance().SetString("HeroInfo", heroes);
			}
			else
			{
				csPlayerSecure.GetInstance().SetString(_state[i], _state[i + 1]);
			}
		}
		// A restart, so the next launch loads the edited save.
		Host.Reset();
		Host.Start("SceneIntro");
		game.Run("wait 5\ncall IntroController ButtonActionStart\nwait 1");
		return game;
	}

	/// <summary>
	/// One chest in state Ready with a 900-second EndTime. _top gives its sprite names, _top + "_2"
	/// for Top and _top + "_1" for Bottom, which is what the tests check as box_C_2 and box_D_2.
	/// </summary>
	static string Box(string _key, string _class, string _top)
	{
		return "<root><item><Key>" + _key + "</Key><Class>" + _class + "</Class><Name>Grassland</Name><Top>" + _top + "_2</Top><Bottom>" + _top +
			"_1</Bottom><OpenState>Ready</OpenState><OpenIngTime>0</OpenIngTime><StartServerTime>0</StartServerTime><EndTime>900</EndTime><OpenBoxPushIndex>0</OpenBoxPushIndex></item></root>";
	}

	/// <summary>
	/// Opening the fifth hero slot and healing Hero_30 from 300 HP to 700 together take 1500 of the
	/// 2000 gold, leaving 500. The slot count goes to 5 and the list reads (2/5).
	/// </summary>
	[Fact]
	public void M1_HouseSlotOpensForGoldAndHurtAndFallenHeroesComeBack()
	{
		using (GameDriver game = ReturningPlayer("CurrentGold", "Cash_2000", "CurrentGem", "Cash_5", "hero:Hero_30:BattleState", "Refresh",
			"CurrentHp_Hero_30", "Hp_300", "hero:Hero_36:BattleState", "Die"))
		{
			string shown = game.Run("call " + Heroes + "/mListButton_4 ButtonActionSlotOpen\ncall " + Yes + "\nwait 1\nshow " + Anchor + "\nshow " + Heroes + "/mCountLabel\n" +
				"call " + Heroes + "/mListButton_0 ButtonActionHeal\nshow " + Anchor + "\ncall " + Anchor + "/RespawnPopupPanel(Clone) ButtonActionRespawn\n" +
				"show " + Heroes + "/mListButton_0/mInfoObj/mInfoHpLabel\nshow MainController/mGoldLabel");
			Assert.Equal("Count_5", Get("OpenHeroButtonSlotCount"));
			Assert.Contains("mCountLabel \"(2/5)\"", shown);
			Assert.DoesNotContain("SlotExtendPanel", shown);
			Assert.Contains("mGoldPriceLabel \"1000\"", shown);
			Assert.Contains("mInfoHpLabel \"700\"", shown);
			Assert.Contains("mGoldLabel \"500\"", shown);

			// The fallen hero comes back for a watched ad; the gems stay.
			Ads.AdService.SetReadyForTest(true);
			shown = game.Run("call " + Heroes + "/mListButton_1 ButtonActionRespawn\nshow " + Anchor + "\ncall " + Anchor + "/RespawnPopupPanel(Clone) ButtonActionUnityAdd\nwait 1\nshow " + Heroes + "/mListButton_1");
			Ads.AdService.SetReadyForTest(false);
			// The respawn popup prices it at 1 gem, yet the ad path keeps the 5 gems and saves
			// Hero_36 as Ready at level 1.
			Assert.Contains("mGemPriceLabel \"1\"", shown);
			Assert.Contains("mListButton_1/mInfoObj", shown);
			Assert.Contains("<Key>Hero_36</Key><Level>1</Level><BattleState>Ready</BattleState>", Get("HeroInfo"));
			Assert.Equal("Cash_5", Get("CurrentGem"));
		}
	}

	/// <summary>
	/// Level 1 to 2 costs 700 of the 1000 gold. The next level costs 770, more than the 300 left,
	/// so the second tap is refused.
	/// </summary>
	[Fact]
	public void M1_OnTheBattleFieldAHeroLevelsUpForGoldUntilTheGoldRunsOut()
	{
		using (GameDriver game = ReturningPlayer("CurrentGold", "Cash_1000"))
		{
			string button = "MainController/mHeroButtonController/mListButton_0";
			string shown = game.Run("call MainController ButtonActionBattleMove\nwait 3\nscene\ncall " + button + " ButtonActionHeroLevelUp\nshow " + button +
				"\ncall " + button + " ButtonActionHeroLevelUp\nshow MainController/mSysMessageController");
			Assert.StartsWith("SceneBattle", shown);
			Assert.Contains("mInfoLevelLabel \"2\"", shown);
			Assert.Contains("mInfoLevelUpLabel \"770\"", shown);
			Assert.Contains("mInfoHpLabel \"770\"", shown);
			Assert.Contains("Not enough gold.", shown);
			Assert.Equal("Cash_300", Get("CurrentGold"));
		}
	}

	/// <summary>
	/// Offer indices 2, 42 and 46 put Hero 2 first. Buying it takes 500 of the 600 honor and adds
	/// Hero_02, for (3/4) heroes. The fourth offer slot costs 20 of the 30 gems and opens
	/// mOpenList_3.
	/// </summary>
	[Fact]
	public void M2_RecruitingBuysTheOfferedHeroAndOneMoreOfferSlot()
	{
		// Today's offers, rolled a minute ago.
		long now = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 60;
		// The offer window runs from a minute ago to 29 minutes ahead, since now is already 60
		// seconds back and the end is now + 1800.
		using (GameDriver game = ReturningPlayer("CurrentHonor", "Cash_600", "CurrentGem", "Cash_30", "HeroBuySlotHero_0", "Index_2", "HeroBuySlotHero_1", "Index_42",
			"HeroBuySlotHero_2", "Index_46", "HeroBuyStartServerTime", "Time_" + now, "HeroBuyEndTime", "Time_" + (now + 1800)))
		{
			string panel = Anchor + "/HeroBuyPanel(Clone)";
			string shown = game.Run("call " + Heroes + "/mListButton_2 ButtonActionHeroBuy\ncall " + panel + "/mOpenList_0/mBuyButtonList_0 ButtonAction\ncall " + Yes +
				"\nshow " + panel + "/mGetHeroPopup\ncall " + panel + "/mCloseList_3/mSlotBuyButton_3 ButtonAction\ncall " + Yes +
				"\nshow " + panel + "\nshow " + Heroes + "/mCountLabel");
			Assert.Contains("mBuyNameLabel \"You got Hero 2!\"", shown);
			Assert.Contains("<Key>Hero_02</Key>", Get("HeroInfo"));
			Assert.Equal("Cash_100", Get("CurrentHonor"));
			Assert.Contains("mCountLabel \"(3/4)\"", shown);
			Assert.Equal("Count_4", Get("HeroBuySlotCount"));
			Assert.Contains(panel + "/mOpenList_3", shown);
			Assert.Equal("Cash_10", Get("CurrentGem"));
		}
	}

	/// <summary>
	/// With two copies of Hero_36 saved, the upgrade raises its tier by one for 2000 of the 5000
	/// gold and shows 1/2 copies. Selling the hero then leaves 410 honor and removes Hero_36 from
	/// the save.
	/// </summary>
	[Fact]
	public void M3_HeroBookUpgradesWithCopiesAndGoldThenSellsForHonor()
	{
		using (GameDriver game = ReturningPlayer("CurrentGold", "Cash_5000", "hero:Hero_36:HeroCount", "2"))
		{
			string book = Anchor + "/HeroBookPanel(Clone)";
			string shown = game.Run("call " + Heroes + "/mListButton_1 ButtonActionShowInfo\ncall " + book + " ButtonActionHeroStrong\ncall " + book +
				" ButtonActionHeroStrongAskYes\nshow " + book + "\ncall " + book + " ButtonActionClose\ncall " + book + " ButtonActionSell\ncall " + book +
				" ButtonActionSellPopupYes\nwait 1\nshow " + Anchor);
			Assert.Contains("mAfterTierLabel \"+1\"", shown);
			Assert.Contains("mHeroCountLabel \"1/2\"", shown);
			Assert.Equal("Cash_3000", Get("CurrentGold"));
			Assert.Equal("Cash_410", Get("CurrentHonor"));
			Assert.DoesNotContain("Hero_36", Get("HeroInfo"));
			// Only the last anchor listing is checked, found from the last place the path is
			// printed on its own line, so the book shown earlier does not count.
			Assert.DoesNotContain("HeroBookPanel", shown.Substring(shown.LastIndexOf(Anchor + "\n")));
		}
	}

	/// <summary>
	/// The chest's 900-second timer reads 00:14:58 two seconds after it starts. Gems open it at
	/// once, the open panel shows a gold reward, and the chest leaves the save with CurrentGold
	/// between 100 and 199.
	/// </summary>
	[Fact]
	public void M4_ATimedChestOpensForGemsAndItsRewardsAreKept()
	{
		using (GameDriver game = ReturningPlayer("CurrentGem", "Cash_5", "BoxInfo", Box("Box_1_1", "C", "box_D")))
		{
			string chest = Anchor + "/ChestOpenPanel(Clone)";
			string shown = game.Run("call MainController/Tap ButtonActionTapItem\ncall " + Items + "/mListButton_0 BoxOpen\nwait 2\nshow " + Items + "/mListButton_0/mBoxObj/mTimeLabel\n" +
				"call " + Items + "/mListButton_0 ButtonActionGemOpen\ncall " + Yes + "\ncall " + chest + " ButtonActionBoxOpen\nwait 1.5\nshow " + chest + "\ncall " + chest + " ButtonActionYes\nwait 1");
			Assert.Contains("mTimeLabel \"00:14:58\"", shown);
			Assert.Contains(chest + "/mGoldObj/mGoldLabel", shown);
			Assert.Equal("<root />", Get("BoxInfo"));
			int gold = int.Parse(Get("CurrentGold").Replace("Cash_", ""));
			Assert.InRange(gold, 100, 199);
		}
	}

	/// <summary>
	/// A riddle chest of class J_E with no free opens left (Count_0) asks 30 gems once its timer
	/// has run out, and the 40 gems leave 10.
	/// </summary>
	[Fact]
	public void ARiddleChestWithNoFreeOpensLeftCostsThirtyGemsOnceItsTimerRunsOut()
	{
		// Only the EndTime changes, from 900 to 2 seconds, so wait 3 outlasts it.
		string riddle = Box("Box_11_1", "J_E", "box_J").Replace("<EndTime>900<", "<EndTime>2<");
		using (GameDriver game = ReturningPlayer("CurrentGem", "Cash_40", "RiddleBoxNoTimeCount", "Count_0", "BoxInfo", riddle))
		{
			string info = Anchor + "/BoxInfoPanel(Clone)";
			string shown = game.Run("call MainController/Tap ButtonActionTapItem\ncall " + Items + "/mListButton_0 BoxOpen\ncall " + Items + "/mListButton_0 ButtonActionShowInfo\nwait 3\n" +
				"show " + info + "/mPriceGemLabel\ncall " + info + " ButtonActionGemOpen\ncall " + Yes + "\nshow " + Anchor);
			Assert.Contains("mPriceGemLabel \"30\"", shown);
			Assert.Contains(Anchor + "/ChestOpenPanel(Clone)", shown);
			Assert.Equal("Cash_10", Get("CurrentGem"));
		}
	}

	/// <summary>
	/// The first chest, opened for an ad, gives no item; the second gives Item 11, reached with two
	/// NextItem taps. Breaking it on the crash panel adds 300 to 1999 gold and empties ItemInfo.
	/// </summary>
	[Fact]
	public void M4_AnItemRolledFromAChestIsBrokenForGold()
	{
		// The seeded rolls give the first chest no item and the second one Item_Type_11 (class A).
		string boxes = Box("Box_1_2", "B", "box_C").Replace("</root>", "") + Box("Box_1_1", "C", "box_D").Replace("<root>", "");
		using (GameDriver game = ReturningPlayer("BoxInfo", boxes))
		{
			string chest = Anchor + "/ChestOpenPanel(Clone)", crash = Anchor + "/ItemCrashPanel(Clone)";
			// The steps that open the first listed chest for an ad. They run twice, as each opened
			// chest leaves the list and the next one becomes mListButton_0.
			string open = "call " + Items + "/mListButton_0 BoxOpen\ncall " + Items + "/mListButton_0 ButtonActionUnityOpen\ncall " + Yes + "\nwait 0.1\n" +
				"call " + chest + " ButtonActionBoxOpen\nwait 1.5\n";
			string shown = game.Run("call MainController/Tap ButtonActionTapItem\n" + open + "call " + chest + " ButtonActionYes\nwait 0.1\n" + open +
				"call " + chest + " ButtonActionNextItem\ncall " + chest + " ButtonActionNextItem\nshow " + chest);
			Assert.Contains("mItemNameLabel \"Item 11\"", shown);
			// Read before breaking, so only the break's reward is measured.
			int gold = int.Parse(Get("CurrentGold").Replace("Cash_", ""));
			shown = game.Run("call " + chest + " ButtonActionBreak\nshow " + crash + "\ncall " + crash + " ButtonActionBreak\ncall " + Yes + "\nwait 2\n" +
				"call " + crash + " ButtonActionBreak\nwait 0.1\nshow " + Anchor);
			Assert.Contains("mNameLabel \"Item 11\"", shown);
			Assert.InRange(int.Parse(Get("CurrentGold").Replace("Cash_", "")) - gold, 300, 1999);
			Assert.Equal("<root />", Get("ItemInfo"));
			Assert.DoesNotContain("ItemCrashPanel", shown.Substring(shown.LastIndexOf(Anchor + "\n")));
		}
	}

	/// <summary>
	/// The first confirm reads (10/10) with an ad ready and the second (9/10) without one. Both
	/// opens are used up (10 to 8 saved), but the shown count rises by only one, and the chests
	/// open in order (box_C, then box_D).
	/// </summary>
	[Fact]
	public void ChestsOpenedForAnAdUseTheDaysTenWhetherOrNotAnAdIsReady()
	{
		string boxes = Box("Box_1_2", "B", "box_C").Replace("</root>", "") + Box("Box_1_1", "C", "box_D").Replace("<root>", "");
		using (GameDriver game = ReturningPlayer("BoxInfo", boxes))
		{
			// Read first, so only the change during this test is checked.
			int adsShown = Ads.AdService.ShownCount;
			string open = "call " + Items + "/mListButton_0 BoxOpen\ncall " + Items + "/mListButton_0 ButtonActionUnityOpen\nshow " + Anchor + "/SlotExtendPanel(Clone)/mTextLabel\n" +
				"call " + Yes + "\nwait 0.1\nshow " + Anchor + "\ncall " + Anchor + "/ChestOpenPanel(Clone) ButtonActionBoxOpen\nwait 1.5\n" +
				"call " + Anchor + "/ChestOpenPanel(Clone) ButtonActionYes\nwait 0.1\n";
			Ads.AdService.SetReadyForTest(true);
			string shown = game.Run("call MainController/Tap ButtonActionTapItem\n" + open);
			Ads.AdService.SetReadyForTest(false);
			shown += game.Run(open);
			Assert.Contains("(10/10)\"", shown);
			Assert.Contains("(9/10)\"", shown);
			Assert.Contains("ChestOpenPanel(Clone)/mChestObj/mBoxTopSprite sprite=box_C_2", shown);
			Assert.Contains("ChestOpenPanel(Clone)/mChestObj/mBoxTopSprite sprite=box_D_2", shown);
			Assert.Equal("Count_8", Get("UnityAddBoxOpenCount"));
			Assert.Equal(adsShown + 1, Ads.AdService.ShownCount);
			Assert.Equal("<root />", Get("BoxInfo"));
		}
	}

	/// <summary>
	/// Levelling Item_Type_01 from 1 to 2 costs 110 of the 150 gold (40 left) and shows 115 for the
	/// next level. Selling it leaves 10 honor and empties ItemInfo.
	/// </summary>
	[Fact]
	public void M5_AnItemLevelsUpForGoldThenSellsForHonor()
	{
		using (GameDriver game = ReturningPlayer("CurrentGold", "Cash_150", "ItemInfo", "<root><item><Key>Item_Type_01</Key><Level>1</Level></item></root>"))
		{
			string info = Anchor + "/ItemInfo_Panel(Clone)";
			string shown = game.Run("call MainController/Tap ButtonActionTapItem\ncall " + Items + "/mListButton_0 ShowItemInfo\ncall " + info + " ButtonActionLevelUp\nwait 2\n" +
				"show " + Anchor + "/EnhancePanel(Clone)\ncall " + Anchor + "/EnhancePanel(Clone) ButtonActionClose\nshow " + info + "\ncall " + info + " ButtonActionSell\ncall " + Yes + "\nwait 1");
			Assert.Contains("EnhancePanel(Clone)/mSuccessObj", shown);
			Assert.Contains("mCurrentLevel \"2\"", shown);
			Assert.Contains("mItemLevelUpPrice \"115\"", shown);
			Assert.Equal("Cash_40", Get("CurrentGold"));
			Assert.Equal("Cash_10", Get("CurrentHonor"));
			Assert.Equal("<root />", Get("ItemInfo"));
		}
	}

	/// <summary>
	/// With Map_1_5_State Y, research row 0's first upgrade costs 100 of the 150 honor and shows
	/// Lv.1 with 152 for the next level. The second upgrade is refused with a message naming STAGE
	/// 1-10.
	/// </summary>
	[Fact]
	public void M6_ResearchBuysALevelOfAnUnlockedUpgrade()
	{
		using (GameDriver game = ReturningPlayer("CurrentHonor", "Cash_150", "Map_1_5_State", "Y"))
		{
			string row = Anchor + "/ItemDevelopPanel(Clone)/mUpgrade_1_Obj/mWrapController/Row_0";
			string shown = game.Run("call MainController ButtonActionItemDevelop\nwait 0.1\ncall " + row + " ButtonActionBuy_1\nshow " + row + "\ncall " + row + " ButtonActionBuy_2\nshow MainController/mSysMessageController");
			Assert.Contains("mItemLevel_0 \"Lv.1\"", shown);
			Assert.Contains("mItemPrice_0 \"152\"", shown);
			Assert.Equal("Cash_1", Get("Item_01_Level"));
			Assert.Equal("Cash_50", Get("CurrentHonor"));
			Assert.Contains("STAGE 1-10", shown);
		}
	}

	/// <summary>
	/// Each refusal shows a message or no popup, and nothing is spent. The fifth slot needs more
	/// gold than the save holds, the book upgrade asks nothing, and 3 gems cannot open the chest;
	/// slot count, gems and chest all stay.
	/// </summary>
	[Fact]
	public void RefusalsShowAMessageAndSpendNothing()
	{
		using (GameDriver game = ReturningPlayer("CurrentGem", "Cash_3", "BoxInfo", Box("Box_1_3", "A", "box_B")))
		{
			string shown = game.Run("call " + Heroes + "/mListButton_4 ButtonActionSlotOpen\nshow MainController/mSysMessageController\nshow " + Anchor +
				"\ncall " + Heroes + "/mListButton_1 ButtonActionShowInfo\ncall " + Anchor + "/HeroBookPanel(Clone) ButtonActionHeroStrong\nshow " + Anchor + "/HeroBookPanel(Clone)" +
				"\ncall MainController/Tap ButtonActionTapItem\ncall " + Items + "/mListButton_0 ButtonActionShowInfo\ncall " + Anchor + "/BoxInfoPanel(Clone) ButtonActionGemOpen\nshow MainController/mSysMessageController");
			Assert.Contains("Not enough gold.", shown);
			Assert.DoesNotContain("SlotExtendPanel", shown);
			Assert.DoesNotContain("mHeroStrongAskPopup", shown);
			Assert.Contains("Not enough gems.", shown);
			Assert.Equal("Count_4", Get("OpenHeroButtonSlotCount"));
			Assert.Equal("Cash_3", Get("CurrentGem"));
			Assert.Contains("Box_1_3", Get("BoxInfo"));
		}
	}

	/// <summary>
	/// A claimed daily quest (6 of 6) leaves an empty slot with none of its text, and the weekly
	/// tab lists nothing.
	/// </summary>
	[Fact]
	public void ClaimedQuestsBoughtOffersAndClosedTabsShowNoneOfTheirHiddenText()
	{
		long now = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 60;
		using (GameDriver game = ReturningPlayer("CurrentHonor", "Cash_600", "HeroBuySlotHero_0", "Index_2", "HeroBuySlotHero_1", "Index_42", "HeroBuySlotHero_2", "Index_46",
			"HeroBuyStartServerTime", "Time_" + now, "HeroBuyEndTime", "Time_" + (now + 1800), "QuestCount", "Cash_7", "QuestInfo", "<root><item><Key>Monster02</Key>" +
			"<Type>Monster</Type><Count>6</Count><CurrentCount>6</CurrentCount><EnemyKey>Monster02</EnemyKey><Map>1-3</Map><RewardValue>500</RewardValue></item></root>"))
		{
			string quest = Anchor + "/QuestPanel(Clone)";
			string shown = game.Run("call MainController ButtonActionQuest\ncall " + quest + "/mDailyObj/mQuestList_0 ButtonActionSelect\ncall " + quest + " ButtonActionGet\nshow " + quest);
			Assert.Contains("mQuestList_0/mEmptyObj", shown);
			Assert.DoesNotContain("6/6", shown);
			Assert.DoesNotContain("Defeat", shown);
			shown = game.Run("call " + quest + " ButtonActionWeekOn\nshow " + quest);
			Assert.DoesNotContain("mQuestList_0", shown);

			string panel = Anchor + "/HeroBuyPanel(Clone)";
			shown = game.Run("call " + quest + " ButtonActionClose\ncall " + Heroes + "/mListButton_2 ButtonActionHeroBuy\ncall " + panel + "/mOpenList_0/mBuyButtonList_0 ButtonAction\ncall " + Yes +
				"\ncall " + panel + " ButtonActionBuyPopupClose\nshow " + panel);
			// A bought offer shows its complete mark with neither price label.
			Assert.Contains("mOpenList_0/mCompleteObj_0", shown);
			Assert.DoesNotContain("mBuyPriceLabel_0", shown);
			Assert.DoesNotContain("mBuyHalfPriceLabel_0", shown);

			const string Maps = "MainController/mMapButtonController";
			shown = game.Run("call " + panel + " ButtonActionClose\nwait 1\ncall MainController ButtonActionBattleMove\nwait 3\nshow " + Maps + "\ncall MainController/mBottomTapController ButtonActionTapMap\nshow " + Maps);
			// Two listings are taken, before and after opening the map tab, and the map name
			// appears in exactly one of them.
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(shown, "mMapNameLabel_0 \"Grassland\""));
			shown = game.Run("call MainController/mBottomTapController ButtonActionTapItem\nshow " + Maps);
			// After the item tab the map list button is no longer listed.
			Assert.DoesNotContain("mMapListButton_0", shown);
		}
	}
}
