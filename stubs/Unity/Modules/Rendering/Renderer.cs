// Stand-in for Unity (UnityEngine): Renderer and its kinds (MeshRenderer, SkinnedMeshRenderer, LineRenderer, TrailRenderer), MeshFilter and Mesh; values are kept, nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		private bool m_Enabled = true;
		// A renderer of the scene always has a material: by default the shared default one.
		private Material[] m_Materials = new Material[] { DefaultMaterial };
		private bool m_Instanced;

		private static Material s_DefaultMaterial;

		private static Material DefaultMaterial
		{
			get
			{
				if (s_DefaultMaterial == null)
				{
					s_DefaultMaterial = new Material(Shader.Find("Standard"));
					s_DefaultMaterial.name = "Default-Material";
				}
				return s_DefaultMaterial;
			}
		}

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public bool isVisible
		{
			// Visibility here depends only on enabled and activeInHierarchy. In Unity it is true
			// only while some camera actually renders the object after culling.
			get { return m_Enabled && gameObject.activeInHierarchy; }
		}

		public int lightmapIndex { get; set; } = -1;

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set
			{
				if (m_Materials.Length == 0)
					m_Materials = new Material[1];
				m_Materials[0] = value;
				m_Instanced = false;
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set
			{
				m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
				m_Instanced = false;
			}
		}

		// As in Unity, reading material(s) gives this renderer its own copies of the shared materials.
		private void Instance()
		{
			if (m_Instanced)
				return;
			for (int i = 0; i < m_Materials.Length; i++)
			{
				if (m_Materials[i] != null)
					m_Materials[i] = new Material(m_Materials[i]);
			}
			m_Instanced = true;
		}

		public Material material
		{
			get
			{
				Instance();
				return m_Materials.Length > 0 ? m_Materials[0] : null;
			}
			set
			{
				if (m_Materials.Length == 0)
					m_Materials = new Material[1];
				m_Materials[0] = value;
			}
		}

		public Material[] materials
		{
			get
			{
				Instance();
				return (Material[])m_Materials.Clone();
			}
			set
			{
				m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
				m_Instanced = true;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }

		// The mesh is not deformed, so the snapshot is the shared mesh as it stands.
		public void BakeMesh(Mesh mesh)
		{
			if (mesh == null || sharedMesh == null)
				return;
			mesh.CopyFrom(sharedMesh);
		}
	}

	public class LineRenderer : Renderer
	{
		private Vector3[] m_Positions = new Vector3[0];

		/// <summary>
		/// These widths are stored apart from widthCurve, so setting one leaves the other
		/// unchanged. In Unity, startWidth and endWidth read and write that curve.
		/// </summary>
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
		public AnimationCurve widthCurve { get; set; } = AnimationCurve.Linear(0f, 1f, 1f, 1f);

		public int positionCount
		{
			get { return m_Positions.Length; }
			set { Array.Resize(ref m_Positions, Math.Max(0, value)); }
		}

		public void SetPosition(int index, Vector3 position)
		{
			m_Positions[index] = position;
		}

		public Vector3 GetPosition(int index)
		{
			return m_Positions[index];
		}

		public void SetVertexCount(int count)
		{
			positionCount = count;
		}

		public void SetWidth(float start, float end)
		{
			startWidth = start;
			endWidth = end;
		}
	}

	public class TrailRenderer : Renderer
	{
		public void Clear()
		{
		}
	}

	public sealed class MeshFilter : Component
	{
		private Mesh m_Mesh;
		private bool m_Instanced;

		public Mesh sharedMesh
		{
			get { return m_Mesh; }
			set
			{
				m_Mesh = value;
				m_Instanced = false;
			}
		}

		// As in Unity, reading mesh gives this filter its own copy.
		public Mesh mesh
		{
			get
			{
				if (!m_Instanced && m_Mesh != null)
				{
					m_Mesh = m_Mesh.Copy();
					m_Instanced = true;
				}
				else if (m_Mesh == null)
				{
					m_Mesh = new Mesh();
					m_Instanced = true;
				}
				return m_Mesh;
			}
			set
			{
				m_Mesh = value;
				m_Instanced = true;
			}
		}
	}

	public sealed class Mesh : Object
	{
		private Vector3[] m_Vertices = new Vector3[0];

		public Mesh()
		{
		}

		public Vector3[] vertices
		{
			get { return (Vector3[])m_Vertices.Clone(); }
			set
			{
				m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone();
				RecalculateBounds();
			}
		}

		public Bounds bounds { get; set; }

		private void RecalculateBounds()
		{
			if (m_Vertices.Length == 0)
			{
				bounds = new Bounds();
				return;
			}
			Vector3 min = m_Vertices[0];
			Vector3 max = m_Vertices[0];
			foreach (Vector3 v in m_Vertices)
			{
				min = Vector3.Min(min, v);
				max = Vector3.Max(max, v);
			}
			bounds = new Bounds((min + max) * 0.5f, max - min);
		}

		internal Mesh Copy()
		{
			Mesh copy = new Mesh();
			copy.name = name;
			copy.CopyFrom(this);
			return copy;
		}

		internal void CopyFrom(Mesh source)
		{
			m_Vertices = (Vector3[])source.m_Vertices.Clone();
			bounds = source.bounds;
		}
	}
}
