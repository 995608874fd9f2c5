// Stand-in for Unity's MeshFilter: holds the mesh; reading mesh gives this filter its own copy of a shared one.
namespace UnityEngine {
	public class MeshFilter : Component {
		Mesh m_Shared, m_Own;

		public Mesh sharedMesh { get { return m_Shared; } set { m_Shared = value; } }
		public Mesh mesh {
			get {
				if (m_Shared == null) m_Shared = m_Own = new Mesh();
				else if (m_Shared != m_Own) m_Shared = m_Own = Mesh.Instance(m_Shared);
				return m_Shared;
			}
			set { m_Shared = m_Own = value; }
		}
	}
}
