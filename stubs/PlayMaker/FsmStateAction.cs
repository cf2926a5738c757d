// Stand-in for PlayMaker (HutongGames.PlayMaker): FsmStateAction, the base of the game's actions.
using UnityEngine;

namespace HutongGames.PlayMaker
{
	// An action in a state. Fsm.AddState sets Fsm and State; entering the state calls OnEnter, then OnUpdate runs every
	// frame until Finish(); leaving the state calls OnExit.
	public abstract class FsmStateAction
	{
		public Fsm Fsm { get; internal set; }
		public FsmState State { get; internal set; }
		public bool Finished { get; internal set; }

		public GameObject Owner
		{
			get { return Fsm != null ? Fsm.GameObject : null; }
		}

		// The title of the action; no title is given in the editor here, so it is the class name.
		public string Name
		{
			get { return GetType().Name; }
		}

		// Set once OnEnter has been called in the state's current visit, so that OnExit goes only to entered actions.
		internal bool Entered;

		internal FsmStateAction Copy()
		{
			return (FsmStateAction)MemberwiseClone();
		}

		public virtual void Reset()
		{
		}

		public virtual void OnEnter()
		{
		}

		public virtual void OnUpdate()
		{
		}

		public virtual void OnExit()
		{
		}

		public virtual void OnGUI()
		{
		}

		public virtual string ErrorCheck()
		{
			return null;
		}

		// Marks the action finished: it gets no more OnUpdate, and once every action of the state is finished the FSM
		// raises FINISHED (after the state's OnEnter calls, or on the FSM's next update).
		public void Finish()
		{
			Finished = true;
			if (State != null)
			{
				State.ActiveActions.Remove(this);
			}
		}
	}
}
