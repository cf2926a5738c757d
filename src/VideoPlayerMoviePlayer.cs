/*
 * Adds a VideoPlayer to the InSceneMoviePlayer's GameObject and prepares it in Initialize; the
 * other overrides forward to it, and TearDown destroys it. Initialize must run before any other
 * member, since all of them use videoPlayer.
 */
using UnityEngine;
using UnityEngine.Video;

/// <summary>
/// The PlatformMoviePlayer of an InSceneMoviePlayer: Unity's VideoPlayer plays the movie's file from
/// StreamingAssets, its sound routed to the player's AudioSource.
/// </summary>
public class VideoPlayerMoviePlayer : PlatformMoviePlayer {

	private VideoPlayer videoPlayer;

	public override void Initialize(InSceneMoviePlayer player) {
		base.Initialize(player);
		videoPlayer = player.gameObject.AddComponent<VideoPlayer>();
		// Kept off so playback waits for StartPlaying.
		videoPlayer.playOnAwake = false;
		videoPlayer.source = VideoSource.Url;
		videoPlayer.url = Application.streamingAssetsPath + "/" + player.Movie.videoClipPath;
		videoPlayer.SetTargetAudioSource(0, audioSource);
		// Starts loading in the background; IsReady turns true once it is done.
		videoPlayer.Prepare();
	}
	public override void StopPlaying() {
		videoPlayer.Stop();
	}
	public override void Pause() {
		videoPlayer.Pause();
	}
	public override void UnPause() {
		// Play after Pause resumes from the paused frame.
		videoPlayer.Play();
	}
	public override void TearDown() {
		Object.Destroy(videoPlayer);
	}

	public override float GetDuration() {
		return (float)videoPlayer.length;
	}
	public override void StartPlaying() {
		videoPlayer.Play();
	}

	public override bool IsPlaying { get { return videoPlayer.isPlaying; } }
	public override bool IsReady { get { return videoPlayer.isPrepared; } }
	public override bool IsLooping { get { return videoPlayer.isLooping; } set { videoPlayer.isLooping = value; } }
}
