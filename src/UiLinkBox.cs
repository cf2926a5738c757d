/*
 * Holds the button and label of one link box; UiLink fills them in.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiLinkBox : MonoBehaviour {

	public Button button;
	public Text text;
}
