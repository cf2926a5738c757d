/*
 * Two actions each set one input of the SaturationImageEffect found on the main camera or its
 * children: one sets LightActive and the other sets DadActive. Each looks the effect up again on
 * every entry, logs a message if none is found, and finishes immediately.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	#region Light
	[ActionCategory(ActionCategory.Controllers)]
	[Tooltip("Set if the light should affect the saturation effect")]
	public class WELVANIX_Saturation_Light : FsmStateAction
	{
		public FsmBool lightActive;

		public override void OnEnter()
		{
			// Camera.main is the camera tagged MainCamera, and the search includes its children.
			SaturationImageEffect sC = Camera.main.GetComponentInChildren<SaturationImageEffect>();

			if(sC != null)
			{
				sC.LightActive = lightActive.Value;
			}
			else
			{
				Debug.Log("Could not find a SaturationImageEffect on the main camera!");
			}


			Finish();
		}
	}
	#endregion
	#region Dad
	[ActionCategory(ActionCategory.Controllers)]
	[Tooltip("Set if dad should affect the saturation effect")]
	public class WELVANIX_Saturation_Dad : FsmStateAction
	{
		public FsmBool dadActive;
		
		public override void OnEnter()
		{
			SaturationImageEffect sC = Camera.main.GetComponentInChildren<SaturationImageEffect>();
			
			if(sC != null)
			{
				sC.DadActive = dadActive.Value;
			}
			else
			{
				Debug.Log("Could not find a SaturationImageEffect on the main camera!");
			}
			
			
			Finish();
		}
	}
	#endregion
}
