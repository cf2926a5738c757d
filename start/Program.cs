// The start: Unity's part for the game's first scene. It creates that scene's objects as the scene holds them,
// then runs the stand-in's player loop; each line typed on standard input is a key press (its KeyCode name).
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
	public static void Main()
	{
		// The build's scene list, in the order the game's SceneNames asset records it.
		SceneManager.buildScenes = ReadSceneNames.Instance.realSceneNames.ToArray();
		CreateFirstScene();

		Run(60);
		string line;
		while (!PlayerLoop.QuitRequested && (line = Console.ReadLine()) != null)
		{
			KeyCode key;
			if (!Enum.TryParse(line.Trim(), true, out key))
			{
				Debug.LogWarning("Not a key: " + line);
				continue;
			}
			Input.SetKey(key, true);
			Run(1);
			Input.SetKey(key, false);
			Run(30);
		}
	}

	// The first scene's objects, as that scene holds them: the permission checker, which activates the scene loader.
	public static AndroidPermissionChecker CreateFirstScene()
	{
		GameObject loaderObject = new GameObject("SceneLoader");
		loaderObject.SetActive(false);
		SceneLoader loader = loaderObject.AddComponent<SceneLoader>();
		loader.AutoLoadFirstScene = true;
		loader.oldSavesMessage = new GameObject("OldSavesMessage");
		loader.loadingImage = new GameObject("LoadingImage");

		AndroidPermissionChecker checker = new GameObject("AndroidPermissionChecker").AddComponent<AndroidPermissionChecker>();
		checker.autoSceneLoader = loader;
		checker.permissionInfoObject = new GameObject("PermissionInfo");
		checker.mainMessage = checker.permissionInfoObject.AddComponent<Text>();
		checker.followUpMessage = new GameObject("FollowUpMessage").AddComponent<Text>();
		checker.permitText = new GameObject("PermitText").AddComponent<Text>();
		checker.cancelText = new GameObject("CancelText").AddComponent<Text>();
		checker.message1DA = "Spillet skal have adgang til dine filer for at gemme.";
		checker.message2DA = "Uden adgang kan spillet ikke gemme.";
		checker.message1EN = "The game needs access to your files to save.";
		checker.message2EN = "Without access the game cannot save.";
		return checker;
	}

	static void Run(int frames)
	{
		for (int i = 0; i < frames && !PlayerLoop.QuitRequested; i++)
		{
			PlayerLoop.Frame();
		}
	}
}
