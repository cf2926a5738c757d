/*
 * Steers while the button is held. Pointer or mouse motion becomes roll about the model's forward
 * axis and pitch about its right axis. A counter-spin term opposes banking beyond 20 degrees, and
 * releasing the button returns to Flying with the current velocity. Entering the state reads the
 * sensitivity and, with PC controls, locks the cursor, and exiting always unlocks it.
 */
using System.Collections;
using Commons.Dynamics.Utils;
using QuareRo.Utils;
using UnityEngine;

public class ControlState_TAirplaneSteering : ControlState_TAirplaneBase
{
    private Vector3 touchDownPoint = Vector3.zero;
    private bool isTouchDown = false;

    private const float TurnSpeed = 1f;
    private float turningPitch = 0f;

    private float sensitivity = 1f;

    public ControlState_TAirplaneSteering(ControlStateMachine cSM, TController tC) : base(cSM, tC)
    {

    }

    public override void UpdateA(bool isUserControllable)
    {
        base.UpdateA(isUserControllable);
        GlideUpdate(isUserControllable);
    }

    //---------------------------------- Glide ------------------------------
    private void GlideUpdate(bool isUserControllable)
    {
        string touchType = string.Empty;

        if (isUserControllable)
        {
	        var camControl = SceneController.Instance.camControl;
	        // - process new down touch
	        if (Input.GetMouseButton(0))
	        {
		        if (!isTouchDown)
		        {
			        isTouchDown = true;
			        // The touch-down point is recorded on the first held frame only, and
			        // isTouchDown resets on release.
			        touchDownPoint = Input.mousePosition;
		        }
		        mousePosHistoryOnlyWhenRayCasting.UpdateVelocityHistory(Input.mousePosition);

		        Vector3 currentTouch;
		        // On PC with PC flying controls, raw mouse axis deltas are scaled by sensitivity
		        // and by 150 horizontally or 100 vertically. Everywhere else the mean of the
		        // recent pointer history is used.
		        if (PlatformInfo.ActivePlatform == PlatformInfo.Platform.PC && tCon.PcFlyingControls)
		        {
			        currentTouch = new Vector2(Input.GetAxis("Mouse X")*sensitivity * 150, Input.GetAxis("Mouse Y") * sensitivity * 100);
		        }
		        else
		        {
			        currentTouch = mousePosHistoryOnlyWhenRayCasting.GetMeanVector(Vector3.zero);
		        }
		        var delta = currentTouch;

				// Example: with Screen.height 1080, hRatio is 1440, so a delta of (144,108) gives
				// yawSpeed and pitchSpeed of 12.5 degrees per second each.
				float hRatio = (Screen.height) * 4 / 3f;

		        var yawSpeed = ((delta.x / hRatio) * 125);
		        var pitchSpeed = ((delta.y / Screen.height) * 125);

		        if (yawSpeed != 0) {tCon.transform.Rotate(tCon.transform.forward, yawSpeed * Time.deltaTime * -1f, Space.World);}

		        //----- Counter Spinning
				var eulerWithoutY = tCon.transform.forward;
		        eulerWithoutY.y = 0;
				// The angle between forward and its horizontal projection measures how steeply the
				// nose points up or down.
				float PitchStrengthMixer = Vector3.Angle(tCon.transform.forward, eulerWithoutY);

		        var zTiltBase = tCon.transform.localEulerAngles.z;
		        // Maps the 0–360 range to -180..180 so that banks to either side compare by
		        // magnitude.
		        if (zTiltBase > 180)
		        {
			        zTiltBase -= 360;
		        }
		        // Bank beyond 20 degrees, reduced by a third of the pitch angle, drives
		        // counter-spin. Example: a 50 degree bank at 30 degrees of pitch gives 20.
		        float zTilt = Mathf.Max(0f, Mathf.Abs(zTiltBase) - 20f - PitchStrengthMixer * .33f);

		        float counterSpinSpeed = zTilt * (moonGravity ? 1 : 1.5f);

		        var xrot = tCon.transform.rotation.eulerAngles.x;
		        // With x between 270 and 310 degrees and positive pitch input, both pitching and
		        // the moon counter-spin are suppressed.
		        var dive = xrot > 270 && xrot < 310 && pitchSpeed > 0;
				if (moonGravity)
		        {
					if (counterSpinSpeed != 0 && !dive)
					{
						// The world-space yaw direction follows the sign of yawSpeed, and zero
						// counts as down.
						tCon.transform.Rotate(yawSpeed>0 ? Vector3.up : Vector3.down, counterSpinSpeed * Time.deltaTime, Space.World);
					}
				}
				else
		        {
					// Outside moon scenes the counter-spin is added to pitch, so 20 becomes 30
					// after the 1.5 factor.
					pitchSpeed += counterSpinSpeed;
		        }

				if (pitchSpeed != 0 && !dive) { tCon.transform.Rotate(Vector3.right, pitchSpeed * Time.deltaTime * -1f, Space.Self); }
			}

	        //------- process new up touch
	        if (Input.GetMouseButtonUp(0))
	        {
		        isTouchDown = false;
		        turningPitch = 0;
		        mousePosHistoryOnlyWhenRayCasting.UpdateVelocityHistory(Input.mousePosition);

		        var newState =
			        new ControlState_TAirplaneFlying(stateMachine, tCon, myRigidBody.velocity);
		        stateMachine.SetCurrentState(newState);
	        }

			//---- level model roll
	        var euler = tCon.transform.rotation.eulerAngles;
	        // Roll levelling runs on every controllable frame, whether or not the button is held.
	        euler.z = 0;
			tCon.transform.rotation = Quaternion.Slerp(tCon.transform.rotation, Quaternion.Euler(euler), Time.deltaTime);

        }
    }

	public override void AfterEnterState(ControlState previousState)
	{
		base.AfterEnterState(previousState);

		if (tCon.PcFlyingControls)
		{
			// The cursor stays locked and hidden until AfterExitState releases it.
			Cursor.lockState = CursorLockMode.Locked;
			Cursor.visible = false;
		}

		// Sensitivity is read again on each entry, so changes apply the next time steering starts.
		sensitivity = AppProgressionManager.GetFlyingSensitivity();
	}

	public override void AfterExitState(ControlState nextState)
	{
		base.AfterExitState(nextState);

		Cursor.lockState = CursorLockMode.None;
		Cursor.visible = true;
	}

	private IEnumerator LockCursor()
	{
		yield return new WaitForEndOfFrame();
		Cursor.lockState = CursorLockMode.None;
		Cursor.lockState = CursorLockMode.Locked;
	}
}
