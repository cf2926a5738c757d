/*
 * Lets a redaction bar be erased by dragging right, then reports it as done to the nearest parent
 * Redact, RedactImageSwipe or RedactAll. RedactHitBox children feed it drag events and set
 * objImage. OnDrag lowers the fill, Update notices when it drops below 0.2, and End drains the
 * rest before hiding the bar.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RedactSwipe : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler, IEventSystemHandler
{
	private bool dragging;

	private float fillAmount;

	[HideInInspector]
	public Image objImage;

	[HideInInspector]
	public GameObject obj;

	private bool ended;

	private Redact redacter;

	private RedactImageSwipe redactImageSwiper;

	private RedactAll redactAll;

	private void Start()
	{
		RedactHitBox[] componentsInChildren = GetComponentsInChildren<RedactHitBox>();
		foreach (RedactHitBox redactHitBox in componentsInChildren)
		{
			redactHitBox.StartHitBox();
		}
	}

	private void OnEnable()
	{
		redacter = GetComponentInParent<Redact>();
		redactImageSwiper = GetComponentInParent<RedactImageSwipe>();
		redactAll = GetComponentInParent<RedactAll>();
	}

	private void Update()
	{
		// The ended flag makes each bar report only once. The parents are checked in order, and
		// only the first one found is told.
		if (objImage != null && objImage.fillAmount < 0.2f && !ended)
		{
			if ((bool)GetComponentInParent<Redact>())
			{
				GetComponentInParent<Redact>().redactsSwiped++;
			}
			else if ((bool)GetComponentInParent<RedactImageSwipe>())
			{
				GetComponentInParent<RedactImageSwipe>().UpdateRedact();
			}
			else if ((bool)GetComponentInParent<RedactAll>())
			{
				GetComponentInParent<RedactAll>().UpdateRedact();
			}
			// Coroutines can't be started on an inactive object.
			if (base.gameObject.activeSelf)
			{
				StartCoroutine(End(objImage));
			}
			ended = true;
		}
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		if (obj == base.gameObject && !ended)
		{
			Animator animator = obj.GetComponent<Animator>();
			if (animator != null)
			{
				// Puts the animation at its first frame and freezes it there.
				animator.Play("redactStart", -1, 0f);
				animator.speed = 0f;
			}
		}
	}

	public void OnDrag(PointerEventData eventData)
	{
		// Only mostly horizontal, rightward movement counts. Fill drops by the drag distance over
		// the bar's scaled width, so 50 pixels on a 200-wide bar at scale 1 removes 0.25.
		if (Mathf.Abs(eventData.delta.x) > Mathf.Abs(eventData.delta.y) && objImage != null && !ended && eventData.delta.x > 0f)
		{
			objImage.fillAmount -= eventData.delta.x / (obj.GetComponent<RectTransform>().rect.width * obj.GetComponent<RectTransform>().localScale.x);
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		objImage = null;
	}

	private IEnumerator End(Image image)
	{
		RedactImageSwipe redactImageSwipe = GetComponentInParent<RedactImageSwipe>();
		if (redactImageSwipe != null && redactImageSwipe.sendEventAfterFirstSwipe && !GetComponentInParent<RedactImageSwipe>().eventSent)
		{
			redactImageSwipe.EventAfterFirst();
			redactImageSwipe.eventSent = true;
		}
		while (true)
		{
			if (image != null)
			{
				if (image.fillAmount > 0f)
				{
					// The remaining fill drains at 1 per second, so 0.19 takes about a fifth of a
					// second; the bar is then deactivated.
					image.fillAmount -= Time.deltaTime;
				}
				if (image.fillAmount <= 0f)
				{
					break;
				}
			}
			yield return null;
		}
		image.gameObject.SetActive(false);
	}
}
