/*
 * Turns on vertical scrolling and a scroll arrow only when the scroll content is taller than
 * rectHeight. The check runs at the end of a frame so layout has updated, and shorter content is
 * snapped back to anchored position (0, 0). CheckRectChanges stops any pending check it started
 * before starting a new one, and a UiDragWithScroll on the object is then told to recheck.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ScrollCheck : MonoBehaviour
{
	public ScrollRect scrollRect;

	public GameObject scrollArrowImage;

	public float rectHeight = 600f;

	private Coroutine coroutine;

	private void Start()
	{
		StartCoroutine(RectChanges());
	}

	private void ScrollChecking()
	{
		if (scrollRect.content.rect.height > rectHeight)
		{
			scrollRect.vertical = true;
			if (scrollArrowImage != null)
			{
				scrollArrowImage.SetActive(true);
			}
		}
		else
		{
			scrollRect.vertical = false;
			if (scrollArrowImage != null)
			{
				scrollArrowImage.SetActive(false);
			}
			scrollRect.content.anchoredPosition = new Vector2(0f, 0f);
		}
	}

	public void CheckRectChanges()
	{
		if (coroutine != null)
		{
			StopCoroutine(coroutine);
		}
		coroutine = StartCoroutine(RectChanges());
	}

	private IEnumerator RectChanges()
	{
		yield return new WaitForEndOfFrame();
		ScrollChecking();
		if ((bool)GetComponent<UiDragWithScroll>())
		{
			StartCoroutine(GetComponent<UiDragWithScroll>().CheckScroll());
		}
	}
}
