using UnityEngine;

public class TControllerSettings : MonoBehaviour
{
    /// <summary>
    /// A compile-time constant, so changing it needs a rebuild, not an inspector edit.
    /// </summary>
    public const bool allowClimbNonClimbables = true;
    
    [TweakableParam(0,1)]
    public float timeToSmoothFlick = 0.2f;
    [TweakableParam(0, 2)]
    public float timeToSmoothFlickLong = 0.5f;
    [TweakableParam(0, 1)]
    public float timeToSmoothFlickScreen = 0.2f;


    /// <summary>
    /// New flicks start at this speed; flick power ramps from here up to the matching max and
    /// saturates beyond it, so the max should stay above the min.
    /// </summary>
    [TweakableParam(0,10)]
    public float minFlickSpeed_NewFlick = 10.0f;                // flickSpeed at which a new flick starts
    [TweakableParam(0, 50)]
    public float maxFlickSpeed_NewFlick = 30.0f;                // flickSpeed at which levelFlickRamp saturates
    [TweakableParam(0, 10)]
    public float minFlickSpeed_MidAir = 10.0f;                  // flickSpeed at which a new flick starts
    [TweakableParam(0, 50)]
    public float maxFlickSpeed_MidAir = 30.0f;                  // flickSpeed at which levelFlickRamp saturates

    [TweakableParam(0, 50)]
    public float flickSensitivity_NewFlick = 10.0f;             // after levelFlickRamp adaption (= multiplier for flickPower in order to get from flickSpeed to flickPower)
    [TweakableParam(0, 50)]
    public float flickSensitivity_MidAir = 10.0f;               // after levelFlickRamp adaption (= multiplier for flickPower in order to get from flickSpeed to flickPower)

    //the value of the ramp will be used to multiply with the following sensitivity value
    //mostly, starting sensitivity will be bad, so it is wise to have a ramp
    [TweakableParam(0,5)]
    public float flickPowerSlope_NewFlick = 0.8f;


    [TweakableParam(0,30)]
    public float noFlickMaxRollSpeed = 5.0f;                    //the minimum speed at which T rolls in a wind direction with no flick applied
    [TweakableParam(0,30)]
    public float noFlickStartTiltSpeed = 3.0f;                  //when the wind velocity is bigger than that, T tilts
    [TweakableParam(0,50)]
    public float noFlickFullTiltSpeed = 5.0f;                   // the min speed value at which T is full in tilt
    [TweakableParam(0,5)]
    public float noFlickSlowDown = 2.0f;                        //to prevent jitter tilt -> tilt, this value makes sure, that it stops instead

    [TweakableParam(0,10)]
    public float addedAngleForFlick = 0.5f;                     // let the flick also point in the moving direction
    [TweakableParam(0,10)]
    public float addedAngleForFlickMidAir = 0.3f;
    [TweakableParam(0,10)]
    public float midAirFlickSideSensitivity = 0.8f;             // strength of flick added in current roll direction while in MidAir

    /// <summary>
    /// Fold level changes by this much per second, so the time for a full fold or unfold is 1 /
    /// foldSpeed seconds.
    /// </summary>
    [TweakableParam(0,10)]
    public float foldSpeed = 3.0f;       		                // how fast the fold effect is applied

    [TweakableParam(0,20)]
    public float clampNegativeZVelocity = 1f;                   // fallSpeed
    [TweakableParam(0,50)]
    public float raycastDist = 20f;                             // maximum raycast distance
    
    [TweakableParam(0,1)]
    public float shreadPassageHeight = 0.01f;                   //how close does T has to fly towards the ground to shread through a 'passage'

    /// <summary>
    /// In degrees; above it the figure falls instead of climbing.
    /// </summary>
    [TweakableParam(0, 90)]
    public float maxClimbAngle = 70f;                           // if 'angle' is bigger than that, T falls

    [Header("Throwing")]
    public float throwMaxVelocity = 30f;                        // max velocity that a thrown object can reach
    public float throwMaxArmAngle = 100f;                       // angle at maximum throw strength
    public float turnMaxAimAngle = 45f;                         // angle at which T will face the throw direction
    public float throwSmokeBombMaxVelocity = 200f;              // max velocity of a thrown smoke bomb

    [Header("Airplane")]
    // airplane
    public float flyingGravityScale = 0.1f;
    /// <summary>
    /// Above this speed TController stops adding its custom gravity.
    /// </summary>
    public float flyingSpeedLimit = 45;
    public float glideDampener = 20f;                           // cruise speed in swinging control
    public float updraftForce = 20f;                            // up force
    public float updraftEnterBrakeFactor = 0.1f;                // counter-velocity factor
    /// <summary>
    /// The boost applies only below this speed.
    /// </summary>
    public float cheatBoostSpeedThreshold = 7.5f;               // below this speed, cheat boost takes effect
    public float cheatBoostForce = 50f;                         // stregth of inwards cheat boost
}
