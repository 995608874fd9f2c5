/*
 * Builds Unity meshes from a flat vertex list laid out as rows of segmentsX points, vertex k
 * sitting in row k/segmentsX and column k%segmentsX. The CreateMesh overloads copy lists into
 * arrays and reach the grid builder, which emits two triangles per grid cell plus optional
 * wrap-around quads chosen by the static closeBottom and closeSpline flags, assigns arc-length U
 * and ping-pong V coordinates, then recalculates normals and bounds and fills tangents through
 * TangentSolver. CreateOptimizedMesh first drops rows whose middle point adds little curvature
 * before building. MapAndUnify and Raycast are standalone helpers.
 */
using UnityEngine;
using System.Collections.Generic;

public class Mesher : MonoBehaviour {

	/// <summary>
	/// Static, so these flags change every later call of the grid builder.
	/// </summary>
	public static bool closeSpline=false;
	public static bool closeBottom=true;

	void Start () {
	}


	void Update () {
		
	}

	public static Mesh CreateOptimizedMesh(List<Vector3> vertexList, int segmentsX, float angleThreshold, float minVertexDist, float maxVertexDist) {
		Vector3[] vlist=new Vector3[vertexList.Count];
		vertexList.CopyTo(vlist);
	
		
		return CreateOptimizedMesh(vlist, segmentsX,angleThreshold,minVertexDist, maxVertexDist);
		
	}
	
	public static Mesh CreateOptimizedMesh(Vector3[] _vertexList, int segmentsX, float angleThreshold, float minVertexDist, float maxVertexDist) {
		List<Vector3> vertexList=new List<Vector3>(_vertexList.Length);
		
		vertexList.AddRange(_vertexList);
		
		MonoBehaviour.print("vertexList.Count.before: "+vertexList.Count);
		
		// Each step looks at one interior row. With segmentsX=4 and 12 vertices only i=4 runs,
		// comparing the middle points list[2], list[6] and list[10] of rows 0, 1 and 2;
		// segmentsX/2 is already integer division.
		for(int i=segmentsX; i<vertexList.Count-segmentsX; i+=segmentsX) {
			Vector3 v1=vertexList[Mathf.RoundToInt(i+(-1)*segmentsX+Mathf.RoundToInt(segmentsX/2))]; //middle, centered on ground
			Vector3 v2=vertexList[Mathf.RoundToInt(i+(0)*segmentsX+Mathf.RoundToInt(segmentsX/2))];
			Vector3 v3=vertexList[Mathf.RoundToInt(i+(1)*segmentsX+Mathf.RoundToInt(segmentsX/2))];
			
			// Each dot compares a point's direction from the origin with the chord to the next
			// row's middle point; the Acos difference measures how much the middle row bends the
			// path.
			float dot1=Vector3.Dot(v1.normalized, (v3-v1).normalized);
			float dot2=Vector3.Dot(v2.normalized, (v3-v2).normalized);
			
			float dist=(v3-v1).magnitude;
			float dotDiff=Mathf.Acos(dot1)-Mathf.Acos(dot2);
			// && binds before ||, so a row goes when it is both nearly straight and shorter than
			// maxVertexDist, or shorter than minVertexDist, or its middle point is at the origin.
			if(Mathf.Abs(dotDiff)<angleThreshold && dist<maxVertexDist || dist<minVertexDist || v2==Vector3.zero) {
				vertexList.RemoveRange(i,segmentsX);
				// Stepping back cancels the loop's increment, so the row that slid into index i is
				// tested next.
				i-=segmentsX;
			} else  {
				
			}
		}
		
		
		MonoBehaviour.print("vertexList.Count.after: "+vertexList.Count);
		
		Vector3[] vertices=new Vector3[vertexList.Count];
		vertexList.CopyTo(vertices);
		
		
		// endY is one less than the row count, so the last row of the reduced list is left out of
		// the mesh.
		return CreateMesh(vertices, 0, vertices.Length/segmentsX-1, segmentsX);
	}
		
	
	public static Mesh CreateMesh(List<Vector3> vertexList, int segmentsX) {
		Vector3[] vlist=new Vector3[vertexList.Count];
		vertexList.CopyTo(vlist);

		// Integer division drops a partial trailing row: 10 vertices with segmentsX=4 give 2 rows
		// and 8 used vertices.
		return CreateMesh(vlist, 0, vlist.Length/segmentsX, segmentsX);
	}

	public static Mesh CreateMesh(List<Vector3> vertexList, int segmentsX, int segmentsY) {
		Vector3[] vlist=new Vector3[vertexList.Count];
		vertexList.CopyTo(vlist);
		
		return CreateMesh(vlist, 0, segmentsY, segmentsX);
	}
	
	public static Mesh CreateMesh(Vector3[] vertexList, int segmentsX) {


		return CreateMesh(vertexList, 0, vertexList.Length/segmentsX, segmentsX);
	}

	/**
	 * here the Mesh is generated. reads the vertices from vertexList and generates the segments based on segmentsX
	 * */
	public static Mesh CreateMesh(Vector3[] vertexList, int startY, int endY, int segmentsX) {
		int segmentsY=vertexList.Length/segmentsX;

		// startY and endY are clamped to the available rows, and the mesh holds only rows startY
		// to endY-1, renumbered from zero.
		if(startY<0) startY=0;
		if(endY>segmentsY) endY=segmentsY;


		int segmentsYn=endY-startY; //segmentsY count within internal method

		int vertexCount=segmentsYn*segmentsX;


		// Example: segmentsX=4 and 3 rows give 2*3*6=36 indices for the cells; closeBottom adds
		// 2*6=12 for the wrap quads.
		int triangleCount=(segmentsYn-1)*(segmentsX-1)*6;

		if(closeSpline) triangleCount+=segmentsYn*(segmentsX-1)*6;
		// closeBottom adds one wrap quad per row but the last, joining the last column back to the
		// first.
		if(closeBottom) triangleCount+=(segmentsYn-1)*6;

		
		Color[] colors=new Color[vertexCount];
		Vector3[] vertices=new Vector3[vertexCount];
		Vector2[] uvs=new Vector2[vertexCount];
		int[] tris=new int[triangleCount];
		Vector3[] normals=new Vector3[vertexCount];
		
		// first vertices
		for(int i=0; i<vertexCount; i++) {
			int k=startY*segmentsX+i;
			vertices[i]=vertexList[k];
			
		}
		
		
		// then triangles
		int t=0;
		
		float percentY=0;
		float percentStep=.1f;


		//UV fix
		float lenTotal=0f;
		// U comes from cumulative distance along the first row only and is reused for every row:
		// spacings 1, 1 and 2 give U values 0, 0.25, 0.5 and 1.
		for(int j_=1; j_<segmentsX; j_++) {
			lenTotal+=Vector3.Distance(vertices[j_-1],vertices[j_]);
		}
		
		List<float> normalizedDist=new List<float>();
		
		normalizedDist.Add(0); //first on 0
		
		float lenTotal2=0f;
		for(int j_=1; j_<segmentsX; j_++) {
			lenTotal2+=Vector3.Distance(vertices[j_-1],vertices[j_]);

			normalizedDist.Add(lenTotal2/lenTotal);
		}
		
		for(int j=0; j<segmentsYn; j++) {
			int vj=j*segmentsX;
			
			//UVs
			percentY+=percentStep;
			if(percentY>1) {
				percentY=1f;
				percentStep*=-1;
			}
			if(percentY<0) {
				percentY=0;
				percentStep*=-1;
			}
			for(int i=0; i<segmentsX; i++) {
				int vi=i+j*segmentsX;

				
				// These up normals are replaced later by RecalculateNormals.
				normals[vi]=Vector3.up;
				
				uvs[vi]=new Vector2(normalizedDist[i],percentY);
				
				colors[vi]=new Color(0,0,0); //we setup our grassMapSkript
				
				
				if(i<segmentsX-1 && j<segmentsYn-1) {
					tris[t++]=vi+0;
					tris[t++]=vi+1;
					tris[t++]=vi+segmentsX+1;
					
					tris[t++]=vi+0;
					tris[t++]=vi+segmentsX+1;
					tris[t++]=vi+segmentsX;
				} else if(closeBottom && i==segmentsX-1 && j<segmentsYn-1) {
					tris[t++]=vi+0;
					tris[t++]=vi+1-segmentsX;
					tris[t++]=vi+segmentsX+1-segmentsX;
					
					tris[t++]=vi+0;
					tris[t++]=vi+segmentsX+1-segmentsX;
					tris[t++]=vi+segmentsX;
				} else if(closeSpline && i<segmentsX-1 && j==segmentsYn-1) {
					tris[t++]=vi+0;
					tris[t++]=vi+1;
					tris[t++]=i+1; 
					
					tris[t++]=vi+0;
					tris[t++]=i+1;
					tris[t++]=i;					
				}
				
				
				
			}
			
		}
		
		Mesh mesh=new Mesh (); 
		mesh.vertices=vertices;
		mesh.colors=colors;
		mesh.uv=uvs;
		mesh.triangles=tris;
		mesh.normals=normals;
		mesh.RecalculateNormals ();	
		mesh.Optimize();
		mesh.RecalculateBounds();
		TangentSolver(ref mesh);
		
		
		return mesh;
	}
	
	/// <summary>
	/// Unlike the grid builder, this fills only interior cells with no wrap quads, and the mesh
	/// takes its texture coordinates from uvList, which Unity requires to have one entry per
	/// vertex.
	/// </summary>
	public static Mesh CreateMesh(Vector3[] vertexList, Vector2[] uvList, int segmentsX) {
		int segmentsY=vertexList.Length/segmentsX;
		
		int vertexCount=segmentsY*segmentsX;
		int triangleCount=(segmentsY-1)*(segmentsX-1)*6;
		
		Color[] colors=new Color[vertexCount];
		Vector3[] vertices=new Vector3[vertexCount];
		Vector2[] uvs=new Vector2[vertexCount];
		int[] tris=new int[triangleCount];
		Vector3[] normals=new Vector3[vertexCount];
		
		// first vertices
		for(int i=0; i<vertexCount; i++) {
			vertices[i]=vertexList[i];
		}
		
		
		// then triangles
		int t=0;
		for(int j=0; j<segmentsY; j++) {
			for(int i=0; i<segmentsX; i++) {
				int vi=i+j*segmentsX;
				
				normals[vi]=Vector3.up;
				
				uvs[vi]=new Vector2(1f*(i)/segmentsX,1f*(j)/(segmentsY-1));
				
				
				colors[vi]=new Color(0,0,0); //we setup our grassMapSkript
				
				
				
				if(i<segmentsX-1 && j<segmentsY-1) {
					tris[t++]=vi+0;
					tris[t++]=vi+1;
					tris[t++]=vi+segmentsX+1;
					
					tris[t++]=vi+0;
					tris[t++]=vi+segmentsX+1;
					tris[t++]=vi+segmentsX;					
				}
				
				
				
				
				
			}
			
		}
		
		Mesh mesh=new Mesh (); 
		mesh.vertices=vertices;
		mesh.colors=colors;
		mesh.uv=uvList;
		mesh.triangles=tris;
		mesh.normals=normals;
		mesh.RecalculateNormals ();	
		mesh.Optimize();
		mesh.RecalculateBounds();
		TangentSolver(ref mesh);
		
		
		return mesh;
	}
	

	public static void ShowNormals(Mesh mesh) {
		for(int i=0; i<mesh.normals.Length; i++) {
			Debug.DrawRay(mesh.vertices[i],mesh.normals[i],Color.cyan);
			
			
		}
	}



	

	
	/// <summary>
	/// Maps val into a 0..1 fraction of the range and snaps anything below 0.001 to 0 and above
	/// 0.999 to 1: val 5 in 0..10 gives 0.5, 9.995 gives 1 and -5 gives 0.
	/// </summary>
	public static float MapAndUnify(float val, float min, float max) {
		val-=min;
		max-=min;
		float percentage=1f/max*val;
		if(percentage<0.001f) percentage=0f;
		if(percentage>0.999f) percentage=1f;
		return percentage;
	}



	public static void TangentSolver(ref Mesh theMesh)
	{
		int vertexCount = theMesh.vertexCount;
		Vector3[] vertices = theMesh.vertices;
		Vector3[] normals = theMesh.normals;
		Vector2[] texcoords = theMesh.uv;
		int[] triangles = theMesh.triangles;
		int triangleCount = triangles.Length / 3;
		Vector4[] tangents = new Vector4[vertexCount];
		Vector3[] tan1 = new Vector3[vertexCount];
		Vector3[] tan2 = new Vector3[vertexCount];
		int tri = 0;
		// For each triangle, solves the edge vectors against the UV deltas for the directions in
		// which U (symdir1) and V (symdir2) increase; r is the inverse of the UV determinant.
		for (int i = 0; (i <= (triangleCount - 1)); i++)
		{
			int i1 = triangles[tri];
			int i2 = triangles[(tri + 1)];
			int i3 = triangles[(tri + 2)];
			Vector3 v1 = vertices[i1];
			Vector3 v2 = vertices[i2];
			Vector3 v3 = vertices[i3];
			Vector2 w1 = texcoords[i1];
			Vector2 w2 = texcoords[i2];
			Vector2 w3 = texcoords[i3];
			float x1 = (v2.x - v1.x);
			float x2 = (v3.x - v1.x);
			float y1 = (v2.y - v1.y);
			float y2 = (v3.y - v1.y);
			float z1 = (v2.z - v1.z);
			float z2 = (v3.z - v1.z);
			float s1 = (w2.x - w1.x);
			float s2 = (w3.x - w1.x);
			float t1 = (w2.y - w1.y);
			float t2 = (w3.y - w1.y);
			float r = (1f / ((s1 * t2) - (s2 * t1)));
			Vector3 symdir1 = new Vector3((((t2 * x1) - (t1 * x2)) * r), 
			                                                         (((t2 * y1) - (t1 * y2)) * r), 
			                                                         (((t2 * z1) - (t1 * z2)) * r));
			Vector3 symdir2 = new Vector3((((s1 * x2) - (s2 * x1)) * r), 
			                                                         (((s1 * y2) - (s2 * y1)) * r), 
			                                                         (((s1 * z2) - (s2 * z1)) * r));
			// Summing into every corner lets a vertex shared by several triangles average their
			// directions.
			tan1[i1] += symdir1;
			tan1[i2] += symdir1;
			tan1[i3] += symdir1;
			tan2[i1] += symdir2;
			tan2[i2] += symdir2;
			tan2[i3] += symdir2;
			tri += 3;
		}
		for (int i = 0; (i <= (vertexCount - 1)); i++)
		{
			Vector3 n = normals[i];
			Vector3 t = tan1[i];
			Vector3.OrthoNormalize(ref n, ref t);
			tangents[i].x = t.x*0f;
			tangents[i].y = t.y*0f;
			tangents[i].z = t.z*0f;
			// w is -1 when the cross of normal and tangent points away from the accumulated V
			// direction, otherwise 1.
			int handedness = (Vector3.Dot(Vector3.Cross(n, t), tan2[i]) < 0f) ? -1 : 1;
			tangents[i].w = handedness; 
		}
		theMesh.tangents = tangents;
	}
	

	public static Vector3 Raycast(Vector3 p, Vector3 dir) {
		
		Vector3 intersection=p;
		
		
		RaycastHit hit=new RaycastHit();
		
		// The ray starts 15 units behind p, scaled by dir's length, so surfaces just behind p are
		// still hit; with no hit, p comes back unchanged.
		if(Physics.Raycast(p+dir*-15f,dir, out hit)) {
			intersection = hit.point;
		}
		
		return intersection;
	}
	

	
	
}
