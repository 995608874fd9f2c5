/*
 * Builds a ribbon mesh from cross-section profiles pushed in by addVertexSet, rebuilding the whole
 * mesh through Mesher after each push.
 */
using System.Collections.Generic;
using UnityEngine;

public class PilotTrail : MonoBehaviour {
	private MeshFilter 		meshFilter;
	private Mesh 			mesh;

	private static PilotTrail me;

	List<Vector3> vertexList = new List<Vector3>();

	public Transform pilotRef;
	public float w = 4.0f;
	private int numSegmentsX = 8;
	private int numSegmentsY;

	int cnt = 0;

	Vector3 lastPos;
	Rect shapeRect = new Rect(-2, 0, 4, 1);

	/// <summary>
	/// Requires a MeshFilter on this object or on one of its children.
	/// </summary>
	void Awake () {
		me = this;
		meshFilter = GetComponentInChildren(typeof(MeshFilter)) as MeshFilter;
		mesh = meshFilter.mesh;
	}

	void Update ()
	{
		if (vertexList.Count >= 1 && Vector3.Distance(lastPos, pilotRef.position) > 1) {
		}
	}
	
	public void addVertexSet (Vector3 pos, Vector3 up, Vector3 right) {

		if(w > 24.0f) w = 24.0f;
		if(w < 4.0f) w = 4.0f;
		w = 2.0f;
		// halfWidth follows the final w of 2, so the profile spans 1 unit on each side of pos.
		var halfWidth = w/2.0f;
		var height = 0.5f;
		shapeRect.xMin = -halfWidth;
		shapeRect.xMax = halfWidth;

		Vector3 p0 = pos;
		Vector3 p1 = pos + right*halfWidth;
		Vector3 p2 = pos + right*halfWidth*0.33f;
		Vector3 p3 = pos - right*halfWidth*0.33f;
		Vector3 p4 = pos - right*halfWidth;

		// Eight points per profile trace a closed outline: down from the centre, the right edge
		// low and high, two inner points at a third of the half-width, the left edge high and low,
		// and back to the start.
		vertexList.Add (p0-up*height);
		vertexList.Add (p1-up*height);
		vertexList.Add (p1);
		vertexList.Add (p2);
		vertexList.Add (p3);
		vertexList.Add (p4);
		vertexList.Add (p4-up*height);
		vertexList.Add (p0-up*height);

		// The cap of 8×200 = 1600 points keeps 200 profiles, so the 201st push drops the oldest
		// eight.
		if(vertexList.Count > numSegmentsX*200) vertexList.RemoveRange(0, numSegmentsX);
		
		lastPos = pos;

		updateMeshData();
	}
	

	void updateMeshData () {
		// The whole mesh is rebuilt from the list every time a profile is added; the old one is destroyed.
		Destroy(meshFilter.mesh);
		meshFilter.mesh = Mesher.CreateMesh( vertexList, numSegmentsX);
	}

}
