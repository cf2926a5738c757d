using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// One numbered hole on the orienteering clipping card. Only the hole due next can be punched:
/// clicked, it sends the puncher to it; the dragged puncher over it marks it as the drop target.
/// </summary>
public class ClippingCardItem : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
	public Text numberLabel;
	public Image punchedImage;
	// Shown while the dragged puncher is over the hole due next.
	public GameObject hoverGFX;
	// The help hint UiView_ClippingCard shows on the hole due next after a while.
	public GameObject helpEffect;

	[HideInInspector]
	public UiView_ClippingCard clippingCardView;
	[HideInInspector]
	public bool nextUpToPunch;

	private bool punched;

	void Awake()
	{
		// Unpunched until Punch shows the hole.
		punchedImage.gameObject.SetActive(punched);
		HideHover();
		if (helpEffect != null)
		{
			helpEffect.SetActive(false);
		}
	}

	public void Punch()
	{
		punched = true;
		nextUpToPunch = false;
		punchedImage.gameObject.SetActive(true);
		HideHover();
		if (helpEffect != null)
		{
			helpEffect.SetActive(false);
		}
	}

	public void HideHover()
	{
		if (hoverGFX != null)
		{
			hoverGFX.SetActive(false);
		}
	}

	public void ShowEffect()
	{
		if (helpEffect != null)
		{
			helpEffect.SetActive(true);
		}
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		clippingCardView.ItemClicked(this);
	}

	/// <summary>
	/// Reached while the puncher is dragged over the card; the puncher punches this hole if it is
	/// dropped here.
	/// </summary>
	public void OnPointerEnter(PointerEventData eventData)
	{
		if (eventData.dragging && !punched)
		{
			clippingCardView.holePunch.OnEnterCardItem(this);
			if (nextUpToPunch && hoverGFX != null)
			{
				hoverGFX.SetActive(true);
			}
		}
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		HideHover();
	}
}
