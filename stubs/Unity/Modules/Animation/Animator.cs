// Stand-in for Unity (UnityEngine): Animator (parameters kept; Play/CrossFade set the current state), AnimatorStateInfo, RuntimeAnimatorController and StateMachineBehaviour.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
	}

	public struct AnimatorStateInfo
	{
		internal int m_Hash;
		internal float m_NormalizedTime;
		internal float m_Length;
		internal float m_Speed;

		public bool IsName(string name)
		{
			return Animator.StringToHash(name) == m_Hash;
		}

		public float normalizedTime
		{
			get { return m_NormalizedTime; }
		}

		public float length
		{
			get { return m_Length; }
		}

		public float speed
		{
			get { return m_Speed; }
		}
	}

	public class Animator : Behaviour
	{
		private Dictionary<int, float> floats = new Dictionary<int, float>();
		private Dictionary<int, int> ints = new Dictionary<int, int>();
		private Dictionary<int, bool> bools = new Dictionary<int, bool>();
		private HashSet<int> triggers = new HashSet<int>();
		private int stateHash;
		private float stateStart;

		public float speed { get; set; } = 1f;
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		public static int StringToHash(string name)
		{
			// FNV-1a: a stable hash of the name, as Unity's is.
			unchecked
			{
				int hash = (int)2166136261;
				foreach (char c in name ?? "")
					hash = (hash ^ c) * 16777619;
				return hash;
			}
		}

		public void SetFloat(string name, float value)
		{
			floats[StringToHash(name)] = value;
		}

		public void SetFloat(int id, float value)
		{
			floats[id] = value;
		}

		public float GetFloat(string name)
		{
			float value;
			return floats.TryGetValue(StringToHash(name), out value) ? value : 0f;
		}

		public void SetInteger(string name, int value)
		{
			ints[StringToHash(name)] = value;
		}

		public int GetInteger(string name)
		{
			int value;
			return ints.TryGetValue(StringToHash(name), out value) ? value : 0;
		}

		public void SetBool(string name, bool value)
		{
			bools[StringToHash(name)] = value;
		}

		public bool GetBool(string name)
		{
			bool value;
			return bools.TryGetValue(StringToHash(name), out value) && value;
		}

		public void SetTrigger(string name)
		{
			triggers.Add(StringToHash(name));
		}

		public void ResetTrigger(string name)
		{
			triggers.Remove(StringToHash(name));
		}

		public void Play(string stateName)
		{
			Play(stateName, -1, 0f);
		}

		public void Play(string stateName, int layer)
		{
			Play(stateName, layer, 0f);
		}

		public void Play(string stateName, int layer, float normalizedTime)
		{
			stateHash = StringToHash(stateName);
			stateStart = Time.time;
		}

		public void CrossFade(string stateName, float transitionDuration)
		{
			Play(stateName);
		}

		public void CrossFade(string stateName, float transitionDuration, int layer)
		{
			Play(stateName, layer);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			AnimatorStateInfo info = new AnimatorStateInfo();
			info.m_Hash = stateHash;
			info.m_Speed = speed;
			info.m_Length = 1f;
			info.m_NormalizedTime = (Time.time - stateStart) * speed;
			return info;
		}
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}

		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}

		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}
	}
}
