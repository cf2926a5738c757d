/*
 * Level 1 map: the map phase picks which holders are visible and whether the clipping card shows.
 * UpdateMap then reveals one done mark and one description line per post found. Only the newest
 * post is animated, and only when it is exactly one ahead of the posts already seen; the rest
 * appear at once. PostsSeen is then set to PostsFound, so each reveal animates once.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UiView_MapLevel_01 : UiView_MapLevel {

	[Tooltip("List of T's post Done images on the map, in order")]
	public GameObject[] tPostsDone;
	[Tooltip("List of post description texts on the map, in order")]
	public GameObject[] tDescriptionsLine;
	[Tooltip("T's post description holder")]
	public GameObject tDescriptionsHolder;
	[Tooltip("T's locations holder")]
	public GameObject tLocationsHolder;
	public GameObject buzzardHolder;
	public GameObject compassTextHolder;
	public GameObject postNumbersHolder;
	[Tooltip("Dad's locations")]
	public GameObject dadsLocationsHolder;

	public override void BuildMapLevel(){

		QuadrantScene qs = sC.uiMenu.quadrantScene;

		if (qs != null) {
			switch (qs.mapPhase) {
			case MapPhases.PHASE_ONE:
				tLocationsHolder.SetActive (false);
				buzzardHolder.SetActive (false);
				compassTextHolder.SetActive (true);
				showClippingCard = false;
				break;
			case MapPhases.PHASE_TWO:
				tLocationsHolder.SetActive (true);
				compassTextHolder.SetActive (false);
				// Phase two is the only phase here that shows the clipping card.
				showClippingCard = true;
				break;
			case MapPhases.PHASE_THREE:
				tDescriptionsHolder.SetActive (false);
				tLocationsHolder.SetActive (false);
				postNumbersHolder.SetActive (false);
				dadsLocationsHolder.SetActive (true);
				compassTextHolder.SetActive (false);
				showClippingCard = false;
				break;
			}
		}

		base.BuildMapLevel ();

	}



	public override void UpdateMap(){
		base.UpdateMap ();
		if (sC.uiMenu.quadrantScene != null) {
			// tPostsDone and tDescriptionsLine need at least PostsFound entries, in post order.
			for (int i = 0; i < sC.uiMenu.quadrantScene.PostsFound; i++) {
				// With PostsFound 3 and PostsSeen 2, index 2 animates while 0 and 1 show at once.
				// If two posts were found since the last view (PostsSeen 1), none animate.
				if (i == sC.uiMenu.quadrantScene.PostsFound - 1 && sC.uiMenu.quadrantScene.PostsSeen == sC.uiMenu.quadrantScene.PostsFound - 1) {
					Image img = tPostsDone [i].GetComponent<Image> ();
					img.type = Image.Type.Filled;
					img.fillMethod = Image.FillMethod.Horizontal;
					img.fillAmount = 0;
					tPostsDone [i].SetActive (true);
					StartCoroutine (FillImage(img, .5f));
					Image img2 = tDescriptionsLine [i].GetComponent<Image> ();
					img2.type = Image.Type.Filled;
					img2.fillMethod = Image.FillMethod.Horizontal;
					img2.fillAmount = 0;
					tDescriptionsLine [i].SetActive (true);
					StartCoroutine (FillImage (img2, .5f));
				} else {
					tPostsDone [i].SetActive (true);
					tDescriptionsLine [i].SetActive (true);
				}
			}
			sC.uiMenu.quadrantScene.PostsSeen = sC.uiMenu.quadrantScene.PostsFound;
		}
	}

}
