using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

/// <summary>
/// Startup scene script: records the app version, starts social sign-in, then loads the last
/// profile or the first scene.
/// </summary>
public class SceneLoader : MonoBehaviour
{
	public bool AutoLoadFirstScene;
	public GameObject oldSavesMessage;
	public GameObject loadingImage;

	public float rotateSpeed = 5.0f;

	// Use this for initialization
	void Start ()
	{
		if( AutoLoadFirstScene )
		{
			// Get saved game version
			string savedVersion = AppProgressionManager.GetSavedVersion();
				
			// Compare to current game version
			if( Application.version != savedVersion )
			{
				// The stored version is updated whenever it differs from the running build,
				// whether older or newer.
				AppProgressionManager.SaveAppVersion();
			}

			InitSocialandLoad();
		}
	}

	void Update()
	{
		loadingImage.transform.Rotate( Vector3.forward, rotateSpeed * Time.deltaTime );
	}

	public void InitSocialandLoad()
	{
		// Not showing old save message anymore
		oldSavesMessage.SetActive( false );

		// Loading continues regardless of whether authentication succeeded, so sign-in failure
		// never blocks the game.
		SocialManager.InitSocialPlatform (  (bool success) =>
		                                  {
											if( success )
											{
												StartCoroutine( LoadNextFrame() );
											}
											else
											{
												StartCoroutine( LoadNextFrame() );
											}
											});

	}

	IEnumerator LoadNextFrame()
	{
		// We have to wait for end of frame since Social.localUser.Authenticate on Android will forcibly load the scene.
		yield return new WaitForEndOfFrame();

		// The latest profile id is only used if that profile still exists; otherwise the game
		// starts from the first scene.
		if( AppProgressionManager.HasSavedProfile() && AppProgressionManager.HasProfileWithIndex( AppProgressionManager.GetLatestLoadedProfileId() ) )
		{
			int profileToLoad = AppProgressionManager.GetLatestLoadedProfileId();
			
			AppProgressionManager.CurrentProfileIndex = profileToLoad;
			AppProgressionManager.InitializeGameLoad();
		}
		else
		{
			LoadScene( "0_50_Space" );
		}
	}
	
	public void LoadScene( string levelName )
	{
		StartCoroutine( AsyncLoad( levelName ) );
	}
	
	IEnumerator AsyncLoad( string levelName )
	{
		AsyncOperation async = SceneManager.LoadSceneAsync( levelName );
		yield return async;
	}
}
