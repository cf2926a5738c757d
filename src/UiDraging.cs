/*
 * Runs a set of pull-down views, each paired with a button, that open by sliding down and close by
 * sliding back up. BuildUiDragging must be called first. It caches each entry's RectTransforms and
 * start positions and hooks up button clicks. A drag picks the entry under the press and moves its
 * view and button with the pointer. On release, a flick, a tap or the view's position decides
 * between open and close. Opening one view closes every other active one, and coroutines animate
 * both directions over about half a second of unscaled time.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using System.Collections;

/// <summary>
/// Per-view settings and cached state; the hidden fields are filled in by UiDraging.BuildUiDragging
/// from the assigned objects.
/// </summary>
[System.Serializable]
public class DragStats
{
	public GameObject buttonObject;
	public Button button;
	[HideInInspector]
	public RectTransform buttonRectTrans;
	/// <summary>
	/// Recorded at build time; the close transition returns the button to this position.
	/// </summary>
	[HideInInspector]
	public Vector2 buttonStartAnchor;
	[Tooltip("When opening a view, how much should the button be offset from the bottom of the view's rect?")]
	public float buttonOffsetY;

	public GameObject dragObject;
	[HideInInspector]
	public RectTransform dragObjectRectTrans;
	/// <summary>
	/// Recorded at build time; this is the open position that the open transition moves the view
	/// to.
	/// </summary>
	[HideInInspector]
	public Vector2 dragObjectStartAnchor;
	[Tooltip("When the view is closed, how much should the view be offset from the top of the screen?")]
	public float dragObjectClosedYOffset;
	[Tooltip("When ending a drag, if more than half of the view is in the screen it will open, otherwise close, this value will offset that.")]
	public float endDragOffset;

	public AppSettings.AudioClipSetting rollUpSound;
	public AppSettings.AudioClipSetting rollDownSound;
}

public class UiDraging : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	public DragStats[] dragStats;

	private DragStats draggingDS;

	private bool listenerAdded;

	private SceneController sC;
	private AppMaster aM;

	private float dragTime;
	private Vector2 dragStartPos;

	private bool fastDragUp;
	private bool fastDragDown;

	public void BuildUiDragging()
	{
		sC = SceneController.Instance;
		aM = AppMaster.Instance;

		foreach (DragStats d in dragStats)
		{
			d.buttonRectTrans = d.buttonObject.GetComponent<RectTransform> ();
			d.buttonStartAnchor = d.buttonRectTrans.anchoredPosition;
			d.dragObjectRectTrans = d.dragObject.GetComponent<RectTransform> ();
			d.dragObjectStartAnchor = d.dragObjectRectTrans.anchoredPosition;
			// listenerAdded stops repeated builds from adding duplicate click listeners, while the
			// cached positions are still refreshed on every call.
			if (!listenerAdded) d.button.onClick.AddListener (() => OpenCloseView (d));
		}
		listenerAdded = true;
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		// The first entry whose button or view is the pressed object, or an ancestor of it,
		// becomes the dragged entry.
		Transform t = eventData.rawPointerPress.transform;
		if (t != null)
		{
			foreach (DragStats d in dragStats)
			{
				if (t.IsChildOf(d.buttonObject.transform) || t.IsChildOf(d.dragObject.transform))
				{
					// An inactive view is first placed at its closed position and activated, so
					// the drag pulls it down from there.
					if (!d.dragObject.activeSelf)
					{
						StartView (d);
					}
					draggingDS = d;
					break;
				}
			}

			if (draggingDS != null && draggingDS.rollDownSound.clip != null) sC.AudioPlayerInstance.Play2DAudio(draggingDS.rollDownSound);
		}

		dragTime = Time.time;
		dragStartPos = eventData.position;
	}

	public void OnDrag(PointerEventData eventData)
	{
		// A per-event vertical delta beyond 50 counts as a flick; DragFast clears the flag after
		// 0.3 seconds, so it only matters if the drag ends soon after.
		if (eventData.delta.y > 50)
		{
			fastDragUp = true;
			StartCoroutine (DragFast ());
		}
		else if (eventData.delta.y < -50)
		{
			fastDragDown = true;
			StartCoroutine(DragFast());
		}

		if (draggingDS != null)
		{
			float delta = eventData.delta.y;
			// The view may not go lower than 50 below its open anchor. Example: anchor 0 gives
			// closedY -50; a view at -40 with delta -30 would reach -70, so delta is clamped to
			// -10.
			float closedY = draggingDS.dragObjectStartAnchor.y - 50;
			if (delta < 0) {
				if (draggingDS.dragObjectRectTrans.anchoredPosition.y + delta < closedY) {
					delta = closedY - draggingDS.dragObjectRectTrans.anchoredPosition.y;
				}
			}
			// Downward moves apply only while the view is above closedY, and upward moves always
			// apply; the button is shifted by the same amount so the two stay together.
			if ((delta < 0 && draggingDS.dragObjectRectTrans.anchoredPosition.y > closedY) || delta > 0)
			{
				draggingDS.dragObjectRectTrans.position = new Vector2(draggingDS.dragObjectRectTrans.position.x, draggingDS.dragObjectRectTrans.position.y + delta);
				draggingDS.buttonRectTrans.position = new Vector2(draggingDS.buttonRectTrans.position.x, draggingDS.buttonRectTrans.position.y + delta);
			}
		}
	}

	IEnumerator DragFast()
	{
		yield return new WaitForSeconds (0.3f);
		fastDragUp = false;
		fastDragDown = false;
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		float dist = Vector2.Distance (dragStartPos, eventData.position);

		if (draggingDS == null)
		{
			dragTime = 0;
			fastDragUp = false;
			fastDragDown = false;
			return;
		}

		// The checks run in order: an upward flick closes, a downward flick opens, and a tap
		// (under 0.8 s and under 20 units) toggles on the sign of the view's y. Otherwise the view
		// opens when y is below half its height plus endDragOffset. Example: height 800 and offset
		// 0 open the view below 400.
		if (fastDragUp)
		{
			CloseView (draggingDS);
		}
		else if (fastDragDown)
		{
			OpenView (draggingDS);
		}
		else if (Time.time - dragTime < 0.8f && dist < 20)
		{
			if (draggingDS.dragObjectRectTrans.anchoredPosition.y < 0)
			{
				CloseView (draggingDS);
			}
			else
			{
				OpenView (draggingDS);
			}
		}
		else if (draggingDS.dragObjectRectTrans.anchoredPosition.y < draggingDS.dragObjectRectTrans.rect.height / 2 + draggingDS.endDragOffset)
		{
			OpenView (draggingDS);
		}
		else
		{
			CloseView (draggingDS);
		}

		// Clearing the entry means the next drag must find its own entry in OnBeginDrag, or the
		// drag moves nothing.
		draggingDS = null;
		dragTime = 0;
		fastDragUp = false;
		fastDragDown = false;
	}

	void StartView(DragStats stats)
	{
		// The closed position is the view's own height plus dragObjectClosedYOffset;
		// SetAsLastSibling draws this view above its siblings.
		stats.dragObjectRectTrans.anchoredPosition = new Vector2(stats.dragObjectRectTrans.anchoredPosition.x, stats.dragObjectRectTrans.rect.height + stats.dragObjectClosedYOffset);
		stats.dragObjectRectTrans.SetAsLastSibling();//set as active view slot
		stats.dragObject.SetActive(true);
	}

	void OpenCloseView(DragStats stats)//deduce if to open or close view
	{
		if (stats.dragObject.activeSelf)
			CloseView (stats);
		else
		{
			StartView (stats);
			OpenView (stats);
		}
	}

	void OpenView(DragStats stats)
	{
		// Opening a view closes every other active view, so at most one ends up open.
		foreach (DragStats dS in dragStats)
		{
			//Close all other views
			if (dS.dragObject.activeSelf && dS != stats)
			{
				CloseView (dS);
			}
		}
		StartCoroutine(OpenViewTransition(stats));
	}

	void CloseView(DragStats stats)//close view
	{
		StartCoroutine(CloseViewTransition(stats));
	}

	public void OpenDragView(int index)
	{
		// An index at or past the array length is only logged.
		if (index < dragStats.Length)
		{
			StartView (dragStats [index]);
			OpenView (dragStats [index]);
		}
		else
		{
			Debug.Log ("The index: " + index + ", exceeds the size of dragStats");
		}
	}

	public void CloseDragView(int index)
	{
		if (index < dragStats.Length)
		{
			CloseView (dragStats [index]);
		}
		else
		{
			Debug.Log ("The index: " + index + ", exceeds the size of dragStats");
		}
	}

	public void CloseAll()
	{
		foreach (DragStats dS in dragStats)
		{
			if (dS.dragObject.activeSelf)
				CloseView (dS);
		}
	}

	IEnumerator OpenViewTransition(DragStats stats)
	{
		if (stats.rollDownSound.clip != null) sC.AudioPlayerInstance.Play2DAudio(stats.rollDownSound);

		float mTime = 0;

		while (true)
		{
			if (stats == null) yield break;

			// Doubling the unscaled delta ends the loop after about 0.5 seconds whatever
			// Time.timeScale is. Each frame lerps from the current position by a growing factor,
			// so the motion eases out before the final snap.
			mTime += Time.unscaledDeltaTime * 2;

			// The button lands just below the open view. Example: view height 800, button height
			// 100 and offset 20 give -680.
			float buttonTarget = -stats.dragObjectRectTrans.rect.height + stats.buttonRectTrans.rect.height + stats.buttonOffsetY;

			if (mTime < 1)
			{
				stats.buttonRectTrans.anchoredPosition = new Vector2(stats.buttonRectTrans.anchoredPosition.x, Mathf.Lerp(stats.buttonRectTrans.anchoredPosition.y, buttonTarget, mTime));
				stats.dragObjectRectTrans.anchoredPosition = new Vector2(stats.dragObjectRectTrans.anchoredPosition.x, Mathf.Lerp(stats.dragObjectRectTrans.anchoredPosition.y, stats.dragObjectStartAnchor.y, mTime));
			}
			else
			{
				stats.buttonRectTrans.anchoredPosition = new Vector2(stats.buttonStartAnchor.x, buttonTarget);
				stats.dragObjectRectTrans.anchoredPosition = stats.dragObjectStartAnchor;
				yield break;
			}
			yield return null;
		}
	}

	IEnumerator CloseViewTransition(DragStats stats)
	{
		if (stats.rollUpSound.clip != null) sC.AudioPlayerInstance.Play2DAudio(stats.rollUpSound);

		float mTime = 0;

		while (true)
		{
			if (stats == null) yield break;

			mTime += Time.unscaledDeltaTime * 2;

			if (mTime < 1)
			{
				stats.buttonRectTrans.anchoredPosition = new Vector2(stats.buttonRectTrans.anchoredPosition.x, Mathf.Lerp(stats.buttonRectTrans.anchoredPosition.y, stats.buttonStartAnchor.y, mTime));
				// The view lerps toward its closed position. At the end only the button snaps; the
				// view is deactivated where it stands, and StartView repositions it on the next
				// open.
				stats.dragObjectRectTrans.anchoredPosition = new Vector2(stats.dragObjectRectTrans.anchoredPosition.x, Mathf.Lerp(stats.dragObjectRectTrans.anchoredPosition.y, stats.dragObjectRectTrans.rect.height + stats.dragObjectClosedYOffset, mTime));
			}
			else
			{
				stats.buttonRectTrans.anchoredPosition = stats.buttonStartAnchor;
				stats.dragObject.SetActive(false);
				yield break;
			}
			yield return null;
		}
	}
}
