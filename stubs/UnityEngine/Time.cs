// Stand-in for Unity's Time: the host's simulated clock, one fixed step per frame.
namespace UnityEngine {
	public static class Time {
		public static float deltaTime { get { return Host.FrameTime; } }
		public static float time { get { return (float)Host.now; } }
		public static float realtimeSinceStartup { get { return (float)Host.now; } }
		public static float timeSinceLevelLoad { get { return (float)Host.now; } }
		public static int frameCount { get { return Host.frame; } }
	}
}
