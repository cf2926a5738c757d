/*
 * A serializable pairing of an audio clip with an integer pitch, editable in the Inspector.
 */
using UnityEngine;

[System.Serializable]
public class TaggedAudio{
  public AudioClip clip;
  public int pitch;
}
