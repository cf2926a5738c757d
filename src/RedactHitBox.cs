/*
 * A child hit area of a redaction bar that forwards drags to the RedactSwipe above it and plays a
 * sound saying whether the bar can be swiped. RedactSwipe.Start calls StartHitBox. Until then, or
 * when no RedactSwipe exists above, drags and clicks play the refusal sound.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RedactHitBox : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler, IEventSystemHandler, IPointerClickHandler
{
	private RedactSwipe redactSwipe;

	private AppMaster aM;

	private SceneController sC;

	public void StartHitBox()
	{
		redactSwipe = GetComponentInParent<RedactSwipe>();
	}

	private void Awake()
	{
		aM = AppMaster.Instance;
		sC = SceneController.Instance;
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		if (redactSwipe != null)
		{
			// Points RedactSwipe at the parent bar. OnDrag lowers that image's fill, and
			// OnBeginDrag only animates when obj is the RedactSwipe's own object.
			redactSwipe.objImage = transform.parent.GetComponent<Image>();
			redactSwipe.obj = transform.parent.gameObject;
			redactSwipe.OnBeginDrag(eventData);
			sC.AudioPlayerInstance.Play2DAudio(aM.settings.canRedactSound, 0.15f);
		}
		else
		{
			sC.AudioPlayerInstance.Play2DAudio(aM.settings.canNotRedactSound, 1f);
		}
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (redactSwipe != null)
		{
			redactSwipe.OnDrag(eventData);
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		if (redactSwipe != null)
		{
			// Clearing objImage stops further fill changes and the completion check in
			// RedactSwipe.Update.
			redactSwipe.objImage = null;
		}
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (redactSwipe == null)
		{
			sC.AudioPlayerInstance.Play2DAudio(aM.settings.canNotRedactSound, 1f);
		}
	}
}
