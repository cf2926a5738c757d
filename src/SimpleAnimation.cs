using UnityEngine;

/// <summary>
/// Simple animation. Plays simple animations on any object it is attached to.
/// </summary>
public class SimpleAnimation : MonoBehaviour
{
    /// <summary>
    /// Animation type.
    /// </summary>
    public enum AnimType
    {
        Rotate,
        SineBounce
    }

    public bool randomSpeed = false;

    /// <summary>
    /// The type of the animation.
    /// </summary>
    public AnimType animationType = AnimType.Rotate;
    /// <summary>
    /// The start delay.
    /// </summary>
    public float startDelay = 1f;
    /// <summary>
    /// Use random for start delay time, between 0 and startDelay
    /// </summary>
    public bool randomStartDelay = true;
    /// <summary>
    /// The axis to animate on.
    /// </summary>
    public Vector3 axis = Vector3.up;
    /// <summary>
    /// The speed of the animation.
    /// </summary>
    public float speed = 1f;
    /// <summary>
    /// The amount of animation.
    /// </summary>
    public float amount = 1f;
    /// <summary>
    /// Time to keep animating after object is out of view
    /// </summary>
    [Tooltip("Time to keep animating after object is out of view")]
    public float keepAnimatingThreshold = 1f;


    private Renderer rend;
    private bool isStarted = false;
    private float outOfViewTime;
    private float countDown;
    private Vector3 startPosition;
    private Transform trans;

    // Use this for initialization
    void Start()
    {
        // Cached once so Update and Animate avoid the Transform property lookup every frame.
        this.trans = this.transform;
        // SineBounce offsets from this captured spot, so moving the object after Start is
        // overwritten while bouncing.
        startPosition = trans.position;
        this.rend = this.GetComponent<Renderer>();
        // Range is half to double the inspector value, e.g. speed 2 becomes somewhere in 1 to 4.
        if (this.randomSpeed)
            speed = UnityEngine.Random.Range(speed / 2f, speed * 2f);
        // The random delay replaces startDelay itself, so it also shifts the sine phase used in
        // Animate.
        if (this.randomStartDelay)
            this.startDelay = UnityEngine.Random.Range(0f, this.startDelay);
        this.countDown = this.startDelay;
    }

    // Update is called once per frame
    void Update()
    {
        if (countDown > 0f)
        {
            this.countDown -= Time.deltaTime;
        }
        else
        {
            this.isStarted = true;
        }

        if (this.isStarted)
        {
            // Keeps animating for keepAnimatingThreshold seconds after leaving view; outOfViewTime
            // starts at 0, so before any OnBecameInvisible the check is measured from game start.
            if (this.rend.isVisible || (Time.time - outOfViewTime) < this.keepAnimatingThreshold)
            {
                this.Animate();
            }
        }
    }

    /// <summary>
    /// Animate
    /// </summary>
    void Animate()
    {
        switch (this.animationType)
        {
            case AnimType.SineBounce:
                // Adding startDelay to time staggers the phase so objects with random delays do
                // not bob in step.
                trans.position = this.startPosition + this.axis * this.amount * Mathf.Sin((Time.time + this.startDelay) * this.speed);
                break;
            case AnimType.Rotate:
                // Rotate takes degrees, so speed is degrees per second about axis in local space.
                this.trans.Rotate(this.axis, Time.deltaTime * this.speed);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// On Became Visible
    /// </summary>
    void OnBecameVisible()
    {
    }

    /// <summary>
    /// On Became Invisible
    /// </summary>
    void OnBecameInvisible()
    {
        // Recorded so Update can keep animating a short while after the renderer is culled.
        this.outOfViewTime = Time.time;
    }
}
