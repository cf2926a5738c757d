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

		internal bool emissionEnabled = true;
		internal MinMaxCurve emissionRate = new MinMaxCurve(10f);

		public float startDelay { get; set; }
		public float startSize { get; set; } = 1f;
		public float startSpeed { get; set; } = 5f;
		public Color startColor { get; set; } = Color.white;

		public EmissionModule emission
		{
			get
			{
				EmissionModule module = new EmissionModule();
				module.system = this;
				return module;
			}
		}

		// The system loops: it plays from Play until Stop.
		public bool isPlaying
		{
			get { return playing; }
		}

		public bool isStopped
		{
			get { return !playing; }
		}

		private IEnumerable<ParticleSystem> Systems(bool withChildren)
		{
			if (withChildren)
				return GetComponentsInChildren<ParticleSystem>();
			return new ParticleSystem[] { this };
		}

		public void Play(bool withChildren)
		{
			foreach (ParticleSystem system in Systems(withChildren))
				system.playing = true;
		}

		public void Stop(bool withChildren)
		{
			foreach (ParticleSystem system in Systems(withChildren))
				system.playing = false;
		}

		// No particle is simulated, so there are none to clear or emit.
		public void Clear(bool withChildren)
		{
		}

		public void Emit(int count)
		{
		}

		// A ParticleSystem is a plain Component, which gets Awake but no OnEnable; it plays on awake.
		private void Awake()
		{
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
