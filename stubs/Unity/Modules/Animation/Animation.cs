// Stand-in for Unity (UnityEngine): the legacy Animation component, AnimationState and AnimationClip; states run in game time and stop at their clip's end.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Loop = 2
	}

	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}

	public enum QueueMode
	{
		CompleteOthers = 0
	}

	public sealed class AnimationClip : Object
	{
		public float length { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
	}

	public sealed class AnimationState
	{
		public AnimationClip clip { get; internal set; }
		public string name { get; set; }
		public bool enabled { get; set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public int layer { get; set; }

		public float length
		{
			get { return clip != null ? clip.length : 0f; }
		}

		// Nothing is animated, so mixing changes nothing.
		public void AddMixingTransform(Transform mix)
		{
		}

		public void AddMixingTransform(Transform mix, bool recursive)
		{
		}

		public void RemoveMixingTransform(Transform mix)
		{
		}

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		public float normalizedSpeed
		{
			get { return length > 0f ? speed / length : 0f; }
			set { speed = value * length; }
		}
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		private List<AnimationState> states = new List<AnimationState>();
		private List<AnimationState> queued = new List<AnimationState>();
		private float lastTime = -1f;

		public AnimationClip clip { get; set; }

		public AnimationState this[string name]
		{
			get
			{
				Advance();
				return states.Find(s => s.name == name);
			}
		}

		public IEnumerator GetEnumerator()
		{
			Advance();
			return states.ToArray().GetEnumerator();
		}

		public bool IsPlaying(string name)
		{
			Advance();
			AnimationState state = states.Find(s => s.name == name);
			return state != null && state.enabled;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState state = states.Find(s => s.name == newName);
			if (state == null)
			{
				state = new AnimationState();
				state.name = newName;
				states.Add(state);
			}
			state.clip = clip;
		}

		public void RemoveClip(string clipName)
		{
			states.RemoveAll(s => s.name == clipName);
			queued.RemoveAll(s => s.name == clipName);
		}

		// Moves every playing state on by the game time passed since the last look.
		private void Advance()
		{
			float now = Time.time;
			if (lastTime < 0f)
				lastTime = now;
			float deltaTime = now - lastTime;
			if (deltaTime <= 0f)
				return;
			lastTime = now;
			bool anyEnded = false;
			foreach (AnimationState state in states)
			{
				if (!state.enabled)
					continue;
				// The clip's wrapMode is never read, so a Loop clip also stops at its end. In
				// Unity, such a clip wraps round and keeps playing.
				state.time += deltaTime * state.speed;
				if (state.speed >= 0f ? state.time >= state.length : state.time <= 0f)
				{
					state.enabled = false;
					state.time = 0f;
					anyEnded = true;
				}
			}
			if (anyEnded && queued.Count > 0 && !states.Exists(s => s.enabled))
			{
				AnimationState next = queued[0];
				queued.RemoveAt(0);
				Start(next);
			}
		}

		private void OnEnable()
		{
			Advance();
			if (clip != null && !states.Exists(s => s.enabled))
				Play();
		}

		private void Update()
		{
			Advance();
		}

		private void Start(AnimationState state)
		{
			state.enabled = true;
			if (state.speed >= 0f && state.time >= state.length)
				state.time = 0f;
		}

		// The default clip's state (added on first play), or the first state.
		public bool Play()
		{
			AnimationState state = clip == null ? (states.Count > 0 ? states[0] : null) : states.Find(s => s.clip == clip);
			if (state == null && clip != null)
			{
				AddClip(clip, clip.name);
				state = states[states.Count - 1];
			}
			return state != null && Play(state.name, PlayMode.StopSameLayer);
		}

		public bool Play(string animation)
		{
			return Play(animation, PlayMode.StopSameLayer);
		}

		public bool Play(string animation, PlayMode mode)
		{
			Advance();
			AnimationState state = states.Find(s => s.name == animation);
			if (state == null)
				return false;
			foreach (AnimationState other in states)
			{
				if (other != state && (mode == PlayMode.StopAll || other.layer == state.layer))
				{
					other.enabled = false;
					other.time = 0f;
				}
			}
			Start(state);
			return true;
		}

		/// <summary>
		/// fadeLength is ignored, so the state starts at once with no blend, while Unity fades over
		/// that time.
		/// </summary>
		public void CrossFade(string animation, float fadeLength, PlayMode mode)
		{
			Play(animation, mode);
		}

		// Starts at once when nothing plays, else after what plays has ended.
		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue)
		{
			Advance();
			AnimationState state = states.Find(s => s.name == animation);
			if (state == null)
				return null;
			if (!states.Exists(s => s.enabled))
				Play(animation);
			else
				queued.Add(state);
			return state;
		}

		public void Stop()
		{
			Advance();
			foreach (AnimationState state in states)
			{
				state.enabled = false;
				state.time = 0f;
			}
			queued.Clear();
		}

		public void Rewind(string name)
		{
			AnimationState state = states.Find(s => s.name == name);
			if (state != null)
				state.time = 0f;
		}
	}
}
