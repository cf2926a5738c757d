// Stand-in for Unity (UnityEngine): Material and Shader; named float/int/colour/vector/texture properties are kept and read back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		private static Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
		private static Dictionary<string, int> ids = new Dictionary<string, int>();

		private Shader(string name)
		{
			this.name = name;
		}

		/// <summary>
		/// Any name that is not null gives a shader, which is made and cached the first time it is
		/// asked for, so a missing shader is never reported. Unity returns null for a name it
		/// cannot find.
		/// </summary>
		public static Shader Find(string name)
		{
			if (name == null)
				return null;
			Shader shader;
			if (!shaders.TryGetValue(name, out shader) || shader == null)
			{
				shader = new Shader(name);
				shaders[name] = shader;
			}
			return shader;
		}

		public static int PropertyToID(string name)
		{
			int id;
			if (!ids.TryGetValue(name, out id))
			{
				id = ids.Count + 1;
				ids[name] = id;
			}
			return id;
		}
	}

	public class Material : Object
	{
		private Dictionary<int, float> floats = new Dictionary<int, float>();
		private Dictionary<int, Vector4> vectors = new Dictionary<int, Vector4>();
		private Dictionary<int, Color> colors = new Dictionary<int, Color>();
		private Dictionary<int, Texture> textures = new Dictionary<int, Texture>();
		private Dictionary<int, Vector2> offsets = new Dictionary<int, Vector2>();
		private Dictionary<int, Vector2> scales = new Dictionary<int, Vector2>();

		private static readonly int ColorId = Shader.PropertyToID("_Color");
		private static readonly int MainTexId = Shader.PropertyToID("_MainTex");

		public Shader shader { get; set; }

		// For blank placeholder assets.
		internal Material()
		{
		}

		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader != null ? shader.name : "";
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			floats = new Dictionary<int, float>(source.floats);
			vectors = new Dictionary<int, Vector4>(source.vectors);
			colors = new Dictionary<int, Color>(source.colors);
			textures = new Dictionary<int, Texture>(source.textures);
			offsets = new Dictionary<int, Vector2>(source.offsets);
			scales = new Dictionary<int, Vector2>(source.scales);
		}

		public Color color
		{
			get { return GetColor(ColorId); }
			set { SetColor(ColorId, value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture(MainTexId); }
			set { SetTexture(MainTexId, value); }
		}

		public Vector2 mainTextureOffset
		{
			get { return GetTextureOffset(MainTexId); }
			set { SetTextureOffset(MainTexId, value); }
		}

		public Vector2 mainTextureScale
		{
			get { return GetTextureScale(MainTexId); }
			set { SetTextureScale(MainTexId, value); }
		}

		// The shader's properties are not known: a property counts once set, and the main colour and texture always.
		public bool HasProperty(string name)
		{
			return HasProperty(Shader.PropertyToID(name));
		}

		public bool HasProperty(int nameID)
		{
			return nameID == ColorId || nameID == MainTexId || floats.ContainsKey(nameID) || vectors.ContainsKey(nameID)
				|| colors.ContainsKey(nameID) || textures.ContainsKey(nameID);
		}

		public void SetFloat(string name, float value)
		{
			SetFloat(Shader.PropertyToID(name), value);
		}

		public void SetFloat(int nameID, float value)
		{
			floats[nameID] = value;
		}

		public float GetFloat(string name)
		{
			return GetFloat(Shader.PropertyToID(name));
		}

		public float GetFloat(int nameID)
		{
			float value;
			return floats.TryGetValue(nameID, out value) ? value : 0f;
		}

		public void SetColor(string name, Color value)
		{
			SetColor(Shader.PropertyToID(name), value);
		}

		public void SetColor(int nameID, Color value)
		{
			colors[nameID] = value;
		}

		public Color GetColor(int nameID)
		{
			Color value;
			return colors.TryGetValue(nameID, out value) ? value : (nameID == ColorId ? Color.white : new Color(0f, 0f, 0f, 0f));
		}

		public void SetVector(string name, Vector4 value)
		{
			vectors[Shader.PropertyToID(name)] = value;
		}

		public void SetTexture(int nameID, Texture value)
		{
			textures[nameID] = value;
		}

		public Texture GetTexture(int nameID)
		{
			Texture value;
			return textures.TryGetValue(nameID, out value) ? value : null;
		}

		public void SetTextureOffset(string name, Vector2 value)
		{
			SetTextureOffset(Shader.PropertyToID(name), value);
		}

		public void SetTextureOffset(int nameID, Vector2 value)
		{
			offsets[nameID] = value;
		}

		public Vector2 GetTextureOffset(int nameID)
		{
			Vector2 value;
			return offsets.TryGetValue(nameID, out value) ? value : Vector2.zero;
		}

		public void SetTextureScale(int nameID, Vector2 value)
		{
			scales[nameID] = value;
		}

		public Vector2 GetTextureScale(int nameID)
		{
			Vector2 value;
			return scales.TryGetValue(nameID, out value) ? value : Vector2.one;
		}

		/// <summary>
		/// Nothing is bound, and true always comes back. In Unity the call activates the pass for
		/// immediate drawing and returns false when it cannot.
		/// </summary>
		public bool SetPass(int pass)
		{
			return true;
		}
	}
}
