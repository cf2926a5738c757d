// Stand-in for PlayMaker (HutongGames.PlayMaker): FsmState, a state with its actions and its transitions (event name -> state).
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	// Instantiate copies a state with the fields of its FSM; its copy then gets actions of its own, as PlayMaker's serializer gives.
	public class FsmState : ISerializationCallbackReceiver
	{
		private readonly Fsm fsm;
		private readonly string name;
		private readonly FsmStateAction[] actions;
		private readonly List<FsmStateAction> activeActions = new List<FsmStateAction>();
		private readonly Dictionary<string, string> transitions = new Dictionary<string, string>();
		private bool finishedRaised;

		internal FsmState(Fsm fsm, string name, FsmStateAction[] actions)
		{
			this.fsm = fsm;
			this.name = name;
			this.actions = actions;
			foreach (FsmStateAction action in actions)
			{
				action.Fsm = fsm;
				action.State = this;
			}
		}

		public void OnBeforeSerialize()
		{
		}

		public void OnAfterDeserialize()
		{
			for (int i = 0; i < actions.Length; i++)
			{
				actions[i] = actions[i].Copy();
				actions[i].Fsm = fsm;
				actions[i].State = this;
			}
		}

		public string Name
		{
			get { return name; }
		}

		public bool Active { get; private set; }

		public FsmStateAction[] Actions
		{
			get { return actions; }
		}

		// The actions that have not finished yet in the current visit.
		public List<FsmStateAction> ActiveActions
		{
			get { return activeActions; }
		}

		// Editor's part: on eventName (e.g. "FINISHED") this state goes to the state named toState. Returns this state.
		public FsmState AddTransition(string eventName, string toState)
		{
			transitions[eventName] = toState;
			return this;
		}

		internal string GetTransition(string eventName)
		{
			string toState;
			return transitions.TryGetValue(eventName, out toState) ? toState : null;
		}

		// Calls each action's OnEnter in order, unless one of them makes the FSM leave (or re-enter) this state,
		// then raises FINISHED if every action finished.
		internal void OnEnter()
		{
			int visit = fsm.EnterCount;
			Active = true;
			finishedRaised = false;
			activeActions.Clear();
			foreach (FsmStateAction action in actions)
			{
				action.Finished = false;
				action.Entered = false;
				activeActions.Add(action);
			}
			foreach (FsmStateAction action in actions)
			{
				action.Entered = true;
				action.OnEnter();
				if (fsm.EnterCount != visit)
				{
					return;
				}
			}
			CheckFinished();
		}

		// One frame: OnUpdate for each unfinished action, then FINISHED if every action finished.
		internal void OnUpdate()
		{
			int visit = fsm.EnterCount;
			foreach (FsmStateAction action in activeActions.ToArray())
			{
				if (!action.Finished)
				{
					action.OnUpdate();
					if (fsm.EnterCount != visit)
					{
						return;
					}
				}
			}
			CheckFinished();
		}

		internal void OnGUI()
		{
			int visit = fsm.EnterCount;
			foreach (FsmStateAction action in activeActions.ToArray())
			{
				action.OnGUI();
				if (fsm.EnterCount != visit)
				{
					return;
				}
			}
		}

		internal void OnExit()
		{
			Active = false;
			foreach (FsmStateAction action in actions)
			{
				if (action.Entered)
				{
					action.Entered = false;
					action.OnExit();
				}
			}
			activeActions.Clear();
		}

		private void CheckFinished()
		{
			if (Active && !finishedRaised && activeActions.Count == 0)
			{
				finishedRaised = true;
				fsm.Event(FsmEvent.Finished);
			}
		}
	}
}
