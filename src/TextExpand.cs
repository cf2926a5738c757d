using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Text expand.
/// Use to expand/contract text boxes.
/// Partner script:
/// 1) On test to see if should start expanded (public if true)
/// 2) If story/character view contract on close and remove listeners from buttons
///     then set to start contracted.
/// </summary>
[RequireComponent(typeof(LayoutElement), typeof(Text))]
public class TextExpand : MonoBehaviour
{
    public LayoutElement	layout;
	public float			startPreferredHeight = 50;
	[Tooltip("Will expand from the start is there any extra text, will not work properly if redactControlsButtons is true")]
	public bool				startExpanded;
	[Tooltip("If there is too much text, how much extra height should be allowed for auto unfolding?")]
	public float generalTrivialHeight;
	public bool				redactControlsButtons = true;
	[HideInInspector]
	public float			localTrivialHeight = -1;
	public Button			expandButton;
	public Animator			animator;
	[Tooltip("Not required, used to open/close text by clicking the text field")]
	public Button			backgroundButton;
	public GameObject		expandNewEffect;
	public ScrollCheck		scrollCheck;

	private Text			text;
	private float			trivialHeight;

	private bool			moreText;
	[HideInInspector]
	public UiView_Collectable		colView;
	[HideInInspector]
	public UiView_StorySet			storyView;
	[HideInInspector]
	public UiLink					uiLink;
	public System.Action callbackExpand;
	public System.Action callbackContract;
	public bool				expanded;
	private bool			colOpenedBefore;
	private bool            canContract = true;

	public bool				ColOpenedBefore
	{
		set { colOpenedBefore = value; }
	}

	private void Start ()
	{
		layout	= GetComponent<LayoutElement>();
		text	= GetComponent<Text>();
		StartCoroutine(PrefferedHeightTest());
	}

    /// <summary>
    /// Restores the start state for reuse; the height test runs on the given parent, so it can run
    /// even while this object is inactive.
    /// </summary>
    public void ResetLayout(MonoBehaviour parent)
    {
        layout = GetComponent<LayoutElement>();
        text = GetComponent<Text>();

        callbackContract = null;
        callbackExpand = null;

        startExpanded = true;
        startPreferredHeight = 45;
        generalTrivialHeight = 45;
        layout.preferredHeight = startPreferredHeight;
        parent.StartCoroutine(PrefferedHeightTest());
        moreText = false;
        canContract = true;
        expanded = false;
    }

	// Test if the description has more text than the buttons for description beginning
	private IEnumerator PrefferedHeightTest ()
	{
		// Text.preferredHeight is only correct after layout, so the measuring waits until the end
		// of the frame.
		yield return new WaitForEndOfFrame();
		
		// Is there a local trivial height
		if (localTrivialHeight > -1)
		{
			trivialHeight = localTrivialHeight;
		}
		else
		{
			trivialHeight = generalTrivialHeight;
		}

		// Local text as more text
		if (text.preferredHeight > startPreferredHeight + trivialHeight)
		{
			// More text
			if (!expanded)
			{
				expandButton.gameObject.SetActive(!redactControlsButtons);
			}
				
			moreText = true;
			if (backgroundButton != null)
			{
				backgroundButton.interactable = !redactControlsButtons;
				backgroundButton.onClick.RemoveAllListeners();
				backgroundButton.onClick.AddListener(ContractExpand);
			}

			if (startExpanded)
			{
				Expand (false);
			}
		}
		// Is there some internal text
		else if (text.preferredHeight > startPreferredHeight)
		{
			expandButton.gameObject.SetActive(false);
			moreText = true;
            canContract = false;

			if (!redactControlsButtons)
			{
				// if already opened, should stay open on repeat views
				if(colOpenedBefore)
				{
					layout.preferredHeight = text.preferredHeight;
					expanded = true;
				}
				else
				{
					Expand (false);
				}
			}

			if (backgroundButton != null)
			{
				// colView != null => si on est dans la vue d'un personnage
				if (colView != null)
				{
					backgroundButton.interactable = true;
					backgroundButton.onClick.RemoveAllListeners();
					backgroundButton.onClick.AddListener(PlayDialog);
				}
				else
				{
					backgroundButton.interactable = false;
					backgroundButton.onClick.RemoveAllListeners();
					backgroundButton.onClick.AddListener(ContractExpand);
				}
			}
		}
		// No more text
		else
		{
			expandButton.gameObject.SetActive(false);
			moreText = false;
			if (backgroundButton != null)
			{
				// si personnage
				if (colView != null)
				{
					backgroundButton.interactable = true;
					backgroundButton.onClick.RemoveAllListeners();
					backgroundButton.onClick.AddListener(PlayDialog);
				}
				else
				{
					backgroundButton.interactable = false;
					backgroundButton.onClick.RemoveAllListeners();
					backgroundButton.onClick.AddListener(ContractExpand);
				}
			}
		}

		// Add listener to the expand button to expand text
		expandButton.onClick.RemoveAllListeners();
		expandButton.onClick.AddListener(() => Expand(true));
	}

	// We can't do this properly until after this has been rendered which requires
	// some funky conrols set up, therefore once the var is #off, do this for the
	// local button... and do it quickly.
	public void UnRedact()
	{
		redactControlsButtons = false;
		StartCoroutine(PrefferedHeightTest());
	}

	// Expand the text window
	public void Expand (bool withSound)
	{
		// Callback event
		if (callbackExpand != null)
		{
			callbackExpand();
		}

		// Can't expand if no more text
		if (!moreText)
		{
			return;
		}

		// Expand the text to show
		layout.preferredHeight = text.preferredHeight;
		expandButton.gameObject.SetActive(false);

		// Play sound and remove expand effect
		if (withSound)
		{
			SceneController.Instance.AudioPlayerInstance.Play2DAudio(AppMaster.Instance.settings.descriptionExpandSound);
		}

		if (expandNewEffect != null)
		{
			expandNewEffect.SetActive(false);
		}

		// Check scroll rect if set
		if (scrollCheck != null)
		{
			scrollCheck.CheckRectChanges();
		}

		// Tell character view that description has been seen
		if(colView != null)
		{
			colView.DescriptionSeen();
		}

		// Tell story view that description has been seen
		if(storyView != null)
		{
			storyView.DescriptionSeen();
		}

		if (uiLink != null)
		{
			uiLink.ShowLinks(true);
		}

		if (animator != null)
		{
			animator.enabled = false;
		}

		expanded = true;
	}

	// Contract the text window
	public void Contract ()
	{
		// Can't contract if there is no more text to see
		if (!moreText)
		{
			return;
		}

        if(!canContract)
        {
            return;
        }

		// Contract the text window
		layout.preferredHeight = startPreferredHeight;
		expandButton.gameObject.SetActive(true);
		
		// Play the sound as we don't want to pass the PlayerPrefType.SOUND param
		SceneController.Instance.AudioPlayerInstance.Play2DAudio(AppMaster.Instance.settings.descriptionContractSound);

		// Check scroll rect if set and active
		if (scrollCheck != null && this.gameObject.activeInHierarchy)
		{
			scrollCheck.CheckRectChanges();
		}

		if (uiLink != null)
		{
			uiLink.ShowLinks(false);
		}

		// Callback event
		if (callbackContract != null)
		{
			callbackContract();
		}
	}

	// Expand or contract control box
	private void ContractExpand ()
	{
		// Folded means the layout height is below the text height, so a background tap expands;
		// otherwise it contracts.
		if (layout.preferredHeight < text.preferredHeight)
		{
			Expand(true);
		}
		else
		{
			Contract();
		}

	}

	// Play dialog
	private void PlayDialog ()
	{
		if (colView != null)
		{
			if (colView.dialogPlayer.IsPlaying)
			{
				if (callbackContract != null)
				{
					SceneController.Instance.AudioPlayerInstance.Play2DAudio(AppMaster.Instance.settings.descriptionContractSound);
					callbackContract();
				}
			}
			else
			{
				if (callbackExpand != null)
				{
					SceneController.Instance.AudioPlayerInstance.Play2DAudio(AppMaster.Instance.settings.descriptionExpandSound);
					callbackExpand();
				}
			}
		}
	}
}
