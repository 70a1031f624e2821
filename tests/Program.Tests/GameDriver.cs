// Drives the game the way the start does: the start's scene list, the stand-in game server on
// this machine, a fresh save folder, SceneIntro, then console commands.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class GameDriver : IDisposable
{
	static GameServer.Server sServer;

	public readonly string mSaveFolder;

	public GameDriver()
	{
		if (sServer == null)
		{
			CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
			Environment.SetEnvironmentVariable("GAME_SERVER_DATA", Path.Combine(Path.GetTempPath(), "program-tests-server-" + Guid.NewGuid().ToString("N")));
			sServer = new GameServer.Server();
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", sServer.Start(0));
			Start.RegisterScenes();
		}
		mSaveFolder = Path.Combine(Path.GetTempPath(), "program-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(mSaveFolder);
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", mSaveFolder);
		Host.Reset();
		Host.Start("SceneIntro");
	}

	public GameServer.Server Server { get { return sServer; } }

	/// <summary>Runs console commands, one a line, and returns what the console printed.</summary>
	public string Run(string _commands)
	{
		StringWriter output = new StringWriter();
		foreach (string line in _commands.Split('\n')) Host.Execute(line.Trim(), output);
		return output.ToString();
	}

	public void Dispose()
	{
		Host.Reset();
		try { Directory.Delete(mSaveFolder, true); } catch (IOException) { }
	}
}
