/*
 * Loads one track by posting cmd and trackID form fields to a fixed URL. Having no MonoBehaviour
 * of its own, it runs its wait coroutine on the IO singleton, which must already exist. Both the
 * reply text and any error text go to OnDataLoaded.
 */
using UnityEngine;
using System.Collections;

public class IO_Test {

	private string ioURL = "http://www.studio.example/dev/game/connect/io.php";
	private string command = string.Empty;
	public const string LOAD_TRACK = "loadTrack";
	public const string LOAD_ALL_TRACKS = "loadAllTracks";
	public const string LOAD_USER_TRACKS = "loadUserTracks";

	public event System.Action<string> OnDataLoaded;
	public event System.Action<string> OnDataLoadedError;


	public void loadTrackByID(int trackID, System.Action<string> callback) {
		this.OnDataLoaded = callback;
		this.command = LOAD_ALL_TRACKS;
		WWWForm form = new WWWForm();
		form.AddField("cmd", LOAD_TRACK);
		form.AddField("trackID", trackID);
		WWW www = new WWW(this.ioURL, form);
		Debug.Log("IO_Test.loadTrackByID");
		// GetInstance returns null if no IO object has run Awake, and this line then throws.
		IO.GetInstance().StartCoroutine(WaitForIORequest(www));
	}

	private IEnumerator WaitForIORequest(WWW www) {
		Debug.Log("IO_Test.yield");
		yield return www;
		Debug.Log("IO_Test.yieldAfter");
		if (www.error == null)
		{
			if (this.OnDataLoaded != null) {
				this.OnDataLoaded(www.data);
			}
		}
		else 
		{
			// Error text reaches the same callback as data; OnDataLoadedError is never raised in
			// this class.
			if (this.OnDataLoaded != null) {
				this.OnDataLoaded(www.error);
			}
		}
	}
}
