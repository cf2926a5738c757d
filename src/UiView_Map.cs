/*
 * Hosts the map for the current level. It picks the level's map prefab and clipping card prefab by
 * level number and spawns them under mapSpawnTrans. BuildMap builds the level view first, because
 * the clipping card shows only when that view's ShowClippingCard is true after its build. Child
 * views clear their own reference on this object when they close. OnCloseView closes each child
 * still present, clears the menu bar's mapView and destroys itself.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

public class UiView_Map : UiView {

	private GameObject closeButton;
	public RectTransform closeButtonSpawn;
	public RectTransform mapSpawnTrans;
	[Tooltip("The MapWorld prefab")]
	public GameObject mapWorld;
	[Tooltip("The ClippingCard prefab")]
	public GameObject[] clippingCards;
	[Tooltip("List of MapLevels prefabs, there should be 6 and in order from level 0-5")]
	public GameObject[] mapLevels;

	[HideInInspector] public UiView_MapWorld mapWorldView;
	[HideInInspector] public UiView_MapLevel mapLevelView;
	[HideInInspector] public UiView_ClippingCard clippingCardView;

	private AppMaster aM;
	private SceneController sC;
	private MenuBar mBar;

	protected override void OnBuildView(){
		BuildMap ();
	}

	public void BuildMap(){
		aM = AppMaster.Instance;
		sC = SceneController.Instance;
		mBar = sC.uiMenu;

		// With no prefab for the level, neither a level view nor a close button is made, and the
		// clipping card check below fails because mapLevelView stays null.
		if(mapLevels[SceneController.Instance.currentLevel.levelNumber] != null){
			GameObject mLevel = Instantiate(mapLevels[sC.currentLevel.levelNumber])as GameObject;
			mLevel.transform.SetParent (mapSpawnTrans, false);
			mLevel.transform.localScale = Vector3.one;
			mapLevelView = mLevel.GetComponent<UiView_MapLevel> ();
			mapLevelView.BuildView(true);
			// MapView is assigned only after BuildView, so the level view's build code cannot
			// reach this view through it.
			mapLevelView.MapView = this;

			if (closeButtonSpawn != null && aM.settings.closeButton != null) {
				closeButton = Instantiate (aM.settings.closeButton)as GameObject;
				closeButton.transform.SetParent (closeButtonSpawn, false);
				closeButton.transform.localScale = Vector3.one;
				if (closeButton.GetComponent<Button> () != null) {
					closeButton.GetComponent<Button> ().onClick.AddListener (() => {
						mBar.CloseUiView(mBar.mapActiveObj, mBar.mapButton, this);
					});
				}
			}
		}

		// The card needs a prefab for the level, a built level view, and that view's phase choice
		// set to show it.
		if(clippingCards[sC.currentLevel.levelNumber] != null && mapLevelView != null && mapLevelView.ShowClippingCard){
			GameObject cCard = Instantiate(clippingCards[sC.currentLevel.levelNumber])as GameObject;
			cCard.transform.SetParent (mapSpawnTrans, false);
			cCard.transform.localScale = Vector3.one;
			cCard.GetComponent<UiView_ClippingCard> ().BuildView (true);
			clippingCardView = cCard.GetComponent<UiView_ClippingCard> ();
		}
	}


	public void UpdateMap(){
		// Before a level view exists this does nothing.
		if (mapLevelView != null) {
			mapLevelView.UpdateMap ();
		}
	}

	protected override void OnCloseView(){
		// The children are closed before mBar.mapView is cleared, because
		// UiView_MapLevel.OnCloseView reaches this view through sC.uiMenu.mapView.
		if (mapWorldView != null) {
			mapWorldView.CloseView ();
		}
		if (mapLevelView != null) {
			mapLevelView.CloseView ();
		}
		if (clippingCardView != null) {
			clippingCardView.CloseView ();
		}
		mBar.mapView = null;
		Destroy (gameObject);
	}
}
