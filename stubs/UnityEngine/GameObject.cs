// Stand-in for Unity's GameObject: a named, activatable holder of components with a Transform.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	/// <summary>
	/// Name, tag, layer and components have no project settings behind them here, so tag and layer
	/// accept any value, while Unity rejects an undefined tag and a layer outside 0 to 31.
	/// </summary>
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool activeSelfField = true;
		public string tag = "Untagged";
		public int layer;
		public bool isStatic;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) {
			this.name = name;
			Transform t = new Transform();
			t.go = this;
			components.Add(t);
			transform = t;
			Host.objects.Add(this);
		}

		public Transform transform { get; private set; }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public bool activeSelf { get { return activeSelfField; } internal set { activeSelfField = value; } }
		public bool activeInHierarchy { get { return activeSelfField && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public void SetActive(bool value) {
			if (activeSelfField == value) return;
			bool was = activeInHierarchy;
			activeSelfField = value;
			if (was != activeInHierarchy) Activated(!was);
		}

		// This subtree became active (Awake once, OnEnable) or inactive (OnDisable).
		internal void Activated(bool nowActive) {
			foreach (Component c in components.ToArray()) {
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null || !b.Alive) continue;
				if (nowActive) Host.Wake(b);
				else if (b.awoken && b.enabled) Host.Call(b, "OnDisable");
			}
			foreach (Transform t in transform.children.ToArray()) if (t.gameObject.activeSelf) t.gameObject.Activated(nowActive);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) {
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null) {
				Host.behaviours.Add(b);
				if (activeInHierarchy) Host.Wake(b);
			}
			return c;
		}

		public T GetComponent<T>() where T : Component { return GetComponent(typeof(T)) as T; }
		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c)); }

		public T[] GetComponents<T>() where T : Component { return components.OfType<T>().ToArray(); }

		public Component GetComponentInChildren(Type type) {
			Component[] all = GetComponentsInChildren(type);
			return all.Length > 0 ? all[0] : null;
		}
		public T GetComponentInChildren<T>() where T : Component { return GetComponentInChildren(typeof(T)) as T; }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) {
			List<Component> found = new List<Component>();
			Collect(type, includeInactive, found);
			return found.ToArray();
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component {
			return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		}
		void Collect(Type type, bool includeInactive, List<Component> found) {
			if (!includeInactive && !activeInHierarchy) return;
			found.AddRange(components.Where(c => type.IsInstanceOfType(c)));
			foreach (Transform t in transform.children) t.gameObject.Collect(type, includeInactive, found);
		}

		// Calls methodName (public or private, no parameter or one) on every script of this object.
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			bool received = false;
			foreach (Component c in components.ToArray()) {
				MethodInfo m = c is MonoBehaviour ? Host.MessageMethod(c.GetType(), methodName, value) : null;
				if (m == null) continue;
				received = true;
				Host.Dispatch(c, m, m.GetParameters().Length == 0 ? null : new object[] { value });
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Host.Log("Error: SendMessage " + methodName + " has no receiver!");
		}

		// Active objects only; "a/b" follows the hierarchy from an object named a.
		public static GameObject Find(string name) {
			string[] path = name.Trim('/').Split(new char[] { '/' }, 2);
			foreach (GameObject g in Host.objects) {
				if (g.name != path[0] || !g.activeInHierarchy) continue;
				if (path.Length == 1) return g;
				Transform t = g.transform.Find(path[1]);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}

		internal override void DestroyNow() {
			if (destroyed) return;
			foreach (Transform t in transform.children.ToArray()) t.gameObject.DestroyNow();
			bool wasActive = activeInHierarchy;
			foreach (Component c in components.ToArray()) c.Release(wasActive);
			if (transform.parent != null) transform.parent.children.Remove(transform);
			destroyed = true;
			Host.objects.Remove(this);
		}
	}
}
