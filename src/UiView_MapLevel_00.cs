/*
 * Level 0 map: hides the compass texts in phase one, shows them in phase two, leaves them as the
 * prefab set them otherwise, then runs the base build.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiView_MapLevel_00 : UiView_MapLevel {

	public GameObject compassTextHolder;

	public override void BuildMapLevel(){
		
		QuadrantScene qs = sC.uiMenu.quadrantScene;

		if (qs != null) {
			switch (qs.mapPhase) {
			case MapPhases.PHASE_ONE:
				compassTextHolder.SetActive (false);
				break;
			case MapPhases.PHASE_TWO:
				compassTextHolder.SetActive (true);
				break;
			case MapPhases.PHASE_THREE:break;
			}
		}

		base.BuildMapLevel ();

	}

	public override void UpdateMap(){
		base.UpdateMap ();
	}

}
