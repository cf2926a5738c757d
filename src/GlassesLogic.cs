using UnityEngine;

public class GlassesLogic : MonoBehaviour
{
	bool glassesOn = false;
	TController tC;
	SceneController sC;
	NegativeEffect negativeImageEffect;
	AppMaster aM;
	AppSettings aS;

	public bool GlassesOn {
		get { return glassesOn;}
	}

	void Start () 
	{
		sC = SceneController.Instance;
		tC = sC.tController; 
		negativeImageEffect = Camera.main.GetComponentInChildren<NegativeEffect>();
		aM = AppMaster.Instance;
		aS = aM.settings;
	}

	public void ToggleGlasses()
	{
		bool newState = !glassesOn;
		ToggleGlassesState(newState);
	}

	public void ToggleGlassesState(bool state)
	{
		// Repeating the current state does nothing, so sounds and inversions are never applied
		// twice.
		if(glassesOn != state) 
		{
			glassesOn = state;

			foreach(InvertableObject iO in sC.glassesInvertableObjects)
			{
				iO.ToggleInversion();
			}

			// Is any invert collider under feet?
			TController tController = sC.tController;
			// Every layer except 29 counts as ground for this check.
			int layermask = ~(1 << 29);
			
			// Switch to fall state
			if ( !Physics.Raycast(tController.Trans.position+Vector3.up*0.1f, Vector3.down, 0.5f, layermask))
			{
				if (tController.TState == TStateType.IDLE || tController.TState == TStateType.TURN_TO_FACE_CAM)
				{
					tController.GoToFallState();
				}
			}
			
			if(negativeImageEffect != null){
				negativeImageEffect.enabled = glassesOn;
			} else {
				Debug.LogWarning("Couldn't find Negative image effect on main camera.");
			}
			
			if(glassesOn){
				sC.uiOverlay.ShowOverlay(Overlay.Overlay_Type.GLASSES);
				if (tC != null && tC.glasses != null)
				{
					tC.glasses.SetActive(true); 

					if (tC.TState == TStateType.IDLE)
					{
						// The renderer is forced only when idle; in other states its visibility is
						// left as it was.
						tC.glasses.GetComponent<Renderer>().enabled = true;					
					}
				}
				
				// Stop the "Glasses off" sound, if it is playing.
				// Sometimes it gets out of sync with the toggle and just keeps playing. So check here.
				sC.AudioPlayerInstance.StopAudioWithSound(aS.glassesOff.clip);
				
				sC.AudioPlayerInstance.Play2DAudio(aS.glassesOn);
			} else {
				sC.uiOverlay.HideOverlay();
				if (tC != null && tC.glasses != null)
				{
					tC.glasses.SetActive(false);
					if (tC.TState == TStateType.IDLE)
					{
						tC.glasses.GetComponent<Renderer>().enabled = false;					
					}
				}
				
				// Stop the "Glasses on" sound, if it is playing.
				// Sometimes it gets out of sync with the toggle and just keeps playing. So check here.
				sC.AudioPlayerInstance.StopAudioWithSound(aS.glassesOn.clip);

				sC.AudioPlayerInstance.Play2DAudio(aS.glassesOff);
			}
		}
	}
}
