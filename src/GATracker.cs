/*
 * Holds tracker settings, shared request headers, per-session request parameters and a queue of
 * pending request hashtables.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GATracker {

	public string propertyID;
	public string defaultURL;
	
	public Hashtable GArequestHeaders;
	public Hashtable sessionRequestParams = new Hashtable();
	
	public Queue<Hashtable> requestQueue = new Queue<Hashtable>();
}
