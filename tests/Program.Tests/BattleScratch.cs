using UnityEngine;
using Xunit;
public class BattleScratch
{
	[Fact]
	public void Trace()
	{
		string item = "<item><Key>Item_Type_02</Key><Level>1</Level><ItemLockState>UnLock</ItemLockState></item>";
		GameDriver game = new GameDriver();
		game.Run("wait 2\ncall IntroController/mLanguageObj ButtonActionEn\ncall IntroController/mLanguageObj ButtonActionOk\nwait 5");
		csPlayerSecure.GetInstance().SetString("TutorialSate", "Y");
		csPlayerSecure.GetInstance().SetString("HeroInfo", csPlayerSecure.GetInstance().GetString("HeroInfo").Replace("<Level>1</Level>", "<Level>30</Level>"));
		csPlayerSecure.GetInstance().SetString("ItemInfo", "<root>" + item + item + item + "</root>");
		csPlayerSecure.GetInstance().SetString("Item_09_Level", "Cash_10");
		Host.Reset(); Host.Start("SceneIntro"); game.Run("wait 5"); Host.Start("SceneBattle"); game.Run("wait 2");
		var sb = new System.Text.StringBuilder();
		sb.Append(game.Run("call MainController/mHeroButtonController/mListButton_0 ButtonActionBattle\ncall MainController/mHeroButtonController/mListButton_1 ButtonActionBattle"));
		for (int i = 1; i <= 120; i++)
		{
			sb.Append(game.Run("wait 5\nshow MainController/mEnemyCreateController/mStageLabel\nshow MainController/mEnemyCreateController/mBossProgressbar\nshow MainController/mChestAnchor\nshow MainController/mHeroHpbarPanel/HeroHpBar(Clone)/mHpLabel\ncall MainController/mEnemyCreateController ButtonActionNextStage\nshow MainController/mSysMessageController"));
		}
		System.IO.File.WriteAllText("/tmp/battle/trace.txt", sb.ToString());
		game.Dispose();
	}
}
