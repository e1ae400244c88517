// Stand-in for UnityEngine.Texture, Texture2D, TextureFormat and ImageConversion: a texture keeps the image bytes it is given.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureFormat
	{
		Alpha8 = 1,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public sealed class Texture2D : Texture
	{
		/// <summary>The encoded image (PNG/JPEG) last loaded, or null for a blank texture.</summary>
		public byte[] imageBytes { get; internal set; }
		public TextureFormat format { get; private set; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			this.width = width;
			this.height = height;
			format = textureFormat;
		}
	}

	public static class ImageConversion
	{
		/// <summary>Keeps the bytes; the size is read from a PNG or JPEG header. False (an 8x8 texture) when the data is no image.</summary>
		public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable)
		{
			if (tex == null) throw new ArgumentNullException("tex");
			int w, h;
			if (data != null && ReadSize(data, out w, out h))
			{
				tex.imageBytes = (byte[])data.Clone();
				tex.width = w;
				tex.height = h;
				return true;
			}
			tex.imageBytes = null;
			tex.width = 8;
			tex.height = 8;
			return false;
		}

		public static bool LoadImage(this Texture2D tex, byte[] data) { return LoadImage(tex, data, false); }

		/// <summary>The loaded image bytes, or a blank transparent PNG of the texture's size.</summary>
		public static byte[] EncodeToPNG(this Texture2D tex)
		{
			if (tex == null) throw new ArgumentNullException("tex");
			if (tex.imageBytes != null) return (byte[])tex.imageBytes.Clone();
			return BlankPng(Math.Max(1, tex.width), Math.Max(1, tex.height));
		}

		internal static bool ReadSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			// PNG: signature then the IHDR chunk (width, height big-endian at 16 and 20)
			if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
			{
				w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
				h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
				return w > 0 && h > 0;
			}
			// JPEG: walk the segments up to a start-of-frame marker
			if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < d.Length)
				{
					if (d[i] != 0xFF) return false;
					byte m = d[i + 1];
					int len = (d[i + 2] << 8) | d[i + 3];
					if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
					{
						h = (d[i + 5] << 8) | d[i + 6];
						w = (d[i + 7] << 8) | d[i + 8];
						return w > 0 && h > 0;
					}
					i += 2 + len;
				}
			}
			return false;
		}

		static byte[] BlankPng(int w, int h)
		{
			var raw = new byte[(w * 4 + 1) * h]; // filter byte 0 + transparent RGBA pixels per row
			byte[] z;
			using (var ms = new MemoryStream())
			{
				using (var zs = new ZLibStream(ms, CompressionLevel.Optimal, true)) zs.Write(raw, 0, raw.Length);
				z = ms.ToArray();
			}
			using (var png = new MemoryStream())
			{
				png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
				var ihdr = new byte[13];
				PutBE(ihdr, 0, w); PutBE(ihdr, 4, h);
				ihdr[8] = 8; ihdr[9] = 6; // 8 bits, RGBA
				Chunk(png, "IHDR", ihdr);
				Chunk(png, "IDAT", z);
				Chunk(png, "IEND", new byte[0]);
				return png.ToArray();
			}
		}

		static void PutBE(byte[] b, int at, int v)
		{
			b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			var head = new byte[8];
			PutBE(head, 0, data.Length);
			for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
			s.Write(head, 0, 8);
			s.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFFu;
			for (int i = 4; i < 8; i++) crc = Crc(crc, head[i]);
			foreach (byte b in data) crc = Crc(crc, b);
			crc ^= 0xFFFFFFFFu;
			var c = new byte[4];
			PutBE(c, 0, (int)crc);
			s.Write(c, 0, 4);
		}

		static uint Crc(uint crc, byte b)
		{
			crc ^= b;
			for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
			return crc;
		}
	}
}
