using UnityEngine;

/// <summary>
/// Test button that loads the assigned movie into the in-scene player and plays it.
/// </summary>
public class TestPlayInSceneMovie : MonoBehaviour
{
    public InSceneMoviePlayer player;
    public MultiPlatformMovieTexture movie;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnGUI()
    {
        if (GUI.Button(new Rect(10, 10, Screen.width / 10, Screen.height / 10), "PlayMovie"))
        {
            player.LoadMovie(movie);
            player.Play(false);
        }
    }

}
