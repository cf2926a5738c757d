/*
 * Asset bundling a float, string, transform and PlayMaker FSM state.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class PMActionRef : ScriptableObject {
	public float f;
	public string s;
	public Transform t;
	public FsmState state;
}
