/*
 * Scene-wide holder of shared challenge assets and settings, reached through the static Instance
 * set in Awake, so scripts that read Instance in their own Awake depend on this Awake having run
 * first. It also offers batch editors that apply a width value to every spline mesh builder under
 * every child challenge, and draws the challenge camera's screen bounds in the Scene view.
 */
using UnityEngine;

public class ChallengeUtilityManager : MonoBehaviour
{
		public static ChallengeUtilityManager Instance;
		public GameObject[] progressIndicatorPrefabs;
		public Material[] challengeInnerMaterials;
		public float failTweenTime;
		public Camera challengeCamera;
		public AudioSource audioSource;
	
		void Awake()
		{
				Instance = this;
		}
	
		public void EnableAllChildren(bool active = true) {
				foreach(Transform child in transform) {
						child.gameObject.SetActive(active);
				}
		}
		
		public void SetAllStepwidth (float value)
		{
				int counter = 0;
				foreach (Challenge challenge in transform.GetComponentsInChildren<Challenge>(true)) {
						foreach (SplinePathMeshBuilder meshcontroller in challenge.transform.GetComponentsInChildren<SplinePathMeshBuilder>(true)) {
								// Inactive objects are switched on for the rebuild and then
								// restored to their own active state, so the sweep leaves
								// visibility as it found it; the counter counts mesh builders, not
								// challenges.
								bool activeBefore = meshcontroller.gameObject.activeSelf;
								meshcontroller.gameObject.SetActive (true);
								counter++;
								meshcontroller.ExtrusionParameter = value;
								meshcontroller.Refresh ();
								meshcontroller.gameObject.SetActive(activeBefore);
						}
				}
				Debug.Log("Set Step Width on " + counter + " challenges");
		}
		
		public void SetWidth (float value)
		{
				int counter = 0;
				foreach (Challenge challenge in transform.GetComponentsInChildren<Challenge>(true)) {
						foreach (SplinePathMeshBuilder meshcontroller in challenge.transform.GetComponentsInChildren<SplinePathMeshBuilder>(true)) {
								bool activeBefore = meshcontroller.gameObject.activeSelf;
								meshcontroller.gameObject.SetActive (true);
								counter++;
								meshcontroller.CapWidth = value;
								meshcontroller.Refresh ();
								meshcontroller.gameObject.SetActive(activeBefore);
						}
				}
				Debug.Log("Set Line Width on " + counter + " challenges");
		}
	
		void OnDrawGizmos ()
		{
				Gizmos.color = Color.red;
				// Screen corners at depth 0 in the challenge camera; the second rectangle scales
				// each corner toward the world origin by 0.9, not toward the rectangle's centre.
				Vector3 botLeft = challengeCamera.ScreenToWorldPoint (new Vector3 (0, 0, 0));
				Vector3 topLeft = challengeCamera.ScreenToWorldPoint (new Vector3 (0, challengeCamera.pixelHeight, 0));
				Vector3 topRight = challengeCamera.ScreenToWorldPoint (new Vector3 (challengeCamera.pixelWidth, challengeCamera.pixelHeight, 0));
				Vector3 botRight = challengeCamera.ScreenToWorldPoint (new Vector3 (challengeCamera.pixelWidth, 0, 0));
				Gizmos.DrawLine (botLeft, topLeft);
				Gizmos.DrawLine (topLeft, topRight);
				Gizmos.DrawLine (topRight, botRight);
				Gizmos.DrawLine (botRight, botLeft);
				Gizmos.DrawLine (botLeft * 0.9f, topLeft * 0.9f);
				Gizmos.DrawLine (topLeft * 0.9f, topRight * 0.9f);
				Gizmos.DrawLine (topRight * 0.9f, botRight * 0.9f);
				Gizmos.DrawLine (botRight * 0.9f, botLeft * 0.9f);
		}
}
