/*
 * Fades the Image on the scene controller's fade object over time seconds. OnEnter picks a start
 * and a target color by fade type, applies the start color and shows the object. OnUpdate then
 * lerps toward the target each frame until the elapsed time passes the duration.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{

	[ActionCategory (ActionCategory.GameLogic)]
	[Tooltip ("Fade")]
	public class WELVANIX_MenuFade : FsmStateAction
	{
		
		public enum FadeType
		{
			FADEIN, // Fade from color with alpha 1 to 0
			FADEOUT, // Fade from color with alpha 0 to 1
			FADETOCOLOR // Fade from current color to target color
			
		}
		
		public FadeType fadeType;
		
		public FsmColor fadeColor;
		
		public FsmFloat time;
		public FsmEvent finishEvent;
		
		Color startColor;
		Color targetColor;
		float currentTime;
		
		GameObject go; 
		UnityEngine.UI.Image img;
		
		
		public override void OnEnter ()
		{
			
			go = SceneController.Instance.uiCanvas.fade;
			img = go.GetComponent<UnityEngine.UI.Image> ();
			
			
			switch (fadeType) {
			case FadeType.FADEIN:
				// FADEIN keeps fadeColor's RGB and goes from alpha 1 to 0. FADEOUT keeps the same
				// RGB and goes from alpha 0 to 1.
				startColor = fadeColor.Value;
				startColor.a = 1f;
				targetColor = startColor;
				targetColor.a = 0;
				
				break;
			case FadeType.FADEOUT:
				startColor = fadeColor.Value;
				startColor.a = 0f;
				targetColor = startColor;
				targetColor.a = 1f;
				
				break;
			case FadeType.FADETOCOLOR:
				// FADETOCOLOR starts from whatever color the image currently shows, so fadeColor's
				// own alpha is the target.
				startColor = img.color;
				targetColor = fadeColor.Value;
				
				break;
			}
			currentTime = 0f;
			img.color = startColor;
			go.SetActive (true);
		}
		
		
		public override void OnUpdate ()
		{
			currentTime += Time.deltaTime;
			// Color.Lerp clamps its fraction to 1. With time 2 and currentTime 2.1, the image is
			// set exactly to the target color.
			img.color = Color.Lerp (startColor, targetColor, currentTime / time.Value);
			// The elapsed time must exceed time, so the final target color is already applied on
			// the finishing frame. Only FADEIN hides the object afterwards; the other types leave
			// it active.
			if (currentTime > time.Value) {
				if (fadeType == FadeType.FADEIN)
					go.SetActive (false);
				if (finishEvent != null)
					Fsm.Event (finishEvent);
				Finish ();
			}
		}
	}
}
