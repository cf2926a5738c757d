using UnityEngine;

/// <summary>
/// Draggable pointer: the tip, tangspids, is raycast along the GUI camera's view to find Kryds.
/// </summary>
public class MinigameTang : MonoBehaviour
{
	public Texture2D tangTexture;

	public Transform tangspids;

	public GameObject hoverPrefab;
	GameObject hoverInstantiated;

	#region Interaction
	// Mouse start position for moving
	private Vector3 mouseDownPosition;
	
	// Start position for the current drag gesture
	private Vector3 myStartPosition;
	
	// my position while waiting for a true input
	private Vector3 resetPosition;
	#endregion

	// Only worry about reducing it to a single GO lookup
	private Camera guiCamera;

	#region Internal entry points from Unity game engine
	private void Start ()
	{
		// Single GU Camera lookup
		guiCamera = GameObject.Find("GUI Camera").GetComponent<Camera>();

		// Store reset position
		resetPosition = transform.position;

		// Show texture
		GetComponent<Renderer>().material.mainTexture = tangTexture;
	}
	
	#region Mouse callbacks
	private void OnMouseDown()
	{
		// Store current position
		myStartPosition = transform.position;

		// Store where the current gesture started
		mouseDownPosition = guiCamera.ScreenToWorldPoint(Input.mousePosition);
	}

	private void OnMouseDrag()
	{
		Transform hovered = null;

		// Drag the object in its plane
		transform.position = myStartPosition + guiCamera.ScreenToWorldPoint(Input.mousePosition) - mouseDownPosition;

		// The tip is raycast 3 units along the camera's forward, so Kryds must sit within that
		// depth in front of it.
		var hits = Physics.RaycastAll(tangspids.position, guiCamera.transform.forward, 3.0f);
		foreach (var hit in hits) {
			var kryds = hit.transform.gameObject.GetComponent<MinigameKryds>();
			if (kryds != null && kryds.isTarget) {
				hovered = kryds.transform;
			}
		}
		// One hover marker at most, reparented onto the last target hit and removed once nothing
		// is hovered.
		if (hovered && hoverPrefab != null) {
			if (hoverInstantiated == null) {
				hoverInstantiated = Instantiate(hoverPrefab);
			}
			hoverInstantiated.transform.parent = hovered;
			hoverInstantiated.transform.localPosition = Vector3.zero;
		} else {
			if (hoverInstantiated != null) {
				Destroy(hoverInstantiated);
			}
		}
	}

	private void OnMouseUp()
	{
		var hits = Physics.RaycastAll(tangspids.position, guiCamera.transform.forward, 3.0f);

		foreach (var hit in hits){
			var kryds = hit.transform.gameObject.GetComponent<MinigameKryds>();
			if (kryds != null) {
				if (kryds.isTarget) {
					// Reset ourselves
					transform.position = resetPosition;
				}
				kryds.ClickedByTang();
			}
		}

		if (hoverInstantiated != null) {
			Destroy(hoverInstantiated);
		}
	}
	#endregion
	#endregion
}
