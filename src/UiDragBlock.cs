/*
 * Implements the drag handlers with empty bodies, so drags that start on this object are consumed
 * here and reach no parent handler.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UiDragBlock : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler {
	
	public void OnBeginDrag(PointerEventData eventData)
	{
	}
	public void OnDrag(PointerEventData eventData)
	{
	}
	public void OnEndDrag(PointerEventData eventData)
	{
	}
}
