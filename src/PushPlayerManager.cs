using UnityEngine;

/// <summary>
/// The buzzard ("musvaage") that keeps the player out of an area. Its PushPlayer zones are its
/// children. When the player rolls or stands in one, the character stands up facing the camera;
/// when the buzzard pushes (PushPlayerMusvaage sets push), the character is thrown along that
/// zone's direction. Leaving every zone lets the character go.
/// </summary>
public class PushPlayerManager : MonoBehaviour
{
	[HideInInspector]
	public bool push;

	private PushPlayer[] zones;
	private PushPlayer currentZone;

	void Awake()
	{
		zones = GetComponentsInChildren<PushPlayer>(true);
		foreach (PushPlayer zone in zones)
		{
			zone.manager = this;
		}
	}

	/// <summary>
	/// Called every frame the player is in a zone, so the character is caught only from the
	/// grounded states, not again while it stands or is being pushed.
	/// </summary>
	public void EnterTriggerCheck(PushPlayer zone)
	{
		currentZone = zone;
		TController tCon = SceneController.Instance.tController;
		if (tCon.TState == TStateType.STANDING || tCon.TState == TStateType.ROLLING)
		{
			tCon.GoToMusvaageMode();
		}
	}

	public void ExitTriggerCheck()
	{
		foreach (PushPlayer zone in zones)
		{
			if (zone.inside)
			{
				return;
			}
		}
		currentZone = null;
		TController tCon = SceneController.Instance.tController;
		// A zone turned off under a standing character releases it.
		if (tCon.TState == TStateType.MUSVAAGE)
		{
			tCon.EnterStandingState(true);
		}
	}

	void Update()
	{
		if (push)
		{
			push = false;
			TController tCon = SceneController.Instance.tController;
			// A push only throws a character that is standing in a zone.
			if (currentZone != null && tCon.TState == TStateType.MUSVAAGE)
			{
				tCon.ExitMusvaageMode(currentZone.direction);
			}
		}
	}
}
