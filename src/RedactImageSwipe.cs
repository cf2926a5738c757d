/*
 * Makes every tiled Image in this object's hierarchy swipeable and sends a PlayMaker event once
 * all of them have been swiped. It can also send the event after the first swipe, when
 * RedactSwipe.End calls EventAfterFirst.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RedactImageSwipe : MonoBehaviour
{
	[HideInInspector]
	public List<Image> redactImages;

	private int numberOfRedacts;

	[HideInInspector]
	private int redactedCount;

	public PlayMakerFSM playMakerFSM;

	public string playMakerEvent = "NEXT";

	private bool ended;

	public bool sendEventAfterFirstSwipe;

	[HideInInspector]
	public bool eventSent;

	private void Start()
	{
		// The Tiled type marks an Image as a redaction bar; each one adds to the total
		// UpdateRedact waits for.
		foreach (Transform item in base.gameObject.GetComponentsInChildren<Transform>())
		{
			if ((bool)item.GetComponent<Image>() && item.GetComponent<Image>().type == Image.Type.Tiled)
			{
				numberOfRedacts++;
				redactImages.Add(item.GetComponent<Image>());
			}
		}
		foreach (Image redactImage in redactImages)
		{
			redactImage.gameObject.AddComponent<RedactSwipe>();
		}
	}

	public void EventAfterFirst()
	{
		if (playMakerFSM != null)
		{
			playMakerFSM.SendEvent(playMakerEvent);
		}
	}

	public void UpdateRedact()
	{
		redactedCount++;
		// The event is sent once; ended blocks later calls.
		if (numberOfRedacts <= redactedCount && !ended && playMakerFSM != null)
		{
			playMakerFSM.SendEvent(playMakerEvent);
			ended = true;
		}
	}
}
