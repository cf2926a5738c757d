/*
 * Sets Ready on each GrenadeTippingObject in tippingObjects to the value of active, then finishes
 * in the same frame. Because active defaults to false, an untouched action marks all of them not
 * ready.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Should the supplied tipping objects be active?
	/// </summary>
	[ActionCategory(ActionCategory.Logic)]
	[Tooltip("Should the supplied tipping objects be active?")]
	public class WELVANIX_Tipping_Active : FsmStateAction
	{
		[RequiredField]
		public GrenadeTippingObject[] tippingObjects;
		public FsmBool active = false;
        
        public override void OnEnter()
        {
            foreach (var t in tippingObjects)
            {
                t.Ready = active.Value;
            }

            Finish();
        }
	}
}
