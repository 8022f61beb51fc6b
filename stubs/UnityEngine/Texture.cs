// Stand-in for UnityEngine.Texture, Texture2D, RenderTexture, Rect, Renderer and Material: real pixels, no renderer.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureFormat
	{
		ARGB32
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;

		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
		}
	}

	/// <summary>Pixels in rows from the bottom up, as Unity keeps them; coordinates wrap (repeat).</summary>
	public class Texture2D : Texture
	{
		private Color[] pixels;

		public TextureFormat format { get; private set; }

		public Texture2D() : this(1, 1) {}

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) {}

		/// <summary>
		/// mipmap is ignored: one pixel level is kept, where Unity builds a mip chain when it is
		/// true.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			this.format = format;
			pixels = new Color[width * height];
		}

		private int Index(int x, int y)
		{
			return ((y % height + height) % height) * width + (x % width + width) % width;
		}

		public Color GetPixel(int x, int y) { return pixels[Index(x, y)]; }

		/// <summary>
		/// miplevel is ignored here, as in SetPixels; Unity reads or writes that mip level.
		/// </summary>
		public Color[] GetPixels(int miplevel) { return (Color[])pixels.Clone(); }

		public void SetPixels(Color[] colors, int miplevel) { Array.Copy(colors, pixels, pixels.Length); }

		/// <summary>Bilinear sample at normalized coordinates.</summary>
		public Color GetPixelBilinear(float u, float v)
		{
			float fx = u * width - 0.5f, fy = v * height - 0.5f;
			int x = (int)Math.Floor(fx), y = (int)Math.Floor(fy);
			float tx = fx - x, ty = fy - y;
			Color bottom = Color.Lerp(GetPixel(x, y), GetPixel(x + 1, y), tx);
			Color top = Color.Lerp(GetPixel(x, y + 1), GetPixel(x + 1, y + 1), tx);
			return Color.Lerp(bottom, top, ty);
		}

		/// <summary>There is no renderer, so the screen area read is blank.</summary>
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
		{
			for (int y = destY; y < Math.Min(height, destY + (int)source.height); y++)
				for (int x = destX; x < Math.Min(width, destX + (int)source.width); x++)
					pixels[y * width + x] = Color.clear;
		}

		/// <summary>
		/// Empty here; Unity's Apply uploads the set pixels to the GPU.
		/// </summary>
		public void Apply()
		{
		}

		/// <summary>An 8-bit RGBA PNG, top row first.</summary>
		public byte[] EncodeToPNG()
		{
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
				for (int y = height - 1; y >= 0; y--)
				{
					z.WriteByte(0);
					for (int x = 0; x < width; x++)
					{
						Color32 c = pixels[y * width + x];
						z.Write(new byte[] { c.r, c.g, c.b, c.a }, 0, 4);
					}
				}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] header = new byte[13];
			BigEndian(header, 0, (uint)width);
			BigEndian(header, 4, (uint)height);
			header[8] = 8;
			header[9] = 6;
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		private static void BigEndian(byte[] b, int at, uint v)
		{
			b[at] = (byte)(v >> 24);
			b[at + 1] = (byte)(v >> 16);
			b[at + 2] = (byte)(v >> 8);
			b[at + 3] = (byte)v;
		}

		private static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] b = new byte[data.Length + 12];
			BigEndian(b, 0, (uint)data.Length);
			for (int i = 0; i < 4; i++)
				b[4 + i] = (byte)type[i];
			data.CopyTo(b, 8);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < data.Length + 8; i++)
			{
				crc ^= b[i];
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			BigEndian(b, data.Length + 8, ~crc);
			s.Write(b, 0, b.Length);
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
	}

	public class Renderer : Component
	{
		public Material[] materials = { new Material() };

		/// <summary>
		/// Gives the shared first material; Unity's material instantiates a copy for this renderer
		/// on first use.
		/// </summary>
		public Material material { get { return materials[0]; } }
	}
}
