// Stand-in for Unity's Texture2D: real pixels (row 0 at the bottom), PNG/JPG decode and PNG encode.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine {
	public class Texture2D : Texture {
		int w, h;
		Color[] pixels;
		public TextureFormat format;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		/// <summary>
		/// The mipmap flag is ignored and format is only stored: pixels are always held as Color
		/// values, whereas Unity builds mip levels and keeps the pixels in the given format.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) {
			this.format = format;
			Resize(width, height);
		}

		public override int width { get { return w; } }
		public override int height { get { return h; } }

		public bool Resize(int width, int height) {
			w = width; h = height;
			pixels = new Color[w * h];
			return true;
		}

		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
		public void SetPixels(Color[] colors) {
			if (colors.Length != pixels.Length) throw new ArgumentException("SetPixels: array size does not match texture size");
			Array.Copy(colors, pixels, pixels.Length);
		}
		public void Apply() { }
		// No frame buffer exists: the pixels stay as they are (blank).
		public void ReadPixels(Rect source, int destX, int destY) { }

		// Decodes PNG/JPG bytes; the texture takes the image's size.
		public bool LoadImage(byte[] data) {
			ImageResult img;
			try {
				img = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
			} catch (Exception) {
				return false;
			}
			Resize(img.Width, img.Height);
			for (int y = 0; y < h; y++) {
				int src = (h - 1 - y) * w * 4;
				for (int x = 0; x < w; x++, src += 4)
					pixels[y * w + x] = new Color32(img.Data[src], img.Data[src + 1], img.Data[src + 2], img.Data[src + 3]);
			}
			return true;
		}

		public byte[] EncodeToPNG() {
			byte[] data = new byte[w * h * 4];
			for (int y = 0; y < h; y++) {
				int dst = (h - 1 - y) * w * 4;
				for (int x = 0; x < w; x++, dst += 4) {
					Color32 c = pixels[y * w + x];
					data[dst] = c.r; data[dst + 1] = c.g; data[dst + 2] = c.b; data[dst + 3] = c.a;
				}
			}
			using (MemoryStream ms = new MemoryStream()) {
				new ImageWriter().WritePng(data, w, h, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
				return ms.ToArray();
			}
		}
	}
}
