/*
 * Sets fadeOut on the assigned Redact object and finishes immediately. The redactObj field must be
 * set.
 */
using UnityEngine;

using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Controllers)]
	[Tooltip("Fade out redact images")]
	public class WELVANIX_RedactFade : FsmStateAction
	{
		public Redact redactObj;

		public override void OnEnter()
		{
			redactObj.fadeOut = true;

			Finish();
		}
	}
}
