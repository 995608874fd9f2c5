// Stand-in for Unity's Camera: perspective projection between world, viewport and screen (Screen size), nothing is drawn.
namespace UnityEngine {
	public class Camera : Behaviour {
		public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, depth;
		// Every camera made (AddComponent or Instantiate), so Camera.main need not walk all objects.
		internal static readonly System.Collections.Generic.List<Camera> all = new System.Collections.Generic.List<Camera>();
		public Camera() { all.Add(this); }

		// The enabled camera on an active GameObject tagged MainCamera, else the first enabled one.
		public static Camera main {
			get {
				Camera first = null;
				all.RemoveAll(c => c.destroyed);
				foreach (Camera c in all) {
					if (c == null || !c.enabled || !c.gameObject.activeInHierarchy) continue;
					if (c.gameObject.tag == "MainCamera") return c;
					if (first == null) first = c;
				}
				return first;
			}
		}
		public static Camera mainCamera { get { return main; } }

		public float fov { get { return fieldOfView; } set { fieldOfView = value; } }
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		// x, y in 0..1 from the bottom-left, z = distance along the view direction.
		public Vector3 WorldToViewportPoint(Vector3 p) {
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float t = Mathf.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
			return new Vector3(0.5f + l.x / (l.z * t * aspect) * 0.5f, 0.5f + l.y / (l.z * t) * 0.5f, l.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p) {
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}
		// Direction through a viewport point, in camera space with z = 1.
		Vector3 ViewDir(Vector3 v) {
			float t = Mathf.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
			return new Vector3((v.x * 2f - 1f) * t * aspect, (v.y * 2f - 1f) * t, 1f);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v) { return transform.position + transform.rotation * (ViewDir(v) * v.z); }
		public Ray ViewportPointToRay(Vector3 v) {
			Vector3 d = transform.rotation * ViewDir(v);
			return new Ray(transform.position + d * nearClipPlane, d);
		}
	}
}
