// Stand-in for Unity's Collider, MeshCollider, RaycastHit and Physics.Raycast: a real ray/triangle test against mesh colliders.
namespace UnityEngine {
	public class Collider : Component {
		public bool enabled = true;
	}

	public class MeshCollider : Collider {
		public Mesh sharedMesh;
		// Every collider made (AddComponent or Instantiate), so a raycast need not walk all objects.
		internal static readonly System.Collections.Generic.List<MeshCollider> all = new System.Collections.Generic.List<MeshCollider>();
		public MeshCollider() { all.Add(this); }
	}

	public struct RaycastHit {
		public Vector3 point, normal, barycentricCoordinate;
		public float distance;
		public int triangleIndex;
		public Collider collider;
		/// <summary>
		/// Always the collider's own Transform here, unlike Unity, which gives the Transform of the
		/// attached Rigidbody when there is one.
		/// </summary>
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics {
		public const int DefaultRaycastLayers = ~(1 << 2);

		// Bounds of each run of GroupSize triangles and of each run of GroupSize such runs, so a ray skips the runs it cannot reach;
		// rebuilt when the mesh's arrays change.
		class Groups { public Vector3[] v, min, max, min2, max2; public int[] tri; }
		const int GroupSize = 32;
		static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Mesh, Groups> groups = new System.Runtime.CompilerServices.ConditionalWeakTable<Mesh, Groups>();

		static Groups GroupsOf(Mesh m) {
			Groups g;
			if (groups.TryGetValue(m, out g) && g.v == m.RawVertices && g.tri == m.RawTriangles) return g;
			g = new Groups { v = m.RawVertices, tri = m.RawTriangles };
			int n = (g.tri.Length / 3 + GroupSize - 1) / GroupSize;
			g.min = new Vector3[n]; g.max = new Vector3[n];
			for (int k = 0; k < n; k++) {
				Vector3 lo = Vector3.one * float.MaxValue, hi = Vector3.one * float.MinValue;
				for (int i = k * GroupSize * 3; i < (k + 1) * GroupSize * 3 && i + 2 < g.tri.Length; i++) {
					Vector3 p = g.v[g.tri[i]];
					lo = new Vector3(Mathf.Min(lo.x, p.x), Mathf.Min(lo.y, p.y), Mathf.Min(lo.z, p.z));
					hi = new Vector3(Mathf.Max(hi.x, p.x), Mathf.Max(hi.y, p.y), Mathf.Max(hi.z, p.z));
				}
				Vector3 pad = Vector3.one * (1e-3f + 1e-4f * (hi - lo).magnitude);
				g.min[k] = lo - pad; g.max[k] = hi + pad;
			}
			int n2 = (n + GroupSize - 1) / GroupSize;
			g.min2 = new Vector3[n2]; g.max2 = new Vector3[n2];
			for (int k = 0; k < n; k++) {
				Vector3 lo = k % GroupSize == 0 ? g.min[k] : g.min2[k / GroupSize], hi = k % GroupSize == 0 ? g.max[k] : g.max2[k / GroupSize];
				g.min2[k / GroupSize] = new Vector3(Mathf.Min(lo.x, g.min[k].x), Mathf.Min(lo.y, g.min[k].y), Mathf.Min(lo.z, g.min[k].z));
				g.max2[k / GroupSize] = new Vector3(Mathf.Max(hi.x, g.max[k].x), Mathf.Max(hi.y, g.max[k].y), Mathf.Max(hi.z, g.max[k].z));
			}
			groups.AddOrUpdate(m, g);
			return g;
		}

		// Slab test: does the ray o + t d, 0 <= t <= best, meet the box?
		static bool Reaches(Vector3 o, Vector3 d, Vector3 lo, Vector3 hi, float best) {
			float t0 = 0f, t1 = best * 1.001f + 1e-3f;
			for (int a = 0; a < 3; a++) {
				if (Mathf.Abs(d[a]) < 1e-12f) { if (o[a] < lo[a] || o[a] > hi[a]) return false; continue; }
				float ta = (lo[a] - o[a]) / d[a], tb = (hi[a] - o[a]) / d[a];
				t0 = Mathf.Max(t0, Mathf.Min(ta, tb)); t1 = Mathf.Min(t1, Mathf.Max(ta, tb));
				if (t0 > t1) return false;
			}
			return true;
		}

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
			MeshCollider.all.RemoveAll(c => c.destroyed);
			// Only MeshColliders are tested, so no other Collider is ever hit, unlike Unity, which
			// tests every collider shape.
			foreach (MeshCollider mc in MeshCollider.all) {
				if (mc == null || !mc.enabled || !mc.gameObject.activeInHierarchy || mc.sharedMesh == null || (layerMask & (1 << mc.gameObject.layer)) == 0) continue;
				Matrix4x4 toLocal = mc.transform.worldToLocalMatrix;
				Vector3 o = toLocal.MultiplyPoint3x4(origin), d = toLocal.MultiplyVector(direction);
				Groups g = GroupsOf(mc.sharedMesh);
				Vector3[] v = g.v;
				int[] tri = g.tri;
				for (int i = 0; i + 2 < tri.Length; i += 3) {
					const int run2 = 3 * GroupSize * GroupSize;
					if (i % run2 == 0 && !Reaches(o, d, g.min2[i / run2], g.max2[i / run2], best)) { i += run2 - 3; continue; }
					if (i % (3 * GroupSize) == 0 && !Reaches(o, d, g.min[i / (3 * GroupSize)], g.max[i / (3 * GroupSize)], best)) { i += 3 * GroupSize - 3; continue; }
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
