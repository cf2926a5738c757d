/*
 * Level 3 map: the phase selects which of the training holder and the two owl-mission holders is
 * shown. UpdateMap reveals a photo mark and a description line for each collectable in the phase's
 * story set that the player has found. Collectables not yet in aM.mapCollectablesSeen are added to
 * it and animated with a horizontal fill; seen ones show at once, so each animates only the first
 * time the map shows it. Phase four also switches to the night sprite and inverts the listed text
 * colors.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UiView_MapLevel_03 : UiView_MapLevel {

	public GameObject trainingHolder;

	[Tooltip("List of post Done images on the map, in same order as redOwlMission1")]
	public GameObject[] photosTaken1;
	[Tooltip("List of post description texts on the map, in same order as redOwlMission1")]
	public GameObject[] photoDescriptionLines1;
	public StorySet redOwlMission1;
	public GameObject redOwl1Holder;

	[Tooltip("List of post Done images on the map, in same order as redOwlMission2")]
	public GameObject[] photosTaken2;
	[Tooltip("List of post description texts on the map, in same order as redOwlMission2")]
	public GameObject[] photoDescriptionLines2;
	public StorySet redOwlMission2;
	public GameObject redOwl2Holder;

	public Sprite nightBG;
	[Tooltip("The texts that will invert thier colors when using the night-time map")]
	public Text[] nightTexts;


	/// <summary>
	/// Cached in BuildMapLevel; UpdateMap reads qS.mapPhase without a check, so a quadrant scene
	/// must exist when it runs.
	/// </summary>
	private QuadrantScene qS;
	/// <summary>
	/// Kept per view instance, so repeated UpdateMap calls never flip the colors back.
	/// </summary>
	private bool nightTextsInverted;

	public override void BuildMapLevel(){

		qS = sC.uiMenu.quadrantScene;
		if (qS != null) {
			switch (qS.mapPhase) {
			case MapPhases.PHASE_ONE:
				trainingHolder.SetActive (false);
				redOwl1Holder.SetActive (false);
				redOwl2Holder.SetActive (false);
				break;
			case MapPhases.PHASE_TWO:
				trainingHolder.SetActive (true);
				redOwl1Holder.SetActive (false);
				redOwl2Holder.SetActive (false);
				break;
			case MapPhases.PHASE_THREE:
				trainingHolder.SetActive (false);
				redOwl1Holder.SetActive (true);
				redOwl2Holder.SetActive (false);
				break;
			case MapPhases.PHASE_FOUR:
				trainingHolder.SetActive (false);
				redOwl1Holder.SetActive (false);
				redOwl2Holder.SetActive (true);
				break;
			}
		}

		base.BuildMapLevel ();

	}

	public override void UpdateMap(){

		base.UpdateMap ();

		switch (qS.mapPhase) {
		case MapPhases.PHASE_ONE:
			break;
		case MapPhases.PHASE_TWO:
			break;
		case MapPhases.PHASE_THREE:
			if (redOwlMission1 != null) {
				int counter1 = 0;
				foreach (Collectable col in redOwlMission1.collectables) {
					// The collectable with this name is skipped before counter1 advances, so it
					// has no slot, and the collectables after it use one index lower.
					if (col.name == "Collectable_LuesSabre")
						continue;
					if (aM.collectablesFound.Contains (col)) {
						if (aM.mapCollectablesSeen.Contains (col)) {
							photosTaken1 [counter1].SetActive (true);
							photoDescriptionLines1 [counter1].SetActive (true);
						} else {
							aM.mapCollectablesSeen.Add (col);
							Image img = photosTaken1 [counter1].GetComponent<Image> ();
							img.type = Image.Type.Filled;
							img.fillMethod = Image.FillMethod.Horizontal;
							img.fillAmount = 0;
							photosTaken1 [counter1].SetActive (true);
							StartCoroutine (FillImage (img, .5f));
							Image img2 = photoDescriptionLines1 [counter1].GetComponent<Image> ();
							img2.type = Image.Type.Filled;
							img2.fillMethod = Image.FillMethod.Horizontal;
							img2.fillAmount = 0;
							photoDescriptionLines1 [counter1].SetActive (true);
							StartCoroutine (FillImage (img2, .5f));
						}
					}
					// The counter advances for found and unfound collectables alike, so each slot
					// stays tied to its position in the set.
					counter1++;
				}
			}
			break;
		case MapPhases.PHASE_FOUR:
			if (redOwlMission2 != null) {
				int counter2 = 0;
				foreach (Collectable col in redOwlMission2.collectables) {
					if (aM.collectablesFound.Contains (col)) {
						if (aM.mapCollectablesSeen.Contains (col)) {
							photosTaken2 [counter2].SetActive (true);
							photoDescriptionLines2 [counter2].SetActive (true);
						} else {
							aM.mapCollectablesSeen.Add (col);
							Image img = photosTaken2 [counter2].GetComponent<Image> ();
							img.type = Image.Type.Filled;
							img.fillMethod = Image.FillMethod.Horizontal;
							img.fillAmount = 0;
							photosTaken2 [counter2].SetActive (true);
							// Phase four reveals fill over 0.7 s instead of 0.5 s.
							StartCoroutine (FillImage (img, .7f));
							Image img2 = photoDescriptionLines2 [counter2].GetComponent<Image> ();
							img2.type = Image.Type.Filled;
							img2.fillMethod = Image.FillMethod.Horizontal;
							img2.fillAmount = 0;
							photoDescriptionLines2 [counter2].SetActive (true);
							StartCoroutine (FillImage (img2, .7f));
						}
					}
					counter2++;
				}
			}
			// Text colors are inverted only once; alpha is kept.
			mapGFX.sprite = nightBG;
			if (!nightTextsInverted) {
				nightTextsInverted = true;
				foreach (Text txt in nightTexts) {
					// For example (0.2, 0.8, 1, 0.5) becomes (0.8, 0.2, 0, 0.5).
					Color newColor = new Color (1f - txt.color.r, 1f - txt.color.g, 1f - txt.color.b, txt.color.a);
					txt.color = newColor;
				}
			}
			break;
		}
	}

}
