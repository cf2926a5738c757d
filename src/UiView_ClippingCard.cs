/*
 * Mini-game view of a card of numbered items that must be punched in order, with
 * quadrantScene.PostsFound as the punched count. Clicking the next item while the game runs moves
 * the hole punch onto it, and iTween's completion calls PunchItem. PunchItem raises the count,
 * refreshes the card and map, stops the game, animates the punch away and saves progress.
 * justClicked stops any second punch while this view exists.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;

public class UiView_ClippingCard : MiniGameView
{
	public int itemCount = 12;
	public HolePuncher holePunch;
	public Sprite[] punchSprites;
	public ClippingCardItem itemPrefab;
	public GridLayoutGroup grid;
	public Text endTimeText;

	public AudioClip correctClipAudio;


	private List<ClippingCardItem> clippingItems;
	private CanvasGroup canvasGroup;

	private bool justClicked;

	/// <summary>
	/// Start and OnBuildView both call BuildCard; the items are still created only once because of
	/// the null check in UpdatePostItems.
	/// </summary>
	void Start()
	{
		BuildCard ();
	}

	protected override void OnBuildView()
	{
		BuildCard ();
	}

	protected override void OnCloseView ()
	{
		Destroy (gameObject);
	}

	public void BuildCard()
	{
		canvasGroup = GetComponent<CanvasGroup> ();
		UpdatePostItems ();

	}

	public void UpdatePostItems()
	{
		// Items are created on the first call only; punchSprites needs at least itemCount entries.
		if (clippingItems == null)
		{
			clippingItems = new List<ClippingCardItem> ();
			for (int i = 0; i < itemCount; i++)
			{
				ClippingCardItem cCI = Instantiate (itemPrefab);
				cCI.transform.SetParent (grid.transform, false);
				cCI.numberLabel.text = (i + 1) + string.Empty;
				cCI.punchedImage.sprite = punchSprites [i];
				cCI.punchedImage.transform.Rotate (Vector3.forward, Random.Range (-0.15f, 0.2f));
				cCI.clippingCardView = this;
				clippingItems.Add (cCI);
			}
		}

		for (int i = 0; i < itemCount; i++)
		{
			ClippingCardItem cCI = clippingItems [i];
			// Items below PostsFound are punched, and the item at that index is marked as the next
			// one to punch unless a punch has already happened.
			if (i < SceneController.Instance.uiMenu.quadrantScene.PostsFound)
			{
				cCI.Punch ();
			}

			if (i == SceneController.Instance.uiMenu.quadrantScene.PostsFound && !justClicked)
			{
				cCI.nextUpToPunch = true;
			}
		}

		foreach (MiniGameData m in SceneController.Instance.MiniGameProgression)
		{
			if (m is ClippingGameData)
			{
				ClippingGameData cM = m as ClippingGameData;
				if (cM.orienteeringOver)
				{
					// 63900 seconds are added to the stored time before it is shown as
					// hours:minutes. Example: 600 gives 64500 s, shown as 17:55.
					int seconds = cM.time + 63900;
					System.TimeSpan t = System.TimeSpan.FromSeconds(seconds);
					int hours = t.Hours < 24 ? t.Hours : t.Hours - 24;
					string answer = hours + ":" + t.Minutes;
					endTimeText.text = answer;
				}
				// Only the first ClippingGameData entry is checked.
				break;
			}
		}
	}


	public void EndDrag()
	{
		foreach(ClippingCardItem cCI in clippingItems)
		{
			cCI.HideHover ();
		}
	}

	public void ItemClicked(ClippingCardItem clickedItem)
	{
		if (isGameRunning)
		{
			if (clickedItem.nextUpToPunch)
			{
				holePunch.isInteractable = false;
				holePunch.anim.Stop ();
				Vector3 nV = new Vector3 (clickedItem.transform.position.x, clickedItem.transform.position.y, clickedItem.transform.position.z);
				// When the move ends, iTween calls PunchItem on this object with the clicked item.
				iTween.MoveTo(holePunch.gameObject, iTween.Hash("position", nV, "time", 1f, "easetype", iTween.EaseType.easeOutCubic, "oncomplete", "PunchItem", "oncompleteparams", clickedItem, "oncompletetarget", gameObject));
			}
		}
	}

	public void PunchItem(ClippingCardItem item)
	{
		// justClicked ensures one punch per view, even if a second move completes.
		if (justClicked)
			return;

		holePunch.isInteractable = false;
		justClicked = true;
		SceneController.Instance.uiMenu.quadrantScene.PostsFound += 1;
		item.Punch ();
		UpdatePostItems ();
		SceneController.Instance.uiMenu.mapView.UpdateMap ();
		StopGame (true);
		StartCoroutine (AnimatePuncherOut ());

		AppProgressionManager.SaveGameProgress (true);
	}

	IEnumerator AnimatePuncherOut()
	{
		holePunch.image.sprite = holePunch.puncherPunch;
		SceneController.Instance.AudioPlayerInstance.Play2DAudio (correctClipAudio);
		yield return new WaitForSeconds (0.2f);
		iTween.MoveBy(holePunch.gameObject, iTween.Hash("x", 500, "time", 1f, "easetype", iTween.EaseType.easeOutCubic));
	}

	public override void OnMiniGameStart()
	{
		// The card takes clicks only while the mini game runs.
		canvasGroup.blocksRaycasts = true;
		holePunch.gameObject.SetActive (true);
	}

	public override void OnMiniGameEnd()
	{
		canvasGroup.blocksRaycasts = false;
		holePunch.ReturnToStart ();
		holePunch.gameObject.SetActive (false);
	}

	public void EnableHelp(float waitTime)
	{
		StartCoroutine (EnableHelpWait (waitTime));
	}

	IEnumerator EnableHelpWait(float waitTime)
	{
		yield return new WaitForSeconds (waitTime);
		// After the wait, the next item shows its hint effect if the game is still running;
		// PostsFound must be below the number of items.
		if (isGameRunning && clippingItems [SceneController.Instance.uiMenu.quadrantScene.PostsFound] != null)
			clippingItems [SceneController.Instance.uiMenu.quadrantScene.PostsFound].ShowEffect ();
	}
}
