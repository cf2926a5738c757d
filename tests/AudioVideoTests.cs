using System.Collections.Generic;
using System.IO;
using System.Reflection;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;
using static SceneObjects;

// Video, audio and music, visual effects, dynamic assets, debug tools.
public class AudioVideoTests : GameTest
{
	static AudioClip Clip(string name, float seconds)
	{
		return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
	}

	static MultiPlatformMovieTexture Movie(string path)
	{
		MultiPlatformMovieTexture movie = ScriptableObject.CreateInstance<MultiPlatformMovieTexture>();
		movie.videoClipPath = path;
		return movie;
	}

	// An FSM that waits in "Wait" for the given events, each leading to a state of its name.
	static PlayMakerFSM Listener(string name, params string[] events)
	{
		PlayMakerFSM pm = new GameObject(name).AddComponent<PlayMakerFSM>();
		FsmState wait = pm.Fsm.AddState("Wait");
		foreach (string e in events) {
			wait.AddTransition(e, e);
			pm.Fsm.AddState(e);
		}
		return pm;
	}

	// The material an image effect hands to Graphics.Blit, as the renderer reads it.
	static Material EffectMaterial(Component effect)
	{
		return (Material)effect.GetType().GetField("material", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(effect);
	}

	// The play button starts the movie from StreamingAssets; the music is damped while it plays, and at its end
	// the player calls back, the level FSM hears the end broadcast and the music comes back.
	[Fact]
	public void SimpleMoviePlayerPlaysAStreamingAssetsMovieToItsEndAndCallsBack()
	{
		Scene();
		GameObject screen = new GameObject("MovieScreen");
		screen.SetActive(false);
		VideoPlayerManager manager = screen.AddComponent<VideoPlayerManager>();
		manager.videoPlayer = screen.GetComponent<VideoPlayer>();
		manager.videoPlayer.playOnAwake = false;
		SimpleMoviePlayer player = screen.AddComponent<SimpleMoviePlayer>();
		player.videoPlayerManager = manager;
		player.playMovieButton = new GameObject("Play").AddComponent<Button>();
		player.playMovieButtonBig = new GameObject("PlayBig").AddComponent<Button>();
		player.pauseMovieButtonBig = new GameObject("PauseBig").AddComponent<Button>();
		player.multiMovieTexture = Movie("Movies/Intro.mp4");
		player.OnEndBroadCast = "INTRO_SEEN";
		screen.SetActive(true);
		PlayMakerFSM level = Listener("Level FSM", "SimplePlayMovie", "INTRO_SEEN");
		bool stopped = false;
		manager.onStop += v => stopped = true;
		PlayerLoop.Frame();

		player.playMovieButton.onClick.Invoke();
		PlayerLoop.Frames(30);
		Assert.True(manager.videoPlayer.isPlaying);
		Assert.Equal(Application.streamingAssetsPath + "/Movies/Intro.mp4", manager.videoPlayer.url);
		Assert.True(AppMaster.Instance.AudioPlayerInstance.HighPlaying);
		Assert.Equal(0f, AppMaster.Instance.AudioControllerInstance.CurrentMusicVolumeFaded);
		Assert.Equal("SimplePlayMovie", level.Fsm.ActiveState.Name);

		// The player's pause holds until the player resumes.
		player.pauseMovieButtonBig.onClick.Invoke();
		PlayerLoop.Frames(5);
		Assert.False(manager.videoPlayer.isPlaying);
		player.playMovieButtonBig.onClick.Invoke();
		PlayerLoop.Frames(40);	// the movie (1 s) has ended
		Assert.True(stopped);
		Assert.False(manager.videoPlayer.isPlaying);
		Assert.False(AppMaster.Instance.AudioPlayerInstance.HighPlaying);
		PlayerLoop.Frames(30);
		Assert.True(AppMaster.Instance.AudioControllerInstance.CurrentMusicVolumeFaded > 0.3f);
	}

	// A puppet's pause in a movie counts only while its speech bubbles run: pausing the movie holds it.
	[Fact]
	public void MoviePauseWaitsItsTimeOnlyWhileThePuppetTalks()
	{
		Scene();
		GameObject puppet = new GameObject("Puppet");
		SpeechBubbleProducer producer = puppet.AddComponent<PuppetController>();
		PlayMakerFSM pm = puppet.AddComponent<PlayMakerFSM>();
		pm.Fsm.AddState("Pause", new WELVANIX_MoviePause { pauseTime = 1f, anyPuppetInMovie = new FsmGameObject { Value = puppet }, finishEvent = FsmEvent.GetFsmEvent("TALK") })
			.AddTransition("TALK", "Talk");
		pm.Fsm.AddState("Talk");
		PlayerLoop.Frames(30);
		producer.enabled = false;	// the movie is paused
		PlayerLoop.Frames(60);
		Assert.Equal("Pause", pm.Fsm.ActiveState.Name);
		producer.enabled = true;
		PlayerLoop.Frames(32);
		Assert.Equal("Talk", pm.Fsm.ActiveState.Name);
	}

	// The matrix movie action needs the matrix menu open; without it the action warns and finishes.
	[Fact]
	public void PlayMatrixMovieWithoutAnOpenMatrixViewWarnsAndFinishes()
	{
		SceneController sc = Scene();
		sc.uiMenu = new GameObject("MenuBar").AddComponent<MenuBar>();
		PlayMakerFSM pm = new GameObject("Level FSM").AddComponent<PlayMakerFSM>();
		pm.Fsm.AddState("Idle").AddTransition("PLAY", "Play");
		pm.Fsm.AddState("Play", new WELVANIX_Ui_PlayMatrixMovie()).AddTransition("FINISHED", "Seen");
		pm.Fsm.AddState("Seen");
		PlayerLoop.Frame();

		pm.SendEvent("PLAY");
		Assert.Equal("Seen", pm.Fsm.ActiveState.Name);
	}

	// An in-scene movie loads through the platform player, plays its file from StreamingAssets and reports its
	// start and end.
	[Fact]
	public void InSceneMoviePlayerPlaysThroughItsPlatformPlayerAndReportsStartAndEnd()
	{
		Scene();
		GameObject tv = new GameObject("TV");
		InSceneMoviePlayer player = tv.AddComponent<InSceneMoviePlayer>();
		player.movieRenderer = tv.AddComponent<MeshRenderer>();
		player.movieMaterial = new Material(Shader.Find("Unlit/Texture"));
		int started = 0, ended = 0;
		player.RegisterMovieStartedCallback(() => started++);
		player.RegisterMovieEndedCallback(() => ended++);
		VideoPlayer.urlVideoLength = 2.0;
		try {
			player.LoadMovie(Movie("Movies/Tv.mp4"));
			player.Play(false);
			PlayerLoop.Frames(30);
			Assert.True(player.IsPlaying());
			Assert.Equal(1, started);
			Assert.Same(player.movieMaterial, player.movieRenderer.sharedMaterial);
			Assert.Equal(Application.streamingAssetsPath + "/Movies/Tv.mp4", tv.GetComponent<VideoPlayer>().url);
			player.Pause();
			PlayerLoop.Frames(120);
			Assert.Equal(0, ended);
			player.UnPause();
			PlayerLoop.Frames(120);
			Assert.False(player.IsPlaying());
			Assert.Equal(1, ended);
		} finally {
			VideoPlayer.urlVideoLength = 1.0;
		}
	}

	// Damping by requester: general requests multiply, dialogue requests take the lowest, each bus fades at one
	// unit a second, and a requester's removal opens its bus again.
	[Fact]
	public void AudioControllerDampsEachBusByItsRequestersAndFades()
	{
		Scene();
		AudioController ac = AppMaster.Instance.AudioControllerInstance;
		object cutscene = new object(), zone = new object(), dialogue = new object(), radio = new object();
		ac.RegisterDampingRequest(VolumeDampMode.ALL, cutscene, 0.5f);
		ac.RegisterDampingRequest(VolumeDampMode.MUSIC, zone, 0.5f);
		ac.RegisterDialogueDampingRequest(VolumeDampMode.ATMOS, dialogue, 0.6f);
		ac.RegisterDialogueDampingRequest(VolumeDampMode.ATMOS, radio, 0.8f);
		float heard = -1f;
		ac.RegisterVolumeFadeListener(v => heard = v);
		PlayerLoop.Frames(15);
		Assert.Equal(0.25f, ac.CurrentMusicVolumeFaded, 2);	// faded up 0.25 in a quarter second
		PlayerLoop.Frames(60);
		Assert.Equal(0.25f, ac.CurrentMusicVolumeFaded, 3);	// 0.5 * 0.5
		Assert.Equal(0.3f, ac.CurrentAtmosVolumeFaded, 3);	// 0.5 * min(0.6, 0.8)
		Assert.Equal(0.3f, heard, 3);

		ac.UnRegisterDampingRequest(cutscene);
		ac.UnRegisterAtmosDampingRequest(dialogue);
		PlayerLoop.Frames(60);
		Assert.Equal(0.5f, ac.CurrentMusicVolumeFaded, 3);
		Assert.Equal(0.8f, ac.CurrentAtmosVolumeFaded, 3);
		ac.SetMusicVolume(0.5f);
		Assert.Equal(0.25f, ac.CurrentMusicVolumeFaded, 3);
		Assert.Equal(0.5f, AppProgressionManager.GetMusicVolume());
	}

	// A level FSM cross-fades to its track, plays a temporary jingle, returns to the track at its volume, and ducks
	// the music with a dampener that only its own object removes.
	[Fact]
	public void MusicActionsCrossFadeReturnToTheLastTrackAndDampTheMusic()
	{
		Scene();
		AudioClip theme = Clip("Theme", 60f), jingle = Clip("Jingle", 3f);
		PlayMakerFSM pm = new GameObject("Level FSM").AddComponent<PlayMakerFSM>();
		pm.Fsm.AddState("Theme", new WELVANIX_Music_ChangeTrack { fadeToClip = theme, fadeTime = 1f, volume = 0.8f }).AddTransition("FINISHED", "Playing");
		pm.Fsm.AddState("Playing").AddTransition("JINGLE", "Jingle");
		pm.Fsm.AddState("Jingle", new WELVANIX_Music_ChangeTrack { fadeToClip = jingle, fadeTime = 1f, volume = 0.4f, isTemporaryTrack = true })
			.AddTransition("FINISHED", "Jingling");
		pm.Fsm.AddState("Jingling").AddTransition("BACK", "Back");
		pm.Fsm.AddState("Back", new WELVANIX_Music_ReturnToTrack { fadeTime = 1f }).AddTransition("FINISHED", "Damp");
		pm.Fsm.AddState("Damp", new WELVANIX_AddAudioDampener { dampFactor = 0.5f, dampMode = VolumeDampMode.MUSIC, IsDialogue = false, UseAppSettingsForMusic = false })
			.AddTransition("FINISHED", "Damped");
		pm.Fsm.AddState("Damped").AddTransition("UNDAMP", "Undamp");
		pm.Fsm.AddState("Undamp", new WELVANIX_RemoveAudioDampener { dampMode = VolumeDampMode.ALL }).AddTransition("FINISHED", "Done");
		pm.Fsm.AddState("Done");
		AudioSource music = AppMaster.Instance.MusicControllerInstance.AudioSource;

		PlayerLoop.Frames(90);
		Assert.Same(theme, music.clip);
		Assert.True(music.isPlaying);
		Assert.Equal(0.8f, music.volume, 2);

		pm.SendEvent("JINGLE");
		PlayerLoop.Frames(40);	// 2/3 of the second fades the theme down, the rest brings the jingle up
		Assert.Same(jingle, music.clip);
		PlayerLoop.Frames(40);
		Assert.Equal(0.4f, music.volume, 2);
		Assert.Same(theme, AppMaster.Instance.MusicControllerInstance.LastNonTemporaryTrack);

		pm.SendEvent("BACK");
		PlayerLoop.Frames(90);
		Assert.Same(theme, music.clip);
		Assert.Equal("Damped", pm.Fsm.ActiveState.Name);
		Assert.Equal(0.4f, music.volume, 2);	// 0.8 at half the bus
		AppMaster.Instance.AudioControllerInstance.UnRegisterMusicDampingRequest(new GameObject("Other"));
		pm.SendEvent("UNDAMP");
		PlayerLoop.Frames(60);
		Assert.Equal(0.8f, music.volume, 2);
	}

	// A higher priority sound mutes the lower ones while it plays; when it ends they come back.
	[Fact]
	public void AudioPlayerMutesLowerPrioritiesWhileAHigherOnePlays()
	{
		SceneController sc = Scene();
		AudioPlayer player = sc.AudioPlayerInstance;
		PlayerLoop.Frame();
		player.Play2DAudio(Clip("Birds", 10f), 0.6f, AudioPriority.LOW, false);
		player.Play2DAudio(Clip("Speech", 1f), 0.9f, AudioPriority.HIGH, true);
		AudioSource birds = player.lowPrioritySources[0].audioSource;
		Assert.Equal(0f, birds.volume);
		Assert.False(player.ShouldPlay(AudioPriority.MID));
		PlayerLoop.Frames(80);
		Assert.False(player.HighPlaying);
		Assert.Equal(0.6f, birds.volume, 3);
	}

	// The atmosphere fades to the nearest zone's clip in range of T, an audio zone plays at the atmosphere bus
	// and a suppressor near T ducks it.
	[Fact]
	public void AtmosphereFollowsTheNearestZoneAndZonesFollowTheBus()
	{
		SceneController sc = Scene();
		TController tc = Player(sc);
		AudioClip forest = Clip("Forest", 30f), river = Clip("River", 30f);
		AtmosphericAudioSource far = new GameObject("Forest").AddComponent<AtmosphericAudioSource>();
		far.transform.position = new Vector3(8f, 0f, 0f);
		far.range = far.gameObject.AddComponent<RangeDefinition>();
		far.clip = forest;
		AtmosphericAudioSource near = new GameObject("River").AddComponent<AtmosphericAudioSource>();
		near.transform.position = new Vector3(3f, 0f, 0f);
		near.range = near.gameObject.AddComponent<RangeDefinition>();
		near.clip = river;
		near.fullVolume = 0.4f;
		GameObject zoneGo = new GameObject("Waterfall");
		zoneGo.SetActive(false);
		AudioSource zoneSource = zoneGo.AddComponent<AudioSource>();
		zoneSource.clip = Clip("Waterfall", 30f);
		zoneSource.volume = 0.8f;
		zoneGo.AddComponent<SimpleAudioZone>();
		zoneGo.SetActive(true);
		PlayerLoop.Frames(150);
		AudioSource atmos = AppMaster.Instance.AtmosphereControllerInstance.AudioSource;
		Assert.Same(river, atmos.clip);
		Assert.Equal(0.4f, atmos.volume, 2);
		Assert.True(zoneSource.isPlaying);
		Assert.Equal(0.8f, zoneSource.volume, 2);

		AudioSurpressor surpressor = new GameObject("Engine").AddComponent<AudioSurpressor>();
		surpressor.range = surpressor.gameObject.AddComponent<RangeDefinition>();
		surpressor.dampMode = VolumeDampMode.ATMOS;
		surpressor.gainFactor = 0.5f;
		PlayerLoop.Frames(120);
		Assert.Equal(0.5f, AppMaster.Instance.AudioControllerInstance.CurrentAtmosVolumeFaded, 2);
		Assert.Equal(0.2f, atmos.volume, 2);
		Assert.Equal(0.4f, zoneSource.volume, 2);

		Object.Destroy(near.gameObject);
		tc.transform.position = new Vector3(30f, 0f, 0f);
		Object.Destroy(surpressor.gameObject);
		PlayerLoop.Frames(150);
		Assert.Equal(0f, atmos.volume);
		Assert.False(atmos.isPlaying);
	}

	// T's sounds: flicking T into flight schedules an enter-fly clip on its poly player and the wind loop follows the
	// flight; standing again stops the wind.
	[Fact]
	public void TAudioControllerPlaysTheFlightSoundsOnItsScheduledPolyPlayer()
	{
		SceneController sc = Scene();
		TController tc = Player(sc);
		TAudioSettings settings = tc.gameObject.AddComponent<TAudioSettings>();
		settings.foldClips = new List<AudioClip> { Clip("Fold", 0.5f) };
		settings.unfoldClips = new List<AudioClip> { Clip("Unfold", 0.5f) };
		settings.enterFlyModeClips = new List<AudioClip> { Clip("Whoosh", 0.5f) };
		settings.rollLoop = Clip("Roll", 5f);
		settings.windLoop = Clip("Wind", 5f);
		tc.gameObject.SetActive(false);
		TAudioController audio = tc.gameObject.AddComponent<TAudioController>();
		audio.audioSettings = settings;
		tc.gameObject.SetActive(true);
		ScheduledAudioPolyPlayer poly = tc.GetComponentInChildren<ScheduledAudioPolyPlayer>();
		tc.EnterStandingState(false);
		PlayerLoop.Frames(30);
		Assert.Equal(5, poly.NumFreeSources);

		Input.mousePosition = sc.camControl.cam.WorldToScreenPoint(tc.standingTouchCollider.bounds.center);
		Input.SetMouseButton(0, true);
		PlayerLoop.Frames(2);
		Input.mousePosition += new Vector3(0f, 40f, 0f);
		PlayerLoop.Frames(25);
		Input.SetMouseButton(0, false);
		PlayerLoop.Frames(2);
		Assert.Equal(TStateType.FLYING, tc.TState);
		Assert.Equal(2, poly.NumBusySources);	// the fold as T rolled up, the whoosh as it took off
		Assert.Contains(poly.gameObject.GetComponents<AudioSource>(), s => s.clip != null && s.clip.name == "Whoosh" && s.isPlaying);
		PlayerLoop.Frames(60);
		Assert.Equal(5, poly.NumFreeSources);
	}

	// Dialogue audio is found by language; a language without its own recording falls back to Danish. The
	// dialogue is the scene's first sound: it makes the audio player and plays.
	[Fact]
	public void CollectableDialoguePlaysInTheLanguageOrFallsBackToDanish()
	{
		AppProgressionManager.SetLanguage("IT");
		SceneController sc = Scene();
		UiDialogAudioPlayer player = new GameObject("Dialogue").AddComponent<UiDialogAudioPlayer>();
		player.Build();
		PlayerLoop.Frame();
		DialogueAudioBank bank = AppMaster.Instance.settings.dialogueAudio;
		// A line stopped before its clip starts leaves the player free for the next one.
		player.AddToQueueAndPlay("Collectable_Photo_Desc");
		PlayerLoop.Frame();
		player.StopDialog();
		player.AddToQueueAndPlay("Collectable_Photo_Desc");
		PlayerLoop.Frames(60);
		AudioSource source = player.GetComponent<AudioSource>();
		Assert.Equal("DK_Collectable_Photo_Desc", source.clip.name);
		Assert.Equal("EN_Collectable_Photo_Desc", bank.GetClipFromCollectable("EN", "Collectable_Photo_Desc").name);
		Assert.Null(bank.GetClipFromMenu("IT", "Collectable_Photo_Desc"));
	}

	// The camera's image effects set the shader values from T's distance to Dad, an FSM switches Dad off, and the
	// rain zone T stands in darkens the picture and raises the rain's sound.
	[Fact]
	public void ImageEffectsAndRainSetWhatTheCameraRendersFromTsPlace()
	{
		SceneController sc = Scene();
		TController tc = Player(sc);
		GameObject cam = sc.camControl.cam.gameObject;
		SaturationImageEffect saturation = cam.AddComponent<SaturationImageEffect>();
		saturation.dadTrans = new GameObject("Dad").transform;
		saturation.dadTrans.position = new Vector3(0f, 0f, 7.5f);
		NegativeEffect negative = cam.AddComponent<NegativeEffect>();
		GameObject rain = new GameObject("Rain");
		rain.SetActive(false);
		RainManager manager = rain.AddComponent<RainManager>();
		RangeDefinition zone = rain.AddComponent<RangeDefinition>();
		manager.ranges = new[] { zone };
		manager.rangeExcluders = new RangeDefinition[0];
		manager.bFader = rain.AddComponent<BrightnessFader>();
		manager.aSource = rain.AddComponent<AudioSource>();
		manager.aSource.clip = Clip("Rain", 30f);
		rain.SetActive(true);
		PlayerLoop.Frames(90);

		Material sat = EffectMaterial(saturation);
		Assert.Equal(0.85f, sat.GetFloat("_Bright"), 3);
		Assert.Equal(0.5f, sat.GetFloat("_Sat"), 3);
		Assert.Equal(1f, EffectMaterial(negative).GetFloat("_bwBlend"));
		Assert.Equal(0.5f, EffectMaterial(cam.GetComponent<Brightness>()).GetFloat("_Brightness"), 3);
		Assert.Equal(AppMaster.Instance.AudioControllerInstance.CurrentAtmosVolumeFaded, manager.aSource.volume, 3);
		Assert.True(manager.aSource.volume > 0.9f);

		PlayMakerFSM pm = new GameObject("Level FSM").AddComponent<PlayMakerFSM>();
		pm.Fsm.AddState("Dad gone", new WELVANIX_Saturation_Dad { dadActive = false });
		tc.transform.position = new Vector3(0f, 0f, 40f);	// out of the rain
		PlayerLoop.Frames(2);
		Assert.Equal(1f, sat.GetFloat("_Bright"));
		Assert.Equal(1f, EffectMaterial(cam.GetComponent<Brightness>()).GetFloat("_Brightness"), 3);
		Assert.Equal(0f, manager.aSource.volume);
	}

	// Props rise as T comes near and fall as it leaves; a small prop falls away from T when T runs into it and
	// stands up again once T is gone.
	[Fact]
	public void PropsRiseAndFallAsTApproachesAndLeaves()
	{
		SceneController sc = Scene();
		TController tc = Player(sc);
		RisingProps prop = new GameObject("Cardboard Tree").AddComponent<RisingProps>();
		prop.transform.position = new Vector3(30f, 0f, 0f);
		prop.activationRadius = 10f;
		prop.riseTargetAngle = 0f;
		prop.riseEaseType = iTween.EaseType.linear;
		prop.fallEaseType = iTween.EaseType.linear;
		FallingSmallProps sign = new GameObject("Sign").AddComponent<FallingSmallProps>();
		sign.transform.position = new Vector3(0f, 0f, 1f);
		PlayerLoop.Frames(90);
		Assert.Equal(270f, prop.transform.localEulerAngles.x, 1);	// fallen (-90)

		tc.transform.position = new Vector3(25f, 0f, 0f);
		PlayerLoop.Frames(90);
		Assert.Equal(0f, prop.transform.localEulerAngles.x, 1);

		tc.transform.position = Vector3.zero;
		sign.SendMessage("OnTriggerEnter", tc.standingTouchCollider);	// T runs into the sign from behind: it falls forward
		PlayerLoop.Frames(70);
		Assert.Equal(270f, prop.transform.localEulerAngles.x, 1);
		Assert.Equal(90f, sign.transform.localEulerAngles.x, 1);
		tc.transform.position = new Vector3(0f, 0f, 40f);
		PlayerLoop.Frames(60 * 5);
		Assert.Equal(0f, sign.transform.localEulerAngles.x, 1);
	}

	// A collectable's asset bundle is read from StreamingAssets once for all its users and unloaded when the last
	// one lets go; an item without a bundle gets the default assets.
	[Fact]
	public void DynamicAssetLoaderSharesAnItemsBundleAmongItsUsersAndUnloadsIt()
	{
		Application.dataPath = dataPath;
		try {
			Scene();
			ScriptableObject.CreateInstance<CollectableAssetHolder>();	// an asset holder enabling sets the read path
			string dir = Path.Combine(Application.streamingAssetsPath, "AssetHolders", "Collectables");
			Directory.CreateDirectory(dir);
			File.WriteAllText(Path.Combine(dir, "Collectable_Photo.unity3d"), "Collectable_Photo_Assets\n");
			ESectionData data = AppMaster.Instance.eSectionData;
			Collectable photo = data.GetCollectable("Collectable_Photo");
			Collectable letter = data.GetCollectable("Collectable_Letter");
			var loader = DynamicAssetLoader.Instance.assetsForCollectables;
			Object view = new GameObject("View"), shortcut = new GameObject("Shortcut");
			List<AssetHolder> got = new List<AssetHolder>();
			loader.RequestAssetForObject(photo, (c, a) => got.Add(a), view);
			loader.RequestAssetForObject(photo, (c, a) => got.Add(a), shortcut);
			loader.RequestAssetForObject(letter, (c, a) => got.Add(a), view);
			Assert.Equal(3, got.Count);
			Assert.Equal("Collectable_Photo_Image", ((CollectableAssetHolder)got[0]).fullImage.name);
			Assert.Same(got[0], got[1]);
			Assert.Same(data.defaultCollectableAssetHolder, got[2]);

			loader.RegisterAssetNoLongerNeeded(view, photo);
			loader.RequestAssetForObject(photo, (c, a) => got.Add(a), view);
			Assert.Same(got[0], got[3]);	// still loaded for the shortcut: answered at once
			loader.RegisterAssetNoLongerNeeded(view, photo);
			loader.RegisterAssetNoLongerNeeded(shortcut, photo);
			File.Delete(Path.Combine(dir, "Collectable_Photo.unity3d"));
			loader.RequestAssetForObject(photo, (c, a) => got.Add(a), view);
			PlayerLoop.Frames(2);
			Assert.Same(data.defaultCollectableAssetHolder, got[4]);	// unloaded: read again, and the file is gone
		} finally {
			Application.dataPath = null;
		}
	}

	// Holding the secret button five seconds toggles the debug menu; quick logs and the console draw in it, and the
	// tweak sliders reach T's tunables, a drag on one changes it; the level selector's second button loads the
	// second scene of the build list.
	[Fact]
	public void SecretButtonOpensTheDebugMenuWithQuickLogsConsoleAndSliders()
	{
		Debug.isDebugBuild = true;
		try {
			SceneController sc = Scene();
			TController tc = Player(sc);
			DebugConsole console = new DebugConsole();
			SecretDebugButton secret = new GameObject("Secret").AddComponent<SecretDebugButton>();
			PlayerLoop.Frame();
			secret.OnDown();
			PlayerLoop.Frames(120);
			secret.OnUp();
			PlayerLoop.Frames(240);
			Assert.False(sc.DebugMenuInstance.ShowingDebug);
			secret.OnDown();
			PlayerLoop.Frames(301);
			Assert.True(sc.DebugMenuInstance.ShowingDebug);

			bool ran = false;
			WELVANIXDebug.QuickLog1("fps 60", () => ran = true);
			WELVANIXDebug.Log("velocity 3.2");
			PlayerLoop.Frames(2);
			Assert.Contains("Log:velocity 3.2", console.GetLatestLog());
			Assert.False(ran);
			Assert.Equal(25, GUI.skin.label.fontSize);	// the console window sets its lines' font

			float s = Screen.height / 1536f;	// the menu's GUI scale; T's first slider spans x 1718..2048, y 120..155
			Input.mousePosition = new Vector3((1718f + 330f * 0.75f) * s, Screen.height - 130f * s, 0f);
			Input.SetMouseButton(0, true);
			PlayerLoop.Frame();
			Input.SetMouseButton(0, false);
			PlayerLoop.Frame();
			Assert.Equal(0.75f, tc.tSettings.timeToSmoothFlick, 3);

			WELVANIXTweakSliders sliders = new WELVANIXTweakSliders();
			sliders.AddAllAttributedVars(tc.tSettings);
			sliders.ForwardOnGUI();
			GlitchTweakSliderEntry entry = new GlitchTweakSliderEntry(tc.tSettings, "timeToSmoothFlickLong", 0f, 2f);
			Assert.Equal(0.5f, (float)sliders.GetValueFromEntry(entry));
			sliders.SetValueFromEntry(entry, 1.5f);
			Assert.Equal(1.5f, tc.tSettings.timeToSmoothFlickLong);
			Assert.True(float.IsNaN((float)sliders.GetValueFromEntry(new GlitchTweakSliderEntry(tc.tSettings, "noSuchValue", 0f, 1f))));

			new GameObject("Levels").AddComponent<LevelSelector>();
			int loaded = -1;
			UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) => loaded = scene.buildIndex;
			float row = GUI.skin.label.CalcSize(new GUIContent("Level: 1")).y;
			Input.mousePosition = new Vector3(10f, Screen.height - row * 1.5f, 0f);	// on "Level: 1", the second control
			Input.SetMouseButton(0, true);
			PlayerLoop.Frame();
			Input.SetMouseButton(0, false);
			PlayerLoop.Frame();
			Assert.Equal(1, loaded);
		} finally {
			Debug.isDebugBuild = false;
		}
	}

	static Material Lit(GameObject go)
	{
		MeshRenderer renderer = go.AddComponent<MeshRenderer>();
		renderer.material = new Material(Shader.Find("Standard"));
		return renderer.material;
	}

	// A saturation fade runs from the material's present values to the new ones over its time and a set jumps;
	// the saturation animation bounces down and up with contrast alike; colours and texture offsets follow the clock,
	// scrolling offsets wrapping below 1.
	[Fact]
	public void ShaderEffectsFadeBounceAndScrollTheMaterialValues()
	{
		Scene();
		GameObject wall = new GameObject("Wall");
		Material wallMat = Lit(wall);
		wallMat.SetFloat("_Sat", 1f);
		wallMat.SetFloat("_Con", 1f);
		ChangeSaturationShader fade = wall.AddComponent<ChangeSaturationShader>();
		Material pulse = new Material(Shader.Find("Standard"));
		pulse.SetFloat("_Sat", 0.5f);
		new GameObject("Pulse").AddComponent<SaturationAnimation>().TargetMateriel = pulse;
		GameObject sign = new GameObject("Sign");
		Material signMat = Lit(sign);
		ColorChanger colours = sign.AddComponent<ColorChanger>();
		colours.color1 = new Color32(255, 0, 0, 255);
		colours.color2 = new Color32(0, 0, 255, 255);
		GameObject river = new GameObject("River");
		Material riverMat = Lit(river);
		river.AddComponent<MatOffsetScrolling>().xScroll = 2.5f;
		PlayerLoop.Frame();

		fade.FadeToNewValues(0f, 2f, 1f);
		PlayerLoop.Frames(15);
		Assert.Equal(0.25f, pulse.GetFloat("_Sat"), 1);
		PlayerLoop.Frames(15);
		Assert.Equal(0.5f, wallMat.GetFloat("_Sat"), 1);
		Assert.Equal(1.5f, wallMat.GetFloat("_Con"), 1);
		PlayerLoop.Frames(45);
		Assert.Equal(0f, wallMat.GetFloat("_Sat"));
		Assert.Equal(2f, wallMat.GetFloat("_Con"));
		Assert.InRange(pulse.GetFloat("_Sat"), 0.6f, 0.8f);	// turned at 0 and on its way up
		Assert.Equal(pulse.GetFloat("_Sat"), pulse.GetFloat("_Con"));
		fade.SetNewValues(0.8f, 1.2f);
		PlayerLoop.Frame();
		Assert.Equal(0.8f, wallMat.GetFloat("_Sat"), 3);
		Assert.Equal(1.2f, wallMat.GetFloat("_Con"), 3);

		float t = Time.time;
		Assert.Equal(Color.Lerp(Color.red, Color.blue, Mathf.Sin(t * 4f * Mathf.PI) * 0.5f + 0.5f), signMat.color);
		Assert.Equal(t, signMat.mainTextureOffset.x, 4);
		Assert.True(t * 2.5f > 1f);
		Assert.Equal((t * 2.5f) % 1f, riverMat.mainTextureOffset.x, 4);
	}

	// A camera colour object sets the main camera's background while enabled; the rain fader fades its renderers and
	// particles by T's place in the range, less where the excluder reaches; the effect fader stops emitting at zero.
	[Fact]
	public void CameraColourAndRainFadersFollowTheirRanges()
	{
		SceneController sc = Scene();
		TController tc = Player(sc);
		Camera cam = sc.camControl.cam;
		cam.backgroundColor = Color.gray;
		ChangeCameraColor night = new GameObject("Night").AddComponent<ChangeCameraColor>();
		Assert.Equal(Color.black, cam.backgroundColor);
		night.enabled = false;
		Assert.Equal(Color.gray, cam.backgroundColor);

		GameObject rain = new GameObject("Rain");
		rain.SetActive(false);
		RainFader fader = rain.AddComponent<RainFader>();
		fader.range = rain.AddComponent<RangeDefinition>();
		fader.particles = rain.AddComponent<ParticleSystem>();
		GameObject drops = new GameObject("Drops");
		Material dropMat = Lit(drops);
		fader.renders = new[] { drops.GetComponent<MeshRenderer>() };
		fader.farColor = new Color(1f, 1f, 1f, 0f);
		fader.closeColor = new Color(0f, 0f, 1f, 1f);
		rain.SetActive(true);
		tc.transform.position = new Vector3(0f, 0f, 11.5f);	// half way between 20 and 3
		PlayerLoop.Frames(2);
		Assert.Equal(0.5f, dropMat.GetFloat("_Alpha"), 2);
		Assert.Equal(new Color(0.5f, 0.5f, 1f, 0.5f), fader.particles.startColor);
		GameObject shelter = new GameObject("Shelter");
		shelter.transform.position = new Vector3(0f, 0f, -4.25f);
		fader.rangeExcluder = shelter.AddComponent<RangeDefinition>();
		PlayerLoop.Frame();
		Assert.Equal(0.25f, dropMat.GetFloat("_Alpha"), 2);	// 0.5 less the shelter's 0.25 at 15.75

		RainEffectFader effect = new GameObject("Splashes").AddComponent<RainEffectFader>();
		effect.system = effect.gameObject.AddComponent<ParticleSystem>();
		effect.farColor = Color.white;
		effect.closeColor = Color.black;
		effect.DoUpdate(0.25f);
		Assert.True(effect.system.emission.enabled);
		Assert.Equal(Color.Lerp(Color.white, Color.black, 0.25f), effect.system.startColor);
		effect.DoUpdate(0f);
		Assert.False(effect.system.emission.enabled);
	}

	// Particle effects: a stop-emission object cuts its systems' rate after four seconds; a speed object slows its
	// systems' speed and emission over its duration.
	[Fact]
	public void ParticleEffectsStopAndSlowTheirSystemsOverTime()
	{
		Scene();
		GameObject smoke = new GameObject("Smoke");
		smoke.SetActive(false);
		ParticleSystem puff = Child(smoke, "Puff").AddComponent<ParticleSystem>();
		smoke.AddComponent<StopEmission>();
		GameObject sparks = new GameObject("Sparks");
		sparks.SetActive(false);
		ParticleSystem spark = Child(sparks, "Spark").AddComponent<ParticleSystem>();
		spark.startSpeed = 6f;
		sparks.AddComponent<ParticleSpeed>().slowdownDuration = 4f;
		smoke.SetActive(true);
		sparks.SetActive(true);
		PlayerLoop.Frames(120);
		Assert.Equal(10f, puff.emission.rate.constant);
		Assert.Equal(4f, spark.startSpeed, 1);	// half way from 6 to 2
		Assert.Equal(1.2f, spark.emission.rate.constant, 1);	// half way from 2 to 0.4
		PlayerLoop.Frames(125);
		Assert.Equal(0f, puff.emission.rate.constant);
		Assert.Equal(2f, spark.startSpeed, 1);
	}

	// T running into water plays a water clip and moves the one shared splash to T, at most once a second.
	[Fact]
	public void WaterPlaysASplashAtTAtMostOnceASecond()
	{
		SceneController sc = Scene();
		TController tc = Player(sc);
		TAudioSettings settings = tc.gameObject.AddComponent<TAudioSettings>();
		settings.waterCollisionClips = new List<AudioClip> { Clip("Splash", 0.5f) };
		tc.gameObject.SetActive(false);
		tc.gameObject.AddComponent<TAudioController>().audioSettings = settings;
		tc.gameObject.SetActive(true);
		GameObject lake = new GameObject("Lake");
		WaterEffectController water = lake.AddComponent<WaterEffectController>();
		PlayerLoop.Frames(70);
		ScheduledAudioPolyPlayer poly = tc.GetComponentInChildren<ScheduledAudioPolyPlayer>();
		tc.transform.position = new Vector3(3f, 0f, 4f);

		lake.SendMessage("OnTriggerEnter", tc.standingTouchCollider);
		PlayerLoop.Frames(5);
		Assert.Contains(poly.gameObject.GetComponents<AudioSource>(), a => a.clip != null && a.clip.name == "Splash" && a.isPlaying);
		GameObject splash = GameObject.Find("WaterSplash(Clone)");
		Assert.True(splash.activeSelf);
		Assert.Equal(tc.transform.position, splash.transform.position);
		PlayerLoop.Frames(40);
		splash.SetActive(false);
		lake.SendMessage("OnTriggerEnter", tc.standingTouchCollider);
		Assert.False(splash.activeSelf);	// within the second
		PlayerLoop.Frames(20);
		lake.SendMessage("OnTriggerEnter", tc.standingTouchCollider);
		Assert.True(splash.activeSelf);
	}

	static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True(Vector3.Distance(expected, actual) < 0.01f, "expected " + expected + ", was " + actual);
	}

	// A shred blown off T swings down its fall path and lands at its end in the time it reports (the stand-in's
	// sphere cast finds no ground, so the path ends at the origin); a leaf in motion swings from its start to its end and
	// lies there without its motion.
	[Fact]
	public void LeavesSwingDownToTheEndOfTheirFall()
	{
		Scene();
		GameObject shred = new GameObject("Shred");
		shred.transform.position = new Vector3(2f, 3f, 0f);
		FallingLeaf falling = shred.AddComponent<FallingLeaf>();
		float landsIn = 0f;
		falling.SetVars(new Vector3(1f, 0f, 0f), 0.5f, Vector3.down, 2f, 1f, 1.5f, t => landsIn = t);
		Assert.Equal(0.35f + Mathf.Sqrt(13f) / 2f * 0.3f, landsIn, 4);
		GameObject leaf = new GameObject("Leaf");
		LeafMotion motion = leaf.AddComponent<LeafMotion>();
		motion.SetVars(new Vector3(0f, 4f, 0f), Vector3.zero, Vector3.zero, 2f, 1f, 1.5f);	// 1.25 s
		PlayerLoop.Frames(30);
		Assert.True(falling.IsFalling);
		Assert.InRange(leaf.transform.position.y, 0.5f, 3.5f);
		PlayerLoop.Frames(50);
		Assert.False(falling.IsFalling);
		Near(Vector3.zero, shred.transform.position);
		Near(Vector3.zero, leaf.transform.position);
		Assert.Null(leaf.GetComponent<LeafMotion>());
	}

	// A shadow lies on the ground under its object, fading and growing with the height; it follows the object and
	// is switched off with no ground below or with the object disabled.
	[Fact]
	public void ShadowLiesOnTheGroundUnderItsObjectAndFadesWithHeight()
	{
		Scene();
		new GameObject("Ground").AddComponent<BoxCollider>().size = new Vector3(10f, 1f, 10f);	// its top at 0.5
		GameObject shadows = new GameObject("Shadows");
		GameObject ball = new GameObject("Ball");
		ball.SetActive(false);
		ball.transform.position = new Vector3(0f, 6.5f, 0f);
		ShadowPlane plane = ball.AddComponent<ShadowPlane>();
		plane.follow = true;
		plane.offset = 0.01f;
		ball.SetActive(true);
		PlayerLoop.Frame();
		Transform shadow = shadows.transform.GetChild(0);
		MeshRenderer renderer = shadow.GetComponent<MeshRenderer>();
		Near(new Vector3(0f, 0.51f, 0f), shadow.position);
		Assert.Equal(0.25f, renderer.material.GetFloat("_Alpha"), 3);	// 6.5 high: a quarter from 7
		Assert.Equal(1.375f, shadow.localScale.x, 3);

		ball.transform.position = new Vector3(2f, 3.5f, 0f);
		PlayerLoop.Frame();
		Near(new Vector3(2f, 0.51f, 0f), shadow.position);
		Assert.Equal(1f, renderer.material.GetFloat("_Alpha"));
		Assert.Equal(1f, shadow.localScale.x, 3);
		ball.transform.position = new Vector3(20f, 3.5f, 0f);
		PlayerLoop.Frame();
		Assert.False(renderer.enabled);
		ball.transform.position = new Vector3(2f, 3.5f, 0f);
		PlayerLoop.Frame();
		Assert.True(renderer.enabled);
		ball.SetActive(false);
		Assert.False(renderer.enabled);
	}

	// A following line keeps its first point on its object and the others trailing, the farther ones slower.
	[Fact]
	public void LinesFollowTheirObjectAndARopeKeepsItsLayout()
	{
		Scene();
		GameObject kite = new GameObject("Kite");
		LineRenderer tail = kite.AddComponent<LineRenderer>();
		kite.AddComponent<LineRendererFollow>();
		PlayerLoop.Frame();
		Assert.Equal(5, tail.positionCount);

		kite.transform.position = new Vector3(3f, 0f, 0f);
		PlayerLoop.Frames(30);
		Assert.Equal(kite.transform.position, tail.GetPosition(0));
		Assert.True(Vector3.Distance(tail.GetPosition(1), new Vector3(3.2f, 0f, 0f)) < Vector3.Distance(tail.GetPosition(4), new Vector3(3.8f, 0f, 0f)));
		PlayerLoop.Frames(1200);
		Near(new Vector3(3.8f, 0f, 0f), tail.GetPosition(4));
	}

	// A head unparented from its legs stands at the root with its own scale and goes off, on and away with them; an
	// effect that is disabled is destroyed.
	[Fact]
	public void UnparentedHeadsFollowTheirBodyAndDisabledEffectsAreDestroyed()
	{
		Scene();
		GameObject legs = new GameObject("Legs");
		legs.SetActive(false);
		legs.transform.localScale = new Vector3(2f, 2f, 2f);
		GameObject head = Child(legs, "Head");
		head.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		legs.AddComponent<UnParentAndControl>().child = head;
		GameObject puff = Child(legs, "Puff");
		puff.AddComponent<DestroyWhenDisabled>();
		legs.SetActive(true);
		Assert.Null(head.transform.parent);
		Assert.Equal(0.5f, head.transform.localScale.x);

		legs.SetActive(false);
		PlayerLoop.Frame();
		Assert.False(head.activeSelf);
		Assert.True(puff == null);
		legs.SetActive(true);
		Assert.True(head.activeSelf);
		Object.Destroy(legs);
		PlayerLoop.Frame();
		Assert.True(head == null);
	}

	// Simple animations turn and bob their objects after their delay, one out of view keeps on a second and then
	// stops; spin turns a degree a frame.
	[Fact]
	public void SimpleAnimationsTurnAndBobAndStopOutOfView()
	{
		Scene();
		GameObject fan = new GameObject("Fan");
		fan.AddComponent<MeshRenderer>();
		SimpleAnimation turn = fan.AddComponent<SimpleAnimation>();
		turn.randomStartDelay = false;
		turn.startDelay = 0.5f;
		turn.speed = 90f;
		GameObject buoy = new GameObject("Buoy");
		buoy.transform.position = new Vector3(0f, 1f, 0f);
		buoy.AddComponent<MeshRenderer>();
		SimpleAnimation bob = buoy.AddComponent<SimpleAnimation>();
		bob.animationType = SimpleAnimation.AnimType.SineBounce;
		bob.randomStartDelay = false;
		bob.startDelay = 0f;
		bob.amount = 0.5f;
		bob.speed = 2f;
		spin wheel = new GameObject("Wheel").AddComponent<spin>();
		PlayerLoop.Frames(29);
		Assert.Equal(0f, fan.transform.eulerAngles.y);
		PlayerLoop.Frames(61);
		Assert.InRange(fan.transform.eulerAngles.y, 87f, 90.5f);
		Assert.Equal(90f, wheel.transform.eulerAngles.y, 2);
		Assert.Equal(1f + 0.5f * Mathf.Sin(Time.time * 2f), buoy.transform.position.y, 4);

		buoy.GetComponent<MeshRenderer>().enabled = false;
		buoy.SendMessage("OnBecameInvisible");
		PlayerLoop.Frames(30);
		Assert.Equal(1f + 0.5f * Mathf.Sin(Time.time * 2f), buoy.transform.position.y, 4);
		PlayerLoop.Frames(40);
		float y = buoy.transform.position.y;
		PlayerLoop.Frames(10);
		Assert.Equal(y, buoy.transform.position.y);
	}

	// An animator waits out its particle system's start delay before it is enabled; a disabling flag and a cardboard
	// explosion keep their animators off.
	[Fact]
	public void AnimatorsStartAfterTheirParticlesAndStayOffWhenDisabled()
	{
		Scene();
		GameObject burst = new GameObject("Burst");
		burst.AddComponent<ParticleSystem>().startDelay = 0.5f;
		GameObject confetti = Child(burst, "Confetti");
		Animator late = confetti.AddComponent<Animator>();
		late.enabled = false;
		confetti.AddComponent<EnableAnimator>();
		GameObject box = new GameObject("Box");
		Animator boxAnim = box.AddComponent<Animator>();
		CardboardExplosion explosion = box.AddComponent<CardboardExplosion>();
		GameObject door = new GameObject("Door");
		Animator doorAnim = door.AddComponent<Animator>();
		DisableAnimator stop = door.AddComponent<DisableAnimator>();
		PlayerLoop.Frames(20);
		Assert.False(late.enabled);
		Assert.True(boxAnim.enabled);
		Assert.True(doorAnim.enabled);

		explosion.disableAnimation = true;
		stop.disableAnimation = true;
		PlayerLoop.Frames(20);
		Assert.True(late.enabled);
		Assert.False(boxAnim.enabled);
		Assert.False(doorAnim.enabled);
		doorAnim.enabled = true;
		PlayerLoop.Frame();
		Assert.False(doorAnim.enabled);
	}

	// The lightmap toggle takes the lightmaps off its graphics' renderers and the listed ones, and gives each its own
	// back.
	[Fact]
	public void LightmapToggleTakesOffAndGivesBackEachRenderersLightmap()
	{
		Scene();
		GameObject house = new GameObject("House");
		LightmapToggle toggle = house.AddComponent<LightmapToggle>();
		toggle.graphicsGameObj = Child(house, "GFX");
		MeshRenderer wall = Child(toggle.graphicsGameObj, "Wall").AddComponent<MeshRenderer>();
		wall.lightmapIndex = 2;
		MeshRenderer roof = Child(toggle.graphicsGameObj, "Roof").AddComponent<MeshRenderer>();
		roof.lightmapIndex = 5;
		MeshRenderer tree = new GameObject("Tree").AddComponent<MeshRenderer>();
		tree.lightmapIndex = 1;
		toggle.specificRenderersToUnLightmap = new List<Renderer> { tree };
		PlayerLoop.Frame();

		toggle.LMToggle();
		Assert.All(new[] { wall, roof, tree }, r => Assert.Equal(65534, r.lightmapIndex));
		toggle.LMToggle();
		Assert.Equal(new[] { 2, 5, 1 }, new[] { wall.lightmapIndex, roof.lightmapIndex, tree.lightmapIndex });
	}

	// A mouse effect is spawned at a spawn point under its parent; lines are drawn between neighbouring points,
	// centred, shortened at the ends and turned to the gap.
	[Fact]
	public void UiEffectsSpawnAtTheirPointsAndLinesJoinThePoints()
	{
		Scene();
		MouseAnimationEffectSpawner spawner = Ui<MouseAnimationEffectSpawner>("Mouse");
		spawner.effects = new[] { Ui<RectTransform>("Squeak").gameObject };
		spawner.parent = Ui<RectTransform>("Effects");
		spawner.spawnPoints = new[] { Ui<RectTransform>("Ear") };
		spawner.spawnPoints[0].position = new Vector3(100f, 200f, 0f);
		spawner.SpawnEffect();
		Transform effect = spawner.parent.GetChild(0);
		Assert.Equal("Squeak(Clone)", effect.name);
		Near(new Vector3(100f, 200f, 0f), effect.position);

		UiDrawLine drawer = Ui<UiDrawLine>("Route");
		drawer.imageRectTransform = Ui<RectTransform>("Dash");
		drawer.imageRectTransform.gameObject.SetActive(false);
		drawer.lineWidth = 4f;
		Vector2[] points = { new Vector2(0f, 0f), new Vector2(30f, 40f), new Vector2(30f, 100f) };
		drawer.transforms = new RectTransform[3];
		for (int i = 0; i < 3; i++) {
			drawer.transforms[i] = Ui<RectTransform>("Point" + i);
			drawer.transforms[i].SetParent(drawer.transform, false);
			drawer.transforms[i].anchoredPosition = points[i];
		}
		drawer.CreateLines();
		Assert.Equal(5, drawer.transform.childCount);
		RectTransform first = (RectTransform)drawer.transform.GetChild(3), second = (RectTransform)drawer.transform.GetChild(4);
		Assert.True(first.gameObject.activeSelf);
		Assert.Equal(new Vector2(45f, 4f), first.sizeDelta);
		Near(new Vector3(15f, 20f, 0f), first.position);
		Assert.Equal(360f - 126.87f, first.eulerAngles.z, 1);
		Assert.Equal(new Vector2(55f, 4f), second.sizeDelta);
		Near(new Vector3(30f, 70f, 0f), second.position);
		Assert.Equal(270f, second.eulerAngles.z, 1);
	}

	// Layout overrides cap an image's size keeping its aspect and a text's width; a description longer than its box
	// unfolds from its expand button and folds back from its background; the scroll check lets the list scroll and shows
	// its arrow only while the content is taller than the view, else snaps it back.
	[Fact]
	public void LayoutOverridesCapSizesAndTextExpandsFoldsAndScrolls()
	{
		Scene();
		LayoutElementImageOverride photo = Ui<LayoutElementImageOverride>("Photo");
		photo.GetComponent<Image>().sprite = Sprite.Create(new Texture2D(600, 300), new Rect(0f, 0f, 600f, 300f), new Vector2(0.5f, 0.5f));
		photo.maxHeight = 200;
		photo.ImageLayout();
		LayoutElement photoLayout = photo.GetComponent<LayoutElement>();
		Assert.Equal(new[] { 300f, 150f }, new[] { photoLayout.preferredWidth, photoLayout.preferredHeight });
		LayoutElementTextOverride caption = Ui<LayoutElementTextOverride>("Caption");
		caption.GetComponent<Text>().text = new string('x', 50);	// 350 wide at size 14
		caption.TextLayout();
		Assert.Equal(300f, caption.GetComponent<LayoutElement>().preferredWidth);

		ScrollCheck scroll = Ui<ScrollCheck>("List");
		scroll.scrollRect = scroll.gameObject.AddComponent<ScrollRect>();
		RectTransform content = scroll.scrollRect.content = Ui<RectTransform>("Content");
		content.sizeDelta = new Vector2(400f, 500f);
		content.anchoredPosition = new Vector2(0f, 80f);
		scroll.scrollArrowImage = new GameObject("Arrow");
		TextExpand description = Ui<TextExpand>("Description");
		description.GetComponent<RectTransform>().sizeDelta = new Vector2(140f, 50f);	// 20 characters a line
		Text text = description.GetComponent<Text>();
		text.text = new string('x', 200);
		LayoutElement layout = description.GetComponent<LayoutElement>();
		layout.preferredHeight = 50f;
		description.redactControlsButtons = false;
		description.expandButton = Ui<Button>("Expand");
		description.backgroundButton = Ui<Button>("Background");
		description.scrollCheck = scroll;
		PlayerLoop.Frames(2);
		Assert.False(scroll.scrollRect.vertical);
		Assert.False(scroll.scrollArrowImage.activeSelf);
		Assert.Equal(Vector2.zero, content.anchoredPosition);
		Assert.True(description.expandButton.gameObject.activeSelf);
		Assert.True(description.backgroundButton.interactable);

		description.expandButton.onClick.Invoke();
		content.sizeDelta = new Vector2(400f, 700f);	// the unfolded text makes the list taller
		PlayerLoop.Frame();
		Assert.Equal(140f, layout.preferredHeight);
		Assert.Equal(text.preferredHeight, layout.preferredHeight);
		Assert.False(description.expandButton.gameObject.activeSelf);
		Assert.True(scroll.scrollRect.vertical);
		Assert.True(scroll.scrollArrowImage.activeSelf);
		description.backgroundButton.onClick.Invoke();
		Assert.Equal(50f, layout.preferredHeight);
		Assert.True(description.expandButton.gameObject.activeSelf);
	}

	// The story's saturation actions hand the camera's effect to the light once Dad is gone and set a wall's shader
	// values; the rise actions stand a fallen prop, or all those under a parent, up at once.
	[Fact]
	public void ProgressActionsSetSaturationAndRaisePropsAtOnce()
	{
		SceneController sc = Scene();
		Player(sc);
		SaturationImageEffect saturation = sc.camControl.cam.gameObject.AddComponent<SaturationImageEffect>();
		saturation.dadTrans = new GameObject("Dad").transform;
		saturation.dadTrans.position = new Vector3(0f, 0f, 7.5f);
		saturation.lightTrans = new GameObject("Light").transform;
		saturation.lightTrans.position = new Vector3(0f, 0f, 25f);
		GameObject wall = new GameObject("Wall");
		Material wallMat = Lit(wall);
		ChangeSaturationShader shader = wall.AddComponent<ChangeSaturationShader>();
		GameObject forest = new GameObject("Forest");
		RisingProps[] props = { new GameObject("Tree").AddComponent<RisingProps>(), Child(forest, "Birch").AddComponent<RisingProps>(), Child(forest, "Pine").AddComponent<RisingProps>() };
		foreach (RisingProps p in props)
			p.active = false;	// put down at start, raised only by the story
		PlayerLoop.Frames(90);
		Assert.All(props, p => Assert.Equal(270f, p.transform.localEulerAngles.x, 1));

		ProgressAction_Saturation light = ScriptableObject.CreateInstance<ProgressAction_Saturation>();
		light.lightActive = true;
		light.dadActive = false;
		ProgressAction_SetSaturationShader grey = ScriptableObject.CreateInstance<ProgressAction_SetSaturationShader>();
		grey.changeSaturationShader = shader;
		grey.newSaturation = 0.2f;
		grey.newContrast = 1.4f;
		ProgressAction_RiseProp rise = ScriptableObject.CreateInstance<ProgressAction_RiseProp>();
		rise.prop = props[0];
		ProgressAction_RisePropChildren riseAll = ScriptableObject.CreateInstance<ProgressAction_RisePropChildren>();
		riseAll.parent = forest;
		foreach (ProgressAction action in new ProgressAction[] { light, grey, rise, riseAll })
			action.Perform();
		PlayerLoop.Frame();
		Material sat = EffectMaterial(saturation);
		Assert.Equal(1.4f, sat.GetFloat("_Bright"), 3);	// half way to the light
		Assert.Equal(2f, sat.GetFloat("_Sat"), 3);
		Assert.Equal(0.2f, wallMat.GetFloat("_Sat"), 3);
		Assert.Equal(1.4f, wallMat.GetFloat("_Con"), 3);
		PlayerLoop.Frames(60);
		Assert.All(props, p => Assert.Equal(0f, p.transform.localEulerAngles.x, 1));
	}
}
