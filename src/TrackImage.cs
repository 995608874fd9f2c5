/*
 * Loads one track's thumbnail into a texture after a random delay counted in calls, then fades it
 * in as it is read. Callers poll getTrackImage; once the delay runs out, startLoading clears
 * earlier state and runs the loadTrackImage coroutine, which sets loaded and resets alpha.
 * getTexture raises alpha by 0.05 per call.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;

public class TrackImage : MonoBehaviour {
	
	private	Texture2D texture;
	public static Texture2D fallback; 
	
	public bool loading = false;
	private WWW _www;
	public string id;
	public bool loaded;
	public	bool pending;
	public bool _disposed = false;
	
	private int waitToLoad	= 15;
	
	public float alpha = 0.0f;
	
	void Start () {
		// With int arguments Random.Range excludes 25, so the delay ends between 16 and 39 calls.
		float _time			= UnityEngine.Random.Range(1,25);
		waitToLoad			+= (int)Mathf.Floor(_time);
	}
	
	public void getTrackImage (string _trackId) {
		
		id		= _trackId;
		
		if(loading || loaded){	return;	}
		if(waitToLoad>0){
			waitToLoad--;
		}else{
			startLoading();
		}
    }

    private void clearImage()
    {
		if(loading && !_disposed){
			_disposed = true;
			_www.Dispose();
		}
		
		if (loaded)
        {
            Destroy(texture);
            texture = null;
        }
		
		loaded		= false;
    }
	
	
	private void startLoading(){
		clearImage();
		StartCoroutine(loadTrackImage(id));
		loading		= true;
	}
	

    public Texture2D getTexture()
    {
		if(!loaded) return null;
		if(alpha< 1.0f){
			alpha	+= 0.05f;
		}else{
			alpha	= 1.0f;
		}
        return texture;
    }
	
	public void SetPending(bool _pending = true){
		pending	= _pending;
	}
	
	public void cleanUp(){
		clearImage();
	}
	
    IEnumerator loadTrackImage(string _trackId)
    {
		loaded	= false;
		if(!_disposed){
			string _textureURL	= Storage.GetTrackImagePath(int.Parse(_trackId));
			_www				= new WWW(_textureURL);
			yield return _www;
			
			if(!_disposed){
				texture				= new Texture2D(160,107);
				if (_www.error == null)
					_www.LoadImageIntoTexture(texture);
				else
					Debug.Log("TrackImage.www: error: " + _www.error);
			
				// An 8 by 8 result is swapped for a blank 160 by 107 texture. A failed download
				// still ends with loaded true, so getTrackImage does not retry it.
				if(texture.width == 8 && texture.height == 8){	texture	= new Texture2D(160,107);	}
				
				loaded				= true;
				loading				= false;
				alpha				= 0.0f;
			}
		}
    }
}
