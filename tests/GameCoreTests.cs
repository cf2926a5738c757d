/*
 * Runs single game components and the AppMaster singleton through the player loop and checks what
 * they produce: a timed self-destroy, a PlayMaker camera action, loaded texts and section data,
 * and a scene load that blocks the old scene.
 */
using System.Collections.Generic;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The game's own classes running on the engine stand-in: the player loop, PlayMaker, the prefs file and the data.
public class GameCoreTests : GameTest
{
	[Fact]
	public void DieTimeDestroysItsObjectOnceDieTimeHasPassed()
	{
		DieTime dieTime = new GameObject("Spark").AddComponent<DieTime>();
		dieTime.dieTime = 0.5f;
		// The 24 frames stay short of the half-second lifetime. The further 12 frames carry past
		// it, so the object is destroyed between the two checks.
		PlayerLoop.Frames(24);
		Assert.True(dieTime != null);
		PlayerLoop.Frames(12);
		// Unity's overloaded equality reports a destroyed component as null, so the check uses ==
		// rather than Assert.Null.
		Assert.True(dieTime == null);
	}

	[Fact]
	public void CamClipPlaneActionSetsTheCameraFromAnFsmVariableAndFinishes()
	{
		Camera cam = new GameObject("Camera").AddComponent<Camera>();
		PlayMakerFSM fsm = new GameObject("Fsm").AddComponent<PlayMakerFSM>();
		fsm.FsmVariables.IntVariables = new FsmInt[] { new FsmInt { Name = "far", Value = 500 } };
		// With UseVariable set, the action reads the FSM's int named far (500) instead of its own
		// value. It then applies that int to the float far clip plane.
		WELVANIX_CamClipPlane action = new WELVANIX_CamClipPlane { cam = cam, farClipPlane = new FsmInt { Name = "far", UseVariable = true } };
		fsm.Fsm.AddState("Clip", action).AddTransition("FINISHED", "Done");
		fsm.Fsm.AddState("Done");
		PlayerLoop.Frame();
		Assert.Equal(500f, cam.farClipPlane);
		Assert.Equal("Done", fsm.Fsm.ActiveState.Name);
	}

	[Fact]
	public void AppMasterLoadsItsSettingsTextsAndSectionData()
	{
		AppMaster aM = AppMaster.Instance;
		PlayerLoop.Frame();
		Assert.Equal("Indstillinger", aM.settings.menuTextDatabase.GetData("Menu_SettingsButton", "DK"));
		Assert.Equal("Settings", aM.settings.menuTextDatabase.GetData("Menu_SettingsButton", "EN"));
		Collectable medal = aM.eSectionData.GetCollectable("Collectable_Medal");
		Assert.Equal("StorySet_Army", medal.partOfStorySet.name);
		Assert.Contains(medal, aM.eSectionData.GetCollectablesForLevel(1));
		Assert.Equal(3, aM.eSectionData.GetLevelData("Level_3").levelNumber);
	}

	[Fact]
	public void LoadSceneBlocksTheOldSceneWhileTheNextOneLoads()
	{
		SceneController sC = new GameObject("SceneController").AddComponent<SceneController>();
		new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		AppMaster aM = AppMaster.Instance;
		List<string> loaded = new List<string>();
		SceneManager.sceneLoaded += (scene, mode) => loaded.Add(scene.name);
		aM.LoadScene("1_0_Level");
		PlayerLoop.Frame();
		Assert.True(sC.SceneInteractionBlocked);
		PlayerLoop.Frames(3);
		Assert.Equal(new[] { "1_0_Level" }, loaded);
		Assert.True(sC == null);
	}
}
