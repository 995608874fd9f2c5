// Stand-in for Unity's Input and TouchScreenKeyboard: mouse, keys, one touch (the mouse), tilt and gyroscope as fed in through Host.
namespace UnityEngine {
	/// <summary>
	/// Only the left mouse button and Fire1 from the mouse are seen, and Horizontal and Vertical
	/// jump straight to -1, 0 or 1, where Unity's default axes ease toward the key's value; the
	/// gyroscope always reports as available.
	/// </summary>
	public enum KeyCode { None, Space, UpArrow, DownArrow, RightArrow, LeftArrow, LeftShift, LeftAlt, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, B, C, G, I, J, K, P, Q, R, S, V, X, Y }

	public enum TouchPhase { Began, Moved, Stationary, Ended }

	public struct Touch {
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}

	public class Gyroscope {
		public bool enabled;
		public Quaternion attitude { get { return Host.GyroAttitude; } }
		public Vector3 rotationRate { get { return Host.GyroRotationRate; } }
		public Vector3 gravity { get { return Host.GyroGravity; } }
	}

	// The on-screen keyboard shows while a named GUI text field has the focus, as on a phone.
	public static class TouchScreenKeyboard {
		public static bool visible { get { return !string.IsNullOrEmpty(GUI.GetNameOfFocusedControl()); } }
	}

	public static class Input {
		public static readonly Gyroscope gyro = new Gyroscope();
		public static bool isGyroAvailable { get { return true; } }
		public static Vector3 acceleration { get { return Host.Acceleration; } }
		// Unity's screen coordinates: origin bottom-left.
		public static Vector3 mousePosition { get { return new Vector3(Host.MouseGui.x, Host.ScreenHeight - Host.MouseGui.y, 0f); } }

		public static bool GetMouseButton(int button) { return button == 0 && Host.MouseHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && Host.MouseDownThisFrame; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && Host.MouseUpThisFrame; }
		public static bool GetButtonDown(string buttonName) { return buttonName == "Fire1" && Host.MouseDownThisFrame; }
		public static bool GetKey(KeyCode key) { return Host.KeysHeld.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return Host.KeysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return Host.KeysUp.Contains(key); }

		// Horizontal/Vertical from the arrow keys; the mouse axes are 0.
		public static float GetAxis(string axisName) {
			if (axisName == "Horizontal") return (GetKey(KeyCode.RightArrow) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) ? 1f : 0f);
			if (axisName == "Vertical") return (GetKey(KeyCode.UpArrow) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) ? 1f : 0f);
			return 0f;
		}

		public static int touchCount { get { return Host.MouseHeld || Host.MouseUpThisFrame ? 1 : 0; } }
		public static Touch[] touches {
			get {
				if (touchCount == 0) return new Touch[0];
				Vector2 delta = new Vector2(Host.MouseGui.x - Host.MousePrev.x, Host.MousePrev.y - Host.MouseGui.y);
				TouchPhase phase = Host.MouseDownThisFrame ? TouchPhase.Began : Host.MouseUpThisFrame ? TouchPhase.Ended : delta != Vector2.zero ? TouchPhase.Moved : TouchPhase.Stationary;
				return new Touch[] { new Touch { position = new Vector2(mousePosition.x, mousePosition.y), deltaPosition = delta, phase = phase } };
			}
		}
	}
}
