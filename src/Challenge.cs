/*
 * Tracks one collider along a spline: the first collider caught by the child listener is followed
 * once it is near the spline start, and its nearest-point position along the spline becomes
 * progress, which Update copies to the FillGradually child for drawing. Another collider entering,
 * or the followed one leaving, fails the whole current group through JudoManager and tweens
 * progress back to startTolerance / 2. Once JudoManager reports every challenge past endTolerance,
 * progress tweens to 1.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween.Core;
using Holoville.HOTween;

public class Challenge : MonoBehaviour
{
		public float progress;
		public float startTolerance;
		public float endTolerance;
		public bool flippedX;
		public bool flippedY;
		/// <summary>
		/// Set while a fail or success tween runs; while true, Update neither tracks nor checks for
		/// success, and DoFail does nothing.
		/// </summary>
		bool locked = false;
		CurvySpline spline;
		FillGradually toFill;
	
		Transform listenTo;
		bool followListenTo = false;
	
		SplinePathMeshBuilder backgroundMesh;
		SplinePathMeshBuilder fillMesh;

		ChallengeListener challengeListener;
		ChallengeUtilityManager cM;

		void Awake()
		{
				cM = ChallengeUtilityManager.Instance;
				challengeListener = GetComponentInChildren<ChallengeListener> ();
				challengeListener.parent = this;
				toFill = GetComponentInChildren<FillGradually> ();
				spline = GetComponentInChildren<CurvySpline> ();
				backgroundMesh = transform.Find ("Mesh").GetComponent<SplinePathMeshBuilder> ();
				fillMesh = transform.Find ("FillMesh").GetComponent<SplinePathMeshBuilder> ();
		}
	
		public void Show (bool flipx = false, bool flipy = false)
		{
				gameObject.SetActive (true);
				Reset ();
				listenTo = null;
				followListenTo = false;
				Flip (flipx, flipy);
		}
	
		public void Hide ()
		{
				gameObject.SetActive (false);
				transform.position = Vector3.forward * 10f;
		}
	
		public void DoFail ()
		{
				if (!locked) {
						locked = true;
						listenTo = null;
						followListenTo = false;
						// The tween length scales with how far progress has got, so rewinding from
						// 0.8 with failTweenTime 1 takes 0.8 seconds; the lock is released only
						// when it ends.
						HOTween.To (this, progress * cM.failTweenTime, new TweenParms ().Prop ("progress", startTolerance / 2).OnComplete (() =>  {
								locked = false;
						}));
				}
		if (cM.audioSource.isPlaying) {
			cM.audioSource.Stop();
		}
		}
	
		public void Reset ()
		{
				progress = startTolerance / 2;
				listenTo = null;
				followListenTo = false;
				locked = false;
				transform.position = Vector3.zero;
				Refresh ();
		}
	
		public void Flip (bool flipx, bool flipy)
		{
				spline.transform.localScale = new Vector3 (flipx ? -1 : 1, 0, flipy ? -1 : 1);
				flippedX = flipx;
				flippedY = flipy;
				Refresh ();
		}
	
		public void Refresh()
		{
				// Runs as a coroutine, so the meshes rebuild only after two end-of-frame waits,
				// not during this call.
				StartCoroutine (RefreshMeshes ());
		}
	
		public void OnListenerTriggerEnter (Collider col)
		{
				if (listenTo == null) {
						listenTo = col.transform;
						followListenTo = false;
				} else if (listenTo != col.transform ) {
						DoFail ();
						JudoManager.instance.AlertOneHasFailed();
				}
		}
	
		public void OnListenerTriggerExit (Collider col)
		{
				if (listenTo == col.transform) {
						DoFail ();
						JudoManager.instance.AlertOneHasFailed();
				}
		}

		public bool IsFinished ()
		{
				return progress >= endTolerance;
		}

		public bool IsCompletelyFinished ()
		{
				return progress >= 1;
		}
	
		void Update ()
		{
				if (!locked) {
						// Following starts only once the nearest spline point is within
						// startTolerance of the start, e.g. with startTolerance 0.1 an object
						// entering at TF 0.3 is ignored until it moves back to 0.1 or less.
						if (listenTo != null && !followListenTo && spline.GetNearestPointTF (listenTo.transform.position) <= startTolerance) {
								followListenTo = true;
						}
			
						if (listenTo != null && followListenTo) {
								progress = spline.GetNearestPointTF (listenTo.position);
				                if(!cM.audioSource.isPlaying) {
			                 		cM.audioSource.Play();
				                }
			            }
						bool allReady = false;
					
						// Success needs every challenge in the group past its endTolerance, not
						// just this one.
						allReady = JudoManager.instance.AreAllReady(false);
					
						if (allReady) {
								DoSuccess ();
						}
				}
			
				if (toFill.progress != progress) {
						toFill.progress = progress;
				}
		}
	
		void DoSuccess ()
		{
				locked = true;
				HOTween.To (this, 0.2f, new TweenParms ().Prop ("progress", 1));
		if (cM.audioSource.isPlaying) {
			cM.audioSource.Stop();
		}
		}
	
		IEnumerator RefreshMeshes ()
		{
				fillMesh.enabled = false;
				backgroundMesh.enabled = false;
				yield return new WaitForEndOfFrame ();
				fillMesh.enabled = true;
				backgroundMesh.enabled = true;
				yield return new WaitForEndOfFrame ();
				fillMesh.Refresh ();
				backgroundMesh.Refresh ();
		}
}
