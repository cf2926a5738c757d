// Small working replacement for HOTween (Holoville.HOTween): HOTween.To tweens named float fields over time on the player loop.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween.Core
{
}

namespace Holoville.HOTween
{
	public enum EaseType
	{
		Linear,
		EaseOutQuad
	}

	/// <summary>
	/// The settings of one tween: the fields to change with their end values, the ease and the callback.
	/// </summary>
	public class TweenParms
	{
		internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
		internal EaseType easeType = EaseType.EaseOutQuad;
		internal Action onComplete;

		public TweenParms Prop(string p_propName, object p_endVal)
		{
			props.Add(new KeyValuePair<string, object>(p_propName, p_endVal));
			return this;
		}

		public TweenParms Ease(EaseType p_easeType)
		{
			easeType = p_easeType;
			return this;
		}

		public TweenParms OnComplete(Action p_function)
		{
			onComplete = p_function;
			return this;
		}
	}

	/// <summary>
	/// One running tween of public float fields.
	/// </summary>
	public class Tweener
	{
		class FieldTween
		{
			public FieldInfo field;
			public float start;
			public float end;
		}

		readonly UnityEngine.Object target;
		readonly float duration;
		readonly EaseType easeType;
		readonly Action onComplete;
		readonly List<FieldTween> fields = new List<FieldTween>();
		float elapsed;

		internal Tweener(UnityEngine.Object p_target, float p_duration, TweenParms p_parms)
		{
			target = p_target;
			duration = p_duration;
			easeType = p_parms.easeType;
			onComplete = p_parms.onComplete;
			foreach (KeyValuePair<string, object> prop in p_parms.props) {
				FieldTween ft = new FieldTween();
				ft.field = p_target.GetType().GetField(prop.Key, BindingFlags.Public | BindingFlags.Instance);
				ft.start = (float)ft.field.GetValue(p_target);
				ft.end = Convert.ToSingle(prop.Value);
				fields.Add(ft);
			}
		}

		internal bool TargetGone {
			get { return target == null; }
		}

		// Advances the tween; returns true when it reached its end.
		internal bool Advance(float deltaTime)
		{
			elapsed += deltaTime;
			float t = duration <= 0f ? 1f : Math.Min(elapsed / duration, 1f);
			// EaseOutQuad is HOTween's default.
			float e = easeType == EaseType.Linear ? t : -t * (t - 2f);
			foreach (FieldTween ft in fields)
				ft.field.SetValue(target, t >= 1f ? ft.end : ft.start + (ft.end - ft.start) * e);
			return t >= 1f;
		}

		public void Kill()
		{
			HOTween.tweens.Remove(this);
		}

		internal void Complete()
		{
			if (onComplete != null)
				onComplete();
		}
	}

	/// <summary>
	/// Starts tweens; its hidden GameObject (made on first use, kept across scene loads) advances them every frame.
	/// </summary>
	public class HOTween : MonoBehaviour
	{
		static HOTween driver;
		internal static readonly List<Tweener> tweens = new List<Tweener>();

		public static Tweener To(UnityEngine.Object p_target, float p_duration, TweenParms p_parms)
		{
			if (driver == null) {
				// A driver destroyed with everything else (a reset) takes its tweens with it.
				tweens.Clear();
				GameObject go = new GameObject("HOTween");
				DontDestroyOnLoad(go);
				driver = go.AddComponent<HOTween>();
			}
			Tweener tweener = new Tweener(p_target, p_duration, p_parms);
			tweens.Add(tweener);
			return tweener;
		}

		void Update()
		{
			if (driver != this)
				return;
			foreach (Tweener tweener in tweens.ToArray()) {
				if (!tweens.Contains(tweener))
					continue;
				if (tweener.TargetGone) {
					tweens.Remove(tweener);
					continue;
				}
				if (tweener.Advance(Time.deltaTime)) {
					tweens.Remove(tweener);
					tweener.Complete();
				}
			}
		}
	}
}
