/*
 * Caps the LayoutElement's preferred width at maxWidth only when the Text's preferred width
 * exceeds it; otherwise it just logs.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(LayoutElement), typeof(Text))]
public class LayoutElementTextOverride : MonoBehaviour {
	public int maxWidth = 300;

	public void TextLayout() {
		LayoutElement ele = GetComponent<LayoutElement>();
		if (GetComponent<Text>().preferredWidth > maxWidth) {
			Debug.Log("text was bigger tham maxwidth");
			ele.preferredWidth = maxWidth;	
		} else {
			Debug.Log("text was smaller tham maxwidth");
		}
	}
}
