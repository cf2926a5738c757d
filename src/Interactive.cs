/*
 * Drives the interactive objects of a scene and the effects around them. An
 * InteractiveObjectManager, reached through SceneController, runs through DoUpdate each time it is
 * called: it tells each registered InteractiveObject when the player crosses its activation
 * radius, and it pushes an alpha based on camera speed into each registered Object_Glow. Its
 * DayEffect property passes day/night switches on to glows and RedOwlAudio. Components add
 * themselves to these sets in Start and remove themselves in OnDestroy. InSceneMoviePlayer wraps a
 * PlatformMoviePlayer and turns its state into progress-bar updates and started/ended events, and
 * InteractFeature places prefab copies around a circle.
 */
using HutongGames.PlayMaker;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Attractor particles play while the object is active and the player is outside its radius; the
/// silhouette follows the active flag alone.
/// </summary>
public class InteractiveObjectIdle : InteractiveObject {
	public Transform pickupEffectSpawnPoint;
	public GameObject silhouette;
	
	private ParticleSystem pickupEffectParticleSystem;
	public override void Start() {
		base.Start();
		SpawnPickupEffect();
	}
	public override void Update() {
		if (isActive) {
			if (IsInsideRadius) {
				// Inside the radius the attractor is stopped and cleared only when the settings
				// ask for it; otherwise it keeps whatever state it had.
				if (pickupEffectParticleSystem != null && AppMaster.Instance.settings.turnOffAttractorsWhenClose) {
					if (pickupEffectParticleSystem.isPlaying) {
						pickupEffectParticleSystem.Stop(true);
						pickupEffectParticleSystem.Clear(true);
					}
				}
			} else {
				if (pickupEffectParticleSystem != null) {
					// Play is called only from the stopped state, so a system that is already
					// playing is not restarted every frame.
					if (pickupEffectParticleSystem.isStopped) {
						pickupEffectParticleSystem.Play(true);
					}
				}
			}
			if (silhouette != null) {
				silhouette.SetActive(true);
			}
		} else {
			if (pickupEffectParticleSystem != null) {
				if (pickupEffectParticleSystem.isPlaying) {
					pickupEffectParticleSystem.Stop(true);
					pickupEffectParticleSystem.Clear(true);
				}
			}
			if (silhouette != null) {
				silhouette.SetActive(false);
			}
		}
	}
	public override void SpawnPickupEffect() {
		base.SpawnPickupEffect();
		// Runs after the base call, so an effect that already exists is kept and no second one is
		// made.
		if (pickupEffect != null) { return; }
		GameObject pickUpEffectPref = null;
		if (objectiveObject) {
			pickUpEffectPref = AppMaster.Instance.settings.objectiveAttractorEffect;
		} else {
			pickUpEffectPref = AppMaster.Instance.settings.optionalAttractorEffect;
		}
		if (pickUpEffectPref != null) {
			if (useAttractorEffect && pickupEffectSpawnPoint != null) {
				pickupEffect = (GameObject)GameObject.Instantiate(pickUpEffectPref, pickupEffectSpawnPoint.position, pickupEffectSpawnPoint.rotation);
				pickupEffect.transform.SetParent(pickupEffectSpawnPoint);
				pickupEffectParticleSystem = pickupEffect.GetComponent<ParticleSystem>();
				// A fresh instance may start playing on its own; it is stopped at once so that
				// Update decides when it shows.
				if (pickupEffectParticleSystem.isPlaying) {
					pickupEffectParticleSystem.Stop(true);
					pickupEffectParticleSystem.Clear(true);
				}
			}
		} else {
			Debug.Log("Add a Pickup Attractor Effect to the scene settings prefab");
		}
	}
}
public class InteractiveObjectManager {
	/// <summary>
	/// Seconds that a block set through SetTempInteractionBlock lasts.
	/// </summary>
	private const float BLOCK_TIME = 0.5f;
	private SceneController sC;
	private TController tCon;
	private Transform tTrans;
	private bool startet = false;
	private bool dayEffect = false;
	private HashSet<InteractiveObject> registeredInteractiveObjects = new HashSet<InteractiveObject>();
	private HashSet<Object_Glow> registeredObjectGlows = new HashSet<Object_Glow>();
	private HashSet<RedOwlAudio> registeredRedOwlAudio = new HashSet<RedOwlAudio>();
	/// <summary>
	/// Interaction counts as blocked while this set holds any blocker; a blocker added twice is
	/// stored once and needs only one removal.
	/// </summary>
	private HashSet<BlockingObject> objectInteractionBlocks = new HashSet<BlockingObject>();
	// blocking
	public bool InteractionBlocked { get { return objectInteractionBlocks.Count != 0; } }
	public  void SetInteractionBlock(BlockingObject blocker) {
		objectInteractionBlocks.Add(blocker);
	}
	public void SetTempInteractionBlock(BlockingObject blocker) {
		objectInteractionBlocks.Add(blocker);
		// This class is not a MonoBehaviour, so the timed removal runs as a coroutine on
		// SceneController. Because blockers are stored once, the timer also removes a blocker that
		// was set permanently beforehand.
		SceneController.Instance.StartCoroutine(RemoveBlockIn(blocker, BLOCK_TIME));
	}
	public void RemoveInteractionBlock(BlockingObject blocker) {
		if (objectInteractionBlocks.Contains(blocker)) {
			objectInteractionBlocks.Remove(blocker);
		}
	}
	public void RemoveAllInteractionBlocks() {
		objectInteractionBlocks.Clear();
	}
	private System.Collections.IEnumerator RemoveBlockIn(BlockingObject blocker, float time) {
		yield return new WaitForSeconds(time);
		RemoveInteractionBlock(blocker);
	}
	// registering
	public  void RegisterInteractiveObject(InteractiveObject iO) {
		registeredInteractiveObjects.Add(iO);
	}
	public  void UnregisterInteractiveObject(InteractiveObject iO) {
		registeredInteractiveObjects.Remove(iO);
	}
	public  void RegisterObjectGlow(Object_Glow oG) {
		registeredObjectGlows.Add(oG);
	}
	public  void UnregisterObjectGlow(Object_Glow oG) {
		registeredObjectGlows.Remove(oG);
	}
	public void RegisterRedOwlAudio(RedOwlAudio rOA) {
		registeredRedOwlAudio.Add(rOA);
	}
	public void UnregisterRedOwlAudio(RedOwlAudio rOA) {
		registeredRedOwlAudio.Remove(rOA);
	}
	// updating
	public void DoUpdate() {
		// References are looked up on the first call only; if the controller is null then, tCon
		// stays null and both passes below are skipped on every later call.
		if (!startet) {
			sC = SceneController.Instance;
			tCon = sC.tController;
			if (tCon != null) {
				tTrans = tCon.Trans; 
			}
			startet = true;
		}
		if (tCon != null) {
			Vector3 playerPos = tTrans.position;
			
			foreach (InteractiveObject iO in registeredInteractiveObjects) {
				// Squared distances avoid a square root. Both tests are strict, so an object
				// exactly on its radius keeps its current inside/outside state, and each object
				// gets at most one enter or exit call per update.
				if (!iO.IsInsideRadius) {
					if (MathUtils.GetDistanceSquared(iO.Trans.position, playerPos) < iO.activationRadiusSquared) {
						iO.RegisterEnteredRadius();
					}
				} else {
					if (MathUtils.GetDistanceSquared(iO.Trans.position, playerPos) > iO.activationRadiusSquared) {
						iO.RegisterExitedRadius();
					}
				}
			}
		}
		if (tCon != null) {
			
			// A faster camera means a fainter glow. Speed is clamped to 1..50, then alpha =
			// 1/speed − 0.075, clamped to 0..1. Speed 1 gives 0.925, speed 4 gives 0.175, and any
			// speed from about 13.3 upward gives 0.
			float cameraSpeed = sC.camControl.MeanVelocity.magnitude;
			cameraSpeed = Mathf.Clamp(cameraSpeed, 1f, 50f);
			float glowAlpha = 1f/cameraSpeed - 0.075f;
			glowAlpha = Mathf.Clamp(glowAlpha, 0f, 1f);

			foreach (Object_Glow oG in registeredObjectGlows) {
				oG.AlphaUpdate = glowAlpha;
			}
		}
	}

	/// <summary>
	/// Setting this pushes the value to every registered glow and owl audio; components registered
	/// later read the value themselves, as Object_Glow.Start does.
	/// </summary>
	public bool DayEffect {
		get {
			return dayEffect;
		}
		set {
			dayEffect = value;
			foreach(Object_Glow oG in registeredObjectGlows) {
				oG.DayEffect(value);
			}
			foreach(RedOwlAudio rOA in registeredRedOwlAudio) {
				rOA.DayEffect(value);
			}
		}
	}
}
/// <summary>
/// Fades the _Alpha of its renderer's material toward the manager's per-frame alpha multiplied by a
/// day or night ceiling.
/// </summary>
public class Object_Glow : MonoBehaviour {
	protected Material glowMat;
	protected float alphaUpdate;

	protected float fadeSpeed = 3.0f;
	protected float dayAlpha = 0.5f;
	protected float nightAlpha = 1.0f;
	protected float targetAlpha = 0.5f;

	public float AlphaUpdate { set { alphaUpdate = value; } }

	public virtual void Start () {
		SceneController.Instance.InteractiveObjectManagerInstance.RegisterObjectGlow(this);

		Renderer rend = GetComponent<Renderer>();

		if(rend != null) {
			// Renderer.material hands this renderer its own material instance, so fading one glow
			// leaves other renderers of the source material unchanged.
			glowMat = rend.material;
		}

		fadeSpeed = AppMaster.Instance.settings.fadeSpeed;
		dayAlpha = AppMaster.Instance.settings.dayMaxAlpha;
		nightAlpha = AppMaster.Instance.settings.nightMaxAlpha;
		// A glow created after a day/night switch missed that broadcast, so it takes the current
		// state here.
		targetAlpha = SceneController.Instance.InteractiveObjectManagerInstance.DayEffect ? dayAlpha : nightAlpha;
	}
	
	public virtual void Update () {
		if(glowMat != null) {
			// Each frame closes a fraction fadeSpeed·deltaTime of the remaining gap; with
			// fadeSpeed 3 at 60 fps that is about 5% per frame, an approach without overshoot
			// while the fraction stays below 1.
			glowMat.SetFloat("_Alpha", Mathf.Lerp(glowMat.GetFloat("_Alpha"), alphaUpdate * targetAlpha, fadeSpeed * Time.deltaTime));
		}
	}
	public virtual void DayEffect(bool day) {
		if (day) {
			targetAlpha = dayAlpha;
		} else {
			targetAlpha = nightAlpha;
		}
	}
	public virtual void OnDestroy() {
		// During teardown the scene controller or its manager may already be gone, and
		// unregistering is skipped then.
		if (SceneController.Instance != null && SceneController.Instance.InteractiveObjectManagerInstance != null) {
			SceneController.Instance.InteractiveObjectManagerInstance.UnregisterObjectGlow(this);
		}
	}
}

/// <summary>
/// A night-only variant that fades its night material and switches off a walkable collider while
/// the glow is nearly invisible.
/// </summary>
public class Object_Glow_Hulstrimmel : Object_Glow {
	public Material dayMat;
	public Material nightMat;
	public Collider walkCol;
	Renderer rend;
	bool turnedOff = false;
	bool isDay = true;

	public override void Start () {
		base.Start();
		rend = GetComponent<Renderer>();
		// Replaces the target chosen in base.Start, so this glow aims for the night ceiling from
		// the start.
		targetAlpha = nightAlpha;
		if(walkCol == null) {
			walkCol = GetComponent<Collider>();
		}
		if (walkCol != null) {
			// The collider is listed on SceneController while this component exists and is removed
			// again in OnDestroy.
			SceneController.Instance.objectGlowHulstrimmelColliders.Add(walkCol);
		}
	}

	public override void Update () {
		// isDay starts true and changes only when DayEffect assigns a material, so nothing here
		// runs until a switch to night succeeds.
		if (!isDay) {
			if (!turnedOff) {
				nightMat.SetFloat ("_Alpha", Mathf.Lerp (nightMat.GetFloat ("_Alpha"), alphaUpdate * targetAlpha, fadeSpeed * Time.deltaTime));
			} else {
				nightMat.SetFloat ("_Alpha", Mathf.Lerp (nightMat.GetFloat ("_Alpha"), 0.0f, fadeSpeed * Time.deltaTime));
			}
			if (walkCol) {
				// Under the manager's formula, an alphaUpdate below 0.025 means a camera speed
				// above 10. Each such frame turns the collider off and starts a one-second timer.
				// The collider stays off until a timer clears turnedOff and a later frame sees the
				// alpha at or above 0.025; meanwhile the night material fades toward 0.
				if (alphaUpdate < 0.025f) {
					walkCol.enabled = false;
					StartCoroutine (TurnOffDelay ());
					turnedOff = true;
				} else if (!turnedOff) {
					walkCol.enabled = true;
				}
			}
		}
	}
	IEnumerator TurnOffDelay(){
		yield return new WaitForSeconds(1f);
		turnedOff = false;
	}

	/// <summary>
	/// isDay changes only when the matching material exists (and, for day, a renderer was found),
	/// so a missing material leaves the previous state in place.
	/// </summary>
	public override void DayEffect (bool day) {
		if (day) {
			if (rend != null) {
				if (dayMat != null) {
					rend.material = dayMat;
					isDay = day;
				}
			}
		} else {
			if (nightMat != null) {
				rend.material = nightMat;
				isDay = day;
			}
		}
	}

	public override void OnDestroy () {
		base.OnDestroy();
		if (walkCol != null && SceneController.Instance != null) {
			SceneController.Instance.objectGlowHulstrimmelColliders.Remove(walkCol);
		}
		// nightMat is written directly rather than through a per-renderer instance, so its _Alpha
		// is set back to 1 when this glow goes away.
		if(nightMat != null) {
			nightMat.SetFloat("_Alpha",1.0f);
		}
	}
}
 
public class InSceneMoviePlayer : MonoBehaviour {

	private MultiPlatformMovieTexture movie;
	[Tooltip("MeshRenderer whos texture should be substituted with a movie")]
	public MeshRenderer movieRenderer;
	[Tooltip("RawImage whos texture should be substituted with a movie")]
	public UnityEngine.UI.RawImage movieImage;
	[Tooltip("The material that will be added to the meshrenderer or RawImage.\nThis should be an unlit double sided material")]
	public Material movieMaterial;

	[HideInInspector]
	public AudioSource audioSource;

	public AudioClip movieAudio;
	public Image ProgressBar;
	public Image ProgressFrame;

	public MultiPlatformMovieTexture Movie { get { return movie; } }

	public event System.Action movieStarted;
	public event System.Action movieEnded;

	private PlatformMoviePlayer moviePlayer;
	
	public bool looping 
	{ get {return moviePlayer.IsLooping; } set { moviePlayer.IsLooping = value; } } 

	private bool wasPlaying = false;
	private bool stopped = false;

	protected float progress = 0f;
	public float Progress { get { return progress; } }
	/// <summary>
	/// Without a player this falls back to 1, so GetRelativeProgress does not divide by zero in
	/// that case.
	/// </summary>
	public float Duration { get { return moviePlayer != null ? moviePlayer.GetDuration() : 1f; } }
	private void Awake() {
		// Initialize hands this AudioSource to the platform player, so it is created here in
		// Awake, ahead of any Initialize call.
		audioSource = gameObject.AddComponent<AudioSource>();
		audioSource.playOnAwake = false;
		audioSource.loop = false;
	}
	public void Initialize() {
		// Any previous platform player is torn down first, and a new one is made only when a movie
		// is loaded; Pause, UnPause, Stop and Play therefore need LoadMovie to have run.
		if (moviePlayer != null)
			moviePlayer.TearDown();
		
		if (movie != null) {
			moviePlayer = new VideoPlayerMoviePlayer();
			moviePlayer.Initialize(this);
		}
	}
	void Update() {
		if (moviePlayer != null) {
			bool isPlaying = moviePlayer.IsPlaying;
			if (isPlaying) {
				// movieStarted fires on the frame playback begins, found by comparing against the
				// previous frame's wasPlaying.
				if(movieStarted != null && !wasPlaying) {
					movieStarted();
				}
				// Progress counts unscaled seconds, so a timeScale of 0 does not freeze the bar.
				progress += Time.unscaledDeltaTime;
				if (ProgressBar != null) {
					ProgressBar.rectTransform.localScale = new Vector3(GetRelativeProgress(), 1f, 1f);
				}	
				if (ProgressFrame != null) {
					ProgressFrame.gameObject.SetActive(true);
				}
			}

			if (moviePlayer.IsReady && !stopped && !isPlaying) {
				// The movie counts as ended when the player is ready and idle and either the
				// rounded-up progress reaches the duration (9.2 s of a 10 s movie rounds up to 10)
				// or progress is 0, as after Stop. A mid-movie pause meets neither test. The
				// stopped flag limits the event to once per Play.
				if (Mathf.Ceil(progress) >= Duration || progress == 0) {
					if(ProgressBar != null) {
						ProgressBar.rectTransform.localScale = new Vector3(0f,1f, 1f);
					}
					if (ProgressFrame != null) {
						ProgressFrame.gameObject.SetActive(false);
					}
					if (movieEnded != null) {
						movieEnded();
					}
					stopped = true;
				}
			}
			moviePlayer.ForwardUpdate();
			wasPlaying = isPlaying;
		}
	}
	public float GetRelativeProgress() {
		// Capped at 1 so the bar never grows past its full width.
		return Mathf.Min(1f, Progress / Duration);
	}

	public void LoadMovie(MultiPlatformMovieTexture movie) {
		this.movie = movie;
		Initialize();
	}
	
	public void Pause() {
		moviePlayer.Pause();
	}
	public void UnPause() {
		moviePlayer.UnPause();
	}
	public void Stop() {
		progress = 0f;
		moviePlayer.StopPlaying();
	}
	public void Play(bool loop = false) {
		progress = 0f;
		// The loop flag goes straight to the platform player through the looping property.
		this.looping = loop;
		moviePlayer.StartPlaying();
		stopped = false;
	}

	public bool IsPlaying() {
		return moviePlayer == null ? false : moviePlayer.IsPlaying;
	}
	void OnApplicationQuit() {
		if (moviePlayer != null) {
			moviePlayer.StopPlaying();
		}
	}
	void OnApplicationPause(bool paused) {
		if (paused && moviePlayer != null) {
			moviePlayer.StopPlaying();
		}
	}
	void OnDestroy() {
		if (moviePlayer != null) {
			moviePlayer.ForwardOnDestroy();
		}
	}
	void OnDisable() {
	}
	void OnEnable() {
	}

	public void RegisterMovieStartedCallback(System.Action a) {
		movieStarted += a;
	}
	public void RegisterMovieEndedCallback(System.Action a) {
		movieEnded += a;
	}
}

public abstract class PlatformMoviePlayer {

	protected InSceneMoviePlayer myPlayer;
	protected MeshRenderer movieRenderer;
	protected UnityEngine.UI.RawImage rawImage;
	protected AudioSource audioSource;

	/// <summary>
	/// Copies the target renderer, image and audio source from the owner and puts the movie
	/// material on whichever targets are set; the mesh gets it as its shared material.
	/// </summary>
	public virtual void Initialize(InSceneMoviePlayer player) {
		myPlayer = player;
		movieRenderer = player.movieRenderer;
		rawImage = player.movieImage;
		audioSource = player.audioSource;
		if (movieRenderer != null) 
			movieRenderer.sharedMaterial = myPlayer.movieMaterial;
		if (myPlayer.movieImage != null)
			rawImage.material = myPlayer.movieMaterial;


	}
	/// <summary>
	/// These base versions act on the audio source only.
	/// </summary>
	public virtual void StopPlaying() {
		if (myPlayer != null && myPlayer.audioSource != null) {
			myPlayer.audioSource.Stop();
		}
	}
	public virtual void Pause() {
		myPlayer.audioSource.Pause();
	}
	public virtual void UnPause() {
		if (!myPlayer.audioSource.isPlaying) {
			myPlayer.audioSource.Play();
		}
	}
	public virtual void ForwardUpdate() {

	}
	public virtual void ForwardOnDestroy() {
	}
	public virtual void TearDown() {

	}

	public abstract float GetDuration();
	public abstract void StartPlaying();

	public abstract bool IsPlaying { get; }
	public abstract bool IsReady { get; }
	public abstract bool IsLooping { get; set; }

}
public class InteractFeature : MonoBehaviour {
	[Tooltip("The object to fill the circle with")]
	public GameObject prefab;
	[Tooltip("The Transform where the circle is centered and where the prefab objects will be parented")]
	public Transform centerTrans;
	[Tooltip("The collider to click on the activate the InteractiveObject, the size will be adjusted by the InteractiveObject")]
	public MeshCollider clickCollider;
	
	[Space(20)]
	[Tooltip("Only used when using the editor create button")]
	public float radius;
	[Tooltip("Only used when using the editor create button")]
	public float lineSize;
	[Tooltip("Only used when using the editor create button")]
	public int amount;
	[Tooltip("Only used when using the editor create button")]
	public float angle;

	public void PopulateCircle(float radius, float lineSize = 1f, float angle = 0f) {
		// The count is round(radius/lineSize·10), limited to 6..10. Radius 0.5 with lineSize 1
		// gives 5, which is raised to 6; radius 2 gives 20, which is cut to 10.
		int amount = Mathf.RoundToInt(radius/lineSize * 10f);
		amount = Mathf.Clamp(amount, 6, 10);
		PopulateCircle(radius, amount, lineSize, angle);
	}
	public void PopulateCircle(float radius, int amount, float lineSize = 1f, float angle = 0f) {
		Vector3 center = centerTrans.position;
		for (int i = 0; i < amount; i ++) {
			float angleI = 360f/amount * i + angle;
			// Each piece sits half a step past its slot angle, so 6 pieces with angle 0 land at
			// 30°, 90°, 150° and so on.
			Vector3 posI = PositionInCircle(center, radius, angleI + ((360f/amount)/2));
			// Turns the piece so that its up axis points at the center while it faces +z.
			Quaternion quaterI = Quaternion.LookRotation(Vector3.forward, (center - posI));

			GameObject objI = (GameObject)Instantiate(prefab, posI, quaterI);
			objI.transform.localScale = Vector3.one * (lineSize);
			// Parenting keeps the world pose, so the pieces stay where they were placed whatever
			// centerTrans's own transform is.
			objI.transform.SetParent(centerTrans,true);
			objI.name += " (" + (i + 1) + ")" ;
			objI.SetActive(true);
		}
	}
	private Vector3 PositionInCircle (Vector3 center, float radius, float angle)
	{
		float ang = angle;
		Vector3 pos;
		// Angle 0 points along +y and 90 along +x; the circle lies in the XY plane at the center's
		// z.
		pos.x = center.x + radius * Mathf.Sin(ang * Mathf.Deg2Rad);
		pos.y = center.y + radius * Mathf.Cos(ang * Mathf.Deg2Rad);
		pos.z = center.z;
		return pos;
	}
}
