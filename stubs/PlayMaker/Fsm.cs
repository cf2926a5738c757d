// Stand-in for PlayMaker (HutongGames.PlayMaker): Fsm, the state machine that a PlayMakerFSM runs.
//
// Building an FSM in code (the editor's part):
//   PlayMakerFSM pm = gameObject.AddComponent<PlayMakerFSM>();
//   pm.Fsm.AddState("Go", new SomeAction { ... }, new OtherAction()).AddTransition("FINISHED", "Done");
//   pm.Fsm.AddState("Done");
//   pm.Fsm.AddGlobalTransition("Open", "Go");           // optional: an event that leads there from any state
//   pm.Fsm.StartState = "Done";                          // optional: the state entered first (default: the first added)
//   pm.FsmVariables.IntVariables = new FsmInt[] { new FsmInt { Name = "x" } };      // optional FSM variables
//   FsmEvent.GetFsmEvent("name") gives the event to put in an action's FsmEvent field.
// The PlayMakerFSM's Start (first frame of PlayerLoop.Frame) binds the actions' variables and enters the start state;
// every later frame its Update runs OnUpdate of the unfinished actions. Actions are used as given: call Reset() on
// one first to get its editor defaults. Variable fields left null are filled with a fresh variable, as Unity's
// serializer would; a field with UseVariable and a Name is replaced by the FSM's variable of that name, else the
// global one (PlayMakerGlobals).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public class Fsm
	{
		// More state changes than this nested in one another is taken as an endless loop, as PlayMaker does.
		private const int MaxLoopCount = 1000;

		private readonly List<FsmState> states = new List<FsmState>();
		private readonly Dictionary<string, string> globalTransitions = new Dictionary<string, string>();
		private readonly FsmVariables variables = new FsmVariables();
		private PlayMakerFSM owner;
		private bool started;
		private int loopCount;

		// Counts every state entry, so a state's action loop sees when an action made the FSM move on.
		internal int EnterCount;

		public FsmState ActiveState { get; private set; }

		public string StartState { get; set; }

		public GameObject GameObject
		{
			get { return owner != null ? owner.gameObject : null; }
		}

		internal PlayMakerFSM Owner
		{
			get { return owner; }
			set { owner = value; }
		}

		internal FsmVariables Variables
		{
			get { return variables; }
		}

		// Editor's part: adds a state holding these actions, in this order.
		public FsmState AddState(string stateName, params FsmStateAction[] actions)
		{
			FsmState state = new FsmState(this, stateName, actions ?? new FsmStateAction[0]);
			states.Add(state);
			return state;
		}

		// Editor's part: on eventName the FSM goes to toState whatever its active state.
		public void AddGlobalTransition(string eventName, string toState)
		{
			globalTransitions[eventName] = toState;
		}

		public FsmState GetState(string stateName)
		{
			foreach (FsmState state in states)
			{
				if (state.Name == stateName)
				{
					return state;
				}
			}
			return null;
		}

		public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault)
		{
			if (ownerDefault == null)
			{
				return null;
			}
			if (ownerDefault.OwnerOption == OwnerDefaultOption.UseOwner)
			{
				return GameObject;
			}
			return ownerDefault.GameObject != null ? ownerDefault.GameObject.Value : null;
		}

		// A null event does nothing.
		public void Event(FsmEvent fsmEvent)
		{
			if (fsmEvent != null)
			{
				Event(fsmEvent.Name);
			}
		}

		// Follows the global transition for this event, else the active state's; an event neither has is ignored.
		public void Event(string fsmEventName)
		{
			if (!started || string.IsNullOrEmpty(fsmEventName))
			{
				return;
			}
			string toState;
			if (!globalTransitions.TryGetValue(fsmEventName, out toState))
			{
				toState = ActiveState != null ? ActiveState.GetTransition(fsmEventName) : null;
			}
			if (toState == null)
			{
				return;
			}
			FsmState state = GetState(toState);
			if (state == null)
			{
				Debug.LogError("PlayMaker: no state " + toState + " for event " + fsmEventName);
				return;
			}
			SwitchState(state);
		}

		internal void Start()
		{
			if (started)
			{
				return;
			}
			started = true;
			foreach (FsmState state in states)
			{
				foreach (FsmStateAction action in state.Actions)
				{
					BindVariables(action);
				}
			}
			FsmState start = GetState(StartState) ?? (states.Count > 0 ? states[0] : null);
			if (start != null)
			{
				SwitchState(start);
			}
		}

		internal void Update()
		{
			if (ActiveState != null)
			{
				ActiveState.OnUpdate();
			}
		}

		internal void OnGUI()
		{
			if (ActiveState != null)
			{
				ActiveState.OnGUI();
			}
		}

		private void SwitchState(FsmState state)
		{
			if (++loopCount > MaxLoopCount)
			{
				Debug.LogError("PlayMaker: loop count exceeded in state " + state.Name + "; the FSM stops here.");
				return;
			}
			try
			{
				if (ActiveState != null)
				{
					ActiveState.OnExit();
				}
				ActiveState = state;
				EnterCount++;
				state.OnEnter();
			}
			finally
			{
				loopCount--;
			}
		}

		// The editor's and the loader's part for variable fields: a null one gets a fresh variable, and one that
		// names a variable is replaced by that variable of this FSM or of the globals.
		private void BindVariables(FsmStateAction action)
		{
			foreach (FieldInfo field in action.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				Type type = field.FieldType;
				if (type == typeof(FsmOwnerDefault))
				{
					if (field.GetValue(action) == null)
					{
						field.SetValue(action, new FsmOwnerDefault());
					}
					continue;
				}
				if (!typeof(NamedVariable).IsAssignableFrom(type) || type.IsAbstract)
				{
					continue;
				}
				NamedVariable variable = (NamedVariable)field.GetValue(action);
				if (variable == null)
				{
					field.SetValue(action, Activator.CreateInstance(type));
					continue;
				}
				if (!variable.UseVariable || string.IsNullOrEmpty(variable.Name))
				{
					continue;
				}
				NamedVariable bound = variables.Find(type, variable.Name);
				if (bound == null)
				{
					bound = PlayMakerGlobals.Instance.Variables.Find(type, variable.Name);
				}
				if (bound != null)
				{
					field.SetValue(action, bound);
				}
			}
		}
	}
}
