/*
 * Turns pointer drags into rotation steps for radio's wheel: drag start records the angle from the
 * wheel centre to the pointer, each drag event passes the signed change since the previous event
 * to radio.WheelRotating, and drag end calls WheelStopped. Start caches the wheel RectTransform
 * used for the centre.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class RadioWheel : MonoBehaviour,IBeginDragHandler, IDragHandler, IEndDragHandler {

    public Ui_Radio radio;
    private bool draggin;
    private RectTransform wheelTrans;
    private Vector2 center;
    private float lastAngle;

    private void Start() {
        wheelTrans = radio.wheel.GetComponent<RectTransform>();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        //start dragging
        draggin = true;

        center = wheelTrans.position;
        lastAngle = Mathf.Atan2(center.y - eventData.position.y, center.x - eventData.position.x) * Mathf.Rad2Deg;
    }

    public void OnDrag(PointerEventData eventData)
    {
        //dragging loop
        if(draggin)
        {
            float newAngle = Mathf.Atan2(center.y - eventData.position.y, center.x - eventData.position.x) * Mathf.Rad2Deg;
            // DeltaAngle wraps to -180..180, so moving from 179 to -179 degrees sends 2 rather
            // than -358.
            radio.WheelRotating(Mathf.DeltaAngle(lastAngle, newAngle));
            lastAngle = newAngle;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        //end dragging
        draggin = false;
        radio.WheelStopped();
    }
}
