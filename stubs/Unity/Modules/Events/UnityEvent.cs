// Stand-in for Unity (UnityEngine.Events): UnityEvent, UnityEvent<T0>, UnityEvent<T0,T1> and the UnityAction delegates.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	[Serializable]
	public class UnityEvent
	{
		private List<UnityAction> calls = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			calls.Add(call);
		}

		public void RemoveListener(UnityAction call)
		{
			calls.Remove(call);
		}

		public void RemoveAllListeners()
		{
			calls.Clear();
		}

		public void Invoke()
		{
			foreach (UnityAction call in calls.ToArray())
				call();
		}
	}

	[Serializable]
	public class UnityEvent<T0>
	{
		private List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call)
		{
			calls.Add(call);
		}

		public void RemoveListener(UnityAction<T0> call)
		{
			calls.Remove(call);
		}

		public void RemoveAllListeners()
		{
			calls.Clear();
		}

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in calls.ToArray())
				call(arg0);
		}
	}

	[Serializable]
	public class UnityEvent<T0, T1>
	{
		private List<UnityAction<T0, T1>> calls = new List<UnityAction<T0, T1>>();

		public void AddListener(UnityAction<T0, T1> call)
		{
			calls.Add(call);
		}

		public void RemoveListener(UnityAction<T0, T1> call)
		{
			calls.Remove(call);
		}

		public void RemoveAllListeners()
		{
			calls.Clear();
		}

		public void Invoke(T0 arg0, T1 arg1)
		{
			foreach (UnityAction<T0, T1> call in calls.ToArray())
				call(arg0, arg1);
		}
	}
}
