/*
 * World map view with no build steps; on close it clears the map view's reference to it and
 * destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiView_MapWorld : UiView {

	[Tooltip("Text field that shows the completion of the whole game")]
	public Text progressWorld;

	protected override void OnBuildView(){

	}

	protected override void OnCloseView(){
		SceneController.Instance.uiMenu.mapView.mapWorldView = null;
		Destroy (gameObject);
	}

}
