// Stand-in for PlayMaker (HutongGames.PlayMaker): FsmStateAction, the base of the game's actions.
using System;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	// An action in a state. Fsm.AddState sets Fsm and State; entering the state calls OnEnter, then OnUpdate runs every
	// frame until Finish(); leaving the state calls OnExit.
	public abstract class FsmStateAction
	{
		private string name;

		public Fsm Fsm { get; internal set; }
		public FsmState State { get; internal set; }
		public bool Finished { get; internal set; }

		public GameObject Owner
		{
			get { return Fsm != null ? Fsm.GameObject : null; }
		}

		// The title given in the editor; the class name when none was.
		public string Name
		{
			get { return name ?? GetType().Name; }
			set { name = value; }
		}

		// Set once OnEnter has been called in the state's current visit, so that OnExit goes only to entered actions.
		internal bool Entered;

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
