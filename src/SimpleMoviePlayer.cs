/*
 * Drives a movie through VideoPlayerManager from up to three buttons and swaps the big play and
 * pause buttons as the state changes. PlayMovie either stops a movie that has started, or
 * subscribes OnMovieStop and OnMovieStart and then loads the movie. OnMovieStart replaces the
 * puppet instance, damps audio, sends FSM events and unsubscribes itself. OnMovieStop undoes the
 * damping, sends the end events and deactivates the puppets. PlayOrResumeMovie resumes when the
 * player position is past zero and otherwise falls through to PlayMovie, while Update pauses
 * playback whenever Time.timeScale is zero.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the given movie through the video player manager
/// and spawns the puppets that go with it.
/// </summary>
public class SimpleMoviePlayer : MonoBehaviour
{
	public Button				playMovieButton;
	public Text					playMovieButtonText;
	public Image				playMovieImage;
	public Button				playMovieButtonBig;
	public Image				playMovieImageBig;
	public Button				pauseMovieButtonBig;
	public MultiPlatformMovieTexture multiMovieTexture;
	public VideoPlayerManager	videoPlayerManager;
	public GameObject			moviePuppetsPrefab;
	public RawImage				TRenderTexture;
	public string				OnStartBroadCast;
	public string				OnEndBroadCast;
	public bool					AutoPlay;

	private GameObject			moviePuppets;
	private PlayMakerFSM		puppetFSM;
	private AppMaster			aM;
	private AppSettings			aS;
	private SceneController		sC;
	/// <summary>
	/// Passed as the worldPositionStays argument of SetParent in OnMovieStart; there is only a
	/// setter, so it has to be set before the movie starts to affect that parenting.
	/// </summary>
	private	bool                worldPosStays = true;
	/// <summary>
	/// Set only when Update itself paused a playing movie, so that a pause made by the player is
	/// never undone automatically.
	/// </summary>
	private bool                pausedByTimeScale;

	public bool		WorldPosStays
	{
		set { worldPosStays = value; }
	}

	private void Start()
	{
		sC = SceneController.Instance;
		aM = AppMaster.Instance;
		aS = aM.settings; 

		if (playMovieButton != null)
		{
			playMovieButton.onClick.AddListener(PlayMovie);
		}
        if (playMovieButtonBig != null)
        {
            playMovieButtonBig.onClick.AddListener(PlayOrResumeMovie);
        }

        if(pauseMovieButtonBig != null)
        {
            pauseMovieButtonBig.onClick.AddListener(PauseClick);
        }

        if(AutoPlay)
        {
            if (playMovieButtonBig != null)
            {
                playMovieButtonBig.gameObject.SetActive(false);
            }
            // Invoke looks the method up by its name string, so renaming PlayOrResumeMovie would
            // make this call do nothing without any compile error.
            Invoke("PlayOrResumeMovie", 0.5f);
        }
	}

    /// <summary>
    /// While time is frozen a playing movie is paused, and once time runs again the movie paused
    /// that way resumes on its own; a movie paused by the player stays paused.
    /// </summary>
    void Update()
    {
        if(Time.timeScale == 0)
        {
            if(videoPlayerManager.videoPlayer.isPlaying)
            {
                PauseClick();
                pausedByTimeScale = true;
            }
        }
        else
        {
            if (pausedByTimeScale && !videoPlayerManager.videoPlayer.isPlaying)
            {
                pausedByTimeScale = false;
                // Resumes only if the player still holds a position past the start; otherwise the
                // flag is just cleared and nothing plays.
                if (videoPlayerManager.videoPlayer.time > 0)
                {
                    PlayOrResumeMovie();
                }
            }
        }
    }

    public void PlayOrResumeMovie()
    {
        // A position past zero means the movie was paused partway, so it resumes with Play instead
        // of reloading, and the start and stop handlers are not subscribed a second time.
        if(videoPlayerManager.videoPlayer.time > 0)
        {
            PausePuppets(false);
            if (playMovieButtonBig != null)
            {
                playMovieButtonBig.gameObject.SetActive(false);
            }
            if (pauseMovieButtonBig != null)
            {
                pauseMovieButtonBig.gameObject.SetActive(true);
            }
            videoPlayerManager.Play();
            return;
        }

        PlayMovie();
    }

	public void PlayMovie()
	{
		// The same button acts as a toggle: a movie that is playing, or that has any position past
		// zero, is stopped with the stop sound instead of being started.
		if (videoPlayerManager.videoPlayer.isPlaying || videoPlayerManager.videoPlayer.time > 0)
		{
			sC.AudioPlayerInstance.Play2DAudio(aS.playButtonStopSound);

			videoPlayerManager.Stop();

		}
		else
		{
			// Register on start and end of movie
			videoPlayerManager.onStop += OnMovieStop;
			// Both handlers are added on every fresh start, and each one removes itself when it
			// runs, so repeated plays do not pile up subscriptions.
			videoPlayerManager.videoPlayer.started += OnMovieStart;
			if (pauseMovieButtonBig != null)
			{
				pauseMovieButtonBig.gameObject.SetActive(true);
			}

			sC.AudioPlayerInstance.Play2DAudio(aS.playButtonPlaySound);
			videoPlayerManager.LoadAndPlay(multiMovieTexture);
		}
	}

    public void PauseClick()
    {
        if(videoPlayerManager.videoPlayer.isPlaying)
        {
            // Puppets are paused before the video so their speech bubble producers stop together
            // with the picture.
            PausePuppets(true);
            videoPlayerManager.Pause();
            if (pauseMovieButtonBig != null)
            {
                pauseMovieButtonBig.gameObject.SetActive(false);
            }
            if (playMovieButtonBig != null)
            {
                playMovieButtonBig.gameObject.SetActive(true);
            }
        }
    }

    public void PausePuppets(bool pause)
    {
        if (moviePuppets == null)
        {
            return;
        }

        // Only toggles enabled, so the producers keep their place; StopPuppets is the method that
        // deactivates them.
        SpeechBubbleProducer[] bp = moviePuppets.GetComponentsInChildren<SpeechBubbleProducer>();
        foreach (SpeechBubbleProducer producer in bp)
        {
            producer.enabled = !pause;
        }
    }

	public void StopPuppets()
	{
		if (moviePuppets == null)
		{
			return;
		}

		// stop puppets
		SpeechBubbleProducer[] bp = moviePuppets.GetComponentsInChildren<SpeechBubbleProducer>();
		foreach(SpeechBubbleProducer producer in bp)
		{
			producer.Deactivate(null);
		}
	}

	public void OnMovieStart(UnityEngine.Video.VideoPlayer source)
	{
		// Get rid of our previously instantiated puppets
		if (moviePuppets != null)
		{
			// Destroying the previous instance keeps only one puppet set alive per playback.
			Destroy(moviePuppets);
		}
		
		// Get new if there is any
		if (moviePuppetsPrefab != null)
		{
			// Create our new puppets
			moviePuppets = Instantiate(moviePuppetsPrefab) as GameObject;

			// The first PlayMakerFSM found among the puppet's children is the one that later
			// receives the PlayMovie and MovieSeen events.
			puppetFSM = moviePuppets.GetComponentInChildren<PlayMakerFSM>();
          	moviePuppets.transform.SetParent( this.transform, worldPosStays);
		}

		// Registered with this component as the key, which is the same key OnMovieStop uses to
		// unregister.
		AppMaster.Instance.AudioControllerInstance.RegisterDampingRequest(VolumeDampMode.ALL, this, 0);

		if (puppetFSM != null)
		{
			puppetFSM.Fsm.Event("PlayMovie");
		}
		
		// broadcast messages
		if (!string.IsNullOrEmpty(OnStartBroadCast))
		{
			PlayMakerFSM.BroadcastEvent(OnStartBroadCast);
		}
		// Always broadcast, after the optional custom start event.
		PlayMakerFSM.BroadcastEvent("SimplePlayMovie");

		// playButtons
		if (playMovieButtonBig != null)
		{
			playMovieButtonBig.gameObject.SetActive(false);
		}
		if (playMovieButton != null)
		{
			playMovieButton.gameObject.SetActive(true);
		}
		if (playMovieImage != null)
		{
			// While the movie runs, the small button shows the stop sprite; OnMovieStop puts the
			// play sprite back.
			playMovieImage.sprite = aM.settings.playButtonStop;
		}

		if (TRenderTexture != null)
		{
			TRenderTexture.enabled = true;
		}

		// Untag ourselves
		videoPlayerManager.videoPlayer.started -= OnMovieStart;
	}

	// When movie is stopping
	public void OnMovieStop(UnityEngine.Video.VideoPlayer source)
	{
		AppMaster.Instance.AudioControllerInstance.UnRegisterDampingRequest(this);
		// Unsubscribes so that a later PlayMovie can subscribe again without duplicates.
		videoPlayerManager.onStop -= OnMovieStop;

		if (puppetFSM != null)
		{
			puppetFSM.Fsm.Event("MovieSeen");
		}
		
		// broadcast messages
		if (!string.IsNullOrEmpty(OnEndBroadCast))
		{
			PlayMakerFSM.BroadcastEvent(OnEndBroadCast);
		}
		PlayMakerFSM.BroadcastEvent("SimpleMovieSeen");

		// Stops the underlying VideoPlayer directly rather than going through the manager.
		videoPlayerManager.videoPlayer.Stop();

		// Update our puppets
		StopPuppets();

		if (playMovieImage != null)
		{
			playMovieImage.sprite = aM.settings.playButtonPlay;
		}
	}
}
