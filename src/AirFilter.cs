/*
 * Finds the quadrant trigger whose collider bounds contain this object's position, strips spaces
 * from its name, shows that name on every TextMesh, and splits it into a letter and a number.
 * Those two values fetch a list of clip pairs from the settings, and a coroutine then plays the
 * pairs one after another without end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AirFilter : MonoBehaviour
{
    public TextMesh[] texts;
    public AudioSource aSource;

    private string yLetter;
    private string xNumber;

    /// <summary>
    /// Each entry is a pair: index 0 is the letter clip and index 1 is the number clip.
    /// </summary>
    private List<AudioClip[]> clips = new List<AudioClip[]>();
    private int counter;

    private void Start()
    {
        //List of all QuadrantSceneTriggers which represent the hexagonal map name
        List<Collider> quadrantScenes = new List<Collider>();
        foreach (var item in SceneController.Instance.uiMenu.quadrantScene.quadrantMapTriggers)
        {
            quadrantScenes.Add(item.GetComponent<Collider>());
        }

        Vector3 airFilterPos = transform.position;

        // If several bounds contain the position, the last match wins; if none does, both parts
        // stay null.
        foreach (var item in quadrantScenes)
        {
            if (item.bounds.Contains(airFilterPos))
            {
                string quadrantName = item.GetComponent<QuadrantSceneTrigger>().quadrantName;
                quadrantName = quadrantName.Replace(" ", string.Empty); //remove any blank spaces

                // The first two characters after removing spaces are used, so "B 4" becomes "B4",
                // giving "B" and "4".
                yLetter = quadrantName[0].ToString();
                xNumber = quadrantName[1].ToString();

                foreach (var text in texts)
                {
                    text.text = quadrantName;
                }
            }
        }

        //audio stuff
        aSource.loop = false;
        aSource.playOnAwake = false;

        clips = AppMaster.Instance.settings.airFilterAudio.GetAudioForFilter(yLetter, xNumber);

        // The coroutine starts only when the settings return a list.
        if (clips != null) StartCoroutine(Audio());
    }

    private IEnumerator Audio()
    {
        while (true)
        {
            // Checked before playing so the sequence wraps back to the first pair.
            if (counter >= clips.Count)
            {
                counter = 0;//reset counter when we've reached the end of the audio clips
            }

            //play y letter//////////////////////////////////////
            AudioClip yClip = clips[counter][0];
            AudioClip xClip = clips[counter][1];

            aSource.clip = yClip;
            aSource.Play();
            // Waiting the clip's length keeps the number clip from cutting off the letter clip.
            yield return new WaitForSeconds(yClip.length);

            aSource.clip = xClip;
            aSource.Play();
            // The extra half second leaves a gap before the next pair.
            yield return new WaitForSeconds(xClip.length + 0.5f);

            counter++;
        }
    }
}
