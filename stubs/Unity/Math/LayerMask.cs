// Stand-in for Unity (UnityEngine): LayerMask, a bit mask of layers, and the project's table of layer names.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Serializable]
	public struct LayerMask
	{
		int m_Mask;

		// Unity's built-in layers and the game's layers whose index its code states (CustomLayers in EnumExtensions.cs,
		// and 29, the inverted colliders that GlassesLogic and the characters test by index).
		internal static readonly Dictionary<int, string> layerNames = new Dictionary<int, string>
		{
			{ 0, "Default" },
			{ 1, "TransparentFX" },
			{ 2, "Ignore Raycast" },
			{ 4, "Water" },
			{ 5, "UI" },
			{ 8, "Terrain" },
			{ 9, "Scene Static Obstacles Climbable" },
			{ 29, "InvertedNPCWalkable" },
		};

		public int value
		{
			get { return m_Mask; }
			set { m_Mask = value; }
		}

		public static implicit operator int(LayerMask mask)
		{
			return mask.m_Mask;
		}

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask mask = new LayerMask();
			mask.m_Mask = intVal;
			return mask;
		}

		// The layer's index, or -1 for a name no layer has.
		public static int NameToLayer(string layerName)
		{
			foreach (KeyValuePair<int, string> pair in layerNames)
				if (pair.Value == layerName)
					return pair.Key;
			return -1;
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string name in layerNames)
			{
				int layer = NameToLayer(name);
				if (layer != -1)
					mask |= 1 << layer;
			}
			return mask;
		}
	}
}
