// Stand-in for Unity (UnityEngine): the legacy Animation component, AnimationState and AnimationClip; states run in game time and a clip that does not loop stops at its end.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}

	public enum QueueMode
	{
		CompleteOthers = 0,
		PlayNow = 2
	}

	public sealed class AnimationClip : Object
	{
		public float length { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
	}

	public sealed class AnimationState
	{
		internal Animation owner;

		public AnimationClip clip { get; internal set; }
		public string name { get; set; }
		public bool enabled { get; set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public float weight { get; set; }
		public int layer { get; set; }
		public WrapMode wrapMode { get; set; }

		private List<Transform> mixingTransforms = new List<Transform>();

		public float length
		{
			get { return clip != null ? clip.length : 0f; }
		}

		public void AddMixingTransform(Transform mix)
		{
			AddMixingTransform(mix, true);
		}

		public void AddMixingTransform(Transform mix, bool recursive)
		{
			if (!mixingTransforms.Contains(mix))
				mixingTransforms.Add(mix);
		}

		public void RemoveMixingTransform(Transform mix)
		{
			mixingTransforms.Remove(mix);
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
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }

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

		public bool isPlaying
		{
			get
			{
				Advance();
				return states.Exists(s => s.enabled);
			}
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
				state.owner = this;
				state.name = newName;
				states.Add(state);
			}
			state.clip = clip;
			state.wrapMode = clip != null ? clip.wrapMode : WrapMode.Default;
		}

		public void RemoveClip(string clipName)
		{
			states.RemoveAll(s => s.name == clipName);
			queued.RemoveAll(s => s.name == clipName);
		}

		public void RemoveClip(AnimationClip clip)
		{
			states.RemoveAll(s => s.clip == clip);
			queued.RemoveAll(s => s.clip == clip);
		}

		private WrapMode EffectiveWrap(AnimationState state)
		{
			return state.wrapMode != WrapMode.Default ? state.wrapMode : wrapMode;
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
				state.time += deltaTime * state.speed;
				WrapMode mode = EffectiveWrap(state);
				if ((mode == WrapMode.Default || mode == WrapMode.Once) && (state.speed >= 0f ? state.time >= state.length : state.time <= 0f))
				{
					state.enabled = false;
					state.time = 0f;
					state.weight = 0f;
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
			if (playAutomatically && clip != null && !isPlaying)
				Play();
		}

		private void Update()
		{
			Advance();
		}

		private void Start(AnimationState state)
		{
			state.enabled = true;
			state.weight = 1f;
			if (state.speed >= 0f)
			{
				if (state.time >= state.length && (EffectiveWrap(state) == WrapMode.Default || EffectiveWrap(state) == WrapMode.Once))
					state.time = 0f;
			}
		}

		private AnimationState Default()
		{
			if (clip == null)
				return states.Count > 0 ? states[0] : null;
			AnimationState state = states.Find(s => s.clip == clip);
			if (state == null)
			{
				AddClip(clip, clip.name);
				state = states[states.Count - 1];
			}
			return state;
		}

		public bool Play()
		{
			return Play(PlayMode.StopSameLayer);
		}

		public bool Play(PlayMode mode)
		{
			AnimationState state = Default();
			return state != null && Play(state.name, mode);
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
					other.weight = 0f;
				}
			}
			Start(state);
			return true;
		}

		public void CrossFade(string animation)
		{
			CrossFade(animation, 0.3f, PlayMode.StopSameLayer);
		}

		public void CrossFade(string animation, float fadeLength)
		{
			CrossFade(animation, fadeLength, PlayMode.StopSameLayer);
		}

		public void CrossFade(string animation, float fadeLength, PlayMode mode)
		{
			Play(animation, mode);
		}

		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue)
		{
			return PlayQueued(animation, queue);
		}

		public AnimationState PlayQueued(string animation, QueueMode queue)
		{
			Advance();
			AnimationState state = states.Find(s => s.name == animation);
			if (state == null)
				return null;
			if (queue == QueueMode.PlayNow || !states.Exists(s => s.enabled))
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
				state.weight = 0f;
			}
			queued.Clear();
		}

		public void Stop(string name)
		{
			Advance();
			AnimationState state = states.Find(s => s.name == name);
			if (state != null)
			{
				state.enabled = false;
				state.time = 0f;
				state.weight = 0f;
			}
		}

		public void Rewind()
		{
			foreach (AnimationState state in states)
				state.time = 0f;
		}

		public void Rewind(string name)
		{
			AnimationState state = states.Find(s => s.name == name);
			if (state != null)
				state.time = 0f;
		}
	}
}
