/*
 * Hides spans of a UI Text marked by pairs of "<r>" tags behind bar images from the app settings,
 * and reports once all bars are swiped. DoStart hides the text and starts Init, which strips the
 * markers into index pairs and has InstantiateAndPosition place one bar per laid-out line of each
 * span. UpdateA polls every frame for a fade request and for numberOfRedacts reaching
 * redactsSwiped, which is not changed in this class. DoCanUnRedact later makes existing bars
 * swipeable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Redact : MonoBehaviour {

	public bool startAtStart = true;

	public bool startFaded;

	private UnityEngine.UI.Text textC;

	private TextGenerator textGen;

	private List<Image> redactSprites;

	private float ratioWidth;

	private float ratioHeight;

	/// <summary>
	/// Reference resolution; the screen size is divided by these to get ratioWidth and ratioHeight.
	/// </summary>
	private float screenWidthDefault = 800f;
	private float screenHeightDefault = 600f;
	
	[HideInInspector]
	public List<int> firsts = new List<int>();

	[HideInInspector]
	public List<int> seconds = new List<int>();

	private string keyword = "<r>";

	[HideInInspector]
	public List<int> toRemove;

	private Color startColor;
	[HideInInspector]
	public bool fadeOut;

	private bool fading;

	[HideInInspector]
	public List<Image> redactImgs;

	[HideInInspector]
	public bool canUnRedact;

	private Image unRedactImg;

	/// <summary>
	/// Random jitter range, in text-generator units, applied to each bar corner.
	/// </summary>
	public float randomY = 2f;

	public float randomX = 7f;

	public bool unRedactAlways;

	[HideInInspector]
	public int numberOfRedacts;

	[HideInInspector]
	public int redactsSwiped;

	private bool removed;

	public PlayMakerFSM pMFSM;
	public string pMEvent = "NEXT";

	[HideInInspector]
	public StorySet currentUnredactingSS;

	private Image unRedactStartImage;

	[HideInInspector]
	public UiView_StorySet storySetView;

	private AppMaster aM;

	private AppSettings aS;

	[Header("Local HitBox size")]

	public bool useLocalRedactHitBoxSize;

	/// <summary>
	/// Applied to the swipe-start bar's hit box; right and top are negated, so negative values in
	/// all four grow the box outward on every side.
	/// </summary>
	[Tooltip("Should be a negative value or zero")]
	[HideInInspector]
	public float leftOffset;
	[Tooltip("Should be a negative value or zero")]
	[HideInInspector]
	public float topOffset;
	[Tooltip("Should be a negative value or zero")]
	[HideInInspector]
	public float rightOffset;
	[Tooltip("Should be a negative value or zero")]
	[HideInInspector]
	public float bottomOffset;

	void Start()
	{
		if (startAtStart)
		{
			DoStart();
		}
	}

	public void DoStart()
	{
		aM = AppMaster.Instance;
		aS = aM.settings;

		if (unRedactAlways)
		{
			canUnRedact = true;
		}

		unRedactImg = aS.unRedactImage;
		redactSprites = aS.redactImages;
		textC = GetComponent<Text>();
		
		// Text without any marker is left visible and gets no bars.
		if (textC.text.Contains(keyword))
		{
			if (!startFaded)
			{
				startColor = textC.color;
				textC.color = new Color(0,0,0,0);
			}

			StartCoroutine(Init(false));

			// Assigned after the coroutine starts, but Init waits for the end of the frame before
			// reading it.
			textGen = textC.cachedTextGenerator;
		}

		StartCoroutine(UpdateA());
	}

	IEnumerator UpdateA()
	{
		yield return new WaitForSeconds(0.1f);

		while (true)
		{
			if (fadeOut)
			{
				if (!fading)
				{
					StartCoroutine(FadeOut());
					fadeOut = false;
				}
			}

			// With no bars both counts are zero, so this fires on the first check; removed keeps
			// it to a single notification.
			if (numberOfRedacts == redactsSwiped)
			{
				if (!removed)
				{
					if (storySetView != null)
					{
						// Reports a swipe only when at least one bar existed.
						bool swiped = numberOfRedacts > 0 ? true : false;
						storySetView.DidUnRedact(swiped);

					}
					if (pMFSM)
					{
						pMFSM.SendEvent(pMEvent);
					}
					removed = true;
				}
			}

			yield return null;
		}
	}

	private bool newVisRedacted;

	public IEnumerator Init(bool newVis)
	{
		yield return new WaitForEndOfFrame();

		string newText = string.Empty;

		// With newVis only the first call takes the visible part of the text; later calls leave
		// newText empty.
		if (newVis)
		{
			if (!newVisRedacted)
			{
				newVisRedacted = true;
				newText = textC.text.Substring(0, textGen.characterCountVisible);
			}
		}
		else
		{
			if (textGen.characterCountVisible < textC.text.Length)
			{
				newText = textC.text;
			}
			else
			{
				newText = textC.text;
			}
		}
		
		bool go = false;

		if (!go)
		{
			// The loop bound is re-read after each removal. Example: "a <r>b<r> c" finds 2,
			// becomes "a b<r> c", then finds 3, leaving firsts = [2, 3] and text "a b c".
			for (int i = 0; i < newText.Length - 2; i++)
			{
				if (newText[i].ToString() + newText[i + 1].ToString() + newText[i + 2].ToString() == keyword)
				{
					firsts.Add(i);
					newText = newText.Remove(i, keyword.Length);
				}
			}
		}
		
		// Odd entries are closing markers: they go to seconds and their positions to toRemove, so
		// [2, 3] becomes firsts [2], seconds [3].
		for (int i = 0; i < firsts.Count; i++)
		{
			if (i % 2 == 1)
			{
				seconds.Add(firsts[i]);
				toRemove.Add(i);
			}

			if (i == firsts.Count - 1)
			{
				go = true;
			}
		}

		if(go)
		{
			// Removes from the back so earlier removals do not shift the remaining positions.
			for(int i = toRemove.Count - 1; i > -1; i--)
			{
				firsts.RemoveAt(toRemove[i]);
			}
		}

		textC.text = newText;

		if (!startFaded)
		{
			// Forces a layout pass so the generator's lines and vertices match the stripped text
			// before bars are measured.
			Canvas.ForceUpdateCanvases();

			for (int i = 0; i < seconds.Count; i++)
			{
				InstantiateAndPosition(firsts[i], seconds[i], false);
			}
		}
	}


	void InstantiateAndPosition(int start, int end, bool newVis)
	{
		// A 1600x1200 screen gives ratios of 2 and 2.
		ratioWidth = Screen.width / screenWidthDefault;
		ratioHeight = Screen.height / screenHeightDefault;

		int startIndex = start;
		int endIndex = end;

		bool gotStart = false;
		bool gotEnd = false;
		bool gotFirst = false;
		bool gotLast = false;

		int firstFound = 0;
		int lastFound = 0;

		textC.color = startColor;

		if (textGen != null)
		{
			// firstFound is the line holding start: the line beginning exactly there, the line
			// before the first line beginning after it, 0 for one-line text, or the last line when
			// start lies beyond its beginning; lastFound is chosen the same way for end.
			if (textGen.lines.Count > 0)
			{
				for (int i = 0; i < textGen.lines.Count; i++)
				{
					if (textGen.lines.Count > 1)
					{
						if (startIndex == textGen.lines[i].startCharIdx)
						{
							gotStart = true;
							firstFound = i;
						}
						else if (startIndex < textGen.lines[i].startCharIdx)
						{
							if (!gotStart)
							{
								gotStart = true;
								firstFound = i - 1;
							}
						}
					}
					else
					{
						gotStart = true;
						firstFound = 0;
					}

					if (endIndex < textGen.lines[i].startCharIdx)
					{
						if (!gotEnd)
						{
							gotEnd = true;
							lastFound = i - 1;
						}
					}

					if (endIndex > textGen.lines[textGen.lines.Count - 1].startCharIdx)
					{
						if (!gotLast)
						{
							gotLast = true;
							lastFound = textGen.lines.Count - 1;
						}
					}

					if (startIndex > textGen.lines[textGen.lines.Count - 1].startCharIdx)
					{
						if (!gotFirst)
						{
							gotFirst = true;
							firstFound = textGen.lines.Count - 1;
						}
					}
				}
			}

			int distance = lastFound - firstFound;

			// A span on two or more lines is cut per line: first from start to the character
			// before the next line, middle lines whole, last from its line start to end.
			for (int i = 0, lines = distance + 1; i < lines; i++)
			{
				if (lines == 2)
				{
					if (i == 0)
					{
						startIndex = start;
						endIndex = textGen.lines[firstFound + 1].startCharIdx - 1;
					}
					else if (i != 0)
					{
						startIndex = textGen.lines[lastFound].startCharIdx;
						endIndex = end;
					}
				}
				else if (lines > 2)
				{
					if (i == 0)
					{
						startIndex = start;
						endIndex = textGen.lines[firstFound + 1].startCharIdx - 1;
					}
					else if (i + 1 != lines)
					{
						startIndex = textGen.lines[firstFound + i].startCharIdx;

						if (firstFound + i + 1 < textGen.lines.Count)
						{
							endIndex = textGen.lines[firstFound + i + 1].startCharIdx - 1;
						}
						else
						{
							endIndex = end;
						}
					}
					else if (i + 1 == lines)
					{
						startIndex = textGen.lines[lastFound].startCharIdx;
						endIndex = end;
					}
				}

				// Clips a piece that runs past the visible characters when the text is truncated.
				if (endIndex > textGen.characterCountVisible && startIndex < textGen.characterCountVisible)
				{
					endIndex = textGen.characterCountVisible;
				}
				
				if (startIndex > textGen.characterCountVisible)
				{
					// A piece starting past the visible text is collapsed to zero length so it is
					// skipped below.
					if (!newVis)
					{
						endIndex = 0;
						startIndex = 0;
					}
					else
					{
						numberOfRedacts--;
					}
				}

				// Zero-length pieces are skipped; each other piece counts as one bar toward
				// numberOfRedacts.
				if (startIndex == endIndex)
				{
					continue;
				}
				else
				{
					numberOfRedacts++;
				}

				Image childImage = null;

				// When swipeable, every piece of the first span (start is the span start, not the
				// piece start) gets the unRedact image; other spans and non-swipeable text get a
				// random redact sprite.
				if (canUnRedact && start != firsts[0])
				{
					childImage = Instantiate(redactSprites[Random.Range(0, redactSprites.Count)], Vector3.zero, Quaternion.identity) as Image;
				}

				if (!canUnRedact)
				{
					childImage = Instantiate(redactSprites[Random.Range(0, redactSprites.Count)], Vector3.zero, Quaternion.identity) as Image;
				}

				if (canUnRedact && start == firsts[0])
				{
					childImage = Instantiate(unRedactImg, Vector3.zero, Quaternion.identity);

					if (useLocalRedactHitBoxSize)
					{
						RedactHitBox hitBox = childImage.GetComponentInChildren<RedactHitBox>();

						if (hitBox != null)
						{
							RectTransform hitBoxTransform = hitBox.GetComponent<RectTransform>();

							if (hitBoxTransform != null)
							{
								hitBoxTransform.offsetMin = new Vector2(leftOffset, bottomOffset);
								hitBoxTransform.offsetMax = new Vector2(-rightOffset, -topOffset);
							}
						}
					}
				}

				if (canUnRedact)
				{
					childImage.gameObject.AddComponent<RedactSwipe>();
				}

				// The last piece of the first span is remembered for DoCanUnRedact.
				if (start == firsts[0])
				{
					unRedactStartImage = childImage;
				}

				redactImgs.Add(childImage);

				childImage.transform.SetParent(transform);
				// First among the children, so later children draw over it.
				childImage.transform.SetAsFirstSibling();
				// Filled from the right, so lowering fillAmount in FadeOut shrinks the bar toward
				// its right edge.
				childImage.type = Image.Type.Filled;
				childImage.fillMethod = Image.FillMethod.Horizontal;
				childImage.fillOrigin = (int)Image.OriginHorizontal.Right;
				RectTransform temp = childImage.GetComponent<RectTransform>();
				// A square of fontSize * 45 is set first; its rect size is then multiplied by the
				// piece's character count and the screen ratios.
				temp.sizeDelta = new Vector2(textC.fontSize * 45, textC.fontSize * 45);

				float aspectMult = 1f;

				// Wide screens such as 16:9 (1.78) use 0.9, 16:10 or 3:2 use 1, narrower screens
				// such as 4:3 use 1.2.
				if (Camera.main.aspect >= 1.7f)
				{
					aspectMult = 0.9f;
				}
				else if (Camera.main.aspect >= 1.5f)
				{
					aspectMult = 1f;
				}
				else
				{
					aspectMult = 1.2f;
				}

				childImage.GetComponent<RectTransform>().sizeDelta = new Vector2((endIndex - startIndex) * temp.rect.width * ratioWidth * aspectMult, temp.rect.height * ratioHeight);

				// The generator stores four vertices per character; index * 4 and index * 4 + 2
				// are the first and third vertices of the start and end characters, each jittered.
				Vector2 topLeft = new Vector2(textGen.verts[startIndex * 4].position.x - Random.Range(-randomX, randomX), textGen.verts[startIndex * 4].position.y - Random.Range(-randomY, randomY));
				Vector2 bottomLeft = new Vector2(textGen.verts[startIndex * 4 + 2].position.x - Random.Range(-randomX, randomX), textGen.verts[startIndex * 4 + 2].position.y + Random.Range(-randomY, randomY));
				Vector2 topRight = new Vector2(textGen.verts[endIndex * 4].position.x - Random.Range(-randomX, randomX), textGen.verts[endIndex * 4].position.y - Random.Range(-randomY, randomY));
				Vector2 bottomRight = new Vector2(textGen.verts[endIndex * 4 + 2].position.x - Random.Range(-randomX, randomX), textGen.verts[endIndex * 4 + 2].position.y - Random.Range(-randomY, randomY));

				Vector3 left = (topLeft + bottomLeft) / 2f;
				Vector3 right = (topRight + bottomRight) / 2f;

				Vector3 middle = right - left;

				// The bar is centred halfway between the midpoints of its left and right edges.
				Vector3 position = left + (middle * 0.5f);

				float aspectSub = 1f;

				if (Camera.main.aspect >= 1.7f)
				{
					aspectSub = 1.35f;
				}
				else if (Camera.main.aspect >= 1.5f)
				{
					aspectSub = 1.2f;
				}
				else
				{
					aspectSub = 1f;
				}

				// Generator positions are scaled back by the screen ratios, x is stretched by
				// aspectSub, and the result is taken from this object's local space to world
				// space.
				childImage.transform.position = transform.TransformPoint(new Vector2((position.x / ratioWidth) * aspectSub, position.y / ratioHeight));
			}
		}
	}

	public IEnumerator FadeOut()
	{
		// fading stops UpdateA from starting a second fade while this one runs.
		fading = true;

		bool onOff = true;

		float mTime = 0f;

		yield return new WaitForSeconds(0.5f);

		while (onOff)
		{
			// After a 0.5 second wait, fillAmount falls from 1 to 0 over about one second of frame
			// time.
			if (mTime < 1f)
			{
				mTime += Time.deltaTime;

				for (int i = 0; i < redactImgs.Count; i++)
				{
					redactImgs[i].GetComponent<Image>().fillAmount = Mathf.Lerp(1f, 0f, mTime);
				}
			}
			else { onOff = false; fading = false; }
			yield return null;
		}
		yield return null;
	}

	/// <summary>
	/// Records the story set before enabling swiping; the overload below skips that.
	/// </summary>
	public void CanUnRedact(StorySet story)
	{
		currentUnredactingSS = story;
		DoCanUnRedact();
	}
	public void CanUnRedact()
	{
		DoCanUnRedact();
	}

	/// <summary>
	/// Every bar without a RedactSwipe gets one, except the swipe-start bar, which is replaced by a
	/// fresh unRedact image.
	/// </summary>
	private void DoCanUnRedact()
	{
		canUnRedact = true;

		// A copy is walked, since the swipe-start bar is replaced in the list.
		foreach (Image i in new List<Image>(redactImgs))
		{
			if (!i.gameObject.GetComponent<RedactSwipe>())
			{
				if (i == unRedactStartImage)
				{
					Vector3 oldPos = (i as Image).rectTransform.position;
					Vector2 oldSize = (i as Image).rectTransform.sizeDelta;
					
					// The replacement goes into the same list slot, keeping bar order, and copies
					// the old position and size.
					int index = redactImgs.IndexOf(i as Image);

					Destroy(i.gameObject);

					Image img = Instantiate(AppMaster.Instance.settings.unRedactImage, Vector3.zero, Quaternion.identity);
					
					if (useLocalRedactHitBoxSize)
					{
						RedactHitBox hitBox = img.GetComponentInChildren<RedactHitBox>();

						if (hitBox != null)
						{
							RectTransform hitBoxTransform = hitBox.GetComponent<RectTransform>();

							if (hitBoxTransform != null)
							{
								hitBoxTransform.offsetMin = new Vector2(leftOffset, bottomOffset);
								hitBoxTransform.offsetMax = new Vector2(-rightOffset, -topOffset);
							}
						}
					}


					redactImgs[index] = img;

					img.type = Image.Type.Filled;
					img.fillMethod = Image.FillMethod.Horizontal;
					img.fillOrigin = (int)Image.OriginHorizontal.Right;
					img.transform.SetParent(transform);
					img.transform.SetAsFirstSibling();
					img.GetComponent<RectTransform>().sizeDelta = oldSize;
					img.transform.position = oldPos;

					img.gameObject.AddComponent<RedactSwipe>();					
				}
				else
				{
					i.gameObject.AddComponent<RedactSwipe>();
				}
			}
		}
	}
}
