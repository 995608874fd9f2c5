/*
 * Downloads one Facebook user's profile picture into a Texture2D with a coroutine and hands it out
 * with a fade-in value. getUserImage drops the earlier request on this component and starts
 * loadFBImage. loadFBImage sets loaded once the picture is in texture. The shared _www, texture
 * and id fields belong to whichever request was started last.
 */
using UnityEngine;
using System.Collections;

public class FBImage : MonoBehaviour
{
    private Texture2D texture = null;
    public bool loading = false;
    public string id;
    public bool loaded = false;
    public bool pending = false;
    public float alpha = 0.0f;

    public void getUserImage(string _fbId)
    {
        // A repeat call for the id already loading is ignored, so the running download is not
        // restarted.
        if (loading == true && id == _fbId) return;
        id = _fbId;

        if (loading == true && _www != null) _www.Dispose();
        if (loaded == true) Destroy(texture);

        loading = true;

        StartCoroutine(loadFBImage(id));
    }

    public Texture2D getTexture()
    {
        // Each call adds 0.05, so starting from the 0 set after a load, alpha reaches 1 after
        // roughly twenty calls and is then clamped.
        if (alpha < 1.0f)
            alpha += 0.05f;
        else
            alpha = 1.0f;

        return texture;
    }

    public void SetPending(bool _pending = true)
    {
        pending = _pending;
    }

    public void cleanUp()
    {
        if (_www != null)
            _www.Dispose();
        
        Destroy(texture);
    }

    private WWW _www;

    IEnumerator loadFBImage(string _fbId)
    {
        if (_fbId != null && _fbId != string.Empty && _fbId != "-1")
        {
            loaded = false;
            string _textureURL = "https://graph.facebook.com/" + _fbId + "/picture?width=128&height=128";
            _www = new WWW(_textureURL);
            
            texture = new Texture2D(64, 64);
            
            yield return _www;
            // A newer request for another id has taken over the shared request and texture.
            if (_fbId != id) yield break;
            Debug.Log("LOAD TEXTURE URL " + _textureURL);
            _www.LoadImageIntoTexture(texture);
            
            
            // do not cache default texture
            if (texture.width == 8 && texture.height == 8)
            {
                texture = new Texture2D(64, 64);
            }
            
            loaded = true;
            loading = false;
            alpha = 0.0f;
        }
    }
}
