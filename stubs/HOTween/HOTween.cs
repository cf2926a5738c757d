// Small working replacement for HOTween (Holoville.HOTween): HOTween.To tweens a named field or property over time on the player loop.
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

	public class TweenDelegate
	{
		public delegate void TweenCallback();
	}

	/// <summary>
	/// The settings of one tween: the properties to change with their end values, the ease and the callback.
	/// </summary>
	public class TweenParms
	{
		internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
		internal EaseType easeType = EaseType.EaseOutQuad;
		internal TweenDelegate.TweenCallback onComplete;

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

		public TweenParms OnComplete(TweenDelegate.TweenCallback p_function)
		{
			onComplete = p_function;
			return this;
		}
	}

	/// <summary>
	/// One running tween.
	/// </summary>
	public class Tweener
	{
		class PropTween
		{
			public FieldInfo field;
			public PropertyInfo property;
			public Type type;
			public object start;
			public object end;
		}

		readonly object target;
		readonly float duration;
		readonly EaseType easeType;
		readonly TweenDelegate.TweenCallback onComplete;
		readonly List<PropTween> props = new List<PropTween>();
		float elapsed;

		internal Tweener(object p_target, float p_duration, TweenParms p_parms)
		{
			target = p_target;
			duration = p_duration;
			easeType = p_parms.easeType;
			onComplete = p_parms.onComplete;
			Type targetType = p_target.GetType();
			foreach (KeyValuePair<string, object> prop in p_parms.props) {
				PropTween pt = new PropTween();
				pt.field = targetType.GetField(prop.Key, BindingFlags.Public | BindingFlags.Instance);
				if (pt.field != null) {
					pt.type = pt.field.FieldType;
				} else {
					pt.property = targetType.GetProperty(prop.Key, BindingFlags.Public | BindingFlags.Instance);
					if (pt.property == null || !pt.property.CanRead || !pt.property.CanWrite)
						throw new ArgumentException("HOTween: " + targetType.Name + " has no public field or property '" + prop.Key + "'");
					pt.type = pt.property.PropertyType;
				}
				pt.start = pt.field != null ? pt.field.GetValue(p_target) : pt.property.GetValue(p_target);
				pt.end = ToType(prop.Value, pt.type);
				props.Add(pt);
			}
		}

		internal bool TargetGone {
			get {
				UnityEngine.Object unityTarget = target as UnityEngine.Object;
				return target == null || (unityTarget is not null && unityTarget == null);
			}
		}

		static object ToType(object value, Type type)
		{
			if (value == null || type.IsInstanceOfType(value))
				return value;
			return Convert.ChangeType(value, type);
		}

		// Advances the tween; returns true when it reached its end.
		internal bool Advance(float deltaTime)
		{
			elapsed += deltaTime;
			float t = duration <= 0f ? 1f : Math.Min(elapsed / duration, 1f);
			float e = Ease(easeType, t);
			foreach (PropTween pt in props) {
				object value = t >= 1f ? pt.end : Lerp(pt.start, pt.end, e, pt.type);
				if (pt.field != null)
					pt.field.SetValue(target, value);
				else
					pt.property.SetValue(target, value);
			}
			return t >= 1f;
		}

		internal void Complete()
		{
			if (onComplete != null)
				onComplete();
		}

		static float Ease(EaseType easeType, float t)
		{
			switch (easeType) {
			case EaseType.Linear:
				return t;
			default:
				// EaseOutQuad, HOTween's default
				return -t * (t - 2f);
			}
		}

		static object Lerp(object start, object end, float e, Type type)
		{
			if (type == typeof(float))
				return (float)start + ((float)end - (float)start) * e;
			if (type == typeof(double))
				return (double)start + ((double)end - (double)start) * e;
			if (type == typeof(int))
				return (int)Math.Round((int)start + ((int)end - (int)start) * e);
			if (type == typeof(Vector3))
				return (Vector3)start + ((Vector3)end - (Vector3)start) * e;
			if (type == typeof(Color))
				return (Color)start + ((Color)end - (Color)start) * e;
			throw new NotSupportedException("HOTween: cannot tween a " + type.Name);
		}
	}

	/// <summary>
	/// Starts tweens; its hidden GameObject (made on first use, kept across scene loads) advances them every frame.
	/// </summary>
	public class HOTween : MonoBehaviour
	{
		static HOTween driver;
		static readonly List<Tweener> tweens = new List<Tweener>();

		public static Tweener To(object p_target, float p_duration, TweenParms p_parms)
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
