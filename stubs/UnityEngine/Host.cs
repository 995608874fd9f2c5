// Stand-in for the Unity player itself: settings, simulated clock, the frame loop and the input that the start program feeds in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static partial class Host {
		/// <summary>
		/// Each Step plays one frame on a fixed clock, and FixedUpdate runs once per frame, unlike
		/// Unity, where it follows its own fixed timestep and may run zero or several times in a
		/// frame; OnGUI also runs once, while Unity calls it once per GUI event.
		/// </summary>
		public static float FrameTime = 1f / 30f;
		public static int ScreenWidth = 1024, ScreenHeight = 768;
		public static string DataPath = Path.Combine(Path.GetTempPath(), "game-data");
		public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static string DeviceLocale = "en_GB";
		public static string AbsoluteURL = "";
		public static Func<string, string> RewriteUrl;
		public static Action<string> Log = Console.WriteLine;

		public static Vector3 Acceleration = new Vector3(0f, 0f, -1f);
		public static Quaternion GyroAttitude = Quaternion.identity;
		public static Vector3 GyroRotationRate, GyroGravity = new Vector3(0f, 0f, -1f);

		internal static double now;
		internal static int frame;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
		static bool inEndOfFrame;
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		// Input state read by Input and GUI; events are queued and applied at the start of the next frame.
		internal static Vector2 MouseGui, MousePrev;
		internal static bool MouseHeld, MouseDownThisFrame, MouseUpThisFrame;
		internal static string TypedText = "";
		internal static HashSet<KeyCode> KeysHeld = new HashSet<KeyCode>(), KeysDown = new HashSet<KeyCode>(), KeysUp = new HashSet<KeyCode>();
		static List<KeyValuePair<string, Action>> inputQueue = new List<KeyValuePair<string, Action>>();

		public static void MouseMove(float x, float y) { Queue(null, () => MouseGui = new Vector2(x, y)); }
		public static void MouseDown() { Queue("mouse", () => { MouseHeld = true; MouseDownThisFrame = true; }); }
		public static void MouseUp() { Queue("mouse", () => { MouseHeld = false; MouseUpThisFrame = true; }); }
		public static void KeyDown(KeyCode key) { Queue("key" + key, () => { KeysHeld.Add(key); KeysDown.Add(key); }); }
		public static void KeyUp(KeyCode key) { Queue("key" + key, () => { KeysHeld.Remove(key); KeysUp.Add(key); }); }
		public static void TypeText(string text) { Queue(null, () => TypedText += text); }
		static void Queue(string edge, Action apply) { inputQueue.Add(new KeyValuePair<string, Action>(edge, apply)); }

		// Applies queued events in order, at most one change per button or key per frame.
		static void ApplyInput() {
			MousePrev = MouseGui;
			MouseDownThisFrame = MouseUpThisFrame = false;
			KeysDown.Clear();
			KeysUp.Clear();
			HashSet<string> changed = new HashSet<string>();
			while (inputQueue.Count > 0 && (inputQueue[0].Key == null || changed.Add(inputQueue[0].Key))) {
				inputQueue[0].Value();
				inputQueue.RemoveAt(0);
			}
		}

		public static void Step() {
			ApplyInput();
			frame++;
			now += FrameTime;
			MonoBehaviour[] list = behaviours.ToArray();
			foreach (MonoBehaviour b in list) if (Runs(b) && !b.started) { b.started = true; Call(b, "Start"); }
			foreach (MonoBehaviour b in list) if (Runs(b) && b.started) Call(b, "FixedUpdate");
			foreach (MonoBehaviour b in list) if (Runs(b) && b.started) Call(b, "Update");
			RunCoroutines();
			foreach (MonoBehaviour b in list) if (Runs(b) && b.started) Call(b, "LateUpdate");
			BeginGuiFrame();
			foreach (MonoBehaviour b in list) if (Runs(b) && b.started) { GUI.ResetState(); Call(b, "OnGUI"); }
			inEndOfFrame = true;
			RunCoroutines();
			inEndOfFrame = false;
			foreach (KeyValuePair<Object, double> d in destroyQueue.ToArray())
				if (d.Value <= now + 1e-6) { destroyQueue.Remove(d); d.Key.DestroyNow(); }
			behaviours.RemoveAll(b => !b.Alive);
		}

		public static void Run(int frames) { for (int i = 0; i < frames; i++) Step(); }
		public static void RunSeconds(float seconds) { Run((int)Math.Ceiling(seconds / FrameTime - 1e-4)); }

		static bool Runs(MonoBehaviour b) { return b.Alive && b.enabled && b.gameObject.activeInHierarchy; }

		internal static void Wake(MonoBehaviour b) {
			if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
			if (b.enabled && b.Alive) Call(b, "OnEnable");
		}

		// Calls a script's message method without arguments (public or private, also from base classes).
		internal static void Call(MonoBehaviour b, string name) {
			MethodInfo m = MessageMethod(b.GetType(), name, null);
			if (m != null && m.GetParameters().Length == 0) Dispatch(b, m, null);
		}

		// Method named name with no parameter or one that takes value.
		internal static MethodInfo MessageMethod(Type type, string name, object value) {
			string key = type.FullName + ":" + name + ":" + (value == null ? "" : value.GetType().FullName);
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				MethodInfo[] ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name).ToArray();
				MethodInfo none = ms.FirstOrDefault(m => m.GetParameters().Length == 0);
				MethodInfo one = ms.FirstOrDefault(m => m.GetParameters().Length == 1 && (value == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(value)));
				found = value == null ? none ?? one : one ?? none;
			}
			return methods[key] = found;
		}

		// Invokes a script method; an exception is logged with its stack and the loop goes on.
		internal static object Dispatch(object target, MethodInfo m, object[] args) {
			try {
				object result = m.Invoke(target, args);
				IEnumerator routine = result as IEnumerator;
				if (routine != null && target is MonoBehaviour) return StartRoutine((MonoBehaviour)target, routine);
				return result;
			} catch (TargetInvocationException e) {
				LogException(e.InnerException);
				return null;
			}
		}

		static void LogException(Exception e) { Log("Exception: " + e); }

		// Runs the routine at once up to its first yield, as Unity does.
		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine) {
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c) {
			while (true) {
				bool more;
				try { more = c.routine.MoveNext(); } catch (Exception e) { LogException(e); more = false; }
				if (c.done) return;
				if (!more) {
					c.done = true;
					coroutines.Remove(c);
					Coroutine w = c.waiter;
					if (w != null && !w.done) { w.waiting = false; Advance(w); }
					return;
				}
				object y = c.routine.Current;
				c.endOfFrame = y is WaitForEndOfFrame;
				c.resumeFrame = frame + (c.endOfFrame && !inEndOfFrame ? 0 : 1);
				c.resumeTime = y is WaitForSeconds ? now + ((WaitForSeconds)y).seconds : 0;
				Coroutine child = y as Coroutine;
				if (child == null && y is IEnumerator) child = StartRoutine(c.owner, (IEnumerator)y);
				if (child != null) {
					if (child.done) continue;
					child.waiter = c;
					c.waiting = true;
				}
				return;
			}
		}

		// Coroutines of destroyed or inactive objects stop; the rest resume when their wait is over.
		static void RunCoroutines() {
			foreach (Coroutine c in coroutines.ToArray()) {
				if (c.done) continue;
				if (!c.owner.Alive || !c.owner.gameObject.activeInHierarchy) { c.done = true; coroutines.Remove(c); continue; }
				if (!c.waiting && c.endOfFrame == inEndOfFrame && frame >= c.resumeFrame && now + 1e-6 >= c.resumeTime) Advance(c);
			}
		}
	}
}
