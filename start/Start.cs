// The program's start: does the host's part (the engine's player). It says which root objects each
// scene holds, starts the stand-in game server on this machine, loads SceneIntro and hands the loop
// to the engine stand-in's console (commands on standard input, answers on standard output).
using System;
using System.Globalization;
using UnityEngine;

public static class Start
{
	/// <summary>Each scene's objects, in the layout format of Resources/Prefabs (see README).</summary>
	public static void RegisterScenes()
	{
		Host.RegisterScene("SceneIntro", @"
IntroController csIntroController
IntroController/mLoading csLoadingRotation
IntroController/mSysMessageController csSystemMessageController
IntroController/mMessagePopup csMessagePopup inactive
IntroController/mDataVerSionCheck csDataVersionCheckPopup inactive
IntroController/mLanguageObj csLanguagePopupController inactive csLanguagePopupController.mIntroState=true
IntroController/mLanguageObj/mCheckList_0 UIButton
IntroController/mLanguageObj/mCheckList_1 UIButton
IntroController/mLanguageObj/mCheckList_2 UIButton
IntroController/mLanguageObj/mCheckList_3 UIButton
IntroController/mLanguageObj/mCheckList_4 UIButton
IntroController/mLanguageObj/mCheckList_5 UIButton
IntroController/mLanguageObj/mCheckList_6 UIButton
IntroController/mLanguageObj/mCheckList_7 UIButton
IntroController/mLanguageObj/mCheckList_8 UIButton
IntroController/mLanguageObj/mCheckList_9 UIButton
");
		Host.RegisterScene("SceneStory", @"
StoryController csStorySceneController
");
		Host.RegisterScene("SceneHouse", @"
MainController csMainGameController
");
		Host.RegisterScene("SceneBattle", @"
MainController csMainGameController
");
		Host.RegisterScene("SceneDragon", @"
MainController csMainGameController
");
		Host.RegisterScene("ScenePvP", @"
MainController csMainGameController
");
	}

	static void Main(string[] _args)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		GameServer.Server server = new GameServer.Server();
		string url = server.Start(0);
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", url);
		RegisterScenes();
		Host.Start("SceneIntro");
		Host.RunConsole(Console.In, Console.Out);
		server.Stop();
	}
}
