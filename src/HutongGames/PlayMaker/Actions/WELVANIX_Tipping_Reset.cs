/*
 * Calls ForceReset on each GrenadeTippingObject in tippingObjects, passing the animate flag, and
 * finishes in the same frame. animate defaults to false.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Reset supplied tipping objects to thier start rotation
	/// </summary>
	[ActionCategory(ActionCategory.Logic)]
	[Tooltip("Reset supplied tipping objects to thier start rotation")]
	public class WELVANIX_Tipping_Reset : FsmStateAction
	{
		[RequiredField]
		public GrenadeTippingObject[] tippingObjects;
        public FsmBool animate = false;
		
		public override void OnEnter()
		{

		    foreach (var t in tippingObjects)
		    {
		        t.ForceReset(animate.Value);
		    }
			
            Finish();
		}
	}
}
