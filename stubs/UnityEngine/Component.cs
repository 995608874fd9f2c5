// Stand-in for Unity's Component, Behaviour and MonoBehaviour (coroutines, print), Rigidbody and the coroutine yield types.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine {
	/// <summary>
	/// Components reach their object, transform and siblings through go; Rigidbody only stores
	/// freezeRotation, and AddForce does nothing here, unlike Unity, where it pushes the physics
	/// body.
	/// </summary>
	public class Component : Object {
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		internal override bool Alive { get { return !destroyed && (object)go != null; } }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public Component GetComponentInChildren(Type type) { return go.GetComponentInChildren(type); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return go.GetComponentsInChildren(type, includeInactive); }

		internal override void DestroyNow() {
			if (destroyed || this is Transform) return;
			Release(go.activeInHierarchy);
			go.components.Remove(this);
		}
		// OnDisable/OnDestroy for a script that was awake, then marks it destroyed.
		internal void Release(bool wasActive) {
			MonoBehaviour b = this as MonoBehaviour;
			if (b != null && b.awoken) {
				if (wasActive && b.enabled) Host.Call(b, "OnDisable");
				Host.Call(b, "OnDestroy");
			}
			destroyed = true;
		}
	}

	public class Rigidbody : Component {
		public bool freezeRotation;
		public void AddForce(Vector3 force) { }
	}

	public class Behaviour : Component {
		bool isEnabled = true;
		public bool enabled {
			get { return isEnabled; }
			set {
				if (isEnabled == value) return;
				isEnabled = value;
				MonoBehaviour b = this as MonoBehaviour;
				if (b != null && b.awoken && Alive && go.activeInHierarchy) Host.Call(b, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		public static void print(object message) { Host.Log(message == null ? "Null" : message.ToString()); }

		/// <summary>
		/// This starts the routine even on an inactive object, unlike Unity, which refuses and logs
		/// an error.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartRoutine(this, routine); }
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	// A running coroutine; the host resumes it when what it last yielded is over.
	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done, endOfFrame, waiting;
		internal double resumeTime;
		internal int resumeFrame;
		internal Coroutine waiter;
	}
}
