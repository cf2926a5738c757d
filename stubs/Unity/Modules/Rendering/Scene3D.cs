// Stand-in for Unity (UnityEngine): Font, TextMesh, Light, OcclusionPortal, RenderSettings, Gizmos and GL; values are kept, nothing is drawn.
using System;

namespace UnityEngine
{
	public sealed class Font : Object
	{
	}

	public sealed class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Font font { get; set; }
		public int fontSize { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public sealed class Light : Behaviour
	{
		public float range { get; set; } = 10f;
	}

	public sealed class OcclusionPortal : Component
	{
		public bool open { get; set; } = true;
	}

	public static class RenderSettings
	{
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; } = 300f;
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		/// <summary>
		/// Each Gizmos draw call here does nothing, where Unity draws the shape as a gizmo in the
		/// Scene view.
		/// </summary>
		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}

		public static void DrawRay(Vector3 from, Vector3 direction)
		{
		}

		public static void DrawSphere(Vector3 center, float radius)
		{
		}

		public static void DrawWireSphere(Vector3 center, float radius)
		{
		}

		public static void DrawCube(Vector3 center, Vector3 size)
		{
		}
	}

	public static class GL
	{
		public const int TRIANGLES = 4;
		public const int QUADS = 7;

		public static void PushMatrix()
		{
		}

		public static void PopMatrix()
		{
		}

		public static void LoadOrtho()
		{
		}

		/// <summary>
		/// The GL calls here do nothing, where Unity issues immediate-mode drawing to the active
		/// target.
		/// </summary>
		public static void Begin(int mode)
		{
		}

		public static void End()
		{
		}

		public static void Vertex3(float x, float y, float z)
		{
		}

		public static void Color(Color c)
		{
		}

		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
		{
		}
	}
}
