// Stand-in for Unity's Renderer, MeshRenderer, TrailRenderer and LineRenderer: plain settings, nothing is drawn.
namespace UnityEngine {
	public class Renderer : Component {
		Material m_Own;

		public bool enabled = true;
		public Material sharedMaterial;
		// Reading material gives this renderer its own copy of a shared one, as Unity does.
		public Material material {
			get {
				if (sharedMaterial == null || sharedMaterial != m_Own) sharedMaterial = m_Own = sharedMaterial == null ? new Material((Shader)null) : new Material(sharedMaterial);
				return sharedMaterial;
			}
			set { sharedMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class TrailRenderer : Renderer {
		public float time = 5f, startWidth = 1f, endWidth = 1f;
		public bool autodestruct;
	}

	public class LineRenderer : Renderer {
		public Vector3[] positions = new Vector3[0];
		public float startWidth = 1f, endWidth = 1f;

		public void SetVertexCount(int count) { System.Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
	}
}
