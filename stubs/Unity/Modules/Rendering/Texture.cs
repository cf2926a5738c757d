// Stand-in for Unity (UnityEngine): Texture, Texture2D (pixels kept in memory; PNG through StbImageWriteSharp/StbImageSharp), RenderTexture, Sprite and Graphics.Blit.
using System;
using System.IO;

namespace UnityEngine
{
	public enum TextureFormat
	{
		RGBA32 = 4
	}

	public enum FilterMode
	{
		Point = 0,
		Bilinear = 1
	}

	public abstract class Texture : Object
	{
		protected int m_Width;
		protected int m_Height;

		public virtual int width
		{
			get { return m_Width; }
			set { m_Width = value; }
		}

		public virtual int height
		{
			get { return m_Height; }
			set { m_Height = value; }
		}

		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public float mipMapBias { get; set; }

		// Pixels, rows from the bottom as in Unity.
		internal Color[] pixels = new Color[0];
	}

	public sealed class Texture2D : Texture
	{
		public TextureFormat format { get; private set; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			m_Width = width;
			m_Height = height;
			format = textureFormat;
			pixels = new Color[width * height];
			for (int i = 0; i < pixels.Length; i++)
				pixels[i] = Color.white;
		}

		public override int width
		{
			get { return m_Width; }
			set { throw new Exception("Texture2D.width can not be set"); }
		}

		public override int height
		{
			get { return m_Height; }
			set { throw new Exception("Texture2D.height can not be set"); }
		}

		public void SetPixel(int x, int y, Color color)
		{
			// Coordinates outside the texture are dropped here, where Unity clamps or repeats them
			// by the texture's wrap mode.
			if (x < 0 || y < 0 || x >= m_Width || y >= m_Height)
				return;
			pixels[y * m_Width + x] = color;
		}

		public void SetPixels(Color[] colors)
		{
			Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length));
		}

		// Reads from the active render texture (or the blank screen) into this texture at (destX, destY).
		public void ReadPixels(Rect source, int destX, int destY)
		{
			RenderTexture from = RenderTexture.active;
			int sx = (int)source.x;
			int sy = (int)source.y;
			for (int j = 0; j < (int)source.height; j++)
			{
				for (int i = 0; i < (int)source.width; i++)
				{
					Color c = new Color(0f, 0f, 0f, 1f);
					// A render texture keeps no pixels in this stub, since its array stays empty,
					// so reads from it come out opaque black where Unity reads the rendered image.
					if (from != null && sx + i < from.width && sy + j < from.height && from.pixels.Length == from.width * from.height)
						c = from.pixels[(sy + j) * from.width + sx + i];
					SetPixel(destX + i, destY + j, c);
				}
			}
		}

		private static byte ToByte(float value)
		{
			return (byte)Mathf.Clamp(Mathf.RoundToInt(value * 255f), 0, 255);
		}

		public byte[] EncodeToPNG()
		{
			byte[] data = new byte[m_Width * m_Height * 4];
			// PNG rows run from the top, Unity's from the bottom.
			for (int y = 0; y < m_Height; y++)
			{
				for (int x = 0; x < m_Width; x++)
				{
					Color c = pixels[(m_Height - 1 - y) * m_Width + x];
					int o = (y * m_Width + x) * 4;
					data[o] = ToByte(c.r);
					data[o + 1] = ToByte(c.g);
					data[o + 2] = ToByte(c.b);
					data[o + 3] = ToByte(c.a);
				}
			}
			using (MemoryStream stream = new MemoryStream())
			{
				StbImageWriteSharp.ImageWriter writer = new StbImageWriteSharp.ImageWriter();
				writer.WritePng(data, m_Width, m_Height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
				return stream.ToArray();
			}
		}

		public bool LoadImage(byte[] data)
		{
			StbImageSharp.ImageResult image;
			try
			{
				image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
			}
			catch (Exception)
			{
				return false;
			}
			m_Width = image.Width;
			m_Height = image.Height;
			pixels = new Color[m_Width * m_Height];
			for (int y = 0; y < m_Height; y++)
			{
				for (int x = 0; x < m_Width; x++)
				{
					int o = (y * m_Width + x) * 4;
					pixels[(m_Height - 1 - y) * m_Width + x] = new Color32(image.Data[o], image.Data[o + 1], image.Data[o + 2], image.Data[o + 3]);
				}
			}
			return true;
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }

		// The player loop makes the screen's pair that it hands to OnRenderImage.
		public RenderTexture(int width, int height, int depth)
		{
			// The depth argument is ignored and no pixel storage is made, unlike Unity, which
			// allocates a depth buffer of that many bits.
			m_Width = width;
			m_Height = height;
		}
	}

	public static class Graphics
	{
		// Nothing is drawn: a blit leaves the destination as it is.
		public static void Blit(Texture source, RenderTexture dest)
		{
		}

		public static void Blit(Texture source, RenderTexture dest, Material mat)
		{
		}
	}

	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			Sprite sprite = new Sprite();
			sprite.texture = texture;
			sprite.rect = rect;
			sprite.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
			if (texture != null)
				sprite.name = texture.name;
			return sprite;
		}
	}
}
