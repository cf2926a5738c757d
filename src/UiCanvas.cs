using UnityEngine;

/// <summary>
/// Ui canvas.
/// Just a reference script to make getting objects from the UI canvas easier.
/// </summary>
public class UiCanvas : MonoBehaviour
{
	public RectTransform		abilitiesHolder;
	public RectTransform		mapHolder;
	public RectTransform		compassHolder;
	public RectTransform		codeHolder;
	public RectTransform		subMenuHolder;
	public RectTransform		collectableHolder;
	public RectTransform		menuHolder;
	public RectTransform		OverlayHolder;
	public UiPopupHandler		popupHandler;
	public UiPopupTextHandler	popupHanderText;
	public Ui_MenuCloser		menuCloser;
	public GameObject			blackBorderTop;
	public GameObject			blackBorderBottom;
	public GameObject			fade;
	public GameObject			thunder;
	public RectTransform		dangerZones;
}
