// Stand-in for the TextureScale helper: bilinear resize of a Texture2D in place.
using UnityEngine;

public class TextureScale {
	public static void Bilinear(Texture2D tex, int newWidth, int newHeight) {
		Color[] src = tex.GetPixels();
		int w = tex.width, h = tex.height;
		Color[] dst = new Color[newWidth * newHeight];
		for (int y = 0; y < newHeight; y++) {
			float sy = (float)y * h / newHeight;
			int y0 = (int)sy, y1 = Mathf.Min(y0 + 1, h - 1);
			for (int x = 0; x < newWidth; x++) {
				float sx = (float)x * w / newWidth;
				int x0 = (int)sx, x1 = Mathf.Min(x0 + 1, w - 1);
				Color bottom = Color.Lerp(src[y0 * w + x0], src[y0 * w + x1], sx - x0);
				Color top = Color.Lerp(src[y1 * w + x0], src[y1 * w + x1], sx - x0);
				dst[y * newWidth + x] = Color.Lerp(bottom, top, sy - y0);
			}
		}
		tex.Resize(newWidth, newHeight);
		tex.SetPixels(dst);
		tex.Apply();
	}
}
