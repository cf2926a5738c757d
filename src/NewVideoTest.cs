/*
 * Debug helper that logs a warning for each VideoPlayer event. Each frame it also copies the
 * player's state into public fields so it can be watched in the inspector.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Video;

public class NewVideoTest : MonoBehaviour
{

    public VideoPlayer vp;
    public bool playing;
    public bool looping;
    public float time;
    public float timeRound;
    public float totalTime;

    private void Start()
    {
        vp.seekCompleted += Vp_seekCompleted;
        vp.loopPointReached += Vp_loopPointReached;
        vp.prepareCompleted += Vp_prepareCompleted;
        vp.errorReceived += Vp_errorReceived;
        vp.frameDropped += Vp_frameDropped;
        vp.started += Vp_started;
    }

    private void Vp_started(VideoPlayer source)
    {
        Debug.LogWarning("STARTED");
    }

    private void Vp_frameDropped(VideoPlayer source)
    {
        Debug.LogWarning("FRAME DROPPED");
    }

    private void Vp_errorReceived(VideoPlayer source, string message)
    {
        Debug.LogWarning("ERROR " + message);
    }

    private void Vp_prepareCompleted(VideoPlayer source)
    {
        Debug.LogWarning("PREPARED");
    }

    private void Vp_loopPointReached(VideoPlayer source)
    {
        Debug.LogWarning("LOOP POINT");
    }

    private void Vp_seekCompleted(VideoPlayer source)
    {
        Debug.LogWarning("SEEK");
    }

    private void Update()
    {
        playing = vp.isPlaying;
        looping = vp.isLooping;
        time = (float)vp.time;

        totalTime = (float)vp.clip.length;
        // Adds 0.05 s and rounds to hundredths; for example, time 1.234 becomes 1.284, then 128.4,
        // 128 and finally 1.28.
        timeRound = Mathf.Round((float)(vp.time + 0.05f) * 100) / 100;
    }
}
