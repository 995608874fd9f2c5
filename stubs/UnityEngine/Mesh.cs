// Stand-in for Unity's Mesh: real vertex data, normals and bounds; CombineMeshes merges with matrices.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public struct CombineInstance {
		public Mesh mesh;
		public Matrix4x4 transform;
	}

	public class Mesh : Object {
		Vector3[] m_Vertices = new Vector3[0], m_Normals = new Vector3[0];
		Vector2[] m_Uv = new Vector2[0];
		Color[] m_Colors = new Color[0];
		Vector4[] m_Tangents = new Vector4[0];
		int[] m_Triangles = new int[0];

		// Getters return copies, as Unity's do.
		public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = Copy(value); } }
		public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = Copy(value); } }
		public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = Copy(value); } }
		public Color[] colors { get { return (Color[])m_Colors.Clone(); } set { m_Colors = Copy(value); } }
		public Vector4[] tangents { get { return (Vector4[])m_Tangents.Clone(); } set { m_Tangents = Copy(value); } }
		/// <summary>
		/// Setting triangles leaves bounds as it was here, unlike Unity, which recalculates the
		/// bounding volume when triangles are assigned.
		/// </summary>
		public int[] triangles { get { return (int[])m_Triangles.Clone(); } set { m_Triangles = Copy(value); } }
		public int vertexCount { get { return m_Vertices.Length; } }
		public Bounds bounds { get; set; }

		static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }
		// For the raycast: no copies.
		internal Vector3[] RawVertices { get { return m_Vertices; } }
		internal int[] RawTriangles { get { return m_Triangles; } }

		public void Clear() {
			m_Vertices = new Vector3[0]; m_Normals = new Vector3[0]; m_Uv = new Vector2[0];
			m_Colors = new Color[0]; m_Tangents = new Vector4[0]; m_Triangles = new int[0];
			bounds = new Bounds();
		}
		/// <summary>
		/// Does nothing here, unlike Unity, which reorders the mesh's vertex and index data for
		/// faster rendering.
		/// </summary>
		public void Optimize() { }

		internal static Mesh Instance(Mesh m) {
			Mesh c = new Mesh();
			c.name = m.name + " (Instance)";
			c.m_Vertices = m.m_Vertices; c.m_Normals = m.m_Normals; c.m_Uv = m.m_Uv;
			c.m_Colors = m.m_Colors; c.m_Tangents = m.m_Tangents; c.m_Triangles = m.m_Triangles;
			c.bounds = m.bounds;
			return c;
		}

		// Each vertex gets the normalised sum of the (area-weighted) normals of the triangles that use it.
		public void RecalculateNormals() {
			Vector3[] n = new Vector3[m_Vertices.Length];
			for (int i = 0; i + 2 < m_Triangles.Length; i += 3) {
				int a = m_Triangles[i], b = m_Triangles[i + 1], c = m_Triangles[i + 2];
				Vector3 f = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
				n[a] += f; n[b] += f; n[c] += f;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			m_Normals = n;
		}
		public void RecalculateBounds() {
			if (m_Vertices.Length == 0) { bounds = new Bounds(); return; }
			Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
			foreach (Vector3 v in m_Vertices) b.Encapsulate(v);
			bounds = b;
		}

		// Replaces this mesh by the given meshes, vertices moved by each instance's matrix.
		public void CombineMeshes(CombineInstance[] combine) {
			List<Vector3> v = new List<Vector3>(), n = new List<Vector3>();
			List<Vector2> uv = new List<Vector2>();
			List<Color> c = new List<Color>();
			List<int> t = new List<int>();
			bool hasN = true, hasUv = true, hasC = true;
			foreach (CombineInstance ci in combine) {
				Mesh m = ci.mesh;
				if (m == null) continue;
				int off = v.Count, count = m.m_Vertices.Length;
				foreach (Vector3 p in m.m_Vertices) v.Add(ci.transform.MultiplyPoint(p));
				foreach (int i in m.m_Triangles) t.Add(i + off);
				hasN &= m.m_Normals.Length == count; hasUv &= m.m_Uv.Length == count; hasC &= m.m_Colors.Length == count;
				if (hasN) foreach (Vector3 d in m.m_Normals) n.Add(ci.transform.MultiplyVector(d).normalized);
				if (hasUv) uv.AddRange(m.m_Uv);
				if (hasC) c.AddRange(m.m_Colors);
			}
			// Clear empties the tangents and the loop above never gathers them, so the combined
			// mesh has none, unlike Unity, which combines tangents too.
			Clear();
			m_Vertices = v.ToArray(); m_Triangles = t.ToArray();
			if (hasN) m_Normals = n.ToArray();
			if (hasUv) m_Uv = uv.ToArray();
			if (hasC) m_Colors = c.ToArray();
			RecalculateBounds();
		}
	}
}
