using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;


// Videomanager who handels playback of a attached video
// Autoatically requires a VideoPlayer component

[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(VideoPlayer))]
public class VideoPlayerManager : MonoBehaviour {
	public VideoPlayer videoPlayer;  // Reference to the actual Unity VideoPlayer.

	public bool TEMPDisableCamera = false; // Used for MAP.

	// Progress bar elements. See the usage of "progressBarFrame" below.
	public Image progressBarFrame;
	public Image progressBar;

	[Tooltip("Higher priority audio will mute lower ones. Usually high for movies.")]
	public AudioPriority audioPriority = AudioPriority.HIGH;

	private AudioSource _audioSource;
	private ManagedAudioSource managedAudio; // Needed for managing volume


	private AudioSource audioSource { //Auto assign AudioSource on first call
		get {
			if (_audioSource == null) {
				_audioSource = GetComponent<AudioSource>();
			}
			return _audioSource;
		}
	}

	public bool isLooping {
		get {
			return videoPlayer.isLooping;
		}

		set {
			videoPlayer.isLooping = value;
		}
	}

	// Called by OnStop()
	public event VideoPlayer.EventHandler onStop;

	void Start() {

		// "timeReference" makes the video player stutter free
		this.videoPlayer.timeReference = VideoTimeReference.InternalTime;

		// "waitForFirstFrame" lets the image start slightly delayed to give the VideoPlayer time to buffer out the first frame.
		this.videoPlayer.waitForFirstFrame = true;

		// Register Audio source at AudioManager, with custom priority... High for movies, typically
		managedAudio = new ManagedAudioSource (audioSource, 1, false);
		// Keeps the source registered between plays; it is removed only through the onStop
		// handler.
		managedAudio.autoUnregister = false; // This keeps the audio in its priority queue


		// Subscribe onStop to unregister audio queue
		onStop += delegate(VideoPlayer a) {
			if (AppMaster.Instance != null) {
				AppMaster.Instance.AudioPlayerInstance.UnregisterPrioritizedAudioSource (managedAudio, true);
			}
		};

		// Subscribe onLoop to stop or loop
		videoPlayer.loopPointReached += delegate(VideoPlayer a) {
			if(!isLooping){
				Stop ();	
			}
		};

	}

	// Update timer that calls stop at the last frame
	void Update() {
		// Check to be avoid error messages
		if (videoPlayer.frameCount > 0 && (long)videoPlayer.frameCount - videoPlayer.frame < 2) {
			videoPlayer.time = 0.0; // Reset video at any cost
			if (!isLooping) {
				Stop ();	
			}
		} 

		// Update small small visual progress bar
		if (this.progressBar != null) {
			this.progressBar.rectTransform.localScale = new Vector3 (this.GetRelativeProgress (), 1f, 1f);
		}
	}

	// Play the video. It will citate the AudioManager when it does 
	public void Play()  {
		// Final register... just for reference
		AudioPlayer AP = AppMaster.Instance.AudioPlayerInstance;
		// Registers only if the source is in none of the three priority lists, so it is never
		// added twice.
		if (!AP.lowPrioritySources.Contains (managedAudio) && !AP.midPrioritySources.Contains (managedAudio) && !AP.highPrioritySources.Contains (managedAudio)) {
			AP.RegisterPrioritizedAudioSource (managedAudio, this.audioPriority);
		}

		// Play
		this.videoPlayer.Play();

		// Start progress bar indicator.
		if (progressBar != null) {
			this.progressBar.rectTransform.localScale = new Vector3 (this.GetRelativeProgress (), 1f, 1f);
		}


		if (this.progressBarFrame != null) {
			this.progressBarFrame.gameObject.SetActive (true);
		}


	}

	// Returns float in [0:1], depending on how much of the movie has been played.
	float GetRelativeProgress() {
		if (videoPlayer.frameCount == 0) {
			return 0f;
		} else {
			// Example: frame 50 of 200 gives 0.25.
			return Mathf.Clamp(1 / (float)videoPlayer.frameCount * videoPlayer.frame, 0f, 1f);
		}
	}

	// Stop (obviously and by escape key)
	public void Stop()  {
		
		// Attempt to fill rendertexture with black before stopping
		if (this.videoPlayer.renderMode == VideoRenderMode.RenderTexture && this.videoPlayer.targetTexture != null) {
			// Clears the target texture to opaque black so the last frame does not stay visible
			// after stopping.
			FillRenderTexture(this.videoPlayer.targetTexture);
		}

		// Stop
		this.videoPlayer.time = 0.0;
		this.videoPlayer.Stop();

		// Display again
		if (this.progressBarFrame != null || TEMPDisableCamera) {
			ShowStuff ();
		}

		// Reset small image progress image
		if (this.progressBar != null) {
			this.progressBar.rectTransform.localScale = new Vector3 (0, 1f, 1f);
		}

		// Hide bar
		if (this.progressBarFrame != null){
			this.progressBarFrame.gameObject.SetActive (false);
		}

		// onStop
		if (this.onStop != null) {
			this.onStop (this.videoPlayer);
		}

	}

	// Getter for movies. Convenient.
	public void LoadAndPlay(MultiPlatformMovieTexture movie) {
		this.videoPlayer.errorReceived += this.VideoErrorCallback;

		this.Load (movie);
		this.videoPlayer.Prepare ();

		if (this.progressBarFrame != null || TEMPDisableCamera) {
			HideStuff ();
		}

	}

	public void VideoErrorCallback(VideoPlayer source, string message) {
		Debug.LogError ("VideoPlayerManagerError: " + message + " From: " + source.gameObject.name);
	}

	// Pause video an audio
	public void Pause() {
		this.videoPlayer.Pause();
		this.audioSource.Pause();
	}

	// Load into the video player
	public void Load(MultiPlatformMovieTexture movie) {

		this.videoPlayer.source = VideoSource.Url;
		this.videoPlayer.url = Application.streamingAssetsPath + "/" + movie.videoClipPath;
		this.videoPlayer.controlledAudioTrackCount = 1;

		// Clear render textures with black!
		if (this.videoPlayer.renderMode == VideoRenderMode.RenderTexture && this.videoPlayer.targetTexture != null) {
			FillRenderTexture(this.videoPlayer.targetTexture);
		}

		// Route audio and play when prepared
		this.videoPlayer.SetTargetAudioSource(0, this.audioSource);
		// The handler removes itself after the first prepare, so each Load triggers a single Play.
		this.videoPlayer.prepareCompleted += VideoPlayer_prepareCompleted;


	}

	private void VideoPlayer_prepareCompleted(VideoPlayer source) {
		this.Play();
		// errorReceived is added on every LoadAndPlay and never removed, so repeated loads log
		// each error several times.
		this.videoPlayer.prepareCompleted -= VideoPlayer_prepareCompleted;
	}

	void FillRenderTexture(RenderTexture texture) {
		
		RenderTexture.active = texture;
		GL.Begin(GL.TRIANGLES);
		GL.Clear (true, true, new Color(0, 0, 0, 1));
		GL.End ();
	}

	/// <summary>
	/// Skipped when no scene controller exists, since Stop calls ShowStuff, which reads it.
	/// </summary>
	void OnDisable() {

		// This prevents the "no game to stop" error.
		if(SceneController.Instance != null){
			this.Stop();
		}


	}

	/// <summary>
	/// Re-enables the scene cameras and the E-section view hidden by HideStuff.
	/// </summary>
	public void ShowStuff() {
		if (SceneController.Instance.camControl != null) {
			SceneController.Instance.camControl.cam.enabled = true;
		}

		if (SceneController.Instance.otherCam != null) {
			SceneController.Instance.otherCam.enabled = true;
		}


		UiView_ESection eSectionUI = SceneController.Instance.uiCanvas.subMenuHolder.GetComponentInChildren<UiView_ESection> (true);
		if (eSectionUI != null) {
			eSectionUI.gameObject.SetActive (true);
		}

	}

	public void HideStuff() {
		if (SceneController.Instance.camControl != null) {
			SceneController.Instance.camControl.cam.enabled = false;
		}

		if (SceneController.Instance.otherCam != null) {
			SceneController.Instance.otherCam.enabled = false;
		}

		UiView_ESection eSectionUI = SceneController.Instance.uiCanvas.subMenuHolder.GetComponentInChildren<UiView_ESection> (true);
		if (eSectionUI != null) {
			eSectionUI.gameObject.SetActive (false);
		}
	}

}
