/*
 * Sets a Unity OcclusionPortal's open state from the open field and finishes. A portal left
 * unassigned is skipped without error.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory (ActionCategory.GameLogic)]
	[Tooltip ("Set if the occlusion portal is open or closed")]
	public class WELVANIX_Occ_Portal_Toggle : FsmStateAction
	{
		public OcclusionPortal portal;
		public bool open; // instead of enable
		
		public override void OnEnter ()
		{
			if (portal != null)			
				portal.open = open;			
			Finish ();
		}
		
		
	}
}
