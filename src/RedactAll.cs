/*
 * Covers a UI Text with swipeable redaction bars, one per rendered line, and reports when they
 * have all been swiped away. DoStart runs from Start unless startAtStart is off. It hides the text
 * and waits a frame so the text generator has laid out the characters. The bars are then sized and
 * placed from the generator's per-character vertices, and the text gets its colour back.
 * RedactSwipe calls UpdateRedact as each bar is cleared; the last one triggers the story callback
 * and a PlayMaker event. CanUnRedact makes existing bars swipeable later, and ResetRedaction
 * destroys the bars so DoStart can build them again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RedactAll : MonoBehaviour
{
	/// <summary>
	/// When true, DoStart leaves the text colour alone and FinishInitNextFrame creates no bars.
	/// </summary>
	public bool startFaded;

	private Text textC;

	private TextGenerator textGen;

	/// <summary>
	/// Prefab lists from AppSettings. One prefab is picked at random per line, from the NoHit list
	/// when useForCredits is set.
	/// </summary>
	private List<Image> redactSprites;

	private List<Image> redactSpritesNoHit;

	/// <summary>
	/// Reference resolution. Screen size divided by these gives ratioWidth and ratioHeight; a
	/// 1600×1200 screen gives 2 and 2.
	/// </summary>
	private float screenWidthDefault = 800f;

	private float screenHeightDefault = 600f;

	private float ratioWidth;

	private float ratioHeight;

	private Color startColor;

	[HideInInspector]
	public bool canUnRedact;

	private Image unRedactImg;

	public bool unRedactAlways;

	[HideInInspector]
	public int numberOfRedacts;

	[HideInInspector]
	private int redactsSwiped;

	private bool removed;

	public bool startAtStart = true;

	public PlayMakerFSM pMFSM;

	[HideInInspector]
	public StorySet currentUnredactingSS;

	[HideInInspector]
	public List<int> firsts = new List<int>();

	[HideInInspector]
	public List<int> seconds = new List<int>();

	public float randomY = 2f;

	public float randomX = 7f;

	[TooltipAttribute("This will put the redaction images below the text and ignore layout")]
	public bool useForCredits;

	/// <summary>
	/// Bar of the range starting at firsts[0]. It is reassigned for every line of that range, so it
	/// ends as the range's last bar, the one DoCanUnRedact swaps.
	/// </summary>
	private Image unRedactStartImage;

	[HideInInspector]
	public UiView_ESection eSection;

	/// <summary>
	/// Every bar this component created; ResetRedaction destroys them and clears the list.
	/// </summary>
	private List<Image> redactImgs = new List<Image>();

	private AppMaster aM;

	private AppSettings aS;

	public string pMEvent = "NEXT";

	private void Start()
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
		unRedactImg = aS.unRedactImageESection;
		redactSprites = aS.redactImages;
		redactSpritesNoHit = aS.redactImagesNoHit;
		textC = GetComponent<Text>();
		if (!startFaded)
		{
			startColor = textC.color;
			// The text stays fully transparent until InstantiateAndPosition restores startColor,
			// so it isn't seen before its bars.
			textC.color = new Color(0f, 0f, 0f, 0f);
		}
		// The layout generator is tried first; FinishInitNextFrame falls back to
		// cachedTextGenerator if the layout one produced no characters.
		textGen = textC.cachedTextGeneratorForLayout;
		StartCoroutine(FinishInitNextFrame());
	}

	private IEnumerator FinishInitNextFrame()
	{
		// Waiting one frame lets the Text fill its generators before characterCount, lines and
		// verts are read.
		yield return 0;
		if (textC.text.Length > 0 && textGen.characterCount == 0)
		{
			textGen = textC.cachedTextGenerator;
		}
		string tempStr = GetComponent<Text>().text;
		firsts.Add(0);
		seconds.Add(tempStr.Length);
		if (!startFaded)
		{
			for (int i = 0; i < seconds.Count; i++)
			{
				InstantiateAndPosition(firsts[i], seconds[i]);
			}
		}
	}

	public void UpdateRedact()
	{
		// Called by RedactSwipe once per cleared bar. The removed flag makes the completion block
		// run at most once until ResetRedaction.
		redactsSwiped++;
		if (numberOfRedacts == redactsSwiped && !removed)
		{
			aM.StorySetButtonUnRedacted.Add(currentUnredactingSS);
			if (currentUnredactingSS != null && eSection != null)
			{
				CallBack();
			}
			if ((bool)pMFSM)
			{
				pMFSM.SendEvent(pMEvent);
			}
			removed = true;
		}
	}

	private void InstantiateAndPosition(int start, int end)
	{
		ratioWidth = (float)Screen.width / screenWidthDefault;
		ratioHeight = (float)Screen.height / screenHeightDefault;
		int startIndex = start;
		int endIndex = end;
		int countOffsetStart = 1;
		textC.color = startColor;
		if (textGen == null)
		{
			return;
		}
		if (textGen.lines.Count <= 0)
		{
			Debug.Log("No lines in the cachedTextGenerator");
			return;
		}
		// Each generator line gets its own character span. With lines starting at 0, 12 and 25 and
		// 30 characters in all, the spans are 0–11, 12–24 and 25–29. Only the first line uses
		// start; the others take their bounds from line start indices, and a single line spans 0
		// to characterCount − 1.
		int count = textGen.lines.Count;
		for (int j = 0; j < count; j++)
		{
			if (count >= 2)
			{
				if (j == 0)
				{
					startIndex = start;
					endIndex = textGen.lines[countOffsetStart].startCharIdx - 1;
				}
				else if (j != 0 && j + 1 != count)
				{
					startIndex = textGen.lines[countOffsetStart + j - 1].startCharIdx;
					endIndex = textGen.lines[countOffsetStart + j].startCharIdx - 1;
				}
				else if (j + 1 == count)
				{
					startIndex = textGen.lines[textGen.lines.Count - 1].startCharIdx;
					endIndex = textGen.characterCount - 1;
				}
			}
			else if (count < 2)
			{
				startIndex = 0;
				endIndex = textGen.characterCount - 1;
			}
			// A span whose first and last index coincide gets no bar.
			if (startIndex == endIndex)
			{
				continue;
			}
			Image image = null;
			// With canUnRedact on, the range starting at firsts[0] gets the unRedactImageESection
			// prefab and other ranges a random bar. With it off, every line gets a random bar.
			if (canUnRedact && start != firsts[0])
			{
				if (useForCredits)
				{
					image = UnityEngine.Object.Instantiate(redactSpritesNoHit[UnityEngine.Random.Range(0, redactSpritesNoHit.Count)], Vector3.zero, Quaternion.identity);
				}
				else
				{
					image = UnityEngine.Object.Instantiate(redactSprites[UnityEngine.Random.Range(0, redactSprites.Count)], Vector3.zero, Quaternion.identity);
				}
			}
			else if (!canUnRedact)
			{
				if (useForCredits)
				{
					image = UnityEngine.Object.Instantiate(redactSpritesNoHit[UnityEngine.Random.Range(0, redactSpritesNoHit.Count)], Vector3.zero, Quaternion.identity);
				}
				else
				{
					image = UnityEngine.Object.Instantiate(redactSprites[UnityEngine.Random.Range(0, redactSprites.Count)], Vector3.zero, Quaternion.identity);
				}
			}
			else if (canUnRedact && start == firsts[0])
			{
				image = UnityEngine.Object.Instantiate(unRedactImg, Vector3.zero, Quaternion.identity);
			}
			// RedactSwipe makes the bar react to drags and report to UpdateRedact. Without it the
			// bar stays put until DoCanUnRedact adds one.
			if (canUnRedact)
			{
				image.gameObject.AddComponent<RedactSwipe>();
			}
			if (start == firsts[0])
			{
				unRedactStartImage = image;
			}
			numberOfRedacts++;
			redactImgs.Add(image);
			Transform transform = image.transform;
			transform.SetParent(base.transform);
			// As first sibling, the bar is drawn before the text, so the text renders on top of
			// it.
			transform.SetAsFirstSibling();
			image.type = Image.Type.Tiled;
			image.fillMethod = Image.FillMethod.Horizontal;
			image.fillOrigin = 1;
			RectTransform baseRect = image.GetComponent<RectTransform>();
			// The base size is 50 by 45 units per point of font size, using the best-fit size when
			// the Text resizes. Font size 20 gives 1000 by 900.
			if (!textC.resizeTextForBestFit)
			{
				baseRect.sizeDelta = new Vector2(textC.fontSize * 50, textC.fontSize * 45);
			}
			else
			{
				int fontSizeUsedForBestFit = textC.cachedTextGenerator.fontSizeUsedForBestFit;
				baseRect.sizeDelta = new Vector2(fontSizeUsedForBestFit * 50, fontSizeUsedForBestFit * 45);
			}
			// Width factor set by camera aspect: 16:9 (1.78) gives 0.9, 16:10 (1.6) gives 1, and
			// 4:3 (1.33) gives 1.2.
			float widthScale = 1f;
			if (Camera.main.aspect >= 1.7f)
			{
				widthScale = 0.9f;
			}
			else if (Camera.main.aspect >= 1.5f)
			{
				widthScale = 1f;
			}
			else
			{
				widthScale = 1.2f;
			}
			// Width is the span length in characters times the base rect width, ratioWidth and the
			// aspect factor. Height is the base height times ratioHeight.
			image.GetComponent<RectTransform>().sizeDelta = new Vector2((float)(endIndex - startIndex) * baseRect.rect.width * ratioWidth * widthScale, baseRect.rect.height * ratioHeight);
			// Each character has four vertices, and index*4 and index*4+2 are opposite corners, so
			// their midpoint is the character's centre. Each corner is shifted by up to randomX
			// horizontally and randomY vertically.
			Vector2 startTop = new Vector2(textGen.verts[startIndex * 4].position.x - UnityEngine.Random.Range(0f - randomX, randomX), textGen.verts[startIndex * 4].position.y - UnityEngine.Random.Range(0f - randomY, randomY));
			Vector2 startBottom = new Vector2(textGen.verts[startIndex * 4 + 2].position.x - UnityEngine.Random.Range(0f - randomX, randomX), textGen.verts[startIndex * 4 + 2].position.y + UnityEngine.Random.Range(0f - randomY, randomY));
			Vector2 endTop = new Vector2(textGen.verts[endIndex * 4].position.x - UnityEngine.Random.Range(0f - randomX, randomX), textGen.verts[endIndex * 4].position.y - UnityEngine.Random.Range(0f - randomY, randomY));
			Vector2 endBottom = new Vector2(textGen.verts[endIndex * 4 + 2].position.x - UnityEngine.Random.Range(0f - randomX, randomX), textGen.verts[endIndex * 4 + 2].position.y - UnityEngine.Random.Range(0f - randomY, randomY));
			Vector3 startCenter = (startTop + startBottom) / 2f;
			Vector3 endCenter = (endTop + endBottom) / 2f;
			Vector3 difference = endCenter - startCenter;
			// The bar's centre lies halfway between the centres of the span's first and last
			// characters.
			Vector3 center = startCenter + difference * 0.5f;
			// Horizontal position factor: 1.35 at aspect 1.7 and up, 1.2 at 1.5 and up, and 1
			// otherwise.
			float positionScale = 1f;
			if (Camera.main.aspect >= 1.7f)
			{
				positionScale = 1.35f;
			}
			else if (Camera.main.aspect >= 1.5f)
			{
				positionScale = 1.2f;
			}
			else
			{
				positionScale = 1f;
			}
			// Generator coordinates are divided by the screen ratios, stretched horizontally by
			// positionScale, and turned into world space through the text's transform.
			transform.position = base.transform.TransformPoint(new Vector2(center.x / ratioWidth * positionScale, center.y / ratioHeight));
			if (useForCredits)
			{
				image.gameObject.AddComponent<LayoutElement>().ignoreLayout = true;
				transform.SetParent(base.transform.parent);
				int siblingIndex = base.transform.GetSiblingIndex();
				if (siblingIndex > 0)
				{
					transform.SetSiblingIndex(siblingIndex - 1);
				}
				else
				{
					transform.SetAsFirstSibling();
				}
			}
		}
	}

	public void CanUnRedact(StorySet story)
	{
		currentUnredactingSS = story;
		DoCanUnRedact();
	}

	public void CanUnRedact()
	{
		DoCanUnRedact();
	}

	private void DoCanUnRedact()
	{
		// CanUnRedact may be called before DoStart has fetched AppMaster.
		if (aM == null)
		{
			aM = AppMaster.Instance;
			aS = aM.settings;
		}
		canUnRedact = true;
		for (int i = 0; i < redactImgs.Count; i++)
		{
			Image redactImg = redactImgs[i];
			// Bars that already have RedactSwipe are skipped, so repeated calls add nothing twice.
			if (!redactImg.gameObject.GetComponent<RedactSwipe>())
			{
				// The start image is swapped for aS.unRedactImage at the same position and size,
				// replacing the list entry in place.
				if (redactImg == unRedactStartImage)
				{
					Vector3 position = redactImg.rectTransform.position;
					Vector2 sizeDelta = redactImg.rectTransform.sizeDelta;
					int index = redactImgs.IndexOf(redactImg);
					UnityEngine.Object.Destroy(redactImg.gameObject);
					Image image = UnityEngine.Object.Instantiate(aS.unRedactImage, Vector3.zero, Quaternion.identity);
					redactImgs[index] = image;
					image.type = Image.Type.Tiled;
					image.fillMethod = Image.FillMethod.Horizontal;
					image.fillOrigin = 1;
					image.transform.SetParent(base.transform);
					image.transform.SetAsFirstSibling();
					// Size and world position are copied from the destroyed bar so the replacement
					// takes its place. numberOfRedacts stays unchanged because the number of bars
					// is the same.
					image.GetComponent<RectTransform>().sizeDelta = sizeDelta;
					image.transform.position = position;
					image.gameObject.AddComponent<RedactSwipe>();
				}
				else
				{
					redactImg.gameObject.AddComponent<RedactSwipe>();
				}
			}
		}
	}

	private void CallBack()
	{
		eSection.OpenStoryAfterRedact(currentUnredactingSS);
	}

	public void ResetRedaction()
	{
		// Destroying every bar and clearing the ranges lets a later DoStart build a single fresh
		// range from 0.
		foreach (Image redactImg in redactImgs)
		{
			UnityEngine.Object.Destroy(redactImg.gameObject);
		}
		// Swipe count and completion flag start afresh so a later round can complete again.
		redactsSwiped = 0;
		removed = false;
		numberOfRedacts = 0;
		redactImgs.Clear();
		firsts.Clear();
		seconds.Clear();
	}
}
