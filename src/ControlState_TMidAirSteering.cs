/*
 * While airborne and under user control, this state watches the left mouse button: holding it
 * hands over to a no-flick rolling state once the camera ray check succeeds, and releasing it
 * starts a flying state whose launch velocity comes from recent mouse motion.
 */
using UnityEngine;

public class ControlState_TMidAirSteering : ControlState_MidAir
{
	protected override float stateFadeInTime
	{
		get
		{
			return 0f;
		}
	}

	public override float Blockedness
	{
		get
		{
			return 0f;
		}
	}

	public ControlState_TMidAirSteering(ControlStateMachine cSM, TController tC) : base(cSM, tC)
	{
	}

	public override void UpdateA(bool isUserControllable)
	{
		base.UpdateA(isUserControllable);
		if (isUserControllable)
		{
			if (Input.GetMouseButton(0))
			{
				Ray ray;
				RaycastHit raycastHit;
				// Ray length is a tenth of the smaller of one frame's maximum roll distance and
				// the raycast limit; for example, 20 × 0.02 = 0.4 against a limit of 5 gives 0.04.
				float dist = Mathf.Min(this.tCon.tSettings.noFlickMaxRollSpeed * Time.deltaTime, this.tCon.tSettings.raycastDist) * 0.1f;
				if (this.GetCamRayAndHit(out ray, out raycastHit, 3, dist))
				{
					ControlState_TRolling newState = new ControlState_TRollingNoFlick(this.stateMachine, this.tCon);
					this.stateMachine.SetCurrentState(newState);
				}
			}
			if (Input.GetMouseButtonUp(0))
			{
				this.mousePosHistoryOnlyWhenRayCasting.UpdateVelocityHistory(Input.mousePosition);
				Vector3 meanVelocity = this.GetMeanVelocity();
				float y = meanVelocity.y;
				Vector3 mouseMeanVelocity = this.MouseMeanVelocity;
				CamControlParented camControl = SceneController.Instance.camControl;
				// A downward drag is clamped to zero forward motion, so it cannot aim the flick
				// backward.
				Vector3 vector = new Vector3(mouseMeanVelocity.x * this.tCon.tSettings.midAirFlickSideSensitivity, 0f, Mathf.Max(mouseMeanVelocity.y, 0f));
				Vector3 v = camControl.transform.TransformDirection(vector);
				Vector3 normalized = v.normalized;
				float num = Mathf.Pow(mouseMeanVelocity.magnitude * this.tCon.tSettings.flickSensitivity_MidAir, this.tCon.tSettings.flickPowerSlope_NewFlick);
				num = Mathf.Clamp(num, this.tCon.tSettings.minFlickSpeed_MidAir, this.tCon.tSettings.maxFlickSpeed_MidAir);
				Vector3 a = normalized * num;
				// Vertical speed is the larger of the mean velocity's y and a lift proportional to
				// flick speed.
				a.y = Mathf.Max(y, num * this.tCon.tSettings.addedAngleForFlickMidAir);
				ControlState_TFlying newState2 = new ControlState_TFlying(this.stateMachine, this.tCon, a, false);
				this.stateMachine.SetCurrentState(newState2);
			}
		}
	}
}
