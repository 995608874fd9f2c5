/*
 * Projects road markings as decals onto whatever mesh lies below a given transform, using the
 * Edelweiss decal system. Awake stores the instance in a static field, and Start instantiates the
 * decals prefab and builds the DecalsMesh and cutter. The static Print methods therefore work only
 * after both have run. Each Print method sets the projector size and a UV rectangle index, then
 * calls applyDecal, which casts a ray down, adds a projector, cuts the hit mesh to it and
 * refreshes the decal meshes. RemoveAll drops every projector and resets the print statistics.
 */
using UnityEngine;
using System.Collections.Generic;
using Edelweiss.DecalSystem;

public class DecalControl : MonoBehaviour
{
    public GameObject decalsPrefab;

    // The DecalsMesh instance that calculates the positions + UVs of the Decal vertices.
    private DecalsMesh m_DecalsMesh;

    // The DecalsMeshCutter instance that performs the cutting/slicing
    // of meshes (cuts all triangle faces that are not encapsulated by
    // the bounds of a DecalProjector).
    private DecalsMeshCutter m_DecalsMeshCutter;

    // The cached world-to-local matrix of the DS_Decals instance.
    private Matrix4x4 m_WorldToDecalsMatrix;

    /// <summary>
    /// Found in the instantiated prefab; it stays null when the prefab has no DS_Decals, and then
    /// Start builds no DecalsMesh.
    /// </summary>
    private DS_Decals m_Decals;




    /// <summary>
    /// Kept in insertion order, so index 0 is the oldest and is the one dropped when the cap is
    /// reached.
    /// </summary>
    private List<DecalProjector> m_DecalProjectors = new List<DecalProjector>();
    /// <summary>
    /// How far the projector centre is pulled back from the hit point toward the ray origin.
    /// </summary>
    public float decalProjectorOffset = 0.2f;
    public Vector3 decalProjectorScale = new Vector3(0.2f, 2.0f, 0.2f);
    public float cullingAngle = 90;
    public float meshOffset = 0.01f;

    /// <summary>
    /// Number of applyDecal calls and their total real time in seconds since the last RemoveAll;
    /// calls whose ray misses still count.
    /// </summary>
    public int decalPrintCount;
    public float decalPrintTime;


    // Index of the currently used UVRectangle.
    private int m_UVRectangleIndex;





    /// <summary>
    /// Wraps around; for example, with 10 rectangles, index 9 becomes 0.
    /// </summary>
    void NextUVRectangleIndex()
    {
        m_UVRectangleIndex++;
        if (m_UVRectangleIndex >= m_Decals.uvRectangles.Length) m_UVRectangleIndex = 0;
    }



    public float debugValScale = 1.0f;

    public float debugVal0 = 1.0f;

    /// <summary>
    /// Every static Print method goes through this field, so only the last DecalControl to run
    /// Awake is used.
    /// </summary>
    static DecalControl me;
    Transform htrans;

    void Awake()
    {
        me = this;
        // Shared helper that PrintTripleLine(int) places on the path before each print.
        htrans = new GameObject("decalHelperTransform").transform;

    }


    public static void PrintCross(Transform htrans)
    {
        // Each print overwrites the shared projector scale before applyDecal, so the size is
        // always that of the current print call.
        me.decalProjectorScale = Vector3.one * 2.0f;
        me.applyDecal(htrans, 0);
    }

    public static void PrintBox(Transform htrans)
    {
        me.decalProjectorScale = Vector3.one * 4.0f;
        me.applyDecal(htrans, 1);
    }

    public static void PrintStartLine(Transform htrans)
    {
        me.decalProjectorScale = new Vector3(24.0f, 8.0f, 4.0f);

        me.applyDecal(htrans, 1);
    }

    public static void PrintFinishLine(Transform htrans)
    {
        me.decalProjectorScale = new Vector3(24.0f, 8.0f, 4.0f);

        me.applyDecal(htrans, 1);
    }

    public static void PrintNum(Transform htrans, int num)
    {
        me.decalProjectorScale = Vector3.one * 8.0f;
        // Digits start at UV rectangle 3; for example, num 2 selects rectangle 5.
        me.applyDecal(htrans, 3 + num);
    }

    public static void PrintSpeedUp(Transform htrans)
    {
        me.decalProjectorScale = Vector3.one * 3.0f;
        me.applyDecal(htrans, 8);
    }

    public static void PrintSpeedDown(Transform htrans)
    {
        me.decalProjectorScale = Vector3.one * 3.0f;
        me.applyDecal(htrans, 9);
    }

    public static void PrintTripleLine(Transform htrans)
    {
        me.decalProjectorScale = Vector3.one * 3.0f;

        me.applyDecal(htrans, 2);
    }

	public static void PrintTripleLine(int pathPos)
	{
		me.decalProjectorScale = Vector3.one * 3.0f;

		// i runs from -1 to 2, giving sideways offsets of -6, -2, 2 and 6 units, so four decals
		// are printed. The helper is reset to the path position each time, so the offsets do not
		// add up.
		for(int i = -1; i < 3; i++)
		{
			Vector3 lane1 = Vector3.right * (i * 4 - 2);
			PathCreator.SetHelperTransform(me.htrans, pathPos);
			me.htrans.Translate(lane1);
			me.applyDecal(me.htrans, 2);
		}

	}

	public static void PrintDebug(Transform htrans)
	{
		PrintTripleLine(htrans);
	}






    public static void RemoveAll()
    {

        me.removeAll();

        me.decalPrintCount = 0;

        me.decalPrintTime = 0;
        

    }






    /// <summary>
    /// Removes from the end of the list, then rebuilds the decal meshes once for all removals.
    /// </summary>
    private void removeAll()
    {
        while (m_DecalProjectors.Count > 0)
        {
            DecalProjector decalProjector = m_DecalProjectors[m_DecalProjectors.Count - 1];

            m_DecalsMesh.RemoveProjector(decalProjector);

            m_DecalProjectors.RemoveAt(m_DecalProjectors.Count - 1);
        }



        m_Decals.UpdateDecalsMeshes(m_DecalsMesh);

    }




    private void applyDecal(Transform htrans, int decalIndex)
    {
        float t = Time.realtimeSinceStartup;





        m_UVRectangleIndex = decalIndex;


            // The ray starts one unit above the transform along its up axis and points back down
            // that axis, so it meets the surface the transform sits on.
            Ray ray = new Ray(htrans.position + htrans.up, htrans.up * -1.0f);



            RaycastHit hitInfo;


            if (Physics.Raycast(ray, out hitInfo, float.PositiveInfinity))
            {
                // Remove the first entry if there are too many entries.
                if (m_DecalProjectors.Count >= 500)
                {
                    // Caps the list at 500 projectors: the oldest is removed from both the list
                    // and the decals mesh before the new one is added.
                    DecalProjector decalProjector = m_DecalProjectors[0];


                    m_DecalProjectors.RemoveAt(0);



                    m_DecalsMesh.RemoveProjector(decalProjector);
                }

                // Add a new DecalProjector.
                Vector3 pos = hitInfo.point - decalProjectorOffset * ray.direction.normalized;



                Vector3 forw = Camera.main.transform.up;

                Vector3 up = -Camera.main.transform.forward;



                // The transform's own forward and up orient the projector, so a marking follows
                // the path direction at the print point.
                forw = htrans.forward;

                up = htrans.up;

                Quaternion rot = Quaternion.LookRotation(forw, up);



                Quaternion rot2 = Quaternion.Euler(0.0f, Random.Range(0.0f, 360.0f), 0.0f);

                rot2 = htrans.rotation;







                // A MeshCollider's mesh is preferred, and a MeshFilter's mesh is used only when
                // there is none. A hit on an object with neither gets no decal but is still
                // counted.
                MeshCollider mc = hitInfo.collider.GetComponent<MeshCollider>();


                MeshFilter mf = hitInfo.collider.GetComponent<MeshFilter>();




                if (mc != null || mf != null)
                {
                    Mesh meshh = null;
                    if (mc != null) meshh = mc.sharedMesh;
                    else if (mf != null) meshh = mf.sharedMesh;
                    
                    if (meshh != null)
                    {

                        DecalProjector decalProjector = new DecalProjector(pos,

                                                                            rot, decalProjectorScale, cullingAngle, meshOffset, m_UVRectangleIndex, m_UVRectangleIndex);

                        m_DecalProjectors.Add(decalProjector);





                        m_DecalsMesh.AddProjector(decalProjector);





                        Matrix4x4 worldToLocal = hitInfo.collider.transform.worldToLocalMatrix;

                        Matrix4x4 localToWorld = hitInfo.collider.transform.localToWorldMatrix;



                        // The hit mesh goes in with its collider's matrices so its vertices can be
                        // placed relative to the projector.
                        m_DecalsMesh.Add(meshh, worldToLocal, localToWorld);

                        // Cutting trims the added geometry to the projector bounds, and the vertex
                        // offset and mesh update work on that result, so these calls keep this
                        // order.
                        m_DecalsMeshCutter.CutDecalsPlanes(m_DecalsMesh);

                        m_DecalsMesh.OffsetActiveProjectorVertices();



                        m_Decals.UpdateDecalsMeshes(m_DecalsMesh);



                        NextUVRectangleIndex();




                    }
                }



            } 


        decalPrintTime += Time.realtimeSinceStartup - t;

        decalPrintCount++;
        
    }



    // Use this for initialization
    void Start()
    {
        // Instantiate DecalsPrefab.
        GameObject gameObj = GameObject.Instantiate(decalsPrefab) as GameObject;

        // Get the DS_Decals instance from the GameObject instance.
        m_Decals = gameObj.GetComponentInChildren<DS_Decals>();
        // Returning here leaves m_DecalsMesh and the cutter unset, so later print calls have
        // nothing to add projectors to.
        if (m_Decals == null)
        {
            Debug.LogError("The 'decalsPrefab' does not contain a 'DS_Decals' instance!");
            return;
        }

        // Create DecalsMesh and DecalsMeshCutter instance.
        m_DecalsMesh = new DecalsMesh(m_Decals);
        m_DecalsMeshCutter = new DecalsMeshCutter();

        // Cache the DS_Decals world-to-local matrix.
        m_WorldToDecalsMatrix = m_Decals.CachedTransform.worldToLocalMatrix;

    }


    /// <summary>
    /// Unity does not call a method by this name on its own. On the C key it removes all
    /// projectors. On Fire1 it places one decal where the ray hits, keeping at most 50 decals and
    /// turning each by a random angle.
    /// </summary>
    void DeprecatedUpdate()
    {


        // Remove ALL DecalPojectors, but only when the 'c' key is pressed.
        if (Input.GetKeyDown(KeyCode.C))
        {
            while (m_DecalProjectors.Count > 0)
            {
                DecalProjector decalProjector = m_DecalProjectors[m_DecalProjectors.Count - 1];
                m_DecalsMesh.RemoveProjector(decalProjector);
                m_DecalProjectors.RemoveAt(m_DecalProjectors.Count - 1);
            }

            m_Decals.UpdateDecalsMeshes(m_DecalsMesh);

        }

        if (Input.GetButtonDown("Fire1"))
        {


            // Get the ray.
            Ray ray =

                Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));

           



                // Replaces the viewport-centre ray built above.
                ray = Engine.GetRabbitRay();



            RaycastHit hitInfo;
            if (Physics.Raycast(ray, out hitInfo, float.PositiveInfinity))
            {
                // Remove the first entry if there are too many entries.
                if (m_DecalProjectors.Count >= 50)
                {
                    DecalProjector decalProjector = m_DecalProjectors[0];
                    m_DecalProjectors.RemoveAt(0);
                    m_DecalsMesh.RemoveProjector(decalProjector);
                }

                // Add a new DecalProjector.
                Vector3 pos = hitInfo.point - decalProjectorOffset * ray.direction.normalized;



                // The projector faces along the camera's up, with its up opposite the camera's
                // view direction, and rot2 then adds a random yaw.
                Vector3 forw = Camera.main.transform.up;

                Vector3 up = -Camera.main.transform.forward;




                Quaternion rot = Quaternion.LookRotation(forw, up);



                Quaternion rot2 = Quaternion.Euler(0.0f,UnityEngine.Random.Range(0.0f, 360.0f), 0.0f );

                rot *= rot2;







                MeshCollider mc = hitInfo.collider.GetComponent<MeshCollider>();


                MeshFilter mf = hitInfo.collider.GetComponent<MeshFilter>();




                if (mc != null || mf != null)
                {
                    Mesh meshh = null;
                    if (mc != null) meshh = mc.sharedMesh;
                    else if (mf != null) meshh = mf.sharedMesh;
                    
                    if (meshh != null)
                    {

                        DecalProjector decalProjector = new DecalProjector(pos,

                                                                            rot, decalProjectorScale, cullingAngle, meshOffset, m_UVRectangleIndex, m_UVRectangleIndex);

                        m_DecalProjectors.Add(decalProjector);





                        m_DecalsMesh.AddProjector(decalProjector);





                        Matrix4x4 worldToLocal = hitInfo.collider.transform.worldToLocalMatrix;

                        Matrix4x4 localToWorld = hitInfo.collider.transform.localToWorldMatrix;

      



                        m_DecalsMesh.Add(meshh, worldToLocal, localToWorld);

                        m_DecalsMeshCutter.CutDecalsPlanes(m_DecalsMesh);

                        m_DecalsMesh.OffsetActiveProjectorVertices();

                        m_Decals.UpdateDecalsMeshes(m_DecalsMesh);



                        NextUVRectangleIndex();




                    }
                }



      }



        }

    }

}
