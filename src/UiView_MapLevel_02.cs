/*
 * Level 2 map adds nothing to the base build or update.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiView_MapLevel_02 : UiView_MapLevel {

	public override void BuildMapLevel(){

		base.BuildMapLevel ();

	}

	public override void UpdateMap(){
		base.UpdateMap ();
	}

}
