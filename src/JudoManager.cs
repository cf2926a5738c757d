/*
 * Runs a match as a series of challenge groups taken from the match settings: ShowNextChallenge
 * hides every challenge, stops opponent tweens, and for groups marked for it builds mirrored
 * copies whose fill runs by itself over opponentSplineTime. Each frame it checks whether every
 * challenge of the group has reached 1, then hides them and sends challengeComplete to the
 * PlayMaker FSM; an opponent fill reaching its end sends challengeFailed instead.
 */
using UnityEngine;
using Holoville.HOTween;
using System.Collections.Generic;
using Holoville.HOTween.Core;

public class JudoManager : MonoBehaviour
{
	public static JudoManager instance;
	public JudoMatchSettings judoMatchSettings;
	ChallengeGroup currentChallengeGroup;
	List<Challenge> mirroredChallenges;
	List<Tweener> opponentTweens = new List<Tweener>();
	
	
	void Awake() {
		instance = this;
	}
	
	void Update() {
		if (currentChallengeGroup != null && currentChallengeGroup.challenges.Count > 0) {
			CheckIfAllChallengesCompleted();
		}
	}
	
	public void SetupMatch() {
		judoMatchSettings.Reset();
	}
	
	public void ShowNextChallenge() {
		HideAllChallenges();
		KillOpponentTweens();
		currentChallengeGroup = judoMatchSettings.GetNextChallengeGroup();
		// Mirrors from the previous group are destroyed rather than only hidden, since each group
		// makes fresh clones.
		if (mirroredChallenges != null) {
                foreach (Challenge challenge in mirroredChallenges) {
	            Destroy(challenge.gameObject);
                }
	    }
		mirroredChallenges = new List<Challenge>();
		
		if (currentChallengeGroup.makeReverseOpponentSpline) {
			foreach (Challenge challenge in currentChallengeGroup.challenges) {
				Challenge mirroredChallenge = Instantiate(challenge.gameObject).GetComponent<Challenge>();
				mirroredChallenge.Flip(!mirroredChallenge.flippedX, false);
				
				mirroredChallenges.Add(mirroredChallenge);

				mirroredChallenge.Refresh();

				FillGradually toFill = mirroredChallenge.GetComponentInChildren<FillGradually>();
				// Set before the clone's Start runs, so its Start picks index 1 for both indicator
				// prefab and material.
				toFill.progressIndicatorID = 1;
				toFill.materialID = 1;
				
				opponentTweens.Add(HOTween.To(toFill, currentChallengeGroup.opponentSplineTime, new TweenParms().Prop("autoFillProgress", 1f).OnComplete(DoFailChallenge).Ease(EaseType.Linear) ));
			}
		}
	}
	
	public void AlertOneHasFailed () {
		if(currentChallengeGroup == null) return;
		for (int i = 0; i < currentChallengeGroup.challenges.Count; i++) {
			currentChallengeGroup.challenges[i].DoFail();
		}
	}

	public bool AreAllReady (bool checkCompletely = false)
	{
		if (currentChallengeGroup != null && currentChallengeGroup.challenges.Count > 0) {
			bool ready = true;
			foreach (Challenge challenge in currentChallengeGroup.challenges) {
				// checkCompletely compares against 1 rather than each challenge's endTolerance; an
				// empty or missing group is never ready.
				if((checkCompletely && !challenge.IsCompletelyFinished()) || (!checkCompletely && !challenge.IsFinished())) {
					ready = false;
					break;
				}
			}
			return ready;
		}
		return false;
	}
	
	void HideAllChallenges() {
		foreach (Challenge c in FindObjectsOfType<Challenge>()) {
			c.Hide();
		}
	}
	
	void DoFailChallenge() {
		GetComponent<PlayMakerFSM>().SendEvent("challengeFailed");
	}
	
	void KillOpponentTweens() {
		foreach (Tweener tween in opponentTweens) {
			tween.Kill();
		}
		opponentTweens.Clear();
	}
	
	void CheckIfAllChallengesCompleted() {
		if (AreAllReady(true)) {
			KillOpponentTweens();
			HideAllChallenges();
			GetComponent<PlayMakerFSM>().SendEvent("challengeComplete");
		}
	}
}
