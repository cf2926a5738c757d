/*
 * Level 5 map caches the quadrant scene; its phase branches in UpdateMap add nothing beyond the
 * base.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiView_MapLevel_05 : UiView_MapLevel {

	private QuadrantScene qS;

	public override void BuildMapLevel(){

		qS = sC.uiMenu.quadrantScene;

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
			break;
		}
	}

}
