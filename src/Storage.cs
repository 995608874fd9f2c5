/*
 * Persistent singleton that talks to the game server and reports results through static events.
 * Each request method fills a string dictionary whose cmd entry names the server command, then
 * sends it with IOc.SendEncryptedDict along with a private instance callback. That callback parses
 * the reply with Parser and raises the matching event, so callers subscribe before requesting. The
 * last loaded track list is kept in trackList for the random, previous and next lookups. Language
 * loading is a chain of language JSON followed by sweepstake JSON; only the final step raises
 * OnLangLoadedEvent or OnLangLoadedErrorEvent.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using SimpleJSON;

public class Storage : MonoBehaviour
{
	/// <summary>
	/// Set only by the surviving first instance; every static method that dereferences me needs
	/// that Awake to have run.
	/// </summary>
	private static Storage me;
	/// <summary>
	/// Incremented on every Awake, including duplicates that destroy themselves, so it never goes
	/// back down.
	/// </summary>
	private static int numInstances = 0;
	/// <summary>
	/// Replaced by each track-list reply. It is null until the first reply arrives, so
	/// GetLastTrack, GetTrackList, GetPrevTrackID, GetNextTrackID and LoadPrevTrack/LoadNextTrack
	/// throw or return null before then.
	/// </summary>
	private TrackList trackList;
	
	/// <summary>
	/// Shared by all request methods, which read its facebookID and profile fields into outgoing
	/// requests.
	/// </summary>
	public static Player player;
	
	public static event Action OnLangLoadedEvent;
	public static event Action OnLangLoadedErrorEvent;
	public static event Action<Track> OnTrackLoadedEvent;
	public static event Action<int> OnTrackSavedEvent;
	public static event Action<string> OnScoreSavedEvent;
	public static event Action OnTrackImageSavedEvent;
	public static event Action OnTNCSavedEvent;
	public static event Action<TrackList> OnTrackListLoadedEvent;
	public static event Action<ScoreList> OnScoreListLoadedEvent;
	public static event Action<ScoreList> OnTrackScoreListLoadedEvent;
	
	public static event Action OnTrackLoadedErrorEvent;
	
	public static event Action<ChallengeList> OnChallengeListLoadedEvent;

	private static string locale = "en_en"; //initial set is played if no setlocale was called and only loadlanguage has been called
	
	
	
	void Awake()
	{	
		// Only the first instance makes the shared player, so a later copy that destroys itself
		// keeps the login and profile.
		if(numInstances == 0)
			player = new Player();
		
		numInstances++;

		// A copy created after the first, for example when a scene holding another Storage loads
		// while the original survives, destroys its game object and returns before touching me.
		if(numInstances > 1)
		{
			Destroy(gameObject);
			return;
		}
		
		DontDestroyOnLoad (transform.gameObject);
		me = this;
	}

	public static void Init()
	{
	}	

	public static Track GetLastTrack()
	{
		return me.trackList.getLastTrack();
	}
	
	public static TrackList GetTrackList()
	{
		return me.trackList;
	}
	
	public static void GetTrackList(int index, int numlines) {
	}

	/// <summary>
	/// Random.Range with int arguments excludes the upper bound, so a list of 5 tracks yields an
	/// index from 0 to 4. With no list, or an empty one, a freshly randomized track is returned
	/// instead.
	/// </summary>
	public static Track GetRandomTrack()
	{
		if(me.trackList!=null && me.trackList.Length()>0)
		{
			return me.trackList.getTrack(UnityEngine.Random.Range(0,me.trackList.Length()));
		}
			
		return CreateRandomTrack();	
	}
	
	public static Track CreateRandomTrack()
	{
		Track t = new Track();
		t.randomize();
		return t;
	}
	
	/// <summary>
	/// Samples every nth child of cloner in child order and stores each world position multiplied
	/// by scale as a raw point. With 10 children and nth 3 it takes children 0, 3, 6 and 9. nth
	/// must be at least 1 for the loop to advance.
	/// </summary>
	public static Track CreateEricsTrack(Transform cloner, float scale, int nth)
	{			

		Track t = new Track();
		t.isKinectData = true;
		int childCount = cloner.GetChildCount();
		for (int i=0; i<childCount; i+=nth){
			Transform child = cloner.GetChild(i);
            t.kinectRawList.Add(child.position*scale);
            print(i+" : "+child.position);
		}
			
		
		return t;	
	}
	
	//
	// TrackImage
	//
	
	public static string GetTrackImagePath(int trackID)
	{
		// The file name is the track ID plus .jpg, appended to IOc's image path; for ID 42 the
		// result ends in 42.jpg.
		return IOc.GetImagePath () + trackID + ".jpg";
	}
	
	//
	// Scores/Players
	//
	
	public static void SaveScoreAndCall(Score s, Action<string> callback)
	{
		StatusControl.SetText("Storage.SaveScore");
		
		// Plain assignment replaces any other subscribers with this one callback. onScoreSaved
		// clears it after firing, so each save notifies only the caller that started it.
		OnScoreSavedEvent = callback;
		Dictionary<string, string> m = new Dictionary<string, string>();
		m.Add("cmd", "saveScore");
		m.Add("fbid", player.facebookID);
		m.Add("accesstoken", FacebookMobileConnector.getAccessToken());
		m.Add("score", s.score.ToString());
		m.Add("trackID", s.trackID.ToString());
		m.Add("timems", s.timems.ToString());
		// A random int from 0 up to but not including 2147483645, turned into text by string
		// concatenation.
		m.Add("uni", "" + UnityEngine.Random.Range(0, 2147483645));
		IOc.SendEncryptedDict(m, me.onScoreSaved);
	}
	
	
	private void onScoreSaved(string result)
	{
		StatusControl.SetText("Storage.onScoreSaved."+result);
		
		trace("onScoreSaved."+result);

		// One reply updates both the player profile and the current track's per-player score
		// before the callback runs, so the callback already sees the updated data.
		JSONNode json = JSON.Parse(result);

		Parser.parseAndUpdatePlayer(json);
		Parser.parseAndUpdateTrackScorePerPlayerInCurrentTrack(json);

		if(OnScoreSavedEvent!=null)
			OnScoreSavedEvent(result);
			
		OnScoreSavedEvent = null;
	}
	
	
	public static void LoadScores(int _start, int _range, bool international)
	{
		StatusControl.SetText("Storage.loadScores");
		
		// The leaderboard type is the current locale unless international is set. With locale
		// fr_fr and international false, the request asks for type fr_fr.
		String type = locale;
		if(international)
		{
			type = "international";
		}
		
		Dictionary<string, string> m = new Dictionary<string, string>();
		m.Add("cmd", "loadScore");
		m.Add("start", _start+"");
		m.Add("count", _range+"");
		m.Add("type", type);
		IOc.SendEncryptedDict(m, me.onScoresLoaded);
	}
	
	
	private void onScoresLoaded(string wwwData)
	{
		StatusControl.SetText("Storage.onScoresLoaded");

		ScoreList sl = Parser.ParseScoreList(wwwData);
		if(OnScoreListLoadedEvent!=null)
			OnScoreListLoadedEvent(sl);
	}
	
	//
	// Challenges
	//
	
	public static void LoadChallenges(int _start, int _range, bool openChallenges)
	{
		// Only true selects open challenges; false requests past ones.
		string challengeType = "past";
		
		if (openChallenges == true)
		{
			challengeType = "open";
		}
		
		StatusControl.SetText("Storage.loadChallenges");
		
		Dictionary<string, string> m = new Dictionary<string, string>();
		m.Add("cmd", "loadChallenges");
		m.Add("fbid", "" + player.facebookID);
		m.Add("start", _start+"");
		m.Add("count", _range+"");
		m.Add("type", challengeType);	
		IOc.SendEncryptedDict(m, me.onChallengesLoaded);
	}
	
	
	private void onChallengesLoaded(string wwwData)
	{
		StatusControl.SetText("Storage.onChallengesLoaded");
		
		ChallengeList cl = Parser.ParseChallengeList(wwwData);
		if(OnChallengeListLoadedEvent!=null)
			OnChallengeListLoadedEvent(cl);
	}

	//
	// Track/Droplets/Lines
	//


	public static void LoadTrackList(int _start, int _range, bool myTracks)
	{
		// Both branches reply to onTrackListLoaded. The user branch sends loadTrackListByUser with
		// the player's facebookID; the other sends loadTrackList with only the paging values.
		if (myTracks)
		{
			StatusControl.SetText("Storage.loadTrackListByUser");
			
			Dictionary<string, string> m = new Dictionary<string, string>();
			m.Add("cmd", "loadTrackListByUser");
			m.Add("start", _start+"");
			m.Add("count", _range+"");		
			m.Add("fbid", "" + player.facebookID);
			IOc.SendEncryptedDict(m, me.onTrackListLoaded);
			
		}
		else
		{
			StatusControl.SetText("Storage.loadTrackList");
			
			Dictionary<string, string> m = new Dictionary<string, string>();
			m.Add("cmd", "loadTrackList");
			m.Add("start", _start+"");
			m.Add("count", _range+"");		
			IOc.SendEncryptedDict(m, me.onTrackListLoaded);
		}
	}
	
	/// <summary>
	/// Unlike LoadTrackList, this chooses own or all tracks with a type of my or all on the single
	/// loadTrackList command. It also lands in onTrackListLoaded and replaces trackList.
	/// </summary>
	public static void LoadTrackListPaged(int index, int lines, bool myTracks)
	{
		String type = "all";
		if (myTracks == true)
		{
			type = "my";
		}
		
		StatusControl.SetText("Storage.loadTrackListPaged");
		
		Dictionary<string, string> m = new Dictionary<string, string>();
		m.Add("cmd", "loadTrackList");
		m.Add("start", index.ToString());
		m.Add("count", lines.ToString());
		m.Add("type", type);
		IOc.SendEncryptedDict(m, me.onTrackListLoaded);
	}


	private void onTrackListLoaded(string wwwData)
	{
		StatusControl.SetText("Storage.onTrackListLoaded");
		
		JSONNode result = JSON.Parse(wwwData);
		
		// Overwrites the stored list, so the random, previous and next lookups always work on the
		// most recently loaded page.
		trackList = Parser.ParseTrackList(result);
		print ("trackList.Count."+trackList.trackList.Count);
		if(OnTrackListLoadedEvent!=null)
			OnTrackListLoadedEvent(trackList);
	}
	
	public static void LoadTrackScores(int trackID, int _start, int _range)
	{
		StatusControl.SetText("Storage.LoadTrackScores");
	
		Dictionary<string, string> m = new Dictionary<string, string>();
		m.Add("cmd", "loadTrackScore");
		m.Add("start", _start+"");
		m.Add("count", _range+"");
		m.Add("track", ""+trackID);
		IOc.SendEncryptedDict(m, me.onTrackScoresLoaded);
	}
	
	
	private void onTrackScoresLoaded(string wwwData)
	{
		StatusControl.SetText("Storage.onTrackScoresLoaded");
		
		ScoreList sl = Parser.ParseTrackScoreList(wwwData);
		if(OnTrackScoreListLoadedEvent!=null)
			OnTrackScoreListLoadedEvent(sl);
	}
	
	
	public static void LoadTrack(int trackID)
	{
		StatusControl.SetText("Storage.loadTrack");
		
		string fbid = "-1";
		// When there is no player, -1 is sent as fbid.
		if(player != null)
		{
			fbid = player.facebookID;
		}
		
		me.trace("LoadTrack."+trackID);
		Dictionary<string, string> m = new Dictionary<string, string>();
		m.Add("cmd", "loadTrack");
		m.Add("trackID", trackID.ToString());
		m.Add("fbid", fbid);
		IOc.SendEncryptedDict(m, me.onTrackLoaded);
	}	
	
	public static void LoadDemoTrack(int trackID)
	{
		StatusControl.SetText("Storage.loadDemoTrack");
		
		me.trace("LoadDemoTrack."+trackID);
		
		// Reads a bundled JSON resource and feeds it through onTrackLoaded, so listeners receive
		// OnTrackLoadedEvent exactly as for a server track. If the resource is missing, no event
		// is raised.
		TextAsset textAsset = Resources.Load("demo/track152-json") as TextAsset;
		if(textAsset!=null)
			me.onTrackLoaded(textAsset.text);
	}	

	public static int GetPrevTrackID(int trackID)
	{
		return me.trackList.findPrevTrackID( trackID );
	}
	
	public static int GetNextTrackID(int trackID)
	{
		return me.trackList.findNextTrackID( trackID );
	}
    
	public static void LoadPrevTrack(int trackID)
	{
		StatusControl.SetText("Storage.loadPrevTrack."+trackID);
		
		// Resolves the neighbouring ID from the stored trackList and requests that track from the
		// server; the result arrives through OnTrackLoadedEvent.
		int prevTrackID = me.trackList.findPrevTrackID( trackID );
		int nextTrackID = me.trackList.findNextTrackID( trackID );
		LoadTrack(prevTrackID);
	}

	public static void LoadNextTrack(int trackID)
	{
		StatusControl.SetText("Storage.loadNextTrack");
		
		int prevTrackID = me.trackList.findPrevTrackID( trackID );
		int nextTrackID = me.trackList.findNextTrackID( trackID );
		LoadTrack(nextTrackID);
	}

	private void onTrackLoaded(string wwwData)
	{
		StatusControl.SetText("Storage.onTrackLoaded");
		
		JSONNode result = JSON.Parse(wwwData);
		
		Track track = Parser.ParseTrack(result);

		if(OnTrackLoadedEvent!=null)
			OnTrackLoadedEvent(track);
	}



	public static void SaveTrackAndCall(Track t, Action<int> callback)
	{
		print ("Storage.SaveTrack.Start");
		
		// As in SaveScoreAndCall, this replaces all subscribers with the given callback. Here it
		// is not cleared after the reply, so it stays subscribed.
		OnTrackSavedEvent = callback;
		
		List<string> points = new List<string>();
		List<string> angles = new List<string>();
		List<string> attids = new List<string>();
		List<string> attiSList = new List<string>();
		List<string> kinectRawSList = new List<string>();
		
		int i;

		string attiStr;
		for(i=0; i<t.attiList.Count; i++)
		{						
			Quaternion v = t.attiList[i];
			// G5 keeps five significant digits per component, giving strings such as (0.70711, 0,
			// 0, 0.70711).
			attiStr = v.ToString("G5");
			attiSList.Add( attiStr );			
		}			

		
		print ("Storage.SaveTrack.Step2");

		
		string kinectRawStr;
		for(i=0; i<t.kinectRawList.Count; i++)
		{
			Vector3 v = t.kinectRawList[i];
			kinectRawStr = v.ToString("G5");
			kinectRawSList.Add( kinectRawStr );			
		}			
	
		Dictionary<string, string> m = new Dictionary<string, string>();
		m.Add("cmd", "saveTrack");
		m.Add("fbid", player.facebookID);
		m.Add("name", t.trackName);
		m.Add("desc", "numLines: "+ points.Count);
		// Each list is flattened into one field with a semicolon after every entry, which keeps
		// entries apart even though each component string contains commas.
		m.Add("attiSList", convertToString(attiSList) );
		m.Add("kinectRawSList", convertToString(kinectRawSList) );
		IOc.SendEncryptedDict(m, me.onTrackSaved);
		
		print ("Storage.SaveTrack.FuncFinished");
	}
	
	
	private void onTrackSaved(string result)
	{
		print ("Storage.SaveTrack.onTrackSaved");
		
		trace ("onTrackSaved."+result);
		
		// The reply must be the bare numeric track ID. int.Parse throws a FormatException on
		// anything else, and then the track is not renamed and the event is not raised.
		int trackID = int.Parse(result);
		
		// The current track is renamed from the player's nachname and the new ID; nachname X and
		// ID 42 give X#42.
		View.currentTrack.trackName = player.nachname + "#" + trackID;
		
		if(OnTrackSavedEvent!=null)
			OnTrackSavedEvent(trackID);
	}	
	
	
	public static void SaveTrackImageAndCall(Track t, Action callback)
	{	
		
		me.trace("Storage.SaveTrackImage");
		CEngineHUD.Log("Storage", "SaveTrackImage");
		
		OnTrackImageSavedEvent = callback;
		
		// IO performs the upload and passes the reply text to onTrackImageSaved.
		IO.GetInstance().SaveTrackImageAndCall(t.trackID, me.onTrackImageSaved);
	}
	
	
	private void onTrackImageSaved(string result)
	{		
		StatusControl.SetText("Storage.onTrackImageSaved."+result);
		
		CEngineHUD.Log("Storage", "onTrackImageSaved");
		
		trace("onTrackImageSaved."+result);
		
		//try to publish on facebook
		if(player.publishedTracks <= 3)
		{
			// Runs only while publishedTracks is 3 or less, so counts 0 through 3 trigger the
			// silent post of the current track.
			FacebookMobileConnector.postTrackSilent(View.currentTrack.trackID);
		}
		
		if(OnTrackImageSavedEvent!=null)
			OnTrackImageSavedEvent();	
	}



	public static void saveTermsAndConditionsAndNewsletter(bool termsAndConditions, bool newsletter)
	{
		Dictionary<string, string> m = new Dictionary<string, string>();
		m.Add("cmd", "saveTCandN");
		
		// Sends the profile name and email fields together with the values the user typed in. Both
		// flags are sent as 1 or 0.
		m.Add("market", player.country);
		m.Add("fbid", player.facebookID);
		
		m.Add("fbfirstname", player.vorname);
		m.Add("fblastname", player.nachname);
		m.Add("fbemail", player.email);
		
		m.Add("user_first_name", player.enteredVorname);
		m.Add("user_last_name", player.enteredNachname);
		m.Add("user_email", player.enteredEmail);
		
		m.Add("tandc", termsAndConditions?"1":"0");
		m.Add("newsletter", newsletter?"1":"0");
		IOc.SendEncryptedDict(m, me.onTCNSaved);
	}
	
	public static void debugDeleteTandCandNewsletter(bool termsAndConditions, bool newsletter)
	{
		Dictionary<string, string> m = new Dictionary<string, string>();
		m.Add("cmd", "delTCandN");
		m.Add("fbid", player.facebookID);
		
		m.Add("tandc", termsAndConditions?"1":"0");
		m.Add("newsletter", newsletter?"1":"0");
		// Reuses onTCNSaved, so a delete also refreshes the player from the reply and raises
		// OnTNCSavedEvent.
		IOc.SendEncryptedDict(m, me.onTCNSaved);
	}
		
	private void onTCNSaved(string jsonreply)
	{
		print ("Storage.onTCNSaved");

		JSONNode result = JSON.Parse(jsonreply);
		
		Parser.parseAndUpdatePlayer(result);
		
		if(OnTNCSavedEvent!=null)
			OnTNCSavedEvent();
	}
	


	public static bool isInternationalVersion()
	{
		// Only en_en counts as international. An unsupported locale given to SetLocale keeps its
		// own value here and so returns false, even though it receives the en_en trackers.
		if(locale=="en_en")
			return true;
		
		return false;
	}
	
	public static void SetLocale(string _lang)
	{
		locale = _lang;

		GoogleAnalytics.clearTrackerList();

		switch(locale) 
		{
			case "fr_fr": //French
				GoogleAnalytics.addTracker("UA-GLOBAL-PLACEHOLDER", "www.carbrand.example/fr/");//eu global
				GoogleAnalytics.addTracker("UA-FR-PLACEHOLDER", "www.carbrand.example/fr/");//country local
				break;
				
			case "pl_pl": //Polish
				GoogleAnalytics.addTracker("UA-GLOBAL-PLACEHOLDER", "www.carbrand.example/pl/");
				GoogleAnalytics.addTracker("UA-PL-PLACEHOLDER", "www.carbrand.example/pl/");
				break;
			
			case "it_it": //Italian
				GoogleAnalytics.addTracker("UA-GLOBAL-PLACEHOLDER", "www.carbrand.example/it/");
				GoogleAnalytics.addTracker("UA-IT-PLACEHOLDER", "www.carbrand.example/it/");
				break;
				
			case "es_es": //Spain
				GoogleAnalytics.addTracker("UA-GLOBAL-PLACEHOLDER", "www.carbrand.example/es/");
				GoogleAnalytics.addTracker("UA-ES-PLACEHOLDER", "www.carbrand.example/es/");
				break;
				
			case "nl_nl": //Dutch
				GoogleAnalytics.addTracker("UA-GLOBAL-PLACEHOLDER", "www.carbrand.example/nl/");
				GoogleAnalytics.addTracker("UA-NL-PLACEHOLDER", "www.carbrand.example/nl/");
				break;
				
			case "at_de": //German Austria
				GoogleAnalytics.addTracker("UA-GLOBAL-PLACEHOLDER", "www.carbrand.example/at/");
				GoogleAnalytics.addTracker("UA-AT-PLACEHOLDER", "www.carbrand.example/at/");
				break;
				
			case "en_en": //English (US/EU)
				GoogleAnalytics.addTracker("UA-GLOBAL-PLACEHOLDER", "www.carbrand.example/eu/");
				GoogleAnalytics.addTracker("UA-EU-PLACEHOLDER", "www.carbrand.example/eu/");
				break;
			
			// Any locale without a case gets the same two trackers as en_en after a log message,
			// while locale still holds the unmatched value.
			default:
				UnityEngine.Debug.Log("Storage.SetLocale: NO GA_TRACKER SET FOR COUNTRY!!! FALLING BACK ON INTERNATIONAL VERSION TRACKER!");	
				GoogleAnalytics.addTracker("UA-GLOBAL-PLACEHOLDER", "www.carbrand.example/eu/");
				GoogleAnalytics.addTracker("UA-EU-PLACEHOLDER", "www.carbrand.example/eu/");
			break;
		}

		// Every locale change ends by starting the mobile auto-login, including calls made from
		// SetLocaleAndLoadLanguage.
		FacebookMobileConnector.MobileAutoLogin();
	}
	
	public static string GetLocale()
	{
		return locale;
	}
	
	public static void SetLocaleAndLoadLanguage(string _lang)
	{
		print ("Storage.SetLocaleAndLoadLanguage."+_lang);
	
		// Set before any loading starts, so it is true even when the language and sweepstake
		// requests later fail.
		langInitialLoaded = true;
		SetLocale (_lang);
		
		bool langFromDisk = false;
		
		if (langFromDisk == true)
		{
			TextAsset textAsset = Resources.Load("localization/"+_lang) as TextAsset;
			if(textAsset!=null)
			{
				me.onLanguagePackageLoaded(textAsset.text); 
			}
			else
			{
				_lang = "en_en";
				SetLocale (_lang);
				TextAsset textAsset2 = Resources.Load("localization/"+_lang) as TextAsset;
				if(textAsset2!=null)
				{
					me.onLanguagePackageLoaded(textAsset2.text); 
				}
				else
				{
					me.onLanguagePackageLoadedError("");
				}
			}
		}
		else
		{
			// The handlers are both subscribed to IO's shared events and passed as direct
			// callbacks. Whichever handler runs removes both subscriptions.
			IO.OnDataLoaded += me.onLanguagePackageLoaded;
			IO.OnDataLoadedError += me.onLanguagePackageLoadedError;
			IO.GetInstance().LoadLanguageJSON(_lang, me.onLanguagePackageLoaded, me.onLanguagePackageLoadedError);
		}
	}

	private void onLanguagePackageLoaded(string result)
	{
		print ("Storage.onLanguagePackageLoaded."+result);
		Dict.setLangJSON(result);
		IO.OnDataLoaded -= me.onLanguagePackageLoaded;
		IO.OnDataLoadedError -= me.onLanguagePackageLoadedError;
		
		// Success and failure both continue to the sweepstake load. This means the language chain
		// only ends in onSweepstakePackageLoaded or in its error handler.
		LoadSweepstake(locale);
	}
	
	private void onLanguagePackageLoadedError(string result)
	{
		print ("Storage.onLanguagePackageLoadedError."+result);
		IO.OnDataLoaded -= me.onLanguagePackageLoaded;
		IO.OnDataLoadedError -= me.onLanguagePackageLoadedError;
		
		//if loading language fails, we should still try to get the sweepstake
		LoadSweepstake(locale);
	}
	
	public static bool langInitialLoaded = false;
	
	public static void LoadSweepstake(string _lang)
	{
		print ("Storage.LoadSweepStake."+_lang);	
		
		IO.OnDataLoaded += me.onSweepstakePackageLoaded;
		IO.OnDataLoadedError += me.onSweepstakePackageLoadedError;
		IO.GetInstance().LoadSweepstakeJSON(_lang, me.onSweepstakePackageLoaded, me.onSweepstakePackageLoadedError);
	}
	
	
	private void onSweepstakePackageLoaded(string result)
	{
		IO.OnDataLoaded -= me.onSweepstakePackageLoaded;
		IO.OnDataLoadedError -= me.onSweepstakePackageLoadedError;
		
		print ("Storage.onSweepstakePackageLoaded."+result);
			
		// The sweepstake JSON goes into the same Dict.setLangJSON call as the language package,
		// and OnLangLoadedEvent fires only after this second step.
		Dict.setLangJSON(result);
		
		if(OnLangLoadedEvent!=null)
			OnLangLoadedEvent();
	}
	
	private void onSweepstakePackageLoadedError(string result)
	{
		IO.OnDataLoaded -= me.onSweepstakePackageLoaded;
		IO.OnDataLoadedError -= me.onSweepstakePackageLoadedError;
		
		print ("Storage.onSweepstakePackageLoadedError."+result);
	
		if(OnLangLoadedErrorEvent!=null)
			OnLangLoadedErrorEvent();
	}
	
	
	



	private void trace(string txt)
	{
		print ("Storage."+txt);
	}
		
	static string convertToString(List<string> list)
	{
		string str = "";
		int i;
		
		for(i=0; i<list.Count; i++)
		{
			// A semicolon follows every entry, so a and b become a;b; and an empty list gives an
			// empty string.
			str+= list[i] + ";";
		}
		
		return str;
	}

    static System.Collections.Generic.Dictionary<string, int> bj;

}
