/*
 * Starts the app. Awake takes a locale from the page address and then sets one from the Android
 * system locale. Start waits two seconds and then has Storage load the language, and when Storage
 * raises either its loaded event or its error event, initTheRest opens the first view chosen by
 * startEvent. Until then Update keeps a server-connect progress message on the HUD, and every
 * frame it copies three inspector flags into Settings.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class MainControl : MonoBehaviour {

	private static MainControl me;
	public StartEvent startEvent;
	public Setup setup;
	public string					o_											= "________________";
	public string					o__											= "________________";
	public string					o___										= "________________";
	/// <summary>
	/// Update copies these three flags into Settings every frame, so a change at runtime takes
	/// effect on the next frame.
	/// </summary>
	public bool						sendClicksViaOSC							= true;
	public bool						useOSCKinect								= true;
	public bool						useLocalHost								= true;
	public bool						sendArduinoViaOSC							= true;
	/// <summary>
	/// Awake overwrites both: isNexus becomes true and isStandalone false.
	/// </summary>
	private bool					isNexus										= false;
	private bool					isStandalone								= true;
	public string					lanreria										= "________________";
	/// <summary>
	/// These three values go to the track builder used for the Keyvisual start event.
	/// </summary>
	public Transform				C4D_PathCloneParent;
	public float					C4D_PathScale 								= 1000;
	public int						C4D_PathNth 								= 1;
	
	/// <summary>
	/// Selects the view initTheRest opens once loading ends; Home and any unlisted value lead to
	/// VIEW_0_HOME.
	/// </summary>
	public enum StartEvent {
		Home, Race, QuickStart, QuickPreview, Create, Challenge, Keyvisual, Demo, Engine
	}
	
	public enum Setup {
		Real, Macbook, Mobile
	}

	enum State {
		idle, loadLang
	};
	/// <summary>
	/// Holds loadLang from init until initTheRest runs; Update shows the connect message only in
	/// that state.
	/// </summary>
	State state;
	/// <summary>
	/// Set in initTheRest; SetLocaleXCode reloads the language only once this is true.
	/// </summary>
	private bool initialized;
	
	// android locale bugfix
	string androidLocale = string.Empty ;
	
	// Use this for initialization
	void Awake () {
        // A "country=" parameter in the page address sets the locale from the five characters
        // after it, for example "...?country=fr_fr" gives "fr_fr"; fewer than five give what there is.
        if (Application.absoluteURL.Contains("country=")) {
            string country = Application.absoluteURL.Substring(Application.absoluteURL.IndexOf("country=")+8);
            Storage.SetLocale(country.Substring(0, Mathf.Min(5, country.Length)).ToLower());
        }
	
		me = this;
		// android locale bugfix
		AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject resources = activity.Call<AndroidJavaObject>("getResources") ;
		AndroidJavaObject configuration = resources.Call<AndroidJavaObject>("getConfiguration");
		AndroidJavaObject locale = configuration.Get<AndroidJavaObject>("locale");
		string androidLocale = locale.Call<string>("toString");
		
		// Java's Locale.toString gives forms such as en_US, and the part after the underscore is
		// lowercased to the country code. A locale with no underscore leaves the country empty,
		// which maps to en_en.
		string[] parts = androidLocale.Split('_');
		string androidCountry = string.Empty;
		
		this.androidLocale = androidLocale;
		
		if(parts.Length > 1) {
			androidCountry = parts[1].ToLower();
		}
		SetLocaleXCode(androidCountry);

		isNexus = true;
		isStandalone = false;
	}
	
	// Use this for initialization
	void Start () {
		StartCoroutine(WaitThenInit());
	}
	
	/// <summary>
	/// Waits two seconds before starting the language load.
	/// </summary>
	IEnumerator WaitThenInit() {
		yield return new WaitForSeconds(2);
		init();
	}
	
	/// <summary>
	/// Every branch calls Storage.SetLocale, so this replaces any locale set before it; "FR", for
	/// example, lowercases to "fr" and sets fr_fr. Before initialization it only records the locale
	/// for init to load, and afterwards it also reloads the language.
	/// </summary>
	public void SetLocaleXCode(string _xcodeLocale){
		print("###########");
		print ("_xcodeLocale: "+_xcodeLocale);
		switch(_xcodeLocale.ToLower()){
		case "fr": Storage.SetLocale ("fr_fr"); break;
		case "pl": Storage.SetLocale ("pl_pl"); break;
		case "it": Storage.SetLocale ("it_it"); break;
		case "es": Storage.SetLocale ("es_es"); break;
		case "nl": Storage.SetLocale ("nl_nl"); break;
		case "at": Storage.SetLocale ("at_de"); break;
		default: Storage.SetLocale ("en_en");
			break;
		}
		if(initialized) {
			Storage.SetLocaleAndLoadLanguage(Storage.GetLocale());
		}
	}
	
	
	public void init() {
		state = State.loadLang;
		
		// Both the success and the error event lead to initTheRest, so startup goes on even when
		// the language fails. The handlers are attached before the load starts, so an event raised
		// during that call still arrives.
		Storage.OnLangLoadedEvent += initTheRest;
		Storage.OnLangLoadedErrorEvent += initTheRest;
		Storage.SetLocaleAndLoadLanguage(Storage.GetLocale());

	}
	
	public void initTheRest() {
		
		initialized = true;
		state = State.idle;
		// Removing both handlers keeps a later reload from SetLocaleXCode from running the
		// start-view logic again.
		Storage.OnLangLoadedEvent -= initTheRest;
		Storage.OnLangLoadedErrorEvent -= initTheRest;
		
		print("MainControl.init()");
		switch(startEvent) {
		case StartEvent.Create:
			ViewControl.ShowView(Def.VIEW_2_CREATE);
			break;
		case StartEvent.Race:
			ViewControl.ShowView(Def.VIEW_1_RACE);
			break;
		case StartEvent.Challenge:
			ViewControl.ShowView(Def.VIEW_3_CHALLENGE);
			break;
		case StartEvent.Demo:
			ViewControl.ShowView(Def.VIEW_6_PAUSEMODE);
			break;
		case StartEvent.Engine:
			ViewControl.ShowView(Def.VIEW_9_DEBUGENGINE);
			break;
		case StartEvent.QuickStart:
			// Builds a bare Track with a fixed ID in preview mode instead of loading one.
			View.currentTrack = new Track();
			View.currentTrack.trackID = 152;
			View.viewMode = View.ViewMode.PREVIEW;
			print(View.currentTrack.trackName);
			ViewControl.ShowView(Def.VIEW_ENGINE);
			break;
		case StartEvent.QuickPreview:
			View.currentTrack = Storage.CreateRandomTrack();
			ViewControl.ShowView(Def.VIEW_ENGINE);
			Engine.StartPreview(View.currentTrack);
			break;
		case StartEvent.Keyvisual:
			// The random track is replaced at once by one built from the path clone parent, scale
			// and nth value.
			View.currentTrack = Storage.CreateRandomTrack();
			View.currentTrack = Storage.CreateEricsTrack(C4D_PathCloneParent, C4D_PathScale, C4D_PathNth);
			ViewControl.ShowView(Def.VIEW_ENGINE);
			Engine.StartPreview(View.currentTrack);
			break;
		case StartEvent.Home:
		default:
			ViewControl.ShowView(Def.VIEW_0_HOME);
			break;
		}
	}
	
	public void OnGUI() {
	}
	
	// Update is called once per frame
	void Update () {
		if(state == State.loadLang) {
			CEngineHUD.SetProgress(Dict.GetHead(Def.HEAD_SERVER_CONNECT), 0, string.Empty);
		}
		
		Settings.useOSCKinect = useOSCKinect;
		Settings.sendClicksViaOSC = sendClicksViaOSC;
		Settings.sendArduinoViaOSC = sendArduinoViaOSC;
	}
	
	void trace(string txt) {
		print("MainControl." + txt);
	}
}
