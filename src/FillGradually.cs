/*
 * Draws the filled part of a spline path up to a fraction, and keeps an optional marker prefab
 * riding at the fill's end one unit above the spline. Start takes the marker prefab and material
 * from ChallengeUtilityManager by the indices set before it runs.
 */
using UnityEngine;

[RequireComponent(typeof(SplinePathMeshBuilder))]
public class FillGradually : MonoBehaviour
{
		Transform objectFollowingProgress;
		public float progress;
		public float autoFillProgress;
		public int progressIndicatorID;
		public int materialID;
		SplinePathMeshBuilder mesh;
		ChallengeUtilityManager cM;
	
		void Start ()
		{
				cM = ChallengeUtilityManager.Instance;
				progress = 0;
				autoFillProgress = 0;
				mesh = GetComponent<SplinePathMeshBuilder> ();
				InstantiateProgressIndicator ();
				SetMaterial();
		}

		public void SetMaterial() {
				mesh.GetComponent<Renderer>().material = cM.challengeInnerMaterials[materialID];
		}
	
		void InstantiateProgressIndicator ()
		{
				// Removes any indicators already present, such as ones copied along with an
				// instantiated clone, before adding one.
				foreach(ProgressIndicator pI in GetComponentsInChildren<ProgressIndicator>()) {
						Destroy(pI.gameObject);
				}
				if (cM.progressIndicatorPrefabs != null && progressIndicatorID < cM.progressIndicatorPrefabs.Length) {
						if (cM.progressIndicatorPrefabs [progressIndicatorID] != null) {
								objectFollowingProgress = Instantiate (cM.progressIndicatorPrefabs [progressIndicatorID]).transform;
								objectFollowingProgress.parent = transform;
						}
				}
		}
	
		void Update ()
		{
				// A positive autoFillProgress, driven by the opponent tween, overrides progress;
				// zero or NaN falls back to progress.
				if (float.IsNaN(autoFillProgress) || autoFillProgress <= 0) {
						mesh.ToTF = progress;
				} else {
						mesh.ToTF = autoFillProgress;
				}
			
				mesh.Refresh ();
				try {
						if (objectFollowingProgress != null) {
								objectFollowingProgress.position = mesh.Spline.Interpolate (mesh.ToTF, CurvyInterpolation.CatmulRom) + Vector3.up;
			                }
			            } catch {}
	   }
}
