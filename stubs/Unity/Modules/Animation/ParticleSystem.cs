// Stand-in for Unity (UnityEngine): ParticleSystem with its emission module, and Terrain; values are kept, no particle is simulated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		public struct MinMaxCurve
		{
			public float constant;

			public MinMaxCurve(float constant)
			{
				this.constant = constant;
			}

			public static implicit operator MinMaxCurve(float constant)
			{
				return new MinMaxCurve(constant);
			}
		}

		public struct EmissionModule
		{
			internal ParticleSystem system;

			public bool enabled
			{
				get { return system.emissionEnabled; }
				set { system.emissionEnabled = value; }
			}

			public MinMaxCurve rate
			{
				get { return system.emissionRate; }
				set { system.emissionRate = value; }
			}
		}

		private bool playing;
		private bool paused;
		private float playStart;

		internal bool emissionEnabled = true;
		internal MinMaxCurve emissionRate = new MinMaxCurve(10f);

		public float duration { get; set; } = 5f;
		public bool loop { get; set; } = true;
		public bool playOnAwake { get; set; } = true;
		public float startDelay { get; set; }
		public float startSize { get; set; } = 1f;
		public float startSpeed { get; set; } = 5f;
		private const float startLifetime = 5f;
		public Color startColor { get; set; } = Color.white;
		private int particleCount;

		public EmissionModule emission
		{
			get
			{
				EmissionModule module = new EmissionModule();
				module.system = this;
				return module;
			}
		}

		// A system that does not loop stops once its duration and the particles' lifetime have passed.
		private void Advance()
		{
			if (playing && !paused && !loop && Time.time - playStart >= duration + startLifetime)
			{
				playing = false;
				particleCount = 0;
			}
		}

		public bool isPlaying
		{
			get
			{
				Advance();
				return playing && !paused;
			}
		}

		public bool isStopped
		{
			get
			{
				Advance();
				return !playing && !paused;
			}
		}

		private IEnumerable<ParticleSystem> Systems(bool withChildren)
		{
			if (withChildren)
				return GetComponentsInChildren<ParticleSystem>();
			return new ParticleSystem[] { this };
		}

		public void Play()
		{
			Play(true);
		}

		public void Play(bool withChildren)
		{
			foreach (ParticleSystem system in Systems(withChildren))
			{
				if (system.paused)
				{
					system.paused = false;
					continue;
				}
				system.Advance();
				if (!system.playing)
				{
					system.playing = true;
					system.playStart = Time.time;
				}
			}
		}

		public void Stop()
		{
			Stop(true);
		}

		public void Stop(bool withChildren)
		{
			foreach (ParticleSystem system in Systems(withChildren))
			{
				system.playing = false;
				system.paused = false;
			}
		}

		public void Pause()
		{
			Pause(true);
		}

		public void Pause(bool withChildren)
		{
			foreach (ParticleSystem system in Systems(withChildren))
			{
				if (system.playing)
					system.paused = true;
			}
		}

		public void Clear()
		{
			Clear(true);
		}

		public void Clear(bool withChildren)
		{
			foreach (ParticleSystem system in Systems(withChildren))
				system.particleCount = 0;
		}

		public void Emit(int count)
		{
			particleCount += count;
		}

		// A ParticleSystem is a plain Component, which gets Awake but no OnEnable.
		private void Awake()
		{
			if (playOnAwake)
				Play(false);
		}
	}

	public sealed class TerrainData : Object
	{
		public Vector3 size { get; set; } = new Vector3(1000f, 600f, 1000f);
	}

	public sealed class Terrain : Behaviour
	{
		public TerrainData terrainData { get; set; }

		public Vector3 GetPosition()
		{
			return transform.position;
		}

		// The terrain is flat: its height is that of its origin.
		public float SampleHeight(Vector3 worldPosition)
		{
			return 0f;
		}

		public static Terrain[] activeTerrains
		{
			get
			{
				List<Terrain> terrains = new List<Terrain>();
				foreach (Terrain terrain in Object.FindObjectsOfType<Terrain>())
				{
					if (terrain.isActiveAndEnabled)
						terrains.Add(terrain);
				}
				return terrains.ToArray();
			}
		}
	}
}
