/*
 * Shows one overlay instance at a time. ShowOverlay destroys any previous instance, instantiates
 * the viewfinder or glasses prefab, parents it and builds its UiView. Glasses go under
 * rectScreenScale, and the viewfinder goes under this object's RectTransform fetched in Start.
 * HideOverlay closes that view and destroys the object.
 */
using UnityEngine;

public class Overlay : MonoBehaviour
{
	public enum Overlay_Type
	{
		VIEWFINDER,
		GLASSES
	}

	public GameObject ViewFinder, Glasses;
	public RectTransform	rectScreenScale;

	private RectTransform	recTransform;
	private UiView			currentView;
	private GameObject		currentViewObject;

	private void Start()
	{
		recTransform = GetComponent<RectTransform>();
	}

	public void ShowOverlay(Overlay_Type type)
	{
		// Unity's Destroy takes effect at frame end, so the old overlay can still exist for the
		// rest of this frame.
		if (currentViewObject != null)
			Destroy(currentViewObject);
		GameObject overlayGO = null;
		switch(type)
		{
			case Overlay_Type.VIEWFINDER:
				overlayGO = Instantiate(ViewFinder);
				break;
			
			case Overlay_Type.GLASSES:
				overlayGO = Instantiate(Glasses);
				break;
		}
		if (overlayGO == null)
			return;

		currentViewObject = overlayGO;
		if (type == Overlay_Type.GLASSES)
			overlayGO.transform.SetParent(rectScreenScale, false);
		else
			overlayGO.transform.SetParent(recTransform, false);
		// Scale is forced to one after parenting, so the prefab's stored scale is not kept.
		overlayGO.transform.localScale = Vector3.one;
		currentView = overlayGO.GetComponent<UiView>();
		if (currentView != null)
		{
			currentView.BuildView(true);
		}
	}

	public void HideOverlay()
	{
		if (currentView != null)
		{
			currentView.CloseView();
		}
		Destroy(currentViewObject);
		currentViewObject = null;
	}
}
