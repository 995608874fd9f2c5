/*
 * Extrudes a 2D profile mesh along the track path to build a ribbon mesh, and can also build a
 * collider that follows the car. Awake reads the profile's vertices once. Start applies platform
 * and performance settings and subscribes to the path events. When a path is created, the build
 * runs at once for Rome pieces or after a frame delay counted in FixedUpdate. For each sampled
 * segment a helper transform is posed on the path, the profile points around it become one ring of
 * vertices, and Mesher turns the rings into a mesh; destroying the path empties the mesh and
 * rearms the build.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProExtrude : MonoBehaviour {
	public Mesh profileMesh;
	public bool reverseNormals;
	public bool buildCollider;
	public bool forceDraw = true;
	public bool isRome;
	/// <summary>
	/// Step between sampled path segments: 1 samples every segment, 2 every other one, which halves
	/// the ring count.
	/// </summary>
	public int nth = 1;
	public int vertexShift;
	public MeshFilter meshFilter;
	public MeshCollider meshCollider;
	public Material iOSMaterial;

	private Transform htrans;
	private Perlin perlin;
	/// <summary>
	/// Profile points in the profile mesh's local space, possibly reversed, closed and rotated by
	/// GetVertexList; each one becomes one vertex per ring.
	/// </summary>
	private Vector3[] proVertexList;
	/// <summary>
	/// Rings of world positions for the visual mesh, numSegmentsX entries per ring, in path order.
	/// </summary>
	private List<Vector3> vertexList = new List<Vector3>();
	private List<Vector3> vercolList = new List<Vector3>();
	private int numSegmentsY, numSegmentsX = 8;
	public bool closeSpline = true;
	public int segmentStart;
	public int segmentStop;

	public int delayFrames;
	public int delayTimer;

	public bool useDynamicCollider;
	public int numColFrontSeg = 8;
	public int numColBackSeg = 2;
	public int colliderBackPos;
	public int colliderFrontPos;

	private bool pathCreated,repsCreated;
	private int cnt;

	
	private void Awake () {
		proVertexList = GetVertexList(profileMesh);
		perlin = new Perlin();
		meshFilter = GetComponentInChildren(typeof(MeshFilter)) as MeshFilter;
		if (buildCollider) {
			meshCollider = gameObject.AddComponent(typeof(MeshCollider)) as MeshCollider;
		}
	}

	private void Start () {
		if (!isRome && !forceDraw && Settings.isLoPerformance) {
			Destroy(gameObject);
			return;
		}

		// Low performance halves the ring density, while Rome pieces on high-performance devices
		// go back to sampling every segment.
		if (Settings.isLoPerformance) {
			nth *= 2;
		}
		if (Settings.isHiPerformance && isRome) {
			nth = 1;
		}
		if (Settings.isiOS && iOSMaterial!=null) {
			meshFilter.renderer.material = iOSMaterial;
		}
		if (Settings.isAndroid && iOSMaterial != null) {
			meshFilter.renderer.material = iOSMaterial;
		}
		if (isRome && useDynamicCollider) {
			meshCollider.sharedMesh = new Mesh();
		}

		// Child used as a movable sampling point: PathCreator poses it at a segment and the
		// profile points are offset from it.
		GameObject helperTransformClone = new GameObject("helperTransform");
		helperTransformClone.transform.parent = transform;
		htrans = helperTransformClone.transform;

		PathCreator.OnPathCreatedEvent += onPathCreated;
		PathCreator.OnPathDestroyedEvent += onPathDestroyed;
		delayFrames = PathCreator.GetDelayFrames();

		// Hidden until build has produced a mesh.
		renderer.enabled = false;
	}
	
	private void FixedUpdate () {
		if (pathCreated && !repsCreated) {
			// The post-increment compares the old value, so after onPathCreated resets the timer,
			// build runs on the (delayFrames+1)th fixed step. It runs only once, because build
			// sets repsCreated.
			if (delayTimer++ == delayFrames) {
				build();
			}
		}

		if (isRome && useDynamicCollider) {
			float p = CarDriveControl.GetInstance().fPathPos;
			vercolList.Clear();

			numSegmentsX = proVertexList.Length;
			numSegmentsY = PathCreator.GetNumSegmentsY();

			// The collider window covers numColBackSeg segments behind the car's path position and
			// numColFrontSeg ahead, clamped to the path. For example, position 10.4 with 2 back
			// and 8 front gives segments 8 to 18, and rings are sampled for 8 up to 16.
			colliderBackPos  = Mathf.FloorToInt(p - numColBackSeg);
			colliderFrontPos = Mathf.FloorToInt(p + numColFrontSeg);
			int len = colliderFrontPos-colliderBackPos;

			if (colliderBackPos  < 0) colliderBackPos  = 0;
			if (colliderFrontPos < 0) colliderFrontPos = 0;
			if (colliderBackPos  >= numSegmentsY-1) colliderBackPos  = numSegmentsY-1;
			if (colliderFrontPos >= numSegmentsY-1) colliderFrontPos = numSegmentsY-1;

			for(int i=colliderBackPos; i<colliderFrontPos-1; i+=nth) {
				PathCreator.SetHelperTransform(htrans,i);
				addColliderVertexSet(htrans);
			}

			// With no rings, the previous collider mesh is kept.
			if (vercolList.Count == 0) return;

			// Mesher.closeBottom is shared static state: it is switched off just for this call and
			// set back to true so meshes built later get the default.
			Mesher.closeBottom = false;
			meshCollider.sharedMesh.Clear();
			// The old collider mesh is destroyed before it is replaced; otherwise each fixed step
			// would leave another Mesh object alive.
			Destroy(meshCollider.sharedMesh);
			meshCollider.sharedMesh = Mesher.CreateMesh(vercolList, numSegmentsX);

			meshFilter.mesh.Optimize();
			Mesher.closeBottom = true;

		}
	}

	void OnDrawGizmos() {
		for(int i=0; i<vercolList.Count; i++) {
		}
	}

	private void onPathDestroyed() {
		meshFilter.mesh.Clear();
		meshFilter.mesh = new Mesh();
		// The static collider shares the render mesh, so it is pointed at the new empty mesh too.
		if (buildCollider && !useDynamicCollider) meshCollider.sharedMesh = meshFilter.mesh;

		repsCreated = false;
		pathCreated = false;

		renderer.enabled = false;
	}

	private void onPathCreated() {
		if (!isRome && !forceDraw && Settings.isLoPerformance) {
			Destroy(gameObject);
			return;
		}

		// Starting a new path discards the rings of the previous build.
		vertexList.Clear();

		numSegmentsX = proVertexList.Length;
		numSegmentsY = PathCreator.GetNumSegmentsY();

		delayTimer = 0;
		pathCreated = true;
		repsCreated = false;

		if (isRome) {
			build();
		}
	}

	private void build () {
		repsCreated = true;

		int start = segmentStart;
		int stop = 0;
		// segmentStop 0 means the whole path, a negative value counts back from the end, and a
		// positive one is an absolute segment. For example, 100 segments with segmentStop -10
		// gives stop 90, and rings are taken for segments segmentStart up to 88.
		if (segmentStop == 0) {
			stop = numSegmentsY;
		}
		if (segmentStop < 0) {
			stop = numSegmentsY + segmentStop;
		}
		if (segmentStop > 0) {
			stop = segmentStop;
		}

		for(int i=start; i<stop-1; i+=nth) {
			PathCreator.SetHelperTransform(htrans,i);
			addVertexSet(htrans);
		}
		
		// closeSpline decides whether Mesher closes the mesh for this build; the static flag is
		// restored to true right after.
		Mesher.closeBottom = closeSpline;
		meshFilter.mesh.Clear();

		meshFilter.mesh = Mesher.CreateMesh(vertexList, numSegmentsX);
		Mesher.closeBottom = true;
		if (buildCollider && !useDynamicCollider) meshCollider.sharedMesh = meshFilter.mesh;

		if (isRome) {
			// Only Rome builds report back to PathCreator once their mesh exists.
			PathCreator.OnRomeCreated();
		}

		renderer.enabled = true;
	}

	public void addVertexSet(Transform htrans) {
		for(int i=0; i<proVertexList.Length; i++) {
			Vector3 profilePoint = proVertexList[i];
			// Translate works in the helper's local space, so the profile point is placed relative
			// to the path pose; translating back returns the helper to the segment for the next
			// point.
			htrans.Translate(profilePoint);
			vertexList.Add(htrans.position);
			htrans.Translate(-profilePoint);
		}
	}

	/// <summary>
	/// Uses the same local-offset sampling as addVertexSet, but writes into the collider ring list.
	/// </summary>
	public void addColliderVertexSet(Transform htrans) {
		for(int i=0; i<proVertexList.Length; i++) {
			Vector3 profilePoint = proVertexList[i];

			htrans.Translate(profilePoint);
			vercolList.Add(htrans.position);
			htrans.Translate(-profilePoint);
			
		}
	}

	private void DrawDebugLines() {
		for (int i=0; i<proVertexList.Length-1; i++) {
			// Shades each profile edge from black to white along the list; the cyan line joins the
			// last point to the first.
			float v = (float)i/(float)(proVertexList.Length-1);
			Debug.DrawLine(proVertexList[i],proVertexList[i+1],new Color(v,v,v));
		}

		Debug.DrawLine(proVertexList[0],proVertexList[proVertexList.Length-1],Color.cyan);
	}

	public Vector3[] GetVertexList(Mesh mesh) {
		int origLength = mesh.vertices.Length;
		// One extra slot is added when closeSpline is set; it holds a copy of the first point so
		// the ring ends where it starts.
		Vector3[] new_vertices = new Vector3[origLength + (closeSpline?1:0)];

		int index = 0;
		for (int i=0; i < origLength; i++) {
			// Reversing the vertex order flips the winding of the extruded faces.
			if (reverseNormals) {
				new_vertices[index] = mesh.vertices[origLength-i-1];
			}
			if (!reverseNormals) {
				new_vertices[index] = mesh.vertices[i];
			}
			
			index++;
		}
		if (closeSpline) {
			new_vertices[origLength] = new_vertices[0];
		}
		
		Vector3[] shifted_list = new Vector3[new_vertices.Length];
		// Rotates the list by vertexShift with one wrap-around, so entry i moves to i+vertexShift.
		// For example, with 5 entries and a shift of 2, entry 0 goes to 2 and entry 4 goes to 1.
		for (int i=0; i<new_vertices.Length; i++) {
			int index1 = i;
			int index2 = i+vertexShift;
			if (index2 < 0)
				index2 += new_vertices.Length;
			if (index2>new_vertices.Length-1)
				index2 -= new_vertices.Length;
			shifted_list[index2] = new_vertices[index1];
		}
		
		return shifted_list;
	}


	public void trace(string _string) { 
	}
}
