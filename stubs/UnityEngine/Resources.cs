// Stand-in for Unity's Resources: text and images from the host's Resources folder, blank placeholders for the missing art and sound.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public class TextAsset : Object {
		public string text { get; internal set; }
		public byte[] bytes { get; internal set; }
	}

	public static class Resources {
		internal static Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly string[] textExtensions = { "", ".txt", ".json", ".bytes" }, imageExtensions = { ".png", ".jpg" };

		public static Object Load(string path) { return Load(path, null); }
		// A missing path gives a 2x2 white Texture2D named by the path, a silent AudioClip when asked for
		// one (or, untyped, below a "sound..." folder), and null for TextAsset or GameObject.
		public static Object Load(string path, Type type) {
			string key = path + "|" + type;
			Object found;
			if (cache.TryGetValue(key, out found) && found != null) return found;
			string file = Path.Combine(Host.ResourcesPath, path);
			foreach (string ext in imageExtensions)
				if (File.Exists(file + ext)) {
					Texture2D tex = new Texture2D(2, 2) { name = path };
					tex.LoadImage(File.ReadAllBytes(file + ext));
					found = tex;
				}
			foreach (string ext in textExtensions)
				if (found == null && File.Exists(file + ext))
					found = new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file + ext), bytes = File.ReadAllBytes(file + ext) };
			if (found == null) {
				if (type == typeof(TextAsset) || type == typeof(GameObject)) return null;
				if (type == typeof(AudioClip) || (type == null && path.StartsWith("sound"))) found = new AudioClip { name = path };
				else {
					Texture2D blank = new Texture2D(2, 2) { name = path };
					blank.SetPixels(new Color[] { Color.white, Color.white, Color.white, Color.white });
					blank.Apply();
					found = blank;
				}
			}
			return cache[key] = found;
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}
}
