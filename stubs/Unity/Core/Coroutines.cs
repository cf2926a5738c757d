// Stand-in for Unity (UnityEngine): coroutines, their yield instructions, AsyncOperation and Invoke, run by the player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public virtual void Reset()
		{
		}
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		Func<bool> m_Predicate;

		public WaitUntil(Func<bool> predicate)
		{
			m_Predicate = predicate;
		}

		public override bool keepWaiting
		{
			get { return !m_Predicate(); }
		}
	}

	/// <summary>
	/// Only isDone is given here; Unity's AsyncOperation also has progress, priority,
	/// allowSceneActivation and a completed event.
	/// </summary>
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal string m_MethodName;
		internal Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal bool m_Done;
		internal Coroutines.Wait m_Wait;
		internal double m_ResumeAt;
		internal int m_Stamp;
		internal object m_WaitObject;
		internal List<Coroutine> m_Waiters = new List<Coroutine>();

		internal Coroutine()
		{
		}
	}

	internal static class Coroutines
	{
		internal enum Wait
		{
			NextFrame,
			Seconds,
			FixedUpdate,
			EndOfFrame,
			Coroutine,
			Async
		}

		class InvokeEntry
		{
			public MonoBehaviour owner;
			public string method;
			public double time;
		}

		static List<Coroutine> s_All = new List<Coroutine>();
		static List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		internal static int s_FixedStep;
		static bool s_InEndOfFrame;

		internal static void Reset()
		{
			foreach (Coroutine co in s_All)
				co.m_Done = true;
			s_All.Clear();
			s_Invokes.Clear();
			s_FixedStep = 0;
			s_InEndOfFrame = false;
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if ((object)owner.m_GameObject != null && !owner.m_GameObject.isAsset && !owner.m_GameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			if (owner.m_Destroyed)
				return null;
			Coroutine co = new Coroutine();
			co.m_Owner = owner;
			co.m_MethodName = methodName;
			co.m_Stack.Push(routine);
			s_All.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			while (true) {
				if (co.m_Done)
					return;
				IEnumerator top = co.m_Stack.Peek();
				bool moved;
				try {
					moved = top.MoveNext();
				} catch (Exception e) {
					Debug.LogException(e);
					Finish(co);
					return;
				}
				if (co.m_Done)
					return;
				if (!moved) {
					co.m_Stack.Pop();
					if (co.m_Stack.Count == 0) {
						Finish(co);
						return;
					}
					continue;
				}
				object y = top.Current;
				co.m_WaitObject = y;
				co.m_Stamp = Time.frameCount;
				if (y == null) {
					co.m_Wait = Wait.NextFrame;
					return;
				}
				WaitForSeconds ws = y as WaitForSeconds;
				if (ws != null) {
					co.m_Wait = Wait.Seconds;
					co.m_ResumeAt = Time.s_Time + ws.m_Seconds;
					return;
				}
				if (y is WaitForFixedUpdate) {
					co.m_Wait = Wait.FixedUpdate;
					co.m_Stamp = s_FixedStep;
					return;
				}
				if (y is WaitForEndOfFrame) {
					co.m_Wait = Wait.EndOfFrame;
					co.m_Stamp = PlayerLoop.s_InFrame && !s_InEndOfFrame ? Time.frameCount : Time.frameCount + 1;
					return;
				}
				Coroutine other = y as Coroutine;
				if (other != null) {
					if (other.m_Done)
						continue;
					co.m_Wait = Wait.Coroutine;
					other.m_Waiters.Add(co);
					return;
				}
				AsyncOperation op = y as AsyncOperation;
				if (op != null) {
					if (op.isDone)
						continue;
					co.m_Wait = Wait.Async;
					return;
				}
				IEnumerator nested = y as IEnumerator;
				if (nested != null) {
					co.m_Stack.Push(nested);
					continue;
				}
				co.m_Wait = Wait.NextFrame;
				return;
			}
		}

		static void Finish(Coroutine co)
		{
			co.m_Done = true;
			s_All.Remove(co);
			List<Coroutine> waiters = co.m_Waiters;
			co.m_Waiters = new List<Coroutine>();
			foreach (Coroutine w in waiters) {
				if (!w.m_Done && w.m_Wait == Wait.Coroutine && ReferenceEquals(w.m_WaitObject, co))
					Step(w);
			}
		}

		static bool OwnerOk(Coroutine co)
		{
			MonoBehaviour o = co.m_Owner;
			if (o.m_Destroyed || ((object)o.m_GameObject != null && !o.m_GameObject.isAsset && !o.m_GameObject.activeInHierarchy)) {
				Kill(co);
				return false;
			}
			return true;
		}

		static void Kill(Coroutine co)
		{
			co.m_Done = true;
			s_All.Remove(co);
		}

		// after Update: yield null, WaitForSeconds, AsyncOperation, then Invoke
		internal static void RunFrame()
		{
			foreach (Coroutine co in s_All.ToArray()) {
				if (co.m_Done || !OwnerOk(co))
					continue;
				bool go = false;
				switch (co.m_Wait) {
				case Wait.NextFrame:
					go = co.m_Stamp < Time.frameCount;
					break;
				case Wait.Seconds:
					go = co.m_Stamp < Time.frameCount && Time.s_Time + 1e-6 >= co.m_ResumeAt;
					break;
				case Wait.Async:
					go = ((AsyncOperation)co.m_WaitObject).isDone;
					break;
				}
				if (go)
					Step(co);
			}
			RunInvokes();
		}

		internal static void RunFixed()
		{
			foreach (Coroutine co in s_All.ToArray()) {
				if (co.m_Done || co.m_Wait != Wait.FixedUpdate || !OwnerOk(co))
					continue;
				if (co.m_Stamp < s_FixedStep)
					Step(co);
			}
		}

		internal static void RunEndOfFrame()
		{
			s_InEndOfFrame = true;
			try {
				foreach (Coroutine co in s_All.ToArray()) {
					if (co.m_Done || co.m_Wait != Wait.EndOfFrame || !OwnerOk(co))
						continue;
					if (co.m_Stamp <= Time.frameCount)
						Step(co);
				}
			} finally {
				s_InEndOfFrame = false;
			}
		}

		internal static void Stop(MonoBehaviour owner, Coroutine routine)
		{
			if (routine != null && ReferenceEquals(routine.m_Owner, owner))
				Kill(routine);
		}

		internal static void Stop(MonoBehaviour owner, string methodName)
		{
			foreach (Coroutine co in s_All.ToArray()) {
				if (ReferenceEquals(co.m_Owner, owner) && co.m_MethodName == methodName)
					Kill(co);
			}
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine co in s_All.ToArray()) {
				if (ReferenceEquals(co.m_Owner, owner))
					Kill(co);
			}
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour owner, string method, float time)
		{
			InvokeEntry e = new InvokeEntry();
			e.owner = owner;
			e.method = method;
			e.time = Time.s_Time + Math.Max(0f, time);
			s_Invokes.Add(e);
		}

		internal static void CancelInvokes(MonoBehaviour owner)
		{
			s_Invokes.RemoveAll(e => ReferenceEquals(e.owner, owner));
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in s_Invokes.ToArray()) {
				if (!s_Invokes.Contains(e))
					continue;
				if (e.owner.m_Destroyed) {
					s_Invokes.Remove(e);
					continue;
				}
				if (Time.s_Time + 1e-6 < e.time)
					continue;
				s_Invokes.Remove(e);
				MethodInfo m = PlayerLoop.FindMethod(e.owner.GetType(), e.method);
				if (m == null || m.GetParameters().Length != 0) {
					Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
					continue;
				}
				PlayerLoop.Invoke(e.owner, m, null);
			}
		}
	}
}
