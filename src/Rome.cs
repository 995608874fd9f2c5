/*
 * Builds the track surface mesh from the path sampled by PathCreator and places prop prefabs along
 * it. Each path-created event triggers a rebuild in one of two modes. The forward mode walks the
 * segments and raises OnRomeBuilt when done. The reverse mode walks backwards, recentres the
 * track, places pillars, lamps and scrapers, then mirrors the object. Both modes move one shared
 * helper transform to each segment, append eight profile vertices per segment, and pass the list
 * to Mesher. Props are tracked so the next build destroys them first.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Rome : MonoBehaviour {
	/* 
	 * Rome is building up the mesh for the track, according to PathCreator.cs 
	 */ 
	public static event Action OnRomeBuilt;
	
	List<Vector3> vertexList = new List<Vector3>();
	MeshFilter meshFilter;
	Mesh mesh;
	
	static Rome me;
	public Transform dup;
    public bool reverse = false;

	public float w = 4;
	Rect shapeRect = new Rect(-2.0f, 0.0f, 4.0f, 1.0f);
	int numSegmentsX = 8;
	int numSegmentsY;
	
	public Transform prefSteele;
	public Transform prefSteeleMini;
	public Transform prefLamp;
	public Transform prefScraper;

	List<Transform> replicaList = new List<Transform>();



	static GameObject m6;

	public Vector3 CyanOffset = Vector3.zero;

	/// <summary>
	/// Appends one cross-section of eight vertices, matching numSegmentsX, so each segment becomes
	/// one mesh row. The ring runs: bottom centre, bottom right, right edge, two border points at a
	/// third of the half-width, left edge, bottom left, and back to bottom centre. With
	/// trackLengthScale 1, w is 4 and hw is 2. The border points then sit 0.66 either side of
	/// centre, and the bottom points sit 0.5 against the given up.
	/// </summary>
	public void addVertexSet(Vector3 pos, Vector3 up, Vector3 right) {
		if (w > 24) {
			w = 24;
		}
		if (w < 4) {
			w = 4;
		}
        w = 4 * PathCreator.trackLengthScale;

		float hw = w/2.0f;
		float hh = 0.5f;
		shapeRect.xMin = -hw;
		shapeRect.xMax = +hw;
		
		Vector3 p0 = pos;
		Vector3 p1 = pos + right*hw;
		// borders
		Vector3 p2 = pos + right*hw*0.33f;
        Vector3 p3 = pos - right * hw * 0.33f;
		Vector3 p4 = pos - right*hw;
		
		vertexList.Add(p0 + up*hh*-1.0f);
		vertexList.Add(p1 + up*hh*-1.0f);
		
		vertexList.Add(p1);
		vertexList.Add(p2);
		vertexList.Add(p3);
		vertexList.Add(p4);
		
		vertexList.Add(p4 + up*hh*-1.0f);
		vertexList.Add(p0 + up*hh*-1.0f);
	}

	// Use this for initialization
	void Awake () {
        perlin = new Perlin();
        
		me = this;
		// Needs a MeshFilter on this object or a child; its mesh is replaced on every build.
		meshFilter = GetComponentInChildren(typeof(MeshFilter)) as MeshFilter;
		mesh = meshFilter.mesh;
	}

	void Start () {
		// One helper transform serves every segment sample; each SetHelperTransform call
		// overwrites its pose.
		helper = new GameObject("helperTransform");
		helper.transform.parent = transform;
		htrans = helper.transform;
		
		// get event from pathcreator
		PathCreator.OnPathCreatedEvent += OnPathCreated;		
	}

	void OnPathCreated() {
        print("Rome.OnPathCreated");
        if (reverse) {
            BuildTrackReverse();
        }
        else {
            BuildTrack();
        }
	}
	
	GameObject helper;
	Transform htrans;
	Perlin perlin;
	int cnt = 0;


	// Update is called once per frame
	void Update () {


    }
	
	void BuildTrack() {
		killAllDuplicates();
		vertexList.Clear();

		// Create Track
		numSegmentsY = PathCreator.GetNumSegmentsY();	
		
        // Paths under 10 segments build nothing. The old props are already destroyed and the
        // vertex list is empty, but the previous mesh stays on the filter.
        if (numSegmentsY < 10) return;
		// The loop stops at numSegmentsY-2, so the last segment adds no row. Negated up and right
		// vectors flip the profile relative to the helper frame.
		for (int i = 0; i < numSegmentsY-1; i++) {
			PathCreator.SetHelperTransform(htrans, i);
	
			// Addvertexset ?
			if (i % 1 == 0) {
				addVertexSet(htrans.position, htrans.up*-1, htrans.right*-1);
			}
			
			if (i == 0) {	
				
				continue;
			}
		}
		updateMeshData();
		if (OnRomeBuilt != null) {
			OnRomeBuilt();
		}
	}


    void BuildTrackReverse() {
        killAllDuplicates();
        vertexList.Clear();

        // Create Track
        numSegmentsY = PathCreator.GetNumSegmentsY();

        if (numSegmentsY < 10) return;

        // The pose at segment numSegmentsY-2 becomes the origin, so the reversed track starts near
        // zero before the 10-unit shift left.
        PathCreator.SetHelperTransform(htrans, numSegmentsY - 2);
        var origin = htrans.position;
        

            for (int i = numSegmentsY-1; i > 0; i--) {
            
                PathCreator.SetHelperTransform(htrans, i);
                // Skips about 8/pathPrecision segments at the start of the path and
                // 9/pathPrecision at its end.
                if (i < 8 / PathCreator.pathPrecision)
                    continue;
                if (i > numSegmentsY - 9 / PathCreator.pathPrecision)
                    continue;
                
                htrans.position -= origin;

                htrans.position += Vector3.left*10;

                // Addvertexset ?
                if (i % 1 == 0) {
                    addVertexSet(htrans.position, htrans.up * -1, htrans.right);

                }

                if (i == 0) {
                    continue;
                }
                // Props are spaced by segment index. Pillars go every 180, mini pillars every 100
                // and lamps every 160. Scrapers go every 480, but only more than 400 segments from
                // either end.
                if (i % 180 == 0) {
                    addSteele(htrans);
                }
                if (i % (480) == 0 && i > 400 && i < numSegmentsY - 400) {
                    addScraper(htrans);
                }

                if (i % 100 == 0) {
                    addMiniSteele(htrans);
                }
                // addScraper flattens the shared helper to yaw only. Every multiple of 480 is also
                // a multiple of 160, so a lamp at a scraper index takes that flattened rotation.
                if (i % 160 == 0) {
                    addLamp(htrans);
                }
            }
            updateMeshData();

            // A scale of -1 on all axes mirrors the mesh and its props through the object origin.
            transform.localScale = Vector3.one * -1;
    }
	
	void addScraper(Transform htrans) {
		if (prefScraper == null) return;
		Transform newPillar = Instantiate(prefScraper) as Transform;
		newPillar.position = htrans.position;
		newPillar.parent = transform;
		// Keeps only the helper's yaw. The change stays on the shared helper until the next
		// SetHelperTransform.
		htrans.eulerAngles = htrans.eulerAngles.y*Vector3.up;
		// Drops the scraper to world height zero. It is then moved 24 units along the helper's
		// right vector, read in the scraper's own axes because Translate defaults to self space.
		newPillar.position = newPillar.position + Vector3.down * newPillar.position.y;

		newPillar.Translate(htrans.right*24);
		forceStatic(newPillar);
		
		replicaList.Add(newPillar);
	}
	
	void addSteele(Transform htrans) {
		if (prefSteele == null) return;

		Transform newPillar = Instantiate(prefSteele) as Transform;
		newPillar.position = htrans.position;
		newPillar.rotation = htrans.rotation;
		newPillar.parent = transform;
		newPillar.Translate(Vector3.down*1);
		forceStatic(newPillar);
		replicaList.Add(newPillar);
	}
	
	void addMiniSteele(Transform htrans) {
		if (prefSteeleMini == null) return;
		Transform newPillar = Instantiate(prefSteeleMini) as Transform;
		newPillar.position = htrans.position;
		
		newPillar.rotation = htrans.rotation;
		
		newPillar.parent = transform;
		
		forceStatic(newPillar);
		
		replicaList.Add(newPillar);
	}
	
	void addLamp(Transform htrans) {
		if (prefLamp == null) return;

		Transform newPillar = Instantiate(prefLamp) as Transform;
		newPillar.position = htrans.position;
		
		newPillar.rotation = htrans.rotation;
		newPillar.Translate(Vector3.right*2);
		
		newPillar.parent = transform;
		
		forceStatic(newPillar);
		
		replicaList.Add(newPillar);
	}

	void forceStatic(Transform root) {
		Component[] renderers = root.GetComponentsInChildren(typeof(MeshRenderer));
		for (int i = 0; i < renderers.Length; i++) {
			MeshRenderer mr = renderers[i] as MeshRenderer;
			mr.gameObject.isStatic = true;
		}
	}
	
	void killAllDuplicates() {
		for (int i = 0; i < replicaList.Count; i++) {
			Transform tr = replicaList[i];
			Destroy(tr.gameObject);
		}
		// The destroyed props are forgotten by starting a fresh list.
		replicaList = new List<Transform>();
	}
	
	void updateMeshData() {
		// numSegmentsX tells Mesher how many consecutive vertices form one row.
		meshFilter.mesh = Mesher.CreateMesh (vertexList, numSegmentsX);
		forceStatic(transform);
	}

	void createMesh() {
		// Drops numSegmentsX rows from the end. For example, 80 vertices give 10 rows minus 8, so
		// 2 rows, 16 vertices and (2-1)*(8-1)*6 = 42 indices.
		int numSegmentsAdjusted = vertexList.Count/numSegmentsX - numSegmentsX;
		int numVertices = numSegmentsAdjusted * numSegmentsX;
		int neededIndices = (numSegmentsAdjusted - 1)*(numSegmentsX-1)*6;
		
		Color[] vertsColor = new Color[numVertices];
		Vector3[] verts = new Vector3[numVertices];
		Vector2[] uvs = new Vector2[numVertices];
		int[] indices = new int[neededIndices];
		Vector3[] normals = new Vector3[numVertices];
		
		for (int i = 0; i < numVertices; i++) {
			verts[i] = vertexList[i];
		}
		
		int indicesIndex = 0;
		for (int row = 0; row < numSegmentsAdjusted; row++) {
			for (int col = 0; col < numSegmentsX; col++) {
				int idx = col + row*numSegmentsX;
				normals[idx] = Vector3.up;
				
				uvs[idx] = new Vector2((float)col/(numSegmentsX-1), (float)row/(numSegmentsAdjusted-1));
				vertsColor[idx] = new Color(0, 0, 0);
				// Each cell, except in the last column and last row, emits two triangles spanning
				// to the next row.
				if (col < numSegmentsX - 1 && row < numSegmentsAdjusted - 1) {
					indices[indicesIndex++] = idx;
					indices[indicesIndex++] = idx+1;
					indices[indicesIndex++] = idx+1+numSegmentsX;
					
					indices[indicesIndex++] = idx;
					indices[indicesIndex++] = idx+1+numSegmentsX;
					indices[indicesIndex++] = idx+numSegmentsX;
				}
				
			}
		}
		
		Mesh mesh = new Mesh();
		mesh.vertices = verts;
		mesh.colors = vertsColor;
		mesh.uv = uvs;
		mesh.triangles = indices;
		mesh.normals = normals;
		// The normals set above are replaced here, computed from the triangles.
		mesh.RecalculateNormals();
		mesh.Optimize();
		mesh.RecalculateBounds();
		
		meshFilter.mesh = mesh;
	}

}
