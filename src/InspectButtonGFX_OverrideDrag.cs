/*
 * The empty drag handlers make this button the drag target, so drags that start on it are not
 * passed on to parent objects.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class InspectButtonGFX_OverrideDrag : InspectButtonGFX, IBeginDragHandler, IDragHandler, IEndDragHandler
{

    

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
