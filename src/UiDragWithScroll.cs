/*
 * Hands vertical drags on a scroll view over to the menu bar, but only when the scroll view has
 * nothing to scroll or is already at the end the drag pushes against. Start caches the ScrollRect
 * and the menu bar, then waits one frame to measure the content. Update tracks whether the view
 * sits at its top or bottom. The drag handlers use that state and the press position to decide
 * whether the menu bar gets the gesture.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;

public class UiDragWithScroll : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IInitializePotentialDragHandler
{
	private MenuBar mBar;
	private ScrollRect sRect;
	private bool atBottom;
	private bool atTop;
	private bool dragging;
	private Vector2 startPos;

	private bool anythingToScroll;

	void Start()
	{
		sRect = GetComponent<ScrollRect> ();
		mBar = SceneController.Instance.uiMenu;
		StartCoroutine (CheckScroll ());
	}

	public IEnumerator CheckScroll()
	{
		// Waiting until the end of the frame lets layout size the content before its height is
		// read; a height of 600 or less leaves anythingToScroll false.
		yield return new WaitForEndOfFrame ();
		if (sRect.content.rect.height > 600)
			anythingToScroll = true;
	}

	void Update()
	{
		if (anythingToScroll)
		{
			// A normalized position of 0 is the bottom of a ScrollRect and 1 is the top.
			if (sRect.verticalNormalizedPosition <= 0)
			{
				atBottom = true;
				atTop = false;
			}
			else if (sRect.verticalNormalizedPosition >= 1)
			{
				atBottom = false;
				atTop = true;
			}
			else
			{
				atBottom = false;
				atTop = false;
			}
		}
	}

	public void OnInitializePotentialDrag(PointerEventData eventData)
	{
		if (anythingToScroll)
			startPos = eventData.position;
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		if (anythingToScroll)
		{
			bool doDrag = false;

			// A positive dragY means the pointer moved up since the press that
			// OnInitializePotentialDrag recorded.
			float dragY = eventData.position.y - startPos.y;

			if (atBottom && dragY > 0)
			{
				doDrag = true;
			}
			else if (atTop && dragY < 0)
			{
				doDrag = true;
			}

			if (doDrag)
			{
				mBar.OnBeginDrag (eventData);
				// Vertical scrolling is turned off so the list does not move along with the menu
				// bar; OnEndDrag turns it back on.
				sRect.vertical = false;
				dragging = true;
			}
		}
		else
		{
			mBar.OnBeginDrag (eventData);
		}
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (anythingToScroll)
		{
			if (dragging)
			{
				mBar.OnDrag (eventData);
			}
		}
		else
		{
			mBar.OnDrag (eventData);
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		if (anythingToScroll)
		{
			if (dragging)
			{
				mBar.OnEndDrag (eventData);
				sRect.vertical = true;
				dragging = false;
			}
		}
		else
		{
			mBar.OnEndDrag (eventData);
		}
	}
}
