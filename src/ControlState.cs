using UnityEngine;
using UnityEngine.EventSystems;
using System.Security.AccessControl;
using UnityEngine.SceneManagement;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine.UI;

/// <summary>
/// TController states have subclasses that describe the actions/behaviors of the states and the things they "do".
/// </summary>
public abstract class ControlState
{
    /// <summary>
    /// Fed only by GetCamRayAndHit, so it records mouse positions only on frames that raycast.
    /// </summary>
    protected VectorHistory mousePosHistoryOnlyWhenRayCasting;
    protected TController tCon;
    protected ControlStateMachine stateMachine;

    //Collision Info
    private Vector3 lastGroundNormal = Vector3.up;
    private Vector3 tPosAtFrameStart = Vector3.zero;
    /// <summary>
    /// Fixed buffer for SphereCastNonAlloc: any hits past the fifth are dropped, not reallocated.
    /// </summary>
    private RaycastHit[] multihits = new RaycastHit[5];

    protected VectorHistory groundVelocityHistory;
    protected VectorHistory longGroundVelocityHistory;

    /// <summary>
    /// the amount of blockedness for the state. Drawing of touch input line is dependent on this mostly.
    /// </summary>
    public abstract float Blockedness { get; }
    /// <summary>
    /// The time over which the state fades in
    /// </summary>
    protected abstract float stateFadeInTime { get; }
    private float startTime;
    private float stateTime;
    private float stateFadeVal;

    protected Vector3 startTouchDirection = Vector3.zero;

    /// <summary>
    /// The normal of where the primary player is standing
    /// </summary>
    public virtual Vector3 LastGroundNormal
    {
        get { return lastGroundNormal; }
    }

    /// <summary>
    /// The mean mouse velocity. Used for certain forms of movement
    /// </summary>
    protected Vector3 MouseMeanVelocity
    {
        get
        {
            // Divides by screen width so the mean is in screen widths rather than pixels, e.g. 192
            // px over a 1920 px screen gives 0.1.
            return this.mousePosHistoryOnlyWhenRayCasting.GetMeanVector(Vector3.zero) / (float)Screen.width;
        }
    }

    /// <summary>
    /// Gets the mean velocity.
    /// </summary>
    /// <returns>The mean velocity.</returns>
    public Vector3 GetMeanVelocity()
    {
        return this.groundVelocityHistory.GetMeanVector(Vector3.zero);
    }

    /// <summary>
    /// Gets the long-range mean velocity.
    /// </summary>
    /// <returns>The long-range mean velocity.</returns>
    public Vector3 GetLongMeanVelocity()
    {
        return this.longGroundVelocityHistory.GetMeanVector(Vector3.zero);
    }


    /// <summary>
    /// Surfaces that count as direct ground; a first hit on any other layer is redone with
    /// IndirectSphereCast.
    /// </summary>
    private static int firstMoveRayCastLayers = LayerManager.GetLayerMask(CustomLayers.STATIC_OBSTACLES_CLIMBABLE, CustomLayers.TERRAIN);
    private static int obstructLayers = LayerManager.GetLayerMask(CustomLayers.STATIC_OBSTACLES_NON_CLIMBABLE, CustomLayers.MEGA_PROPS, CustomLayers.SMALL_PROPS, CustomLayers.BIG_PROPS, CustomLayers.STATIC_OBSTACLES_CAM_NON_OBSTRUCT);
    private static int standardMoveRayCastLayers = LayerManager.GetLayerMask(CustomLayers.STATIC_OBSTACLES_CLIMBABLE, CustomLayers.STATIC_OBSTACLES_NON_CLIMBABLE, CustomLayers.STATIC_OBSTACLES_CAM_NON_OBSTRUCT, CustomLayers.TERRAIN);
    public static int StandardMoveRayCastLayers
    {
        get { return standardMoveRayCastLayers; }
    }
    private static int standardCamObstructRayCastLayers = LayerManager.GetLayerMask(CustomLayers.STATIC_OBSTACLES_CLIMBABLE, CustomLayers.STATIC_OBSTACLES_NON_CLIMBABLE, CustomLayers.TERRAIN);
    public static int StandardCamObstructRayCastLayers
    {
        get { return standardCamObstructRayCastLayers; }
    }



    /// <summary>
    /// Gets the position of the player at the start of the frame
    /// </summary>
    protected Vector3 TPosAtFrameStart
    {
        get { return tPosAtFrameStart; }
    }

    /// <summary>
    /// The start time of the state
    /// </summary>
    protected float StartTime
    {
        get
        {
            return this.startTime;
        }
    }

    /// <summary>
    /// The time elapsed in the state
    /// </summary>
    protected float StateTime
    {
        get
        {
            return this.stateTime;
        }
    }

    /// <summary>
    /// How far the state has faded in, from 0 to 1.
    /// </summary>
    public float StateFadeVal
    {
        get
        {
            return this.stateFadeVal;
        }
    }

    /// <summary>
    /// The direction of the touch at its start.
    /// </summary>
    public Vector3 StartTouchDirection
    {
        get
        {
            return this.startTouchDirection;
        }
    }

    public ControlState(ControlStateMachine cSM, TController tC)
    {
        this.tCon = tC;
        this.stateMachine = cSM;

        // Start time is taken at construction, so StateTime and the fade count from when the state
        // object is created.
        this.startTime = Time.time;
        this.groundVelocityHistory = new VectorHistory(this.tCon.tSettings.timeToSmoothFlick);
        this.longGroundVelocityHistory = new VectorHistory(this.tCon.tSettings.timeToSmoothFlickLong);

        this.stateFadeVal = 0.0f;
        this.mousePosHistoryOnlyWhenRayCasting = new VectorHistory(this.tCon.tSettings.timeToSmoothFlickScreen);
    }

    /// <summary>
    /// UpdateA runs before UpdateB each frame; subclasses should call the base first so the
    /// frame-start position and time values are fresh.
    /// </summary>
    public virtual void UpdateA(bool isUserControllable)
    {
        this.tPosAtFrameStart = this.tCon.transform.position;

        //Update time vars
        UpdateTimeVars();
    }

    public virtual void UpdateB(bool isUserControllable)
    {
        //Continue updates during pre-collision update:
        this.groundVelocityHistory.UpdateVelocityHistory(this.tCon.transform.position);
        this.longGroundVelocityHistory.UpdateVelocityHistory(this.tCon.transform.position);
    }

    public virtual void UpdateFixed(bool isUserControllable) { }

    public virtual void AfterEnterState(ControlState previousState) { }

    public virtual void AfterExitState(ControlState nextState) { }

    #region State State Update Functions

    /// <summary>
    /// Updates the time.
    /// </summary>
    private void UpdateTimeVars()
    {
        //Update state time vars
        this.stateTime = Time.time - this.startTime;

        // A fade-in time of zero means fully faded in at once and avoids dividing by zero;
        // otherwise, with a fade time of 0.5 s, 0.25 s into the state gives 0.5.
        this.stateFadeVal = (stateFadeInTime == 0.0f) ? 1.0f : Mathf.Clamp01(this.stateTime / this.stateFadeInTime);

    }

    #endregion

    #region Raycasting
    
    /// <summary>
    /// Checks for touch down on t.
    /// </summary>
    /// <returns><c>true</c>, if for touch down on t was checked, <c>false</c> otherwise.</returns>
    /// <param name="rollingCollider">If set to <c>true</c> rolling collider.</param>
    protected bool CheckForTouchDownOnT(bool rollingCollider)
    {

        // Only the left mouse button, or a touch reported as it, counts as touching down.
        if (Input.GetMouseButton(0))
        {

            Ray camRay = this.GetCamRay();
            RaycastHit hitStanding;
            RaycastHit hitRolling;
                
            // Both colliders are always tested; the flag only picks which result is returned.
            bool standingHit = this.tCon.standingTouchCollider.Raycast(camRay, out hitStanding, this.tCon.tSettings.raycastDist);
            bool rollingHit = this.tCon.rollingTouchCollider.Raycast(camRay, out hitRolling, this.tCon.tSettings.raycastDist);


            RaycastHit hitUI;
            bool UIBlockHit = false;
            // Every layer except "noRender" and "Ignore Raycast" can block, so an active
            // InteractiveObject hit first takes the touch away from the player.
            LayerMask mask = (1 << LayerMask.NameToLayer("noRender")) | (1 << LayerMask.NameToLayer("Ignore Raycast"));

            mask = ~mask;

            if (Physics.Raycast(camRay, out hitUI, 1000.0f, mask))
            {
                // Any other object hit first does not block; only an active InteractiveObject
                // does.
                if (hitUI.collider.GetComponentInParent<InteractiveObject>() && hitUI.collider.GetComponentInParent<InteractiveObject>().isActive)
                {
                    UIBlockHit = true;
                }

            }

            if (!UIBlockHit)
            {
                if (rollingCollider)
                {
                    return rollingHit;
                }
                else
                {
                    return standingHit;
                }
            }
            else
            {
                return false;
            }
        }

        else
        {
            return false;
        }
    }

    /// <summary>
    /// Gets the cam ray for where the mouse is at
    /// </summary>
    /// <returns>The cam ray.</returns>
    protected Ray GetCamRay()
    {
        CamControlParented myCam = SceneController.Instance.camControl;
        Camera tempCam = myCam.cam;
        Ray myRay = tempCam.ScreenPointToRay(this.GetMousePos());

        return myRay;
    }

    /// <summary>
    /// Touches the dist from t for the input mouse position.
    /// </summary>
    /// <returns>The dist from t.</returns>
    protected float TouchDistFromT()
    {
        float dist = Vector3.Distance(SceneController.Instance.camControl.cam.WorldToScreenPoint(this.tCon.transform.position), GetMousePos());
        return dist;
    }

    /// <summary>
    /// Casts an ARC of Rays around point of input (centers on player), and returns the first one that hits something between player and cam
    /// </summary>
    /// <returns><c>true</c>, if a hit was found, <c>false</c> otherwise. Also returns ray that was casted and the RaycastHit.</returns>
    /// <param name="camRay">Cam ray.</param>
    /// <param name="rH">Raycasthit obj.</param>
    /// <param name="recasts">How many recasts.</param>
    /// <param name="reCastDist">0 = ignore, otherwise, distance multiplier for recast.</param>
    protected bool GetCamRayAndHit(out Ray camRay, out RaycastHit rH, int recasts, float reCastDist)
    {
        Vector3 mousePos = GetMousePos();
        this.mousePosHistoryOnlyWhenRayCasting.UpdateVelocityHistory(mousePos);

        CamControlParented myCam = SceneController.Instance.camControl;
        camRay = GetCamRay();
        // The ray start is moved forward to about 4 units short of the player, measured from the
        // camera's max-distance point, so objects between camera and player do not catch it. The
        // clamp keeps the shift between 0.1 and 1000.
        float rayDist = Vector3.Distance(myCam.camTransMaxDistance.position, this.tCon.transform.position);
        float cutStart = 4.0f;
        camRay.origin = camRay.origin + camRay.direction * Mathf.Clamp(rayDist-cutStart, 0.1f, 1000.0f);


        // The first cast uses raycastDist. With recasts, the reach is reCastDist plus the folded
        // radius plus the 4-unit cut, so the clipped start is made up for.
        float totalDist = (recasts == 0) ? this.tCon.tSettings.raycastDist : reCastDist + this.tCon.RadiusOfFoldedT + cutStart;


        bool hit = Spherecast(camRay, out rH, totalDist);

        // The bit test is true only when the hit layer is in firstMoveRayCastLayers; any other
        // layer triggers the indirect cast.
        if(hit && this.tCon.IndirectCast && !(firstMoveRayCastLayers == (firstMoveRayCastLayers | 1 << rH.collider.gameObject.layer)))
        {
            hit = IndirectSphereCast(camRay, out rH, totalDist, Color.magenta);
        }

        if (this.tCon.drawRayCasts)
        {
            Debug.DrawLine(camRay.origin, camRay.origin + camRay.direction * totalDist, Color.yellow);
        }


        // On a miss, the ray is turned perpendicular to both the view and the camera's right axis,
        // so it points roughly down across the screen, and it is swept back along the
        // miss-to-player line.
        if (!hit && recasts != 0)
        {
            Vector3 firstMissHit = camRay.origin + camRay.direction * totalDist;

            Vector3 toCon = this.tCon.transform.position - firstMissHit;
            camRay.direction = Vector3.Cross(camRay.direction, -myCam.cam.transform.right).normalized;

            float mult = 1.5f; //Hack to give enough range when close to an obstruction

            for (int i = 0; i < recasts; i++)
            {
                 // With mult going 1.5, 0.75, 0.375, the origin sits at firstMissHit minus 0.5,
                 // plus 0.25, then plus 0.625 times toCon, moving closer to the player each pass.
                 camRay.origin = firstMissHit + toCon * (1.0f - mult);

                hit = Spherecast(camRay, out rH, totalDist);

                if(hit && this.tCon.IndirectCast && !(firstMoveRayCastLayers == (firstMoveRayCastLayers | 1 << rH.collider.gameObject.layer)))
                {
                    hit = IndirectSphereCast(camRay, out rH, totalDist, Color.blue);
                }


                if (this.tCon.drawRayCasts)
                {
                    Debug.DrawLine(camRay.origin, camRay.origin + camRay.direction * totalDist, Color.red);
                }

                if (hit) { break; }

                mult *= .5f;
            }
        }

     

        if (hit)
        {
            if(this.tCon.drawRayCasts)
            {
                Vector3 posD = camRay.origin + camRay.direction * rH.distance;
                Debug.DrawLine(posD + Vector3.left, posD + Vector3.right, Color.blue);
                Debug.DrawLine(posD + Vector3.back, posD + Vector3.forward, Color.blue);
            }

            // LastGroundNormal changes only on a successful hit; a miss keeps the previous normal.
            this.lastGroundNormal = rH.normal;
        }

        return hit;
    }

    

    /// <summary>
    /// Gets the mouse normal.
    /// </summary>
    /// <returns>The mouse normal.</returns>
    protected Vector3 GetMouseNormal()
    {
        float maximum = (float)Screen.height / 2.0f;
        // The offset from screen centre is capped at half the screen height, e.g. 1080 px high
        // caps it at 540 px.
        Vector3 val = Vector3.ClampMagnitude(Input.mousePosition - new Vector3((float)Screen.width/2.0f, (float)Screen.height/2.0f), maximum);
        return val;
    }


    /// <summary>
    /// Gets the mouse position, clamped.
    /// </summary>
    /// <returns>The mouse position.</returns>
    protected Vector3 GetMousePos()
    {
        Vector3 mPos = Input.mousePosition;

        // The mouse x is held inside a centred 4:3 band. On 1920x1080, the band is 1440 px wide
        // and x is clamped to 240..1680. On screens narrower than 4:3, change is negative and the
        // band is wider than the screen.
        float rightLim = (float)Screen.height * 1.3333334f;
        float change = (Screen.width - rightLim) / 2.0f;

        if (mPos.x < change)
        {
            mPos.x = change;
        }
        else if (mPos.x > rightLim + change)
        {
            mPos.x = rightLim + change;
        }

        return mPos;
    }

    /// <summary>
    /// Casts a ray
    /// </summary>
    /// <returns><c>true</c>, if hit, <c>false</c> otherwise.</returns>
    /// <param name="r">The ray.</param>
    /// <param name="rH">Rh.</param>
    /// <param name="rayCastDist">Ray cast dist.</param>
    bool Raycast(Ray r, out RaycastHit rH, float rayCastDist)
    {
        bool ttt = Physics.Raycast(r, out rH, rayCastDist, standardMoveRayCastLayers);
        return ttt;
    }

    /// <summary>
    /// Casts a ray, but with a sphere cast.
    /// </summary>
    /// <returns><c>true</c>, if hit, <c>false</c> otherwise.</returns>
    /// <param name="r">The ray.</param>
    /// <param name="rH">Raycastinfo.</param>
    /// <param name="rayCastDist">Ray cast dist.</param>
    bool Spherecast(Ray r, out RaycastHit rH, float rayCastDist)
    {
        bool hit = Physics.SphereCast(r, this.tCon.RadiusOfFoldedT, out rH, rayCastDist, standardMoveRayCastLayers);

        if (hit)
        {
            DebugExtension.DebugWireSphere(rH.point, Color.cyan, this.tCon.RadiusOfFoldedT, 0.25f, true);
        }

        return hit;
    }

    /// <summary>
    /// Casts a ray downwards from the player to check for ground.
    /// </summary>
    /// <returns><c>true</c>, if hit, <c>false</c> otherwise.</returns>
    /// <param name="distance">Ray cast dist.</param>
    public bool SimpleGroundCast(float distance)
    {
        RaycastHit rH;
        // The ray starts one folded radius above the pivot, so ground right at the feet is still
        // hit.
        Ray ray = new Ray(this.tCon.transform.position + (Vector3.up * this.tCon.RadiusOfFoldedT), Vector3.down);

        return Raycast(ray, out rH, distance);
    }

    /// <summary>
    /// Casts a ray with a sphere cast that collects several hits, and picks the hit closest to a point.
    /// </summary>
    /// <returns><c>true</c>, if hit, <c>false</c> otherwise.</returns>
    /// <param name="r">The ray.</param>
    /// <param name="rH">Raycastinfo.</param>
    /// <param name="rayCastDist">Ray cast dist.</param>
    /// <param name="closesTo">The point the chosen hit should be closest to.</param>
    public bool MultiSphereCast(Ray r, out RaycastHit rH, float rayCastDist, Vector3 closesTo)
    {
        int results = Physics.SphereCastNonAlloc(r, this.tCon.RadiusOfFoldedT, this.multihits, rayCastDist, standardMoveRayCastLayers);

        if(results > 0)
        {
            float dist = float.MaxValue;
            int index = -1;

            rH = new RaycastHit();
            // On equal distances the lower index wins, since a later candidate must be strictly
            // closer.
            for(int i = results-1; i >= 0; i--)
            {
                DebugExtension.DebugWireSphere(this.multihits[i].point, Color.cyan, this.tCon.RadiusOfFoldedT, 0.25f, true);

                float tempD = Vector3.Distance(closesTo, this.multihits[i].point);
                if (tempD < dist)
                {
                    index = i;
                    dist = tempD;
                }
            }

            if(index >= 0)
            {
                rH = this.multihits[index];
                return true;
            }

            return false;
        }
        else
        {
            rH = new RaycastHit();
            return false;
        }
    }

    /// <summary>
    /// Casts a ray against terrain/climbable surfaces, then sphere casts from the player towards the hit point.
    /// </summary>
    /// <returns><c>true</c>, if hit, <c>false</c> otherwise.</returns>
    /// <param name="r">The ray.</param>
    /// <param name="rH">Raycastinfo.</param>
    /// <param name="rayCastDist">Ray cast dist.</param>
    /// <param name="col">Color.</param>
    bool IndirectSphereCast(Ray r, out RaycastHit rH, float rayCastDist, Color col)
    {
        // The ray finds a climbable or terrain point first. A sphere cast from 1 unit above the
        // player towards 0.5 units above that point then decides the final hit, which may be an
        // obstacle in between.
        bool hit = Physics.Raycast(r, out rH, rayCastDist, firstMoveRayCastLayers);
        if (hit)
        {
            Vector3 origin = this.tCon.transform.position + new Vector3(0.0f, 1.0f, 0.0f);
            Ray ray = new Ray(origin, (rH.point + new Vector3(0.0f, 0.5f, 0.0f)) - origin);
            // The final hit is replaced with the player-side cast, so normal and distance come
            // from that ray, not from the camera ray.
            hit = Spherecast(ray, out rH, rayCastDist);

            if (hit)
            {
                DebugExtension.DebugArrow(origin, rH.point - origin , Color.yellow, 2f, false);
                DebugExtension.DebugWireSphere(rH.point, Color.yellow, this.tCon.RadiusOfFoldedT, 0.25f, true);
            }
        }

        return hit;
    }

    /// <summary>
    /// Casts a ray, but with a sphere cast.
    /// </summary>
    /// <returns><c>true</c>, if hit, <c>false</c> otherwise.</returns>
    /// <param name="r">The ray.</param>
    /// <param name="rH">Raycastinfo.</param>
    /// <param name="rayCastDist">Ray cast dist.</param>
    bool SpherecastNew(Ray r, out RaycastHit rH, float rayCastDist)
    {

        RaycastHit rH1 = new RaycastHit();
        RaycastHit rH2 = new RaycastHit();
        bool t1 = Physics.SphereCast(r, this.tCon.RadiusOfFoldedT, out rH1, rayCastDist, LayerManager.GetLayerMask(CustomLayers.TERRAIN));
        bool t2 = Physics.SphereCast(r, this.tCon.RadiusOfFoldedT, out rH2, rayCastDist,
        LayerManager.GetLayerMask(CustomLayers.STATIC_OBSTACLES_CLIMBABLE, CustomLayers.STATIC_OBSTACLES_NON_CLIMBABLE, CustomLayers.STATIC_OBSTACLES_CAM_NON_OBSTRUCT));

        Debug.DrawRay(r.origin, r.direction * rayCastDist, Color.yellow);
        bool hit = t1 || t2;
        if(t1)
        {
            rH = rH1;
        }
        else
        {
            rH = rH2;
        }

        if(t1 && t2)
        {
            // When both layer groups are hit, the higher point is kept.
            if (rH1.point.y > rH2.point.y)
            {
                rH = rH1;
            }
            else
            {
                rH = rH2;
            }
        }

        return hit;
    }
    #endregion

}
