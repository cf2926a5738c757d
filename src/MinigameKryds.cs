using UnityEngine;

/// <summary>
/// A checkpoint that the tang can click; only the target reacts to a click.
/// </summary>
public class MinigameKryds : MonoBehaviour
{
	public Texture2D clickHereTexture, clickedTexture;
	public bool isTarget;

	#region Callbacks from FSM
	public System.Action targetClickedCallback;
	#endregion
	
	#region Internal entry points from the Unity game engine
	private void Start()
	{
		// Black out non-targets, so that the players must seek out their target
		GetComponent<Renderer>().enabled = isTarget;
		
		// Show the clickerino
		GetComponent<Renderer>().material.mainTexture = clickHereTexture;
	}
	#endregion
	
	#region Interaction from the tang
	public void ClickedByTang()
	{
		if (isTarget) {
			// Show the yes, this is good texture
			GetComponent<Renderer>().material.mainTexture = clickedTexture;
			
			// Call back to FSM
			targetClickedCallback();
		}
	}
	#endregion
}
