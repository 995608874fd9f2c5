// Stand-in for the Edelweiss decal system: keeps the projectors in a list and builds no decal geometry.
using System.Collections.Generic;
using UnityEngine;

namespace Edelweiss.DecalSystem {
	public class DS_Decals : MonoBehaviour {
		public Rect[] uvRectangles = new Rect[1];
		public Transform CachedTransform { get { return transform; } }
		public void UpdateDecalsMeshes(DecalsMesh decalsMesh) {}
	}

	public class DecalProjector {
		public DecalProjector(Vector3 position, Quaternion rotation, Vector3 scale, float cullingAngle, float meshOffset, int uvRectangleIndex, int uv2RectangleIndex) {}
	}

	public class DecalsMesh {
		public List<DecalProjector> Projectors = new List<DecalProjector>();
		public DecalsMesh(DS_Decals decals) {}
		public void AddProjector(DecalProjector projector) { Projectors.Add(projector); }
		public void RemoveProjector(DecalProjector projector) { Projectors.Remove(projector); }
		public void Add(Mesh mesh, Matrix4x4 worldToLocal, Matrix4x4 localToWorld) {}
		public void OffsetActiveProjectorVertices() {}
	}

	public class DecalsMeshCutter {
		public void CutDecalsPlanes(DecalsMesh decalsMesh) {}
	}
}
