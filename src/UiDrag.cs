using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// An ever so simple drag controller to and method to interact with the main menu to allow it to move.
/// </summary>
public class UiDrag : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler {
	
	private	MenuBar			mBar;

	private	void	Awake()
	{    		
		mBar			= SceneController.Instance.uiMenu;		
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		mBar.OnBeginDrag(eventData);
	}
	public void OnDrag(PointerEventData eventData)
	{
		mBar.OnDrag(eventData);
	}
	public void OnEndDrag(PointerEventData eventData)
	{
		mBar.OnEndDrag(eventData);
	}
}
