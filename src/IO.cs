/*
 * Runs the game's network requests and the track screenshot upload from one scene object whose
 * Awake stores it as a static singleton. Each public call stores its callbacks in static events,
 * builds a WWW request in the static www field and starts WaitForIORequest, which sets state and
 * passes the reply text or error to those callbacks. In the screenshot path, TakeScreenShot
 * captures the screen to a file and scales it to 320x214. sendTrackImage then checksums the PNG
 * bytes and posts them. Because the callbacks and www are shared, a new call replaces the
 * callbacks of any request still in flight.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

/// <summary>
/// Input/Output
/// </summary>
public class IO : MonoBehaviour
{
	/// <summary>
	/// Null until an IO object's Awake runs, so GetInstance returns null before that; with several
	/// IO objects, the last to wake wins.
	/// </summary>
	private static IO me = null;
	
	public enum State	{ idle, connect, ok, error	};

	/// <summary>
	/// WaitForIORequest reads these when a request finishes, not when it starts, so whichever call
	/// set them last receives the result.
	/// </summary>
	public static event Action<string> OnDataLoaded;
	public static event Action<string> OnDataLoadedError;
	
	private bool isLocalhost = false;
	
	public static bool isTakingScreenshot = false;
	
	/// <summary>
	/// Always the most recently started request; GetProgress and GetUploadProgress report on it.
	/// </summary>
	private static WWW www;
	public static float wwwProgress = 0;
	public static float wwwUploadProgress = 0;
	public static State state;
	
	
	
	private void Awake()
	{
		me = this;
	}
	
	public static IO GetInstance() {
		return me;
	}
	
	public void LoadLanguageJSON(string _lang, Action<string> callback, Action<string> callError)
	{
		trace("LoadLanguageJSON");
		
		OnDataLoaded = callback;
		OnDataLoadedError = callError;
		
		// The rnd query value changes every call, e.g. "en.json?rnd=12.5", so each URL differs and
		// a cached copy is not reused.
		www = new WWW(IOc.GetLangJSONPath() + _lang + ".json?rnd=" + Time.realtimeSinceStartup);
		
		me.StartCoroutine(WaitForIORequest(www));
	}
	
	public void LoadSweepstakeJSON(string _lang, Action<string> callback, Action<string> callError)
	{
		trace("LoadSweepstakeJSON");
		
		OnDataLoaded = callback;
		OnDataLoadedError = callError;
		
		www = new WWW(IOc.GetLangJSONPath() + _lang + ".ss.json?rnd=" + Time.realtimeSinceStartup);
		me.StartCoroutine(WaitForIORequest(www));
	}
	
	public void SaveTrackImageAndCall(int trackID, Action<string> callback)
	{
		OnDataLoaded = callback;
		// Cleared, so a failed upload only sets state to error and calls nothing.
		OnDataLoadedError = null;
		
		trace("TakeScreenShot: NEW screenshot routine...");
		
		StartCoroutine(TakeScreenShot(trackID));
		
	}
	
	private IEnumerator TakeScreenShot(int trackID)
	{
		isTakingScreenshot = true;
		
		// Waiting for the end of the frame makes the capture include the fully rendered frame.
		yield return new WaitForEndOfFrame();
		
		string fileName = "gtride.png";
		
		// Removing the previous file keeps the existence loop below from accepting an old
		// screenshot.
		if( File.Exists(Application.persistentDataPath+"/"+fileName)) {
			File.Delete(Application.persistentDataPath+"/"+fileName);
		}
		
		trace("3");
		
		Application.CaptureScreenshot(fileName);
		
		trace("3b");
		
		// Polls once per frame with no time limit; if the file never appears, isTakingScreenshot
		// stays true.
		while( ! File.Exists(Application.persistentDataPath + "/" + fileName) ) {
			yield return null;
		}
		
		trace("4");
		
		yield return new WaitForSeconds(0.2f); // me fuerzo a esperar y funca
		
		FileStream fs = new FileStream(Application.persistentDataPath+"/"+fileName, FileMode.Open, FileAccess.Read);
		trace("5");
		byte[] imageData = new byte[fs.Length];
		fs.Read(imageData, 0, (int)fs.Length);
		fs.Close();
		Texture2D tex = new Texture2D(4,4); // <-- necesario crarlo pero no importa lo que tenga!
		tex.LoadImage(imageData);
		
		trace("6 - loaded size: "+tex.width+"x"+tex.height);
		
		// Resizes tex itself, as the next trace reads the new size from tex.
		TextureScale.Bilinear(tex, 320, 214);
		trace("7 - resized size: "+tex.width+"x"+tex.height);
	
		
		isTakingScreenshot = false;
		
		Texture2D texCopy = new Texture2D(tex.width, tex.height, TextureFormat.ARGB32, false);
		texCopy.SetPixels(tex.GetPixels());
		texCopy.Apply();
		
		
		// The PNG is encoded from the ARGB32 copy, and both textures are destroyed after the
		// request is started.
		sendTrackImage(trackID, texCopy.EncodeToPNG());
		
		Destroy(tex);
		Destroy(texCopy);
		
	}
	
	/// <summary>
	/// Reads the back buffer directly after the frame ends instead of going through a file.
	/// </summary>
	private IEnumerator ReadPixelsScreenShot(int trackID)
	{
		trace("1");
		isTakingScreenshot = true;
		
		
		
		yield return new WaitForEndOfFrame();
		
		trace("2");
		
		int width = Screen.width;
		int height = Screen.height;

		Texture2D tex = new Texture2D(width,height);

		trace("3");
		
		tex.ReadPixels(new Rect(0, 0, width, height), 0,0);
		tex.Apply();
		
		trace("4");
		
		TextureScale.Bilinear(tex, 320, 214);
		
		
		trace("5");
		
		Texture2D texCopy = new Texture2D(tex.width, tex.height, TextureFormat.ARGB32, false);
		
		trace("6");
		
		texCopy.SetPixels(tex.GetPixels());
		
		trace("7");
		
		texCopy.Apply();
		
		trace("8");
		
		// Waits one more frame before clearing the flag and uploading.
		yield return 0;
		isTakingScreenshot = false;
		
		trace("9");
		
		sendTrackImage(trackID, texCopy.EncodeToPNG());
		
		Destroy(tex);
		Destroy(texCopy);
	}

    /// <summary>
    /// The checksum starts at 786123 and adds each byte value, so the bytes {1,2,3} give 786129.
    /// Because each byte is at most 255, the int sum stays in range for data up to about 8.4
    /// million bytes.
    /// </summary>
    private void sendTrackImage(int trackID, byte[] bytes) {
        int checksum = 786123;
		int i;
		
		for(i=0; i<bytes.Length; i++) {
			checksum += bytes[i];
		}

		WWWForm form = new WWWForm();
		// For trackID 5 and checksum 786129 this gives
		// {"cmd":"saveTrackImage","trackID":"5","ck":"786129"}.
		string cmd = string.Concat("{\"cmd\":\"saveTrackImage\",\"trackID\":\"", trackID, "\","
		                                     ,"\"ck\":\"", checksum, "\"}");
		// The command JSON goes through IOc.doStuff into field "c", and the image bytes go in
		// "fileUpload".
		form.AddField("c", IOc.doStuff(cmd));
		form.AddBinaryData("fileUpload", bytes, "screenShot.png", "image/png");

		// Reusing WaitForIORequest delivers the server reply to the callback set by
		// SaveTrackImageAndCall.
		www = new WWW(IOc.GetIOPath(), form);

		StartCoroutine(WaitForIORequest(www));
		
	}
	
	/// <summary>
	/// Returns 0 with no request and 1 once the request is done, including failed ones.
	/// </summary>
	public static float GetUploadProgress()
	{
		if(www!=null) {
			if(www.isDone) {
				return 1;
			} else {
				return www.uploadProgress;
			}
		} else {
			return 0;
		}
	}
	
	public static float GetProgress()
	{
		if(www!=null) {
			if(www.isDone) {
				return 1;
			} else {
				return www.progress;
			}
		} else {
			return 0;
		}
	}
	
	private IEnumerator WaitForIORequest(WWW www)
	{
		state = State.connect;
		
		trace("WaitForIORequest." + www.url);
		
		MSGControl.showMessage("msg_server_connect", 0);
		
		yield return www;
		
		if (www.error == null)
		{
			trace("WaitForIORequest.OK");
			state = State.ok;
			
			if(OnDataLoaded != null) {
				OnDataLoaded(www.data);	
			} else {
				trace ("IO.OnDataLoaded" + " = null");
			}
		}
		else 
		{
			trace("WaitForIORequest.ERROR." + www.error);
			state = State.error;
			
			if(OnDataLoadedError != null) {
				OnDataLoadedError(www.error);
			}
		}
		
		
	}
	private void trace(string txt)
	{
		print("IO."+txt);
	}
	
}
