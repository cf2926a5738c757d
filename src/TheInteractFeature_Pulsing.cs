using UnityEngine;

public class TheInteractFeature_Pulsing : MonoBehaviour
{
    public float maxDist = 3f;
    public float minDist = 2f;
    public float speed = 1f;


    // Use this for initialization
    void Start()
    {
        this.GetComponent<Light>().range = 0f;
    }

    // Update is called once per frame
    void Update()
    {
        // PingPong sweeps from 0 to maxDist minus minDist, so adding minDist keeps range between
        // minDist and maxDist; with 3 and 2 it swings between 2 and 3.
        this.GetComponent<Light>().range = Mathf.PingPong(Time.time * speed, this.maxDist - this.minDist) + this.minDist;
    }
}
