// Stand-in for Unity's Application and SystemInfo on an Android device: data folder, page address, and calls out of the player that are logged.
using System.IO;

namespace UnityEngine {
	public class AsyncOperation : YieldInstruction {
		public bool isDone = true;
		public float progress = 1f;
	}

	public static class SystemInfo {
		public static string deviceModel { get { return "stand-in device"; } }
	}

	public static class Application {
		public static string persistentDataPath { get { Directory.CreateDirectory(Host.DataPath); return Host.DataPath; } }
		public static string absoluteURL { get { return Host.AbsoluteURL; } }
		public static bool isEditor { get { return false; } }

		public static void OpenURL(string url) { Host.Log("OpenURL " + url); }
		public static void ExternalEval(string script) { Host.Log("ExternalEval " + script); }
		// A blank PNG of the screen size, written at once (relative to persistentDataPath as on a phone).
		public static void CaptureScreenshot(string filename) {
			File.WriteAllBytes(Path.Combine(persistentDataPath, filename), new Texture2D(Host.ScreenWidth, Host.ScreenHeight).EncodeToPNG());
		}
		public static AsyncOperation LoadLevelAsync(string levelName) { return new AsyncOperation(); }
	}
}
