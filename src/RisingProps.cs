/*
 * Makes a prop rotate up on one local axis with iTween when the tController comes within a radius,
 * and fall back when it leaves. Sound and an optional occlusion portal follow each move. Start
 * caches the position, registers with RisingPropsManager and sets the initial pose. The manager
 * then calls DoUpdate each update with the controller position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RisingProps : MonoBehaviour
{
    public bool active = true;
    public float activationRadius = 100.0f;
    public enum Angle { X, Y, Z };
    public Angle angle;

    public float riseTargetAngle;
    public float riseSpeed = 1.0f;
    public iTween.EaseType riseEaseType = iTween.EaseType.easeOutElastic;

    public float fallTargetAngle = -90.0f;
    public float fallSpeed = 1.0f;
    public iTween.EaseType fallEaseType = iTween.EaseType.easeOutBounce;

    public bool onlyFlipOnce;

    /// <summary>
    /// The portal is closed by RiseUp and opened by FallDown.
    /// </summary>
    [Tooltip("if set it will set the portal to open when it falls and closed when rising")]
    public OcclusionPortal occlusionPortal;
    public AudioClip riseAudio;
    public AudioClip fallAudio;
    
    /**********
    INTERNAL
    **********/
    
    private Transform trans;
    /// <summary>
    /// World position captured once in Start; moving the prop later does not move its trigger
    /// point.
    /// </summary>
    private Vector3 pos;
    private float activationRadiusCalculated;
    private float deactivationRadius;
    private bool isInsideRadius;

    private Transform tTransform;
    private SceneController sC;
    private TController tCon;

    #region InitializationManagment
    
    /// <summary>
    /// Comparisons use squared distances. With activationRadius 100, rising starts below 10000, and
    /// falling needs more than 11500, about 107.2 units. The gap keeps the prop from flickering at
    /// the edge.
    /// </summary>
    void Start()
    {
        trans = GetComponent<Transform>();
        pos = trans.position;
        activationRadiusCalculated = activationRadius * activationRadius;
        deactivationRadius = activationRadiusCalculated * 1.15f;

        sC = SceneController.Instance;
        tCon = sC.tController;

        sC.RisingPropsManagerInstance.RegisterRisingProp( this );
        
        // Without a controller, no initial pose is set and tTransform stays null.
        if(tCon != null)
        {
            tTransform = tCon.transform;
            if(active)
            {
                Check();
            }
            else
            {
                FallDown( false );
            }
        }
    }
    #endregion

    public void DoUpdate( Vector3 tPos, float flyingMod )
    {
        if ( active )
        {
            if ( isInsideRadius )
            {
                // flyingMod multiplies the squared thresholds. The manager passes 1.5 while
                // flying, which stretches both radii by about 1.22.
                if ( MathUtils.GetDistanceSquared( pos, tPos ) > (deactivationRadius*flyingMod) )
                {
                    isInsideRadius = false;
                    FallDown( true );
                }
            }
            else if ( MathUtils.GetDistanceSquared( pos, tPos ) < (activationRadiusCalculated*flyingMod) )
            {
                isInsideRadius = true;

                // Clearing active makes all later DoUpdate calls do nothing, so the prop stays up
                // after its first rise.
                if( onlyFlipOnce ) {
                    active = false;
                }

                RiseUp( true );
            }
        }
    }

    /// <summary>
    /// Snaps the chosen axis to the rise angle after stopping any tween, without sound or touching
    /// the occlusion portal.
    /// </summary>
    public void RiseUpInstant()
    {
        iTween.Stop( gameObject );
        
        Vector3 tAngles = gameObject.transform.localEulerAngles;
        
        switch( this.angle )
        {
        case Angle.X:
            tAngles.x = this.riseTargetAngle;
            break;
        case Angle.Y:
            tAngles.y = this.riseTargetAngle;
            break;
        case Angle.Z:
            tAngles.z = this.riseTargetAngle;
            break;
        }
        
        gameObject.transform.localEulerAngles = tAngles;
    }

    /// <summary>
    /// Waits the given seconds, then rises with sound; the int-free call RiseUp(true) resolves to
    /// the bool overload.
    /// </summary>
    public void RiseUp(float delay)
    {
        StartCoroutine(RiseWithDelay(delay));
    }

    IEnumerator RiseWithDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        RiseUp(true);
    }

    public void RiseUp( bool playSound )
    {
        if( riseAudio != null && playSound )
        {
            SceneController.Instance.AudioPlayerInstance.Play2DAudio(riseAudio, 1f);
        }

        // Stops any running tween so a fall in progress does not fight this rotation.
        iTween.Stop( this.gameObject );

        // The axis enum name is the hash key, so only that local axis is targeted.
        Hashtable args = iTween.Hash(
            this.angle.ToString(), this.riseTargetAngle,
            "islocal", true,
            "time", this.riseSpeed,
            "easetype", this.riseEaseType
        );
        
        iTween.RotateTo( this.gameObject, args );

        if(occlusionPortal != null)
        {
            occlusionPortal.open = false;
        }
    }

    public void FallDown(float delay)
    {
        StartCoroutine(FallWithDelay(delay));
    }

    IEnumerator FallWithDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        FallDown(true);
    }

    public void FallDown( bool playSound )
    {
        if( fallAudio != null && playSound)
        {            
            // The fall clip plays at volume 0.3, while the rise clip plays at full volume.
            SceneController.Instance.AudioPlayerInstance.Play2DAudio(fallAudio, 0.3f);
        }

        iTween.Stop( this.gameObject );

        Hashtable args = iTween.Hash(
            this.angle.ToString(), fallTargetAngle,
            "islocal", true,
            "time", this.fallSpeed,
            "easetype", this.fallEaseType
        );
        
        iTween.RotateTo( this.gameObject, args );

        if(occlusionPortal != null)
        {
            occlusionPortal.open = true;
        }
    }

    /// <summary>
    /// Needs tTransform, which Start sets only when a controller exists. Unlike DoUpdate, it
    /// ignores flyingMod and the exit gap, and it moves silently.
    /// </summary>
    public void Check()
    {
        if( MathUtils.GetDistanceSquared(pos, tTransform.position) < activationRadiusCalculated )
        {
            isInsideRadius = true;
            if (active)
            {
                RiseUp(false);
            }
        }
        else
        {
            isInsideRadius = false;
            if (active)
            {
                FallDown(false);
            }
        }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green ;
        Gizmos.DrawWireSphere( transform.position, activationRadius );
    }
}
