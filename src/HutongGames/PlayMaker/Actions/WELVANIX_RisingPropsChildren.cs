/*
 * Applies the same rise or fall as the single-prop action to every RisingProps that
 * GetComponentsInChildren returns under risingPropParent. By default that includes the parent
 * itself and excludes inactive children.
 */
using UnityEngine;

using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Controllers)]
	[Tooltip("Make the children of an object with the RisingProps script rise or fall")]
	public class WELVANIX_RisingPropsChildren : FsmStateAction
	{
		[RequiredField]
		public Transform risingPropParent;
		public bool onlyFLipOnce;
		public float delay;
		public bool rise = true;
		public bool active = true;

		public override void OnEnter()
		{
			// The risingPropParent field must be set. If no props are found, the loop does nothing
			// and the action still finishes.
			foreach(RisingProps prop in risingPropParent.GetComponentsInChildren<RisingProps>())
			{
				DoRisingProps(prop);
			}

			Finish();
		}

		public void DoRisingProps(RisingProps rP)
		{
			if(rP != null)
			{
				if(rise)
				{
					// Zero and negative delays both take the bool overload, and only positive
					// delays are passed through.
					if(delay == 0f || delay < 0f)
					{
						rP.RiseUp(true);
					}
					else
					{
						rP.RiseUp(delay);
					}
				}
				else
				{
					if(delay == 0f || delay < 0f)
					{
						rP.FallDown(true);
					}
					else
					{
						rP.FallDown(delay);
					}
				}
				
				rP.active = active;
				rP.onlyFlipOnce = onlyFLipOnce;
			}
		}
	}
}
