/*
 * Level 4 map: only phase one does work in UpdateMap. It walks daskMission's collectables in order
 * and keeps each slot's post image, number background and description line in step with what the
 * player has found. Found collectables get the new background color and show the post and line,
 * animated the first time through aM.mapCollectablesSeen (line horizontal, post radial). Unfound
 * ones are hidden.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UiView_MapLevel_04 : UiView_MapLevel {

	[Tooltip("List of posts images on the map, in same order as in daskMission")]
	public Image[] posts;
	[Tooltip("List of texts on post images, on same order as in daskMission")]
	public GameObject[] postNumbers;
	[Tooltip("List of number backgrounds, in the same order as in daskMission")]
	public Image[] numberBGs;
	public Color newNumberBGColor;
	[Tooltip("List of post description texts on the map, in same order sas daskMission")]
	public GameObject[] descriptionLines;
	public StorySet daskMission;

	/// <summary>
	/// UpdateMap reads qS.mapPhase directly, so a quadrant scene must exist when it runs.
	/// </summary>
	private QuadrantScene qS;

	public override void BuildMapLevel(){

		qS = sC.uiMenu.quadrantScene;

		base.BuildMapLevel ();

	}

	public override void UpdateMap(){
		base.UpdateMap ();

		switch (qS.mapPhase) {
		case MapPhases.PHASE_ONE:
			if (daskMission != null) {
				int counter = 0;
				foreach (Collectable col in daskMission.collectables) {
					if (aM.collectablesFound.Contains (col)) {
						// A found collectable whose post or line slot is null is passed over
						// entirely, including its background color.
						if (posts [counter] != null && descriptionLines [counter] != null) {
							numberBGs [counter].color = newNumberBGColor;
							if (aM.mapCollectablesSeen.Contains (col)) {
								descriptionLines [counter].SetActive (true);
								posts [counter].gameObject.SetActive (true);
							} else {
								aM.mapCollectablesSeen.Add (col);
								Image img = descriptionLines [counter].GetComponent<Image> ();
								img.type = Image.Type.Filled;
								img.fillMethod = Image.FillMethod.Horizontal;
								img.fillAmount = 0;
								descriptionLines [counter].SetActive (true);
								StartCoroutine (FillImage (img, .7f));
								Image img2 = posts [counter].GetComponent<Image> ();
								img2.type = Image.Type.Filled;
								img2.fillMethod = Image.FillMethod.Radial360;
								img2.fillAmount = 0;
								posts [counter].gameObject.SetActive (true);
								StartCoroutine (FillImage (img2, .7f));
							}
						}
					} else {
						// Unfound collectables are turned off even if the prefab left their slots
						// visible.
						descriptionLines [counter].SetActive (false);
						posts [counter].gameObject.SetActive (false);
					}
					counter++;
				}
			}
			break;
		case MapPhases.PHASE_TWO:

			break;
		case MapPhases.PHASE_THREE:
			
			break;
		}
	}

}
