/*
 * Starts the march when the player's character stays inside this trigger: a standing or rolling
 * character starts following or leading, depending on StateToStart and on the input state.
 */
using UnityEngine;

public class MarchTrigger : MonoBehaviour 
{
	public MarchMove MarchMove;

	private TController tCon;
	private SceneController sCon;

	public MarchGameInput.MARCH_STATE StateToStart = MarchGameInput.MARCH_STATE.MARCH_FOLLOW;

	private void Start ()
	{
		sCon = SceneController.Instance;
		tCon = sCon.tController;
	}

	private void OnTriggerStay (Collider col)
	{
		// Only colliders whose direct parent is the character's transform count.
		if(col.transform.parent != null && col.transform.parent.Equals(tCon.transform))
		{
			if(tCon.TState.Equals(TStateType.STANDING) || (tCon.TState.Equals(TStateType.ROLLING) && !tCon.TState.Equals(TStateType.MARCH)))
			{
				// Each call runs only when the input waits for the matching mode, so a trigger
				// configured for one mode ignores the other.
				if(StateToStart == MarchGameInput.MARCH_STATE.MARCH_FOLLOW && MarchMove.MarchInput.CurrentState == MarchGameInput.MARCH_STATE.WAITING_FOLLOW)
					MarchMove.MoveTInLine();
				if(StateToStart == MarchGameInput.MARCH_STATE.MARCH_LEAD && MarchMove.MarchInput.CurrentState == MarchGameInput.MARCH_STATE.WAITING_LEAD)
					MarchMove.MoveTToLead();
			}
		}
	}

	private void OnTriggerEnter (Collider col)
	{
	}
}
