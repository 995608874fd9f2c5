using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Page tracking: Storage sets the trackers of the current locale, and ViewControl reports each
/// opened view, which sends one page hit per tracker.
/// </summary>
public static class GoogleAnalytics {

	private static List<GATracker> trackers = new List<GATracker>();

	public static void clearTrackerList() {
		trackers.Clear();
	}

	public static void addTracker(string propertyID, string url) {
		GATracker tracker = new GATracker();
		tracker.propertyID = propertyID;
		tracker.defaultURL = url;
		tracker.sessionRequestParams["v"] = 1;
		tracker.sessionRequestParams["tid"] = propertyID;
		tracker.sessionRequestParams["cid"] = 1;
		trackers.Add(tracker);
	}

	public static void gtRide_track_page(string page) {
		foreach(GATracker tracker in trackers) {
			Hashtable hit = new Hashtable(tracker.sessionRequestParams);
			hit["t"] = "pageview";
			hit["dl"] = "http://" + tracker.defaultURL;
			hit["dp"] = page;
			tracker.requestQueue.Enqueue(hit);

			while(tracker.requestQueue.Count > 0) {
				Hashtable request = tracker.requestQueue.Dequeue();
				// Keys sorted, as a Hashtable's order changes from run to run.
				ArrayList keys = new ArrayList(request.Keys);
				keys.Sort();
				string query = "";
				foreach(string key in keys) {
					query += (query.Length == 0 ? "?" : "&") + key + "=" + Uri.EscapeDataString(request[key].ToString());
				}
				new WWW("http://www.google-analytics.com/collect" + query);
			}
		}
	}
}
