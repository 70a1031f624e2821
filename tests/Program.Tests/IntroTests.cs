using Xunit;

public class IntroTests
{
	[Fact]
	public void FirstLaunchStartsInSceneIntroAskingForTheLanguage()
	{
		using (GameDriver game = new GameDriver())
		{
			string shown = game.Run("scene\nwait 2\nshow");
			Assert.StartsWith("SceneIntro", shown);
			Assert.Contains("IntroController/mLanguageObj/mCheckList_0", shown);
		}
	}
}
