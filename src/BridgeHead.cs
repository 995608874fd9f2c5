/*
 * Places a bridge pylon model on the generated path and draws its cables. On Start, init takes the
 * pylon's pose from path segment startPos through PathCreator. It then moves the two track anchors
 * spread segments ahead and behind, and aims each cable dock at the pylon. Last, it draws two line
 * renderers through paired track and pylon attachment points. The cable lines are filled once from
 * world positions read during init, so they do not follow later movement of the pylon or anchors.
 */
using UnityEngine;
using System.Collections.Generic;

public class BridgeHead : MonoBehaviour {

	public Transform source;
	public Transform connectA;
	public Transform connectB;
	float checksum = 0;
	public int startPos;
	public int spread = 20;
	
	public Vector3 posOffset = Vector3.zero;
	public Vector3 rotOffset = Vector3.zero;
	public float scaling = 1.0f;
	
	Material lineMaterial;
	List<Transform> connectionsA = new List<Transform>();
	List<Transform> connectionsB = new List<Transform>();
	
	void Start () {
		init ();
	}
	
	void OnDrawGizmos() {
	}
	
	void CreateLineMaterial() {
		// Builds the material only once. The one assigned last is a Diffuse material tinted black,
		// and that is what both cable lines receive.
		if (!lineMaterial) {
			// Unity has a built-in shader that is useful for drawing
			// simple colored things.
			lineMaterial = new Material("Shader \"Lines/Colored Blended\" {" +
				"SubShader { Pass { " +
				"    Blend SrcAlpha OneMinusSrcAlpha " +
				"    ZWrite Off Cull Off Fog { Mode Off } " +
				"    BindChannels {" +
				"      Bind \"vertex\", vertex Bind \"color\", color }" +
				"} } }");
			lineMaterial.hideFlags = HideFlags.HideAndDontSave;
			lineMaterial.shader.hideFlags = HideFlags.HideAndDontSave;
			
			lineMaterial = new Material(Shader.Find("Diffuse"));
			lineMaterial.SetColor("_Color", Color.black);
		}
	}
	
	public void init() {
		
		CreateLineMaterial();
		int numSegmentsY = PathCreator.GetNumSegmentsY();
		
		//------------------------------------
		
		Transform htrans = transform;
		// The path pose is set first, so the translate, rotate and scale steps below act relative
		// to that pose rather than to the world.
		PathCreator.SetHelperTransform(htrans, startPos);
		htrans.parent = transform;
		htrans.Translate(posOffset);
		htrans.Rotate(rotOffset);
		htrans.localScale = Vector3.one*scaling;
		string prefix = "pylon_export:";
		// The model must contain these prefixed children. FindChild returns null for a missing
		// one, and the chained lookups then throw.
		connectA = transform.FindChild(prefix+"pylon_srt").FindChild(prefix+"pylonTrackA_srt");

		connectB = transform.FindChild(prefix+"pylon_srt").FindChild(prefix+"pylonTrackB_srt");

		// The model's own cable child is removed; the visible cables are the line renderers built
		// below.
		Transform orgSeile = transform.FindChild (prefix+"pylonSeile");
		if (orgSeile != null) {
			Destroy (orgSeile.gameObject);
		}
		
		// Anchor indices are clamped to 0 through numSegmentsY-1. With startPos 5, spread 20 and
		// 100 segments, A goes to 25 and B to max(-15, 0) = 0.
		PathCreator.SetHelperTransform(connectA, Mathf.Min(startPos+spread, numSegmentsY-1));
		PathCreator.SetHelperTransform(connectB, Mathf.Max(startPos-spread, 0));		
		
		Transform dockAL = connectA.FindChild(prefix+"AlSeildock_srt");
		Transform dockAR = connectA.FindChild(prefix+"ArSeildock_srt");
		
		Transform dockBL = connectB.FindChild(prefix+"BlSeildock_srt");
		Transform dockBR = connectB.FindChild(prefix+"BrSeildock_srt");
		
		Transform stele = transform.FindChild(prefix+"pylon_srt").FindChild(prefix+"pylonStele_srt");
		Transform pillar = stele.FindChild(prefix+"pylonPfeiler_scale");
		
		// Scaling the pillar to zero hides it. The attachment points are looked up on the stele,
		// not on the pillar, so they are unaffected.
		pillar.localScale = Vector3.zero;
		// Each list alternates a track point with its matching pylon point: five pairs per side
		// and two sides, so 20 entries. The line joins them in this order, zigzagging between
		// track and pylon.
		connectionsA.Add(dockAL.FindChild(prefix+"A_l1_track"));
		connectionsA.Add(stele.FindChild(prefix+"A_l1_pylon"));
		
		connectionsA.Add(dockAL.FindChild(prefix+"A_l2_track"));
		connectionsA.Add(stele.FindChild(prefix+"A_l2_pylon"));
		
		connectionsA.Add(dockAL.FindChild(prefix+"A_l3_track"));
		connectionsA.Add(stele.FindChild(prefix+"A_l3_pylon"));
		
		connectionsA.Add(dockAL.FindChild(prefix+"A_l4_track"));
		connectionsA.Add(stele.FindChild(prefix+"A_l4_pylon"));
		
		connectionsA.Add(dockAL.FindChild(prefix+"A_l5_track"));
		connectionsA.Add(stele.FindChild(prefix+"A_l5_pylon"));
		
		
		connectionsA.Add(dockAR.FindChild(prefix+"A_r1_track"));
		connectionsA.Add(stele.FindChild(prefix+"A_r1_pylon"));
		
		connectionsA.Add(dockAR.FindChild(prefix+"A_r2_track"));
		connectionsA.Add(stele.FindChild(prefix+"A_r2_pylon"));
		
		connectionsA.Add(dockAR.FindChild(prefix+"A_r3_track"));
		connectionsA.Add(stele.FindChild(prefix+"A_r3_pylon"));
		
		connectionsA.Add(dockAR.FindChild(prefix+"A_r4_track"));
		connectionsA.Add(stele.FindChild(prefix+"A_r4_pylon"));
		
		connectionsA.Add(dockAR.FindChild(prefix+"A_r5_track"));
		connectionsA.Add(stele.FindChild(prefix+"A_r5_pylon"));
		
		
		connectionsB.Add(dockBL.FindChild(prefix+"B_l1_track"));
		connectionsB.Add(stele.FindChild(prefix+"B_l1_pylon"));
		
		connectionsB.Add(dockBL.FindChild(prefix+"B_l2_track"));
		connectionsB.Add(stele.FindChild(prefix+"B_l2_pylon"));
		
		connectionsB.Add(dockBL.FindChild(prefix+"B_l3_track"));
		connectionsB.Add(stele.FindChild(prefix+"B_l3_pylon"));
		
		connectionsB.Add(dockBL.FindChild(prefix+"B_l4_track"));
		connectionsB.Add(stele.FindChild(prefix+"B_l4_pylon"));
		
		connectionsB.Add(dockBL.FindChild(prefix+"B_l5_track"));
		connectionsB.Add(stele.FindChild(prefix+"B_l5_pylon"));
		
		connectionsB.Add(dockBR.FindChild(prefix+"B_r1_track"));
		connectionsB.Add(stele.FindChild(prefix+"B_r1_pylon"));
		
		connectionsB.Add(dockBR.FindChild(prefix+"B_r2_track"));
		connectionsB.Add(stele.FindChild(prefix+"B_r2_pylon"));
		
		connectionsB.Add(dockBR.FindChild(prefix+"B_r3_track"));
		connectionsB.Add(stele.FindChild(prefix+"B_r3_pylon"));
		
		connectionsB.Add(dockBR.FindChild(prefix+"B_r4_track"));
		connectionsB.Add(stele.FindChild(prefix+"B_r4_pylon"));
		
		connectionsB.Add(dockBR.FindChild(prefix+"B_r5_track"));
		connectionsB.Add(stele.FindChild(prefix+"B_r5_pylon"));
		
		// This runs after the anchors are moved, so the docks, which are their children, aim from
		// their final positions. Each dock faces the third pylon point on its side.
		dockAL.LookAt(stele.FindChild(prefix+"A_l3_pylon"), dockAL.up);
		dockAR.LookAt(stele.FindChild(prefix+"A_r3_pylon"), dockAR.up);
		
		dockBL.LookAt(stele.FindChild(prefix+"B_l3_pylon"), dockBL.up);
		dockBR.LookAt(stele.FindChild(prefix+"B_r3_pylon"), dockBR.up);
		
		// A half turn about each dock's local up reverses the facing set by LookAt.
		dockAL.Rotate(Vector3.up*180);
		dockAR.Rotate(Vector3.up*180);
		
		dockBL.Rotate(Vector3.up*180);
		dockBR.Rotate(Vector3.up*180);
		
		
		// One renderer is made per anchor side and parented under the pylon. Each gets one vertex
		// per list entry, filled with world positions captured now.
		LineRenderer lrA = new GameObject().AddComponent(typeof(LineRenderer)) as LineRenderer;
		LineRenderer lrB = new GameObject().AddComponent(typeof(LineRenderer)) as LineRenderer;
		lrA.transform.parent = transform;
		lrB.transform.parent = transform;
		lrA.material = lineMaterial;
		lrA.SetWidth(0.5f, 0.3f);
		lrA.SetVertexCount(connectionsA.Count);
		
		lrB.material = lineMaterial;
		lrB.SetWidth(0.5f, 0.3f);
		lrB.SetVertexCount(connectionsB.Count);
		for (int i = 0; i < connectionsA.Count; i++)
			lrA.SetPosition(i, connectionsA[i].position);
		
		for (int i = 0; i < connectionsB.Count; i++)
			lrB.SetPosition(i, connectionsB[i].position);
		
	}
	
	void onPathDestroyed() {
		
	}
}
