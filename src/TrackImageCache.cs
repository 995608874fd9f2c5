/*
 * Keeps a static registry of TrackImage components on one host GameObject, keyed trackid plus the
 * id, and trims it in cycles. BeginLifeCircle must run before GetImage, which throws otherwise.
 * CloseLifeCircle destroys components not requested in the cycle once the registry passes its
 * budget of 20, then clears the request list, so every cycle needs a fresh BeginLifeCircle. The
 * first GetImage for an id returns null.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TrackImageCache : MonoBehaviour {
	
	private static Dictionary<string,TrackImage> trackimages = new Dictionary<string,TrackImage>();
	private static List<string> requested;
	
	
	private static int maxImages = 20;
	private static int memcount = 0;
	
	private static GameObject go;
	
    public static void BeginLifeCircle(GameObject _go)
    {
        go 				= _go;
		requested		= new List<string>();
		
    }

    public static TrackImage GetImage(string _trackid)
    {
        if(requested == null){
			throw new Exception("TrackImageCache: Call BeginLifeCircle before requesting an image");
		}
		
		// The test comes before the add, so one cycle records up to 21 ids; any call after that
		// returns null.
		if(requested.Count > maxImages) return null;
		
		bool _requested	= false;
		for(int i=0; i<requested.Count; i++){
			if(requested[i] == _trackid){
				_requested	= true;
			}
		}
		if(!_requested){
			requested.Add(_trackid);
		}
		
		
		
		TrackImage _to;
		 trackimages.TryGetValue("trackid"+_trackid, out _to);
		if(_to == null){
			
			TrackImage _ti	=  go.AddComponent(typeof(TrackImage)) as TrackImage;
			_ti.getTrackImage(_trackid);
			trackimages.Add("trackid"+_trackid,_ti);
			return null;
			
		}else{
			if(!_to.loaded){
				_to.getTrackImage(_trackid);
				
			}
			return _to;
			
			
		}
    }
	
	public static void CloseLifeCircle()
    {
		
		int _looper		= 0;
		int _rest		= requested.Count;
		
		foreach(string key in trackimages.Keys)
		{
			_looper++;
			// With 5 ids requested and 30 stored, the 16th to 30th keys in enumeration order are
			// marked pending; the next loop then unmarks the requested ones.
			trackimages [ key ].SetPending((_looper+_rest > maxImages));
		}
 		
		for(int i=0;i<requested.Count;i++){
			string _trackid		= requested[i];
			trackimages["trackid"+_trackid].SetPending(false);
		}
		
		
		// Removals are collected first because changing the dictionary inside a foreach over it
		// throws InvalidOperationException.
		List<string> _remove	= new List<string>();
		
		
		foreach(string key in trackimages.Keys){
			TrackImage _to		= trackimages [ key ];
			if(_to.pending){
				_remove.Add(_to.id);
			}
		}
		
		
		for(int i=0;i<_remove.Count;i++){
			TrackImage _to			= trackimages["trackid"+_remove[i]];
			_to.cleanUp();
			GameObject.Destroy(_to);
			trackimages.Remove("trackid"+_to.id);
			
			_to						= null;
			
		}
		
		requested				= null;
		
		
		
    }
    
    
}
