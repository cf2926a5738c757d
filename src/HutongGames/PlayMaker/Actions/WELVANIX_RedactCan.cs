/*
 * Allows the assigned Redact object to be un-redacted, skips this when none is set, and finishes
 * immediately.
 */
using UnityEngine;

using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Controllers)]
	[Tooltip("Can un-redact")]
	public class WELVANIX_RedactCan : FsmStateAction
	{
		[RequiredField]
		public Redact redactObj;

		public override void OnEnter()
		{
			if(redactObj != null)
			{
				redactObj.CanUnRedact();
			}

			Finish();
		}
	}
}
