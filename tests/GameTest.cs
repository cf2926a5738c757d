using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

// Base of the tests that run the game: a fresh player loop, and saves in a temporary folder of the test's own.
public abstract class GameTest : IDisposable
{
	protected readonly string dataPath;

	protected GameTest()
	{
		PlayerLoop.Reset();
		Application.platform = RuntimePlatform.WindowsPlayer;
		Plugins.Android.PermissionPlease.PermissionPlease.Answer = false;
		AppProgressionManager.CurrentProfileIndex = 0;
		SceneManager.buildScenes = ReadSceneNames.Instance.realSceneNames.ToArray();
		dataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dataPath);
		Application.persistentDataPath = dataPath;
		FileBasedPrefs.SaveDataPath = dataPath;
		// Each test is a fresh start of the game: AppMaster may be created again.
		typeof(AppMaster).GetField("appMasterFoundOnce", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
		typeof(MarchMove.MarchingStep).GetField("currentIsLeftStep", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
	}

	public virtual void Dispose()
	{
		PlayerLoop.Reset();
		try { Directory.Delete(dataPath, true); } catch (IOException) { }
	}
}
