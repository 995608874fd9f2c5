// Stand-in for Unity's plain components (Light, AudioSource, AudioListener, LensFlare, GUITexture, GUIText) and audio clips: they keep their values, nothing is lit, heard or animated.
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// Plain components just hold fields, and Handheld.Vibrate only logs a line.
	/// </summary>
	public enum LightType { Spot, Directional, Point }
	public enum LightShadows { None, Hard, Soft }

	public class Light : Behaviour {
		public LightType type = LightType.Point;
		public float intensity = 1f, range = 10f;
		public Color color = Color.white;
		public LightShadows shadows;
	}

	public class AudioClip : Object {
		public float length { get; internal set; }
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f, pitch = 1f, time;
		public bool loop, mute, playOnAwake = true;
		public bool isPlaying { get; private set; }

		/// <summary>
		/// isPlaying stays true past the clip's end, unlike Unity, where a non-looping clip stops
		/// by itself.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; time = 0f; }
		public void Pause() { isPlaying = false; }
	}

	public class AudioListener : Behaviour {
		public static float volume = 1f;
		public static bool pause;
	}

	public class LensFlare : Behaviour {
		public float brightness = 1f;
		public Color color = Color.white;
	}

	public class GUITexture : Behaviour {
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;
	}

	public class GUIText : Behaviour {
		public string text = "";
		public Color color = Color.white;
		public int fontSize;
	}

	public static class QualitySettings {
		static int level = 3;
		public static readonly string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };

		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { level = Mathf.Clamp(index, 0, names.Length - 1); }
	}

	public static class Handheld {
		public static void Vibrate() { Debug.Log("Vibrate"); }
	}
}
