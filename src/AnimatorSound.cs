/*
 * When its animator state is entered, passes its clip, volume and 3D settings to the scene's
 * shared audio player, with the animator's GameObject as the sound source.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AnimatorSound : StateMachineBehaviour
{
    [Tooltip("Clip to be played when entering the animation state")]
    public AudioClip sound;
    [Range(0, 1)]
    public float volume = 1;
    [Range(0, 1)]
    [Tooltip("0 is 2D, 1 is full 3D sound")]
    [Header("3D settings")]
    public float spatialBlend = 1;
    public AudioRolloffMode volumeRolloff = new AudioRolloffMode();
    /// <summary>
    /// Distances for the chosen rolloff mode.
    /// </summary>
    public float minDistance = 3;
    public float maxDistance = 15;

    //OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // If no clip is assigned, entering the state plays nothing.
        if (sound != null)
        {
            SceneController.Instance.AudioPlayerInstance.PlayAudio(sound, volume, animator.gameObject, spatialBlend, volumeRolloff, minDistance, maxDistance);			
		}
		
	}
}
