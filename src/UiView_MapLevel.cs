/*
 * Base for per-level map views. On build it caches the singletons, spawns an optional progress
 * widget, places a marker at the grenade smoke position, then calls UpdateMap, which subclasses
 * override to reveal level-specific marks. Subclasses set their phase-dependent state before
 * calling base.BuildMapLevel, since it ends in UpdateMap. FillImage is the coroutine the
 * subclasses use to animate reveals.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class UiView_MapLevel : UiView {

	public GameObject progressObject;
	public Transform progressSpawn;
	[Tooltip("The map GFX")]
	public Image mapGFX;
	[Tooltip("The prefab to show where on the map you are when you throw a grenade")]
	public GameObject mapGrenadeMarker;
	public QuadrantUi quadrantUi;

	protected UiView_Map mapView;
	/// <summary>
	/// False by default; subclasses may set it during BuildMapLevel, and UiView_Map reads it right
	/// after the build.
	/// </summary>
	protected bool showClippingCard;
	protected UiProgress uiProgress;
	protected AppMaster aM;
	protected AppSettings aS;
	protected SceneController sC;

	public UiView_Map MapView{set{ mapView = value; }}
	public bool ShowClippingCard{get{ return showClippingCard;}}
	public UiProgress UiProgress{get{return uiProgress;}}


	protected override void OnBuildView(){
		// Cached before BuildMapLevel so that overrides can use sC before they call the base
		// method.
		aM = AppMaster.Instance;
		aS = aM.settings;
		sC = SceneController.Instance;
		BuildMapLevel ();
	}

	public virtual void BuildMapLevel(){

		// Progress

		if (progressObject != null) {
			GameObject progress = Instantiate (progressObject)as GameObject;
			RectTransform ptrans = progress.GetComponent<RectTransform> ();
			ptrans.SetParent (progressSpawn);
			// SetParent keeps world values here, so local position, rotation and scale are reset
			// afterwards.
			ptrans.localPosition = Vector2.zero;
			ptrans.localRotation = Quaternion.identity;
			ptrans.localScale = Vector3.one;
			uiProgress = progress.GetComponent<UiProgress> ();
			uiProgress.BuildLevelProgress (sC.currentLevel.levelNumber);
		}


		if (sC.uiMenu.GrenadeLogic.GetSmokeTrans () != null) {
			GameObject mapMarker = Instantiate (mapGrenadeMarker)as GameObject;
			mapMarker.transform.SetParent (quadrantUi.quadrantHolder, false);
			mapMarker.transform.localScale = Vector3.one;
			Vector3 smokeTrans = sC.uiMenu.GrenadeLogic.GetSmokeTrans ().position;
			// World X and Z map to UI x and y: smoke at x=10, z=-4 with scale 2 and offsets 5 and
			// 3 lands at (25, -5, 0).
			Vector3 newTrans = new Vector3 (smokeTrans.x * quadrantUi.quadrantScale + quadrantUi.xUiOffset, smokeTrans.z * quadrantUi.quadrantScale + quadrantUi.yUiOffset, 0);
			mapMarker.GetComponent<RectTransform>().localPosition = newTrans;
		}

		UpdateMap ();

	}

	protected override void OnCloseView(){
		// This relies on the menu bar's mapView still being set, which UiView_Map ensures by
		// closing its children first.
		sC.uiMenu.mapView.mapLevelView = null;
		Destroy (gameObject);
	}


	public virtual void UpdateMap(){
		
	}

	/// <summary>
	/// t rises by deltaTime/time each frame, so a full fill takes about time seconds; 0.5 s at 60
	/// fps adds about 0.033 a frame, about 30 frames. Lerp clamps at 1, which ends the loop; an
	/// image already full never enters it.
	/// </summary>
	public IEnumerator FillImage(Image image, float time){
		float t = 0.0f;
		while(image.fillAmount < 1.0f){
			t += Time.deltaTime / time;
			image.fillAmount = Mathf.Lerp(0, 1f, t);
			yield return null;
		}
	}

}
