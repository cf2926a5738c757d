/*
 * When the player enters this trigger, plays a random water collision clip and moves a splash
 * effect to the player, at most once per second. The splash object and the cooldown are static, so
 * all controllers share them.
 */
using UnityEngine;

public class WaterEffectController : MonoBehaviour {

	private static float nextCollisionTime = 0;

	private TAudioController audioController;
    private static GameObject waterEffect;

    public WaterEffectController () {
	
	}

	// Use this for initialization
	void Start () {
		audioController = SceneController.Instance.tController.audioController;

		if (waterEffect == null && AppMaster.Instance.settings.waterSplashEffect != null) {
			waterEffect = (GameObject)Instantiate (AppMaster.Instance.settings.waterSplashEffect);
		}
	
	}


	void OnTriggerEnter (Collider other) {
		if (other.CompareTag ("Player")) {
			if (Time.time > WaterEffectController.nextCollisionTime) {
				// The integer Random.Range excludes its upper bound, so with three clips the index
				// is 0, 1 or 2.
				AudioClip clip = audioController.audioSettings.waterCollisionClips [Random.Range (0, audioController.audioSettings.waterCollisionClips.Count)];
				audioController.PlayScheduledAudio (new ScheduledAudioClip (clip, 0.0, audioController.audioSettings.waterCollisionVolume, true, true));
				WaterEffectController.nextCollisionTime = Time.time + 1;

				if (waterEffect != null) {
					waterEffect.transform.position = other.transform.position;
					waterEffect.SetActive (true);
				}
			}
		}
	}
}
