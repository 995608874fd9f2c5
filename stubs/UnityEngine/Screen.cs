// Stand-in for Unity's Screen: the host's screen size and plain display settings.
namespace UnityEngine {
	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, Landscape = LandscapeLeft }

	public static class Screen {
		public static int width { get { return Host.ScreenWidth; } }
		public static int height { get { return Host.ScreenHeight; } }
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
		public static bool lockCursor;
		public static int sleepTimeout;
	}
}
