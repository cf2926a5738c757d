/*
 * Drives all registered RisingProps from one update call. Each pass feeds them the tController
 * position, with a larger radius factor while the controller is in an airplane state.
 */
using System.Collections.Generic;
using UnityEngine;

public class RisingPropsManager
{
    private Transform tTransform;
    private SceneController sC;
    private TController tCon;
    private Vector3 tPos;
    private bool started;
    private HashSet<RisingProps> registeredRisingProps = new HashSet<RisingProps>();

    public void RegisterRisingProp( RisingProps rP )
    {
        registeredRisingProps.Add(rP);
    }

    public void UnregisterRisingProp( RisingProps rP)
    {
        registeredRisingProps.Remove( rP );
    }

    public void DoUpdate()
    {
        // The controller is fetched only on the first call. If it is null then, no prop is ever
        // updated.
        if( !started )
        {
            sC = SceneController.Instance;
            tCon = sC.tController;
            started = true;
        }
        
        if( tCon != null )
        {
            if( tCon.CurrentControlsState is ControlState_TAirplaneBase )
            {
                tPos = tCon.Trans.position;
                foreach(RisingProps rP in registeredRisingProps)
                {
                    // 1.5 scales the props' squared radii, so their trigger distance grows by
                    // about 22 percent while flying.
                    rP.DoUpdate(tPos, 1.5f);
                }
            }
            else
            {
                tPos = tCon.Trans.position;
                foreach(RisingProps rP in registeredRisingProps)
                {
                    rP.DoUpdate(tPos, 1.0f);
                }
            }
        }
    }
}
