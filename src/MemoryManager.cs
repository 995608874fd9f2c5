/*
 * Answers memory warnings by unloading unused assets and reporting the warning, with device and
 * player details, through IOc.saveError.
 */
using System;
using UnityEngine;

public class MemoryManager : MonoBehaviour
{
	
	private float lastSentTimestamp = 0.0f;
	
	// Use this for initialization
	void Start () {
	 
	}
		
	// Update is called once per frame
	void Update () {
	 
	}
	
	public void ReceivedMemoryWarning(string message)
	{
		Resources.UnloadUnusedAssets();
		// A warning within one second of the previous one is not reported but still moves the
		// window, so a steady stream of warnings less than a second apart sends only the first.
		if(Time.realtimeSinceStartup - lastSentTimestamp < 1.0f){
			lastSentTimestamp = Time.realtimeSinceStartup;
			return;
		}
		
		lastSentTimestamp = Time.realtimeSinceStartup;
		Debug.Log("Yes, we are in trouble, Sir! Calling for assistance!");

		IOc.saveError("Memory Warning",   ""+SystemInfo.deviceModel+" "+message+"bytes user: "+Storage.player.facebookID+" "+Storage.player.vorname+" "+Storage.player.nachname+" add history!!!" );

	}
		
}
