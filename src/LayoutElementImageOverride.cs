/*
 * Sizes a LayoutElement from its Image's sprite so the element keeps the sprite's aspect ratio
 * within optional width and height caps, where -1 disables a cap. ImageLayout picks a case from
 * which caps are set and which sprite sides exceed them. FitHeight forces the width to maxWidth
 * and derives the height. Both read the sprite rect at call time.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(LayoutElement), typeof(Image))]
public class LayoutElementImageOverride : MonoBehaviour {
	[Tooltip("If set to -1 it has no max width")]
	public int maxWidth = 300;
	[Tooltip("If set to -1 it has no max height")]
	public int maxHeight = -1;

	public void ImageLayout() {
		Sprite imageSprite = GetComponent<Image>().sprite;
		LayoutElement ele = GetComponent<LayoutElement>();
		// Width over height; for example, a 600x400 sprite gives 1.5.
		float aspect = imageSprite.rect.width/imageSprite.rect.height;
		
		if(maxWidth >= 0 && maxHeight >= 0) {
			if(imageSprite.rect.width > maxWidth && imageSprite.rect.height <= maxHeight) {
				ele.preferredWidth = maxWidth;
				ele.preferredHeight = maxWidth / aspect;
			} else if(imageSprite.rect.width <= maxWidth && imageSprite.rect.height > maxHeight) {
				ele.preferredHeight = maxHeight;
				ele.preferredWidth = maxHeight * aspect;
			} else if (imageSprite.rect.width > maxWidth && imageSprite.rect.height > maxHeight) {
				// Both sides are too large, so the tighter cap wins. With 300x300 caps, 1 <= 1.5,
				// so the result is 300 wide and 200 high.
				if((float)maxWidth / maxHeight <= aspect) {
					ele.preferredWidth = maxWidth;
					ele.preferredHeight = maxWidth / aspect;
				}
				else {
					ele.preferredHeight = maxHeight;
					ele.preferredWidth = maxHeight * aspect;
				}
			} else {
				// The sprite fits both caps and keeps its native size.
				ele.preferredHeight = imageSprite.rect.height;
				ele.preferredWidth = imageSprite.rect.width;
			}
		} else if (maxWidth >= 0 && maxHeight < 0) {
			ele.preferredWidth = Mathf.Min(maxWidth, imageSprite.rect.width);
			ele.preferredHeight = ele.preferredWidth / aspect;
		} else if (maxHeight >= 0 && maxWidth < 0) {
			ele.preferredHeight = Mathf.Min(maxHeight, imageSprite.rect.height);
			ele.preferredWidth = ele.preferredHeight * aspect;
		}
		
	}
	 
	public void FitHeight() {
		Sprite imageSprite = GetComponent<Image>().sprite;
		LayoutElement ele = GetComponent<LayoutElement>();
		float aspect = imageSprite.rect.width/imageSprite.rect.height;
		
		// The width is set to maxWidth even for a narrower sprite, so small sprites are scaled up.
		ele.preferredWidth = maxWidth;
		ele.preferredHeight = maxWidth / aspect;
	}
}
