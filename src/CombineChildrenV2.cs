/*
 * Merges the visible meshes under a GameObject into one mesh on that GameObject, adding a
 * MeshFilter and MeshRenderer if it lacks them. Each source mesh is moved into the parent's local
 * space and has its renderer turned off. The parent's mesh is then rebuilt from them.
 */
using UnityEngine;

public class CombineChildrenV2
{
    public CombineChildrenV2()
    {


    }


    public static void combineMeshes(GameObject parent)
    {

        MeshFilter filter = null;
        filter = parent.GetComponent<MeshFilter>();

        if (filter == null)
        {
            filter = parent.AddComponent<MeshFilter>();
        }

        MeshRenderer render = null;
        render = parent.GetComponent<MeshRenderer>();

        if (render == null)
        {
            render = parent.AddComponent<MeshRenderer>();
        }



        // GetComponentsInChildren also returns the parent's own MeshFilter, which is why it is
        // checked in the loop.
        MeshFilter[] meshFilters = parent.GetComponentsInChildren<MeshFilter>();
        CombineInstance[] combine = new CombineInstance[meshFilters.Length];


        int cnt = 0;

        int firstValidMesh = -1;

        for (int i = 0; i < meshFilters.Length; i++)
        {

            if( meshFilters[i].sharedMesh == null)
            {
                continue;
            }

            if(meshFilters[i].renderer.enabled == false)
            {
                continue;
            }


            if(firstValidMesh == -1)
            {
                firstValidMesh = i;
            }



            // The parent's own filter can still supply the material as first valid mesh, but it is
            // not merged into itself.
            if (meshFilters[i].Equals(filter)) continue;

            combine[cnt].mesh = meshFilters[i].sharedMesh;
            // Child local-to-world followed by parent world-to-local gives the child's placement
            // in the parent's space.
            combine[cnt++].transform = parent.transform.worldToLocalMatrix * meshFilters[i].transform.localToWorldMatrix;
            meshFilters[i].renderer.enabled = false;

        }

        // Trims the slots left empty by skipped filters; for example, 5 filters with 2 skipped
        // leave 3 entries.
        System.Array.Resize(ref combine, cnt);
        filter.mesh.CombineMeshes(combine);

        // The material comes from the first valid mesh, which may be the parent's own. This needs
        // at least one valid mesh, since firstValidMesh otherwise stays -1.
        filter.renderer.material = meshFilters[firstValidMesh].renderer.material;

    }



}
