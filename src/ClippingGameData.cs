/*
 * Saves and restores an orienteering minigame as the string "postsFound,time". The found count
 * lives on the quadrant scene, and a coroutine adds one second at a time to the time counter.
 * Restoring sets the count, starts the clock again only when time is above zero, and activates
 * just the post whose index follows the found count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class ClippingGameData : MiniGameData {
	public List<InteractiveObject_Post> OrienteeringPosts;	// List of all posts - as long as post id's are correctly set, the post following the number found is enabled
	public int time;										
	public bool orienteeringOver;
	Coroutine timeTakerCoroutine;
	public override string GameId ()
	{
		return "ClippingGame";
	}
	public override string GetGameStateString ()
	{
		return SceneController.Instance.uiMenu.quadrantScene.PostsFound + "," + time;
	}
	public override void SetGameState (string gameState)
	{
		string[] split = gameState.Split(',');
		int found = int.Parse(split[0]);
		SceneController.Instance.uiMenu.quadrantScene.PostsFound = found;
		int _time = int.Parse(split[1]);
		time = _time;
		if (_time > 0)
			StartClock();
		
		for (int i = 0; i < OrienteeringPosts.Count; i++) {
			InteractiveObject_Post post = OrienteeringPosts[i];
			// With found = 3, only the post whose OrienteeringIndex is 4 becomes active, and every
			// other post is switched off.
			if (post.OrienteeringIndex == found + 1)
				post.isActive = true;
			else
				post.isActive = false;
		}
	}
	IEnumerator TakeTime () {
		while(!orienteeringOver) {
			time += 1;
			yield return new WaitForSeconds(1);
		}
	}
	public void StartClock() {
		if (timeTakerCoroutine != null) {
			Debug.LogWarning("Orienteering clock already running!");
			StopClock();
		}
		timeTakerCoroutine = StartCoroutine(TakeTime());
	}
	public void StopClock() {
		if (timeTakerCoroutine != null) {
			StopCoroutine(timeTakerCoroutine);
			timeTakerCoroutine = null;
		}
	}
}
