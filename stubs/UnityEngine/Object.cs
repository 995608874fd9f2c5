// Stand-in for Unity's Object: name, Destroy/Instantiate and the fake-null comparison of destroyed objects.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public enum HideFlags { None = 0, HideAndDontSave = 13 }

	public class Object {
		string objName = "";
		internal bool destroyed;
		public HideFlags hideFlags;

		public virtual string name { get { return objName; } set { objName = value; } }
		/// <summary>
		/// Gives the short type name, as "Cube (GameObject)", unlike Unity, which writes the
		/// namespace too, as "Cube (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		// False once destroyed (and, for components, when not attached): such objects compare equal to null.
		internal virtual bool Alive { get { return !destroyed; } }

		public static bool operator ==(Object a, Object b) {
			bool aNull = (object)a == null || !a.Alive, bNull = (object)b == null || !b.Alive;
			if (aNull || bNull) return aNull && bNull;
			return (object)a == (object)b;
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }

		internal virtual void DestroyNow() { destroyed = true; }

		// Deferred to the end of the frame in which Time.time reaches now + t.
		public static void Destroy(Object obj, float t = 0f) {
			if (obj != null) Host.destroyQueue.Add(new KeyValuePair<Object, double>(obj, Host.now + t));
		}
		public static void DestroyImmediate(Object obj) { if (obj != null) obj.DestroyNow(); }
		/// <summary>
		/// Does nothing here, unlike Unity, which keeps the object from being destroyed when a new
		/// scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object obj) { }

		// Deep clone of the GameObject hierarchy; component fields pointing into the source hierarchy point at the clones.
		public static Object Instantiate(Object original) {
			Component comp = original as Component;
			GameObject src = comp != null ? comp.gameObject : original as GameObject;
			if (src == null) {
				return (Object)original.MemberwiseClone();
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = CloneTree(src, map);
			foreach (Object o in map.Values) {
				if (o is Transform || !(o is Component)) continue;
				for (Type t = o.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						Object v = f.GetValue(o) as Object, to;
						if ((object)v != null && map.TryGetValue(v, out to)) f.SetValue(o, to);
					}
			}
			root.name = src.name + "(Clone)";
			root.transform.localPosition = src.transform.position;
			root.transform.localRotation = src.transform.rotation;
			root.SetActive(src.activeSelf);
			return comp != null ? map[comp] : root;
		}

		// Clones stay inactive (no Awake) until Instantiate has remapped their fields.
		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map) {
			GameObject g = new GameObject(src.name);
			g.activeSelf = false;
			g.tag = src.tag;
			g.layer = src.layer;
			g.isStatic = src.isStatic;
			map[src] = g;
			map[src.transform] = g.transform;
			g.transform.localPosition = src.transform.localPosition;
			g.transform.localRotation = src.transform.localRotation;
			g.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components) {
				if (c is Transform) continue;
				Component k = (Component)c.MemberwiseClone();
				k.go = g;
				if (k is MeshCollider) MeshCollider.all.Add((MeshCollider)k);
				if (k is Camera) Camera.all.Add((Camera)k);
				MonoBehaviour b = k as MonoBehaviour;
				if (b != null) { b.awoken = false; b.started = false; Host.behaviours.Add(b); }
				g.components.Add(k);
				map[c] = k;
			}
			foreach (Transform child in src.transform.children) {
				GameObject cg = CloneTree(child.gameObject, map);
				cg.transform.parentT = g.transform;
				g.transform.children.Add(cg.transform);
				cg.activeSelf = child.gameObject.activeSelf;
			}
			return g;
		}
	}
}
