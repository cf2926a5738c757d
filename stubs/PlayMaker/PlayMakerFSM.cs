// Stand-in for PlayMaker (PlayMakerFSM): the component that runs an Fsm on the player loop.
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;

// Start enters the Fsm's first state; Update runs the active state's unfinished actions every frame (see Fsm.cs for
// building an FSM in code). FsmList holds the enabled FSMs, which BroadcastEvent reaches.
public class PlayMakerFSM : MonoBehaviour
{
	private static readonly List<PlayMakerFSM> fsmList = new List<PlayMakerFSM>();

	private Fsm fsm;

	public static List<PlayMakerFSM> FsmList
	{
		get
		{
			fsmList.RemoveAll(f => f == null);
			return fsmList;
		}
	}

	// True once Application.Quit has been called (the stand-in's loop then ends, as Unity's OnApplicationQuit would mark it).
	public static bool ApplicationIsQuitting
	{
		get { return PlayerLoop.QuitRequested; }
	}

	public Fsm Fsm
	{
		get
		{
			if (fsm == null)
			{
				fsm = new Fsm();
			}
			fsm.Owner = this;
			return fsm;
		}
	}

	public FsmVariables FsmVariables
	{
		get { return Fsm.Variables; }
	}

	public void SendEvent(string eventName)
	{
		Fsm.Event(eventName);
	}

	public static void BroadcastEvent(string fsmEventName)
	{
		foreach (PlayMakerFSM playMakerFSM in FsmList.ToArray())
		{
			if (playMakerFSM != null)
			{
				playMakerFSM.Fsm.Event(fsmEventName);
			}
		}
	}

	private void OnEnable()
	{
		if (!fsmList.Contains(this))
		{
			fsmList.Add(this);
		}
	}

	private void OnDisable()
	{
		fsmList.Remove(this);
	}

	private void Start()
	{
		Fsm.Start();
	}

	private void Update()
	{
		Fsm.Update();
	}

	private void OnGUI()
	{
		Fsm.OnGUI();
	}
}
