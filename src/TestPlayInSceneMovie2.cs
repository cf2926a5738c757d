/*
 * Test button in the top-left tenth of the screen. It loads a movie into the in-scene player,
 * replaces any previous instance of the puppets prefab with a fresh one under this object, and
 * starts playback.
 */
using UnityEngine;

public class TestPlayInSceneMovie2 : MonoBehaviour
{
    public InSceneMoviePlayer player;
    public MultiPlatformMovieTexture movie;
    public GameObject moviePuppetsPrefab;
    GameObject moviePuppets;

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
            PlayClick();
        }
    }

    private void PlayClick()
    {
        player.LoadMovie(movie);
        if (moviePuppets != null)
        {
            Destroy(moviePuppets);
        }
        if (moviePuppetsPrefab != null)
        {
            moviePuppets = Instantiate(moviePuppetsPrefab);
            // true keeps the instance's world position when it is parented.
            moviePuppets.transform.SetParent(transform, true);
        }

        player.Play(false);

    }

}
