/*
 * Calls ForceTipping on each GrenadeTippingObject in tippingObjects, passing the animate flag and
 * a fixed false as the second argument, then finishes in the same frame. animate defaults to
 * false.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Force supplied tipping objects to thier tipped rotation
	/// </summary>
	[ActionCategory(ActionCategory.Logic)]
	[Tooltip("Force supplied tipping objects to thier tipped rotation")]
	public class WELVANIX_Tipping_Tip : FsmStateAction
	{
		[RequiredField]
		public GrenadeTippingObject[] tippingObjects;
        public FsmBool animate = false;

        public override void OnEnter()
        {
            foreach (var t in tippingObjects)
            {
                t.ForceTipping(animate.Value, false);
            }

            Finish();
        }
	}
}
