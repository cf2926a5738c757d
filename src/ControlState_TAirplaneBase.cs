/*
 * Provides the shared lifecycle and gliding physics for every airplane-mode state. On each frame,
 * UpdateA counts down the updraft brake timer and switches to a paused state when scene
 * interaction is blocked. It then eases the model's rotation toward its velocity, and UpdateFixed
 * applies the gliding forces. The active updraft and its brake timer are static, so all airplane
 * state instances share them and they persist across state switches. AfterEnterState swaps in the
 * airplane settings, hides the T renderers and shows the plane. AfterExitState undoes that only
 * when control leaves airplane mode, and a scene object named MoonGravity switches gravity, forces
 * and steering to a separate moon behaviour.
 */
using Commons.Dynamics.Utils;
using QuareRo.Utils;
using UnityEngine;

public abstract class ControlState_TAirplaneBase : ControlState_MidAir
{
    /// <summary>
    /// Seconds of braking after entering a different updraft; the ActiveUpdraft setter loads this
    /// value into the timer.
    /// </summary>
    protected const float UpdraftBrakeTime = .5f;
    /// <summary>
    /// Public backing field; assigning it directly bypasses the setter, so the brake timer is not
    /// restarted.
    /// </summary>
    public static Updraft activeUpdraft;

    /// <summary>
    /// While above zero, GlideFixedUpdate strips in-plane velocity inside an updraft; UpdateA
    /// decrements it and it may end slightly negative, which only compares as not positive.
    /// </summary>
    protected static float currentUpdraftBrakeTimer = 0F;

    protected const float maxRollangle = 90F;
    protected const float maxPitchUp = 50F;
    protected const float maxPitchDown = 90F;

    private SceneController sC;

    public ControlState_TAirplaneBase(ControlStateMachine cSM, TController tC) : base(cSM, tC)
    {
        sC = SceneController.Instance;
        // Assigning null runs the setter but never restarts the brake timer, because only a
        // non-null, different updraft does that.
        ActiveUpdraft = null;
        tCon.MyRigidBody.angularVelocity = Vector3.zero;
        // Null when the scene has no such object; later checks use Unity's object-to-bool
        // conversion on this field to select moon behaviour.
        moonGravity = GameObject.Find("MoonGravity");
    }

    protected GameObject moonGravity;

    public override float Blockedness
    {
        get { return 0F; }
    }

    protected override float stateFadeInTime
    {
        get { return 0; }
    }


    public static Updraft ActiveUpdraft
    {
        get { return ControlState_TAirplaneBase.activeUpdraft; }
        set
        {
	        // Re-entering the same updraft keeps the running timer, while switching from updraft A
	        // to B resets it to 0.5 s.
	        if (value != null && value != ControlState_TAirplaneBase.activeUpdraft)
	        {
		        ControlState_TAirplaneBase.currentUpdraftBrakeTimer = UpdraftBrakeTime;
	        }
            ControlState_TAirplaneBase.activeUpdraft = value;
        }

    }

    public override void UpdateA(bool isUserControllable)
    {
        base.UpdateA(isUserControllable);

        if (ControlState_TAirplaneBase.currentUpdraftBrakeTimer > 0)
        {
            ControlState_TAirplaneBase.currentUpdraftBrakeTimer -= Time.deltaTime;
        }
        
        // In a moon scene the cruising state keeps running while interaction is blocked; every
        // other airplane state is replaced by a paused state.
        if (sC.SceneInteractionBlocked &&
            tCon.TState != TStateType.PLANE_PAUSED)
        {
	        if (!moonGravity ||
	            !(this is ControlState_TAirplaneCruising))
	        {
		        // The paused state keeps this instance so it can hand control back to the same
		        // object, with its fields intact, once the scene unblocks.
		        var newState = new ControlState_TAirplanePaused(stateMachine, tCon, this);
		        stateMachine.SetCurrentState(newState);
	        }
        }

        // This private GlideUpdate runs for every subclass through base.UpdateA, and a subclass's
        // own GlideUpdate is a separate private method that it calls afterwards.
        GlideUpdate(isUserControllable);
    }

    public override void AfterEnterState(ControlState previousState)
    {
        if (sC.uiMenu != null)
        {
            sC.uiMenu.UseSmokeGrenadeImage();
        }

        tCon.foldedMeshRenderer.enabled = false;

        // The folded mesh and the T renderers are hidden so that only the plane model is visible.
        foreach (var trend in tCon.TRenderers)
        {
            trend.enabled = false;
        }

        // Controller and camera settings are swapped together, from the fast profile when the app
        // flag is set and from the normal airplane profile otherwise.
        if (AppMaster.Instance.HasFastFlying)
        {
            tCon.tSettings = tCon.TAsAirplaneModeFast.controllerSettings;
            SceneController.Instance.camControl.camSettings = tCon.TAsAirplaneModeFast.cameraSettings;
        }
        else
        {
	        tCon.tSettings = tCon.TAsAirplaneMode.controllerSettings;
	        SceneController.Instance.camControl.camSettings = tCon.TAsAirplaneMode.cameraSettings;
        }

        SceneController.Instance.camControl.EnableAutoCamControl();

        tCon.TAirPlane.SetActive(true);

		// Only planes that carry a Moon_Rocket component get built on entry.
		if (tCon.TAirPlane.GetComponent<Moon_Rocket>() != null)
		{
			tCon.TAirPlane.GetComponent<Moon_Rocket>().Build();
		}
    }

    public override void AfterExitState(ControlState nextState)
    {
        if (sC.uiMenu != null)
        {
            sC.uiMenu.UseGrenadeImage();
        }

        // Moving between airplane states, for example from Flying to Steering, keeps the plane and
        // its settings, and only leaving airplane mode restores the normal renderers, settings and
        // gravity scale 1.
        if (!(nextState is ControlState_TAirplaneBase))
        {
	        if (tCon.TAirPlane != null)
	        {
		        tCon.TAirPlane.SetActive(false);
	        }
	        foreach (var trend in tCon.TRenderers)
	        {
		        trend.enabled = true;
	        }
	        tCon.tSettings = tCon.TNormal.controllerSettings;
	        SceneController.Instance.camControl.camSettings = tCon.TNormal.cameraSettings;
	        tCon.GravityScale = 1;
        }
    }

    private void GlideUpdate(bool isUserControllable)
    {
	    // Angular velocity is cleared every frame, so physics never spins the model and only the
	    // rotation easing below turns it.
	    myRigidBody.angularVelocity = Vector3.zero;
	    // Gravity is off in a moon scene, or inside an updraft while the controller's current
	    // state is Flying, and it is on in every other case.
	    if (moonGravity ||
			(ControlState_TAirplaneBase.ActiveUpdraft &&
             (tCon.CurrentControlsState is ControlState_TAirplaneFlying)))
	    {
		    tCon.GravityScale = 0;
	    }
	    else
	    {
		    tCon.GravityScale = 1f;
	    }


        if (!myRigidBody.isKinematic && !braking)
        {
            //---- turn model
            var velocity = tCon.MyRigidBody.velocity.normalized;
            if (ControlState_TAirplaneBase.ActiveUpdraft != null)
            {
				if (tCon.CurrentControlsState is ControlState_TAirplaneFlying)
				{

					// The target swaps in the model's own forward z, and the model's forward then
					// lerps toward it at a rate of 3 per second, which is about 0.05 of the gap
					// per frame at 60 fps.
					var targetUp = ControlState_TAirplaneBase.ActiveUpdraft.transform.up;
					targetUp.z = tCon.transform.forward.z;

					tCon.transform.rotation = Quaternion.Lerp(tCon.transform.rotation, Quaternion.LookRotation(targetUp),
						Time.deltaTime * 3);
				}
            }

            // A zero velocity has no direction for LookRotation, so turning is skipped then;
            // otherwise the nose slerps toward the flight direction and keeps the current up as
            // its hint.
            if (velocity != Vector3.zero)
            {
				//This steers them
                var targetRotation = Quaternion.LookRotation(velocity, tCon.transform.up);
                tCon.transform.rotation = Quaternion.Slerp(tCon.transform.rotation, targetRotation, Time.deltaTime * 3);
            }
        }
    }

    public override void UpdateFixed(bool isUserControllable)
    {
        base.UpdateFixed(isUserControllable);
        GlideFixedUpdate(isUserControllable);
    }

    private void GlideFixedUpdate(bool isUserControllable)
    {
        // All fixed-step forces are skipped while braking.
        if (!braking)
        {
			if (moonGravity != null)
			{
				// The moon push applies only below a speed of about 15.8 (squared 250). Beyond 275
				// units from the moon centre the T is pulled inward, and nearer it is pushed along
				// its forward axis. Both forces are scaled by mass, giving an acceleration of 2
				// whatever the mass.
				if (tCon.MyRigidBody.velocity.sqrMagnitude < 250f)
				{
					var dirToPlanetCenter = moonGravity.transform.position - tCon.transform.position;
					var dist = Vector3.Distance(tCon.transform.position, moonGravity.transform.position);
					if (dist > 275)
					{
						myRigidBody.AddForce(2 * dirToPlanetCenter.normalized * myRigidBody.mass);
					}
					else
					{
						myRigidBody.AddForce(2 * tCon.transform.forward * myRigidBody.mass);
					}
				}
			}

            if (ControlState_TAirplaneBase.ActiveUpdraft &&
                (tCon.CurrentControlsState is ControlState_TAirplaneFlying))
            {
	            if (ControlState_TAirplaneBase.currentUpdraftBrakeTimer > 0)
	            {
		            // Removes a share of the velocity that lies across the updraft axis. Example:
		            // with updraftEnterBrakeFactor 0.1 and 10 units of planar speed, 1 unit is
		            // lost per fixed step while the timer runs.
		            var planarVelocity = Vector3
			            .ProjectOnPlane(myRigidBody.velocity, ControlState_TAirplaneBase.ActiveUpdraft.transform.up);
		            myRigidBody.velocity = myRigidBody.velocity -
		                                   planarVelocity *
		                                   tCon.tSettings.updraftEnterBrakeFactor;
	            }

	            //----- Updraft
	            if (tCon.MyRigidBody.velocity.magnitude < tCon.tSettings.flyingSpeedLimit)
	            {
					// Mass-scaled, so updraftForce acts as an acceleration along the updraft's up
					// axis, and it applies only below flyingSpeedLimit.
					myRigidBody.AddForce(myRigidBody.mass * tCon.tSettings.updraftForce *
						ControlState_TAirplaneBase.ActiveUpdraft.transform.up);
	            }

            }
            else
            {
                //------ remove non-steer speed deacceleration
                var tempVelocity = myRigidBody.velocity -
                                   Vector3.ProjectOnPlane(myRigidBody.velocity, tCon.transform.up);
                // tempVelocity is the part of the velocity along the model's up axis, and
                // subtracting it keeps only motion in the wing plane. Example: with up (0,1,0) and
                // velocity (5,-3,0), tempVelocity is (0,-3,0) and the velocity becomes (5,0,0).
                myRigidBody.velocity = myRigidBody.velocity - tempVelocity;

                //------ add forward no-deacceleration speed only to cap flying speed
                if (myRigidBody.velocity.magnitude < tCon.tSettings.flyingSpeedLimit)
                {
                    // The removed speed is redirected forward, divided by glideDampener.
                    // Continuing the example with a dampener of 2, 1.5 units are added along
                    // forward, but only while below flyingSpeedLimit.
                    myRigidBody.velocity = myRigidBody.velocity +
                                           (tempVelocity.magnitude * tCon.transform.forward) /
                                           tCon.tSettings.glideDampener;
                }

                //----- add cheat boost force
                if (tCon.CurrentControlsState is ControlState_TAirplaneSteering &&
					moonGravity == null)
                {
                    // The boost applies only in the Steering state outside moon scenes and below
                    // cheatBoostSpeedThreshold, as a mass-scaled forward force.
                    if (myRigidBody.velocity.magnitude < tCon.tSettings.cheatBoostSpeedThreshold)
                    {
	                    if (tCon.transform.rotation.eulerAngles.x >
	                        -10f)
	                    {
		                    myRigidBody.AddForce(tCon.transform.forward * (myRigidBody.mass *
		                                                                   tCon.tSettings
			                                                                   .cheatBoostForce));
	                    }
                    }
                }
            }
        }
    }
}
