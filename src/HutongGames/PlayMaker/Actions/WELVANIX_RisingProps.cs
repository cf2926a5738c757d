/*
 * Makes one RisingProps component rise or fall, then copies the active and onlyFlipOnce flags onto
 * it and finishes. A delay of zero or less uses the bool overloads of RiseUp and FallDown, while a
 * positive delay such as 1.5 is passed to the float overloads.
 */
using UnityEngine;

using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Controllers)]
	[Tooltip("Make a object with the RisingProps script rise or fall")]
	public class WELVANIX_RisingProps : FsmStateAction
	{
		[RequiredField]
		public RisingProps risingProp;
		public bool onlyFLipOnce;
		public float delay;
		public bool rise = true;
		public bool active = true;

		public override void OnEnter()
		{
			DoRisingProps();
		}

		public void DoRisingProps()
		{
			if(risingProp != null)
			{
				if(rise)
				{
					if(delay == 0f || delay < 0f)
					{
						risingProp.RiseUp(true);
					}
					else
					{
						risingProp.RiseUp(delay);
					}
				}
				else
				{
					if(delay == 0f || delay < 0f)
					{
						risingProp.FallDown(true);
					}
					else
					{
						risingProp.FallDown(delay);
					}
				}
				
				risingProp.active = active;
				risingProp.onlyFlipOnce = onlyFLipOnce;
			}
			
			Finish();
		}
	}
}
