// Stand-in for Unity's Collider, MeshCollider, RaycastHit and Physics.Raycast: a real ray/triangle test against mesh colliders.
namespace UnityEngine {
	public class Collider : Component {
		public bool enabled = true;
	}

	public class MeshCollider : Collider {
		public Mesh sharedMesh;
	}

	public struct RaycastHit {
		public Vector3 point, normal, barycentricCoordinate;
		public float distance;
		public int triangleIndex;
		public Collider collider;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics {
		public const int DefaultRaycastLayers = ~(1 << 2);

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
			RaycastHit hit;
			return Raycast(origin, direction, out hit, distance, layerMask);
		}
		public static bool Raycast(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
			RaycastHit hit;
			return Raycast(ray.origin, ray.direction, out hit, distance, layerMask);
		}
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
			return Raycast(ray.origin, ray.direction, out hit, distance, layerMask);
		}
		// Nearest front-facing triangle of any enabled MeshCollider on an active GameObject (Möller–Trumbore).
		// The ray is taken into each collider's local space, so the hit parameter is a world distance.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
			hit = new RaycastHit();
			direction = direction.normalized;
			if (direction == Vector3.zero) return false;
			float best = distance;
			bool found = false;
			foreach (MeshCollider mc in Object.FindObjectsOfType(typeof(MeshCollider))) {
				if (!mc.enabled || !mc.gameObject.activeInHierarchy || mc.sharedMesh == null || (layerMask & (1 << mc.gameObject.layer)) == 0) continue;
				Matrix4x4 toLocal = mc.transform.worldToLocalMatrix;
				Vector3 o = toLocal.MultiplyPoint3x4(origin), d = toLocal.MultiplyVector(direction);
				Vector3[] v = mc.sharedMesh.RawVertices;
				int[] tri = mc.sharedMesh.RawTriangles;
				for (int i = 0; i + 2 < tri.Length; i += 3) {
					Vector3 a = v[tri[i]], e1 = v[tri[i + 1]] - a, e2 = v[tri[i + 2]] - a;
					Vector3 p = Vector3.Cross(d, e2);
					float det = Vector3.Dot(e1, p);
					if (det < 1e-12f) continue;
					Vector3 s = o - a;
					float u = Vector3.Dot(s, p) / det;
					if (u < 0f || u > 1f) continue;
					Vector3 q = Vector3.Cross(s, e1);
					float w = Vector3.Dot(d, q) / det;
					if (w < 0f || u + w > 1f) continue;
					float t = Vector3.Dot(e2, q) / det;
					if (t < 0f || t > best) continue;
					best = t; found = true;
					hit.collider = mc; hit.triangleIndex = i / 3; hit.distance = t;
					hit.barycentricCoordinate = new Vector3(1f - u - w, u, w);
				}
			}
			if (!found) return false;
			hit.point = origin + direction * hit.distance;
			Matrix4x4 toWorld = hit.collider.transform.localToWorldMatrix;
			Vector3[] hv = ((MeshCollider)hit.collider).sharedMesh.RawVertices;
			int[] ht = ((MeshCollider)hit.collider).sharedMesh.RawTriangles;
			Vector3 wa = toWorld.MultiplyPoint3x4(hv[ht[hit.triangleIndex * 3]]);
			hit.normal = Vector3.Cross(toWorld.MultiplyPoint3x4(hv[ht[hit.triangleIndex * 3 + 1]]) - wa, toWorld.MultiplyPoint3x4(hv[ht[hit.triangleIndex * 3 + 2]]) - wa).normalized;
			return true;
		}
	}
}
