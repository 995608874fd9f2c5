/*
 * Keeps FBImage components for Facebook ids on one shared GameObject and evicts the surplus. A
 * cycle starts with BeginLifeCircle, then callers ask GetImage for ids. CloseLifeCircle destroys
 * and removes every entry that is neither among the first cached ones nor requested in that cycle.
 */
using UnityEngine;
using System.Collections.Generic;

public class FBImageCache : MonoBehaviour
{
    static Dictionary<string, FBImage> fbimages = new Dictionary<string, FBImage>();
    static List<string> requested = null;
    static GameObject go;
    static int maxImages = 30;

    public static void BeginLifeCircle(GameObject _go)
    {
        go = _go;
        requested = new List<string>();
    }

    public static FBImage GetImage(string _fbId)
    {
        if (requested == null)
            throw new System.Exception("FBImageCache: Call BeginLifeCircle before requesting an image");

        // dynamic thread handling
        if (requested.Count > maxImages) return null;
        // With maxImages at 30 the check above lets 31 calls through per cycle (counts 0 to 30),
        // and a duplicate id takes a slot each time.
        requested.Add(_fbId);


        FBImage fbimage;
        fbimages.TryGetValue("fbid" + _fbId, out fbimage);

        if (fbimage == null)
        {
            fbimage = go.AddComponent(typeof(FBImage)) as FBImage;
            fbimage.getUserImage(_fbId);
            fbimages.Add("fbid" + _fbId, fbimage);
            // The first request for an id only starts the download and returns null; later
            // requests get the image once loaded is true.
            return null;
        }

        if (fbimage.loaded == true)
        {
            return fbimage;
        }
        
        return null;
    }

    public static void CloseLifeCircle()
    {
        int i = 0;
        foreach (string k in fbimages.Keys)
        {
            i++;
            // i is raised before the test, so the first 29 entries in dictionary order are kept
            // and the rest are marked for removal unless requested this cycle.
            if (i < maxImages)
                fbimages[k].SetPending(false);
            else
                fbimages[k].SetPending(true);
        }

        for (int r = 0; r < requested.Count; r++)
        {
          string requestedFbid = requested[r];
          fbimages["fbid" + requestedFbid].SetPending(false);
        }

        // Ids are gathered first because removing from fbimages while enumerating it would throw.
        List<string> remove = new List<string>();

        foreach (string k in fbimages.Keys)
        {
            FBImage fbimage;
            fbimage = fbimages[k];

            if (fbimage.pending == true)
                remove.Add(fbimage.id);
        }

        for (int x = 0; x < remove.Count; x++)
        {
            FBImage fbimage = fbimages["fbid" + remove[x]];

            fbimage.cleanUp();

            GameObject.Destroy(fbimage);

            fbimages.Remove("fbid" + fbimage.id);
        }
        requested = null;
    }
}
