/*
 * Drives the house's shop popups through GameDriver scripts. EnterHouse first makes a
 * finished-tutorial save with chosen values and relaunches into the house. Each test then calls
 * buttons and checks shown text, saved values, the server's request log and the store and ad test
 * hooks. Store.Billing's paid products and Ads.AdService's readiness are shared switches, so
 * readiness is turned off again in finally. GAME_SERVER_URL and the console writer are restored
 * the same way.
 */
using UnityEngine;
using Xunit;

// The shared shop popups of the house (a returning player): the gem shop, the packages for money
// and their delivery, the cash store, the black market, the auto features and the quartz mine.
public class ShopTests
{
	const string Center = "MainController/mAnchor_Center/";
	const string Shop = Center + "ShopPanel(Clone)";
	const string Events = Shop + "/mTabObjList_0";
	/// <summary>
	/// The Yes button of the confirmation popup that most purchases open.
	/// </summary>
	const string Yes = Center + "SlotExtendPanel(Clone)/mYesButton";
	/// <summary>
	/// The system message label whose text is asserted after a refusal.
	/// </summary>
	const string Message = "MainController/mSysMessageController/mMessageObj/mMessageLabel";

	/// <summary>
	/// A first launch (English) writes a new player's save; the tutorial is then marked done, the
	/// given saved values are set, and a relaunch starts the house from the title screen.
	/// </summary>
	static void EnterHouse(GameDriver game, params string[] _keyValues)
	{
		// The first launch picks English and waits while the new player's save is written; the
		// values below then change that save.
		game.Run("wait 2\ncall IntroController/mLanguageObj ButtonActionEn\ncall IntroController/mLanguageObj ButtonActionOk\nwait 5");
		Set("TutorialSate", "Y");
		// Arguments come in key, value pairs; an odd count makes _keyValues[i + 1] throw.
		for (int i = 0; i < _keyValues.Length; i += 2) Set(_keyValues[i], _keyValues[i + 1]);
		// The relaunch reads the save again, so the values set above take effect.
		Host.Start("SceneIntro");
		game.Run("wait 5\ncall IntroController ButtonActionStart\nwait 1");
		Assert.Equal("SceneHouse", game.Run("scene").Trim());
	}

	static void Set(string _key, string _value) { csPlayerSecure.GetInstance().SetString(_key, _value); }
	static string Get(string _key) { return csPlayerSecure.GetInstance().GetString(_key); }

	[Fact]
	public void M7_GemShopSellsPetsAndTheEquippedOneFollows()
	{
		using (GameDriver game = new GameDriver())
		{
			EnterHouse(game, "CurrentGem", "Cash_1000");
			string pets = Shop + "/mTabObjList_3";
			// Marks this store product as paid, so its purchase goes through.
			Store.Billing.SetPaidForTest("salarywarrior_pet_conure7");
			// Pet 0 is bought with DayButton_0, confirmed and equipped. Pet 1 is bought with the
			// popup's default period and equipped, and pet 0's label then reads Equip again.
			string shown = game.Run("call MainController ButtonActionShop\ncall " + Shop + " ButtonActionTab 3\n"
				+ "call " + pets + "/mBuyButton_0 ButtonAction\ncall " + pets + "/mBuyPopupObj/DayButton_0 ButtonAction\n"
				+ "call " + pets + "/mBuyPopupObj/BuyButton ButtonAction\ncall " + Yes + " ButtonAction\nwait 1\n"
				+ "call " + pets + "/mBuyButton_0 ButtonAction\nshow " + pets + "/mBuyLabel_0\nshow PetBase(Clone)\n"
				+ "call " + pets + "/mBuyButton_1 ButtonAction\ncall " + pets + "/mBuyPopupObj/BuyButton ButtonAction\nwait 1\n"
				+ "call " + pets + "/mBuyButton_1 ButtonAction\nshow " + pets + "\nshow PetBase(Clone)");

			Assert.Contains("mBuyLabel_0 \"Equipped\"", shown);
			// Both labels appear because pet 0's label is shown once before and once after pet 1
			// is equipped.
			Assert.Contains("mBuyLabel_0 \"Equip\"", shown);
			Assert.Contains("mBuyLabel_1 \"Equipped\"", shown);
			// 1000 gems minus the two pets' prices leaves 300.
			Assert.Equal("Cash_300", Get("CurrentGem"));
			Assert.Contains("PetBase(Clone)", shown);
			Assert.DoesNotContain("error: no object at 'PetBase(Clone)'", shown);
			// Each pet was registered with the server for 7 days.
			Assert.Contains(game.Server.Requests, r => r.StartsWith("POST /pet/initPet") && r.Contains("key=1") && r.Contains("dayPlus=7"));
			Assert.Contains(game.Server.Requests, r => r.StartsWith("POST /pet/initPet") && r.Contains("key=2") && r.Contains("dayPlus=7"));
		}
	}

	[Fact]
	public void GemShopSpeedUpIsSoldOnceAtATimeForGemsOrAnAd()
	{
		using (GameDriver game = new GameDriver())
		{
			// Five gems: enough for the slot 1 speed-up but not for slot 8.
			EnterHouse(game, "CurrentGem", "Cash_5");
			string shown = game.Run("call MainController ButtonActionShop\ncall " + Events + " ButtonActionSlot_8\nshow " + Message + "\n"
				+ "call " + Events + " ButtonActionSlot_1\ncall " + Yes + " ButtonAction\ncall " + Events + " ButtonActionSlot_9\nshow " + Message + "\n"
				+ "show " + Shop + "/mGemLabel");

			Assert.Contains("\"Not enough gems.\"", shown);
			Assert.Contains("\"Speed-up is already active.\"", shown);
			// The confirmed slot 1 purchase leaves 2 of the 5 gems, and slot 9 is refused while
			// the speed-up runs.
			Assert.Contains("mGemLabel \"2\"", shown);
			Assert.Equal("Time_1200", Get("HeroSpeedUpTime"));

			// Once it has run out, an ad pays for the next one.
			game.Run("call MainController HeroSpeedUpTimeOut");
			// Readiness is reset in finally so that no later test finds an ad waiting.
			Ads.AdService.SetReadyForTest(true);
			try
			{
				game.Run("call " + Events + " ButtonActionUnityAdsSlot_1\ncall " + Yes + " ButtonAction");
			}
			finally
			{
				Ads.AdService.SetReadyForTest(false);
			}
			Assert.Equal("Y", Get("HeroSpeedUpState"));
			Assert.Equal("NULL", Get("UnityAddState"));
		}
	}

	[Fact]
	public void ShopChestsWaitForTheTimerAndCostGems()
	{
		using (GameDriver game = new GameDriver())
		{
			// 250 gems, with the free box already marked End.
			EnterHouse(game, "CurrentGem", "Cash_250", "ShopFreeBoxOpenState", "End");
			string chests = Shop + "/mTabObjList_1";
			string shown = game.Run("call MainController ButtonActionShop\ncall " + Shop + " ButtonActionTab 1\n"
				+ "call " + chests + " ButtonActionFreeBoxGet\ncall " + chests + " ButtonActionFreeBoxGet\nshow " + Message + "\n"
				+ "call " + chests + " ButtonActionShopBoxGet\nshow " + Message + "\n"
				+ "call " + chests + " ButtonActionDragonBoxBuy\ncall " + Yes + " ButtonAction\n"
				+ "call " + chests + " ButtonActionDragonBoxBuy\nshow " + Message + "\nshow " + chests + "\nshow " + Center);

			// The second free box call finds the timer running.
			Assert.Contains("\"The free box is not ready yet.\"", shown);
			Assert.Contains("\"No shop boxes left.\"", shown);
			Assert.Contains("\"Not enough gems.\"", shown);
			// One dragon box costs 240 gems (250 to 10), so the second purchase is refused.
			Assert.Contains("mDragonBoxCountLable \"4/5\"", shown);
			Assert.Contains("mFreeBoxTime \"08:00:00\"", shown);
			Assert.Contains("mFreeBoxTimeProgress value=1", shown);
			// The regex counts lines ending in the panel's name, one per chest opened: the free
			// box and the dragon box.
			Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(shown, "ChestOpenPanel\\(Clone\\)\n").Count);
			Assert.Equal("Cash_10", Get("CurrentGem"));
		}
	}

	[Fact]
	public void ShopUpgradesCostHonorByLevel()
	{
		using (GameDriver game = new GameDriver())
		{
			// The player starts with 500 honor.
			EnterHouse(game, "CurrentHonor", "Cash_500");
			string items = Shop + "/mTabObjList_2";
			string shown = game.Run("call MainController ButtonActionShop\ncall " + Shop + " ButtonActionTab 2\n"
				+ "call " + items + "/Button_DieTimeAdd ButtonAction\ncall " + items + "/Button_DieTimeAdd ButtonAction\n"
				+ "call " + items + "/Button_RefreshHpAdd ButtonAction\nshow " + Message + "\nshow " + items);

			// Honor 500: level 1 for 200, level 2 for 250, as the labels show; the HP upgrade (100) is more than the 50 left.
			Assert.Contains("\"Not enough honor.\"", shown);
			// Two die-time upgrades reach level 2, and the next one costs 300.
			Assert.Contains("mDieLevelLabel \"Lv.2\"", shown);
			Assert.Contains("mDiePriceLabel \"300\"", shown);
			Assert.Contains("mHpLevelLabel \"Lv.0\"", shown);
			Assert.Equal("Cash_50", Get("CurrentHonor"));
		}
	}

	[Fact]
	public void M8_PaidStartingPackageIsDeliveredAndEarnsTheChargeReward()
	{
		using (GameDriver game = new GameDriver())
		{
			EnterHouse(game, "CurrentGem", "Cash_0", "CurrentHonor", "Cash_0");
			Store.Billing.SetPaidForTest("salarywarrior_package_starting");
			// The package pays out and its slot button is disabled. The cash store tab's charge
			// reward is then claimed.
			string shown = game.Run("call MainController ButtonActionShop\ncall " + Events + " ButtonActionSlot_4\nwait 1\n"
				+ "show " + Center + "PaymentPanel(Clone)\nshow " + Events + "/mButtonList_3\n"
				+ "call " + Shop + " ButtonActionTab 4\nwait 1\ncall " + Shop + "/mTabObjList_4/mInappChargePopup ButtonActionGetReward\nwait 1\nshow " + Message);

			Assert.Contains("mHonorLabel \"2500\"", shown);
			Assert.Contains("mGemLabel \"200\"", shown);
			Assert.Contains("mButtonList_3 button=Ui_Button_Popup_01 disabled", shown);
			Assert.Contains("\"The reward has been received.\"", shown);
			Assert.Equal("Y", Get("EventSlot_4"));
			// The package arrives as an item box mail, recorded in the read state.
			Assert.Contains("ItemBox", Get("UserLocalMailReadState"));
			// The charge of 200 is reported to the accumulation event.
			Assert.Contains(game.Server.Requests, r => r.StartsWith("POST /event_accumulate/setData") && r.Contains("data=200"));
		}
	}

	[Fact]
	public void UnpaidOrBlockedPackagesGrantNothing()
	{
		using (GameDriver game = new GameDriver())
		{
			// No gems, and the saved item slot count set to Count_1.
			EnterHouse(game, "CurrentGem", "Cash_0", "OpenHeroItemButtonSlotCount", "Count_1");
			// The legend package is not marked paid, so the store is asked but nothing is granted.
			game.Run("call MainController ButtonActionShop\ncall " + Events + " ButtonActionSlot_5\nwait 1");

			Assert.Contains("salarywarrior_package_legend", Store.Billing.PurchaseRequests);
			Assert.Equal("", Get("EventSlot_5"));
			Assert.Equal("Cash_0", Get("CurrentGem"));

			// The Christmas package needs two free item slots before it goes to the store.
			int asked = Store.Billing.PurchaseRequests.Count;
			Set("EVENT_XMAS2016_BUY", "Y");
			string shown = game.Run("call MainController ButtonActionEventPopup\ncall " + Center + "ChristmasPackagePanel(Clone) ButtonActionBuy\nshow " + Message);
			Assert.Contains("\"Box storage is full.\"", shown);
			Assert.Equal(asked, Store.Billing.PurchaseRequests.Count);
		}
	}

	[Fact]
	public void PaidSixHeroPackRevealsFourSSHeroes()
	{
		using (GameDriver game = new GameDriver())
		{
			EnterHouse(game, "Map_6_1_State", "Y");
			Store.Billing.SetPaidForTest("salarywarrior_package_rank_ss6");
			string panel = Center + "SS6_RandomHeroPanel(Clone)";
			// Slot 13 opens the six-hero panel, and the start runs the reveal for three seconds.
			string shown = game.Run("call MainController ButtonActionShop\ncall " + Events + " ButtonActionSlot_13\nwait 1\n"
				+ "call " + panel + " ButtonActionStart\nwait 3\nshow " + panel);

			Assert.Contains(panel + "/mEndObj", shown);
			Assert.DoesNotContain(panel + "/mBaseObj", shown);
			// Hero names are random, so only their form is matched.
			Assert.Matches("mHeroNameList_3 \"Hero \\d+\"", shown);
			// The purchase is saved as EventSlot_14.
			Assert.Equal("Y", Get("EventSlot_14"));
			// No random hero key is left in the save afterwards.
			Assert.Equal("", Get("RandomHeroGetKey_0"));
		}
	}

	[Fact]
	public void M9_CashStoreSwitchesTabsAndOpensTheOfferWall()
	{
		using (GameDriver game = new GameDriver())
		{
			EnterHouse(game);
			string store = Shop + "/mTabObjList_4";
			// Console output is captured because the offer wall only writes a line there; the
			// previous writer is restored in finally.
			System.IO.StringWriter console = new System.IO.StringWriter();
			System.IO.TextWriter before = System.Console.Out;
			System.Console.SetOut(console);
			string shown;
			try
			{
				shown = game.Run("call MainController ButtonActionShop\ncall " + Shop + " ButtonActionTab 4\nshow " + store + "\n"
					+ "call " + store + " TabActionType_5\nshow " + store + "\ncall " + store + " ButtonActionChargeFree_TNK\n"
					+ "call " + store + " ButtonActionClose\nshow " + Shop);
			}
			finally
			{
				System.Console.SetOut(before);
			}

			Assert.Contains(store + "/mTabBase1", shown);
			Assert.Contains(store + "/mTabSpriteCover5", shown);
			Assert.Contains("[TnkAd] the offer wall would open", console.ToString());
			Assert.DoesNotContain("error", shown);
			// The last line shown is the shop's dark gem label.
			Assert.EndsWith(Shop + "/mDarkGemLabel \"0\"", shown.Trim());
		}
	}

	[Fact]
	public void M10_BlackMarketSwapsHonorAndSellsAHero()
	{
		using (GameDriver game = new GameDriver())
		{
			// 3000 honor and 80 rainbow stones. Market box 0 holds Hero_77, box 1 an angel chest,
			// and 3000 honor is on offer.
			EnterHouse(game, "CurrentHonor", "Cash_3000", "CurrentRainBow", "Cash_80",
				"Black_Box_Type_0", "Hero", "BlackMarket_HeroKey_0", "Hero_77", "Black_Box_Type_1", "Angel", "Black_Honor_Count", "Count_3000");
			string market = Center + "BlackMarketPanel(Clone)";
			// Box 3 swaps the honor, box 0 buys the hero, and box 1 is tried last.
			string shown = game.Run("call MainController ButtonActionBlackMarket\n"
				+ "call " + market + "/mBuyObj_3 ButtonAction\ncall " + Yes + " ButtonAction\n"
				+ "call " + market + "/mBuyObj_0 ButtonAction\ncall " + Yes + " ButtonAction\n"
				+ "call " + market + "/mBuyObj_1 ButtonAction\ncall " + Yes + " ButtonAction\nshow " + Message + "\nshow " + market);

			Assert.Contains("\"Not enough rainbow stones.\"", shown);
			Assert.Contains(market + "/mGetHeroPopup", shown);
			Assert.Contains(market + "/mSoldOutList_0", shown);
			Assert.Contains(market + "/mSoldOutList_3", shown);
			// The honor swap took all 3000.
			Assert.Contains("mHonorLabel \"0\"", shown);
			Assert.Contains("Hero_77", Get("HeroInfo"));
			// 80 stones, +1 for the honor, -50 for the hero; the angel chest (60) is more than the 31 left.
			Assert.Equal("Cash_31", Get("CurrentRainBow"));
		}
	}

	[Fact]
	public void M17_AutoFeaturesGoOnForAnAdOrAnUpgradedItem()
	{
		using (GameDriver game = new GameDriver())
		{
			EnterHouse(game);
			string auto = Center + "AutoPanel(Clone)";
			// Feature 2 with Yes turns on, shown at index 1, along with the speed-up. Feature 4 is
			// refused until its item is upgraded.
			string shown = game.Run("call MainController ButtonActionAutoPopup\ncall " + auto + " ButtonAction_2_On\ncall " + Yes + " ButtonAction\n"
				+ "call " + auto + " ButtonAction_4_On\nshow " + Message + "\nshow " + auto);

			Assert.Contains(auto + "/mOnObjList_1", shown);
			Assert.Contains("\"Upgrade the auto box item first.\"", shown);
			Assert.Contains(auto + "/mOffObjList_3", shown);
			Assert.Equal("Y", Get("HeroSpeedUpState"));

			// With an ad ready, auto skill is offered for watching it.
			Ads.AdService.SetReadyForTest(true);
			// Counting shown ads before and after proves that feature 1's Yes showed exactly one
			// ad.
			int watched = Ads.AdService.ShownCount;
			try
			{
				game.Run("call " + auto + " ButtonAction_2_Off\ncall " + auto + " ButtonAction_1_On\ncall " + Yes + " ButtonAction");
			}
			finally
			{
				Ads.AdService.SetReadyForTest(false);
			}
			Assert.Equal(watched + 1, Ads.AdService.ShownCount);
		}
	}

	/// <summary>The house with 25 gems and the quartz event on; its popup opened. Returns the mine's path.</summary>
	static string OpenQuartzMine(GameDriver game)
	{
		// 25 gems: enough for two crystal buys at 10 each, but not three.
		EnterHouse(game, "CurrentGem", "Cash_25");
		Set("EVENT_QUARTZ", "Y");
		Set("EVENT_QUARTZ_EndTime", "2099-12-31");
		// Opens the event popup, which for this save is the quartz mine.
		game.Run("call MainController ButtonActionEventPopup\nwait 1");
		return Center + "QuartzminePanel(Clone)";
	}

	[Fact]
	public void M18_QuartzMineSellsCrystalsForTenGems()
	{
		using (GameDriver game = new GameDriver())
		{
			string mine = OpenQuartzMine(game);
			// The third buy, with 5 gems left, opens no confirmation popup.
			string shown = game.Run("call " + mine + " ButtonActionQuartzmineBuy\ncall " + Yes + " ButtonAction\nwait 1\n"
				+ "call " + mine + " ButtonActionQuartzmineBuy\ncall " + Yes + " ButtonAction\nwait 1\n"
				+ "call " + mine + " ButtonActionQuartzmineBuy\nshow MainController/mAnchor_Center\nshow MainController/mGemLabel");

			Assert.Contains("mCountLabel \"2/60\"", shown);
			Assert.Contains("mDecLabel \"Event ends 2099-12-31\"", shown);
			Assert.DoesNotContain("SlotExtendPanel", shown);
			Assert.Contains("MainController/mGemLabel \"5\"", shown);
		}
	}

	[Fact]
	public void AQuartzBuyThatNeverReachesTheServerCostsNoGems()
	{
		using (GameDriver game = new GameDriver())
		{
			string mine = OpenQuartzMine(game);
			string shown;
			try
			{
				// The game server cannot be reached.
				System.Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:1");
				shown = game.Run("call " + mine + " ButtonActionQuartzmineBuy\ncall " + Yes + " ButtonAction\nwait 1\nshow " + mine + "/mCountLabel\nshow MainController/mGemLabel");
			}
			finally
			{
				// The address is put back to the test server in finally, even if the run throws.
				System.Environment.SetEnvironmentVariable("GAME_SERVER_URL", game.Server.BaseUrl);
			}

			// The failed buy leaves the count and the 25 gems unchanged.
			Assert.Contains("mCountLabel \"0/60\"", shown);
			Assert.Contains("MainController/mGemLabel \"25\"", shown);
			Assert.Equal("Cash_25", Get("CurrentGem"));
		}
	}

	/// <summary>EnterHouse with a saved hero list (its items), which is read only on the next launch.</summary>
	static void EnterHouseWithHeroes(GameDriver game, string _key, string _items)
	{
		// _key is used as given, with the items wrapped in a root element; Relaunch makes the game
		// read them.
		EnterHouse(game, _key, "<root>" + _items + "</root>");
		HouseTests.Relaunch(game);
	}

	[Fact]
	public void ADispatchNeedsAYearSalaryOfAMillion()
	{
		using (GameDriver game = new GameDriver())
		{
			// One class B Hero_21 at level 3.
			EnterHouseWithHeroes(game, "HousePopupInfo", "<item><Key>Hero_21</Key><Level>3</Level><HeroCount>0</HeroCount><HeroUpGradeCount>0</HeroUpGradeCount><Class>B</Class></item>");
			string house = Center + "HeroHousePanel(Clone)";
			string shown = game.Run("call MainController ButtonActionHeroHouse\nshow " + house + "/mDispatchCountLabel\n"
				+ "call " + house + "/mList_0 ButtonActionDispatch\nshow " + Message + "\nshow " + house);

			// A new player's year salary is 700,000.
			Assert.Contains("mDispatchCountLabel \"Dispatch (0/0)\"", shown);
			Assert.Contains("\"This hero cannot be dispatched.\"", shown);
			Assert.DoesNotContain("mStartButton", shown);
		}
	}

	[Fact]
	public void ACRandomHeroMailWithEveryCHeroAtItsCapIsClaimed()
	{
		using (GameDriver game = new GameDriver())
		{
			string capped = "";
			// Hero_01 to Hero_20 ("D2" pads 1 to "01"), each class C with three upgrades.
			for (int i = 1; i <= 20; i++) capped += "<item><Key>Hero_" + i.ToString("D2") + "</Key><Level>1</Level><HeroCount>0</HeroCount><HeroUpGradeCount>3</HeroUpGradeCount><Class>C</Class><ImageIndex>01</ImageIndex></item>";
			EnterHouseWithHeroes(game, "HouseHeroInfo", capped);
			// A C class random hero mail sent to the player's own id.
			game.Server.AddMail(Get("UniqueKeyCloud"), "Gift", "A C hero", "RandomHero", "C", "1");
			string mail = Center + "MailPanel(Clone)";
			string shown = game.Run("call MainController ButtonActionMail\nwait 1\ncall " + mail + "/mListObj_0 ButtonActionRead\ncall " + mail + " ButtonActionGetItem\nshow " + Message);

			// With Hero_01-20 at their caps, a pool holding a Hero_00 would hand out that missing hero.
			Assert.Contains("\"You already own every C class hero.\"", shown);
			// The mail is still recorded as read, with its title in the saved read state.
			Assert.Contains("\"title\":\"Gift\"", Get("UserLocalMailReadState"));
		}
	}
}
