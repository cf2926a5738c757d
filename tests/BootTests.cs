using System.Reflection;
using Plugins.Android.PermissionPlease;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The first scene boots the game: the saved version, then the last profile's scene or 0_50_Space.
public class BootTests : GameTest
{
	// A new run of the game: a fresh player loop and fresh statics, the saves left on disk.
	void NewSession()
	{
		PlayerLoop.Reset();
		typeof(AppMaster).GetField("appMasterFoundOnce", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		AppProgressionManager.CurrentProfileIndex = 0;
		FileBasedPrefs.SaveDataPath = dataPath;
	}

	// A player who reached a level and made a profile there: the game saves it with its own AppProgressionManager.
	void SaveProfileIn(string sceneName, int level, string profileName)
	{
		SceneManager.LoadScene(sceneName);
		PlayerLoop.Frame();
		SceneController sc = new GameObject("SceneController").AddComponent<SceneController>();
		sc.currentLevel = AppMaster.Instance.eSectionData.levelDataList[level];
		PlayerLoop.Frames(3);
		AppProgressionManager.CreateNewProfile(AppProgressionManager.GetFirstFreeProfileIndex(), profileName, "mail", "secret");
	}

	[Fact]
	public void BootWithoutProfileSavesVersionAndLoadsSpace()
	{
		Program.CreateFirstScene();
		PlayerLoop.Frames(10);

		Assert.Equal(Application.version, AppProgressionManager.GetSavedVersion());
		Assert.Equal("0_50_Space", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void BootResumesTheLastSavedProfilesScene()
	{
		SaveProfileIn("20_0_Intelligence", 2, "Anna");
		SaveProfileIn("10_0_ArmySportsTraining", 1, "Bo");
		NewSession();

		Program.CreateFirstScene();
		PlayerLoop.Frames(10);

		Assert.Equal("10_0_ArmySportsTraining", SceneManager.GetActiveScene().name);
		Assert.Equal(1, AppProgressionManager.CurrentProfileIndex);
	}

	[Fact]
	public void OnAndroidTheLoaderGoesOnOnlyOnceThePermissionIsGranted()
	{
		Application.platform = RuntimePlatform.Android;
		AndroidPermissionChecker checker = Program.CreateFirstScene();
		checker.followUpMessage.enabled = false;
		Button permit = checker.permitText.gameObject.AddComponent<Button>();
		permit.onClick.AddListener(checker.AskForPermission);
		PlayerLoop.Frames(10);

		Assert.True(checker.permissionInfoObject.activeSelf);
		Assert.Equal("Permit", checker.permitText.text);
		Assert.False(checker.autoSceneLoader.gameObject.activeSelf);

		permit.onClick.Invoke();
		PlayerLoop.Frames(10);
		Assert.True(checker.permissionInfoObject.activeSelf);
		Assert.True(checker.followUpMessage.enabled);
		Assert.NotEqual("0_50_Space", SceneManager.GetActiveScene().name);

		PermissionPlease.Answer = true;
		permit.onClick.Invoke();
		PlayerLoop.Frames(10);
		Assert.Equal("0_50_Space", SceneManager.GetActiveScene().name);

		// the next start remembers the answer: no panel, the loader goes on
		NewSession();
		checker = Program.CreateFirstScene();
		PlayerLoop.Frames(2);
		Assert.False(checker.permissionInfoObject.activeSelf);
		Assert.True(checker.autoSceneLoader.gameObject.activeSelf);
	}
}
