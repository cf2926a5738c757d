using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One collectable's button in a story set view. UiView_StorySet picks the background for the
/// level the collectable is found in, shows its thumbnail and title, and sets the listener.
/// </summary>
public class ButtonCollectable : MonoBehaviour
{
	public Button button;
	public Image image;
	public Text imageTextField;
	public Image background;
	public Image backgroundBottom;
	// One background per level, 0 to 5.
	public Sprite[] bgSprites;
	// Background colour of a collectable that is not found yet.
	public Color fadedColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	public GameObject newGFX;
}
