/*
 * Switches views one at a time. If a view is open, ShowView stores the requested ID and closes the
 * views, and OnViewClosed then shows the stored ID. With no view open, it frees unused assets,
 * collects garbage, logs the page name to analytics and opens each registered view whose viewID
 * matches. Views report that they have opened through OnViewOpened.
 */
using UnityEngine;
using System.Collections.Generic;

public class ViewControl : MonoBehaviour {

	public 		static 		string 						currentViewIDName 			= string.Empty;
	
	/// <summary>
	/// -99 and -1 both mean no view, since only values above -1 count as open or pending.
	/// </summary>
	private 	int 									currentViewID				= -99;
	private 	int 									nextViewID					= -99;
	private		static		ViewControl					me;
	private 	List<View>			 					views 						= new List<View>();
	private 	View 									currentView;
	private 	View 									nextView;
	private 	GUIText 								debug;

	// Use this for initialization
	void Awake () {
		me = this;
		NaviControl.OnClickEvent += OnNaviClick;
	}

	void Start () {
	}
	
	public static void RegisterView(View view) {
		// Relies on Awake having set me before any view registers.
		me.views.Add(view);
	}
	
	public static void OnTrackClick(int trackID) {
	}
	
	public static void OnNaviClick(int btnID) {
	}
	
	public static void OnWheelLeftClick() {
	}
	
	public static void OnWheelRightClick() {
	}
	
	public static void OnViewOpened(int viewID) {
		me.currentViewID = viewID;
	}
	
	public static void OnViewClosed(int viewID) {
		me.currentViewID = -1;
		if(me.nextViewID > -1) {
			ShowView(me.nextViewID);
		}
	}
	
	public static void ShowView(int viewID) {
		if(me.currentViewID > -1) {
			me.nextViewID = viewID;
			HideView(me.currentViewID);
		} else {
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
			// Clearing the pending ID stops a later OnViewClosed from reopening the same view.
			me.nextViewID = -1;
			for(int i = 0; i < me.views.Count; i ++) {
				if(me.views[i].viewID == viewID) {
					
					currentViewIDName = Dict.GetView(viewID);
					GoogleAnalytics.gtRide_track_page(currentViewIDName);
					me.views[i].open();
				}
			}
		}
	}
	
	public static void HideView(int viewID) {
		bool foundView = false;
		for(int i = 0; i < me.views.Count; i ++) {
			// Every registered view is closed, not only the matching one; the ID only decides
			// whether the missing-view message prints.
			me.views[i].close();
			if(me.views[i].viewID == viewID) {
				foundView = true;
			}
		}
		if(!foundView) {
			print("DID NOT FIND VIEW " + viewID);
		}
	}
}
