// Stand-in for Unity (UnityEngine): Animator (triggers and states are taken, nothing is animated), AnimatorStateInfo and StateMachineBehaviour.
using System;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
	}

	public class Animator : Behaviour
	{
		public float speed { get; set; } = 1f;

		public void SetTrigger(string name)
		{
		}

		public void Play(string stateName)
		{
		}

		public void Play(string stateName, int layer, float normalizedTime)
		{
		}
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}
	}
}
