// Stand-in for Unity (UnityEngine): Component, Behaviour and MonoBehaviour (enabled, coroutines, Invoke).
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;
		internal bool m_Awoken;
		internal bool m_Started;
		internal bool m_OnEnableCalled;

		public GameObject gameObject
		{
			get { return m_GameObject; }
		}

		public Transform transform
		{
			get { return (object)m_GameObject == null ? null : m_GameObject.m_Transform; }
		}

		/// <summary>
		/// Get-only here, whereas in Unity setting a component's name renames its GameObject.
		/// </summary>
		public override string name
		{
			get { return (object)m_GameObject == null ? m_Name : m_GameObject.name; }
		}

		/// <summary>
		/// Read-only here; Unity's Component.tag can also be set, which sets the GameObject's tag.
		/// </summary>
		public string tag
		{
			get { return m_GameObject.tag; }
		}

		public bool CompareTag(string tag)
		{
			return m_GameObject.CompareTag(tag);
		}

		public T GetComponent<T>()
		{
			return m_GameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return m_GameObject.GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return m_GameObject.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return m_GameObject.GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return m_GameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			return m_GameObject.GetComponentInParent<T>();
		}

		public void SendMessage(string methodName, object value)
		{
			m_GameObject.SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		// whether the loop treats this component as enabled (Behaviour.enabled; always for other components)
		internal virtual bool IsEnabledFlag
		{
			get { return true; }
		}
	}

	public class Behaviour : Component
	{
		bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set {
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				PlayerLoop.EnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled
		{
			get { return m_Enabled && (object)m_GameObject != null && m_GameObject.IsLive && m_OnEnableCalled; }
		}

		internal override bool IsEnabledFlag
		{
			get { return m_Enabled; }
		}

		internal void SetEnabledSilently(bool value)
		{
			m_Enabled = value;
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
				throw new NullReferenceException("routine is null");
			return Coroutines.Start(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = PlayerLoop.FindMethod(GetType(), methodName);
			IEnumerator routine = m != null && typeof(IEnumerator).IsAssignableFrom(m.ReturnType) ? PlayerLoop.Call(this, methodName, value) as IEnumerator : null;
			if (routine == null) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Coroutines.Start(this, routine, methodName);
		}

		public void StopCoroutine(Coroutine routine)
		{
			Coroutines.Stop(this, routine);
		}

		public void StopCoroutine(string methodName)
		{
			Coroutines.Stop(this, methodName);
		}

		public void StopAllCoroutines()
		{
			Coroutines.StopAll(this);
		}

		public void Invoke(string methodName, float time)
		{
			Coroutines.AddInvoke(this, methodName, time);
		}
	}
}
