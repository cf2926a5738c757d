// Stand-in for PlayMaker (PlayMakerGlobals): the global variables.
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerGlobals : ScriptableObject
{
	private static PlayMakerGlobals instance;

	[SerializeField]
	private FsmVariables variables = new FsmVariables();

	public static PlayMakerGlobals Instance
	{
		get
		{
			if (instance == null)
			{
				instance = ScriptableObject.CreateInstance<PlayMakerGlobals>();
			}
			return instance;
		}
	}

	// A test adds globals by setting the arrays, e.g. Variables.IntVariables = new FsmInt[] { new FsmInt { Name = "n" } }.
	public FsmVariables Variables
	{
		get { return variables; }
	}
}
