// Stand-in for Unity (UnityEngine): AnimationCurve and Keyframe, a curve of keys evaluated by Hermite interpolation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Unity's Keyframe also carries in and out weights and a weighted mode, but this one holds
	/// only time, value and the two tangents, so Evaluate below treats every segment as unweighted.
	/// </summary>
	[Serializable]
	public struct Keyframe
	{
		float m_Time;
		float m_Value;
		float m_InTangent;
		float m_OutTangent;

		public Keyframe(float time, float value)
		{
			m_Time = time;
			m_Value = value;
			m_InTangent = 0f;
			m_OutTangent = 0f;
		}

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			m_Time = time;
			m_Value = value;
			m_InTangent = inTangent;
			m_OutTangent = outTangent;
		}

		public float time { get { return m_Time; } set { m_Time = value; } }
		public float value { get { return m_Value; } set { m_Value = value; } }
		public float inTangent { get { return m_InTangent; } set { m_InTangent = value; } }
		public float outTangent { get { return m_OutTangent; } set { m_OutTangent = value; } }
	}

	// Keys are kept sorted by time. Before the first key and after the last the curve holds the end value.
	[Serializable]
	public class AnimationCurve
	{
		/// <summary>
		/// Unlike Unity's AnimationCurve, this stub has no preWrapMode or postWrapMode for changing
		/// the held end values, and no length, MoveKey or RemoveKey.
		/// </summary>
		Keyframe[] m_Curve;

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		public AnimationCurve()
		{
			m_Curve = new Keyframe[0];
		}

		public Keyframe[] keys
		{
			get { return (Keyframe[])m_Curve.Clone(); }
			set
			{
				List<Keyframe> list = new List<Keyframe>(value ?? new Keyframe[0]);
				list.Sort((a, b) => a.time.CompareTo(b.time));
				m_Curve = list.ToArray();
			}
		}

		public float Evaluate(float time)
		{
			Keyframe[] k = m_Curve;
			if (k.Length == 0)
				return 0f;
			if (time <= k[0].time)
				return k[0].value;
			if (time >= k[k.Length - 1].time)
				return k[k.Length - 1].value;
			int i = 0;
			while (i < k.Length - 2 && time >= k[i + 1].time)
				i++;
			Keyframe k0 = k[i];
			Keyframe k1 = k[i + 1];
			float dt = k1.time - k0.time;
			if (dt <= 0f)
				return k1.value;
			if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
				return k0.value;
			float t = (time - k0.time) / dt;
			float t2 = t * t;
			float t3 = t2 * t;
			float h00 = 2f * t3 - 3f * t2 + 1f;
			float h10 = t3 - 2f * t2 + t;
			float h01 = -2f * t3 + 3f * t2;
			float h11 = t3 - t2;
			return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
		}

		// Adds a key with smooth tangents; -1 when a key already stands at that time.
		public int AddKey(float time, float value)
		{
			Keyframe[] k = m_Curve;
			int index = 0;
			while (index < k.Length && k[index].time < time)
				index++;
			if (index < k.Length && k[index].time == time)
				return -1;
			Keyframe key = new Keyframe(time, value);
			bool hasPrev = index > 0;
			bool hasNext = index < k.Length;
			float slope = 0f;
			if (hasPrev && hasNext)
				slope = (k[index].value - k[index - 1].value) / (k[index].time - k[index - 1].time);
			else if (hasPrev)
				slope = (value - k[index - 1].value) / (time - k[index - 1].time);
			else if (hasNext)
				slope = (k[index].value - value) / (k[index].time - time);
			key.inTangent = slope;
			key.outTangent = slope;
			List<Keyframe> list = new List<Keyframe>(k);
			list.Insert(index, key);
			m_Curve = list.ToArray();
			return index;
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			if (timeStart == timeEnd)
				return new AnimationCurve(new Keyframe(timeStart, valueStart));
			float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
		}
	}
}
