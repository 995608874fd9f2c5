/*
 * Turns server JSON into game objects. The player record and current-track stats are written
 * straight into Storage.player and View.currentTrack; score, challenge and track lists and single
 * tracks come back as new objects. Methods taking a string parse it with SimpleJSON first, while
 * those taking a node expect it already parsed. List parsers read a top-level array, or the
 * trackList child for tracks, and copy a fixed set of fields from each entry.
 */
using UnityEngine;


public class Parser {
	
	
	public static void parseAndUpdatePlayer(SimpleJSON.JSONNode N){
	
		
		// Nothing is written unless a player object is present; then every listed field is
		// overwritten.
		if(N != null && N["player"] != null){
			
			Storage.player.vorname = (string) N["player"]["vorname"];
			Storage.player.nachname =	(string)N["player"]["nachname"];
			Storage.player.playerName = (string) N["player"]["playerName"];
			Storage.player.facebookID = (string) N["player"]["fbid"];
			// The market value fills both country and lang.
			Storage.player.country = (string) N["player"]["market"];
			Storage.player.lang = (string) N["player"]["market"];
			Storage.player.email =  (string) N["player"]["email"];
			
			// Flags arrive as numbers; any value above zero counts as true.
			Storage.player.isRegistered = N["player"]["tandc"].AsInt > 0;
			Storage.player.wantsNewsletter = N["player"]["newsletter"].AsInt > 0;
			
			
			Storage.player.publishedTracks = N["player"]["tr"].AsInt;
			Storage.player.racesOnMyTracks = N["player"]["rt"].AsInt;
			Storage.player.drivenRaces = N["player"]["dr"].AsInt;
			Storage.player.wonChallenges = N["player"]["wc"].AsInt;
			
			Storage.player.publishedTracksScore = N["player"]["trp"].AsInt;
			Storage.player.racesOnMyTracksScore = N["player"]["rtp"].AsInt;
			Storage.player.drivenRacesScore = N["player"]["drp"].AsInt;
			Storage.player.wonChallengesScore = N["player"]["wcp"].AsInt;
			
			Storage.player.rankInternational = N["player"]["intrank"].AsInt;
			Storage.player.rankNational = N["player"]["rank"].AsInt;
			Debug.Log("ParsePlayer OK!");
		}else{
			Debug.Log("ParsePlayer NO DATA Error!!!");
		}
	}
	
	public static void parseAndUpdateTrackScorePerPlayerInCurrentTrack(SimpleJSON.JSONNode N){
		// Expects the stats under trackScoreForPlayer. Each field is overwritten only when
		// present, so missing ones keep the current track's earlier values.
		N = N["trackScoreForPlayer"];
		if(N["yourRank"] != null){
			View.currentTrack.yourRank = N["yourRank"].AsInt;
		}
		if(N["yourBestTime"] != null){
			View.currentTrack.playerTimeMS = N["yourBestTime"].AsInt;
		}
		if(N["bestTime"] != null){
			View.currentTrack.bestTime = N["bestTime"].AsInt;
		}
		if(N["racesOnTrack"] != null){
			View.currentTrack.numRaces = N["racesOnTrack"].AsInt;
		}
	}
	
	/// <summary>
	/// Entries carry timems here, while ParseScoreList reads score instead; otherwise the two work
	/// the same way.
	/// </summary>
	public static ScoreList ParseTrackScoreList(string wwwData) {
		
		Debug.Log("Parser.ParseTrackScoreList");
		
		ScoreList scores = new ScoreList();
		
		SimpleJSON.JSONNode N = SimpleJSON.JSON.Parse(wwwData);
		
		// Each array element becomes one Score, added in server order.
		for(int i = 0; i < N.Count ; i++)
		{
			SimpleJSON.JSONNode score = N[i]; 
			Score theScore = new Score();
			theScore.playerName = score["playerName"];
			theScore.fbid = score["fbid"];
			theScore.rank = score["rank"].AsInt;
			theScore.timems = score["timems"].AsInt;
			scores.AddScore(theScore);
		}
		return scores;
	}
	
	public static ScoreList ParseScoreList(string wwwData) {
		
		Debug.Log("Parser.ParseScoreList");
		
		ScoreList scores = new ScoreList();
		
		SimpleJSON.JSONNode N = SimpleJSON.JSON.Parse(wwwData);
		
		for(int i = 0; i < N.Count ; i++)
		{
			SimpleJSON.JSONNode score = N[i]; 
			Score theScore = new Score();
			theScore.playerName = score["playerName"];
			theScore.fbid = score["fbid"];
			theScore.rank = score["rank"].AsInt;
			theScore.score = score["score"].AsInt;
			scores.AddScore(theScore);
		}
		return scores;
	}
	
	public static ChallengeList ParseChallengeList(string wwwData) {
		
		
		Debug.Log("Parser.ParseChallengeList");
		ChallengeList challenges = new ChallengeList();
		
		SimpleJSON.JSONNode N = SimpleJSON.JSON.Parse(wwwData);
		
		for(int i = 0; i < N.Count ; i++)
		{
			
			SimpleJSON.JSONNode c = N[i]; 
			Challenge challenge = new Challenge();
			challenge.trackID = c["trackID"].AsInt;
			challenge.trackName = c["trackName"];
			challenge.challengerName = c["challengerName"];
			challenge.fbid = c["fbid"];
			challenge.timems = c["timems"].AsInt;
			challenge.myTimeInMs = c["mytimems"].AsInt;
			
			
			// A missing name and the literal text "null" both become "Untitled"; a missing
			// challenger name becomes "Unnamed".
			if(challenge.trackName == null)
			{
				challenge.trackName = "Untitled";
			}
			
			if(challenge.trackName == "null")
			{
				challenge.trackName = "Untitled";
			}
			
			if(challenge.challengerName == null)
			{
				challenge.challengerName = "Unnamed";
			}
			
			challenges.AddChallenge(challenge);
			
		}
		
		return challenges;
	}
	
	
	public static TrackList ParseTrackList(SimpleJSON.JSONNode retNode) {
		
		
		
		TrackList trackList = new TrackList();
		
		// Reads the trackList child of an already parsed reply; only ID and name are copied, so
		// these tracks carry no sensor data.
		SimpleJSON.JSONNode N = retNode["trackList"];
		
		Debug.Log("Parser.ParseTrackList: "+N.Count);
		for(int i = 0; i < N.Count ; i++)
		{
			
			SimpleJSON.JSONNode tr = N[i]; 
			
			Track track = new Track();
			
			track.trackID = tr["trackID"].AsInt;
			track.trackName = tr["name"];
			trackList.AddTrack(track);
		}
		
		
		return trackList;
	}
	
	/// <summary>
	/// Fills ID, name, race count, best score and the five sensor lists; creator fields and player
	/// stats are read only by the node overload.
	/// </summary>
	public static Track ParseTrack(string wwwData) {
		
		
		Track track = new Track();
		
		SimpleJSON.JSONNode N = SimpleJSON.JSON.Parse(wwwData);
		
		track.trackID = N["trackID"].AsInt;
		track.trackName = N["name"];
		track.numRaces = N["numRaces"].AsInt;
		
		Debug.Log("Parser.ParseTrack: Name: "+track.trackName+" ID: "+track.trackID+" numRaces: "+track.numRaces);
		
		track.setGyroList(N["gyro"]);
		track.setAcceList(N["acce"]);
		track.setGravList(N["grav"]);
		track.setAttiList(N["atti"]);
		track.setKinectRawList(N["kinect_raw"]);
		track.bestScore = N["bestScore"].AsInt;
		
		// Runs after all five sensor lists are set.
		track.detectKinectData();
		
		return track;
		
	}
	
	public static Track ParseTrack(SimpleJSON.JSONNode data) {
		
		Track track = new Track();
		

		
		SimpleJSON.JSONNode N = data;
		
		
		// Accepts either a reply that wraps the track in trackData or the track object itself.
		if(data["trackData"] != null)
			N = data["trackData"];
		
		//We added this stats data to track json (only if available)
		if(N["yourRank"] != null){
			track.yourRank = N["yourRank"].AsInt;
		}
		if(N["yourBestTime"] != null){
			track.playerTimeMS = N["yourBestTime"].AsInt;
		}
		if(N["bestTime"] != null){
			track.bestTime = N["bestTime"].AsInt;
		}
		
		track.trackID = N["trackID"].AsInt;
		track.trackName = N["name"];
		track.creatorName = N["creatorName"];
		track.numRaces = N["numRaces"].AsInt;
		// The creator's ID comes from the track's fbid key.
		track.creatorFBID = N["fbid"];
		
		
		Debug.Log("Parser.ParseTrack: Name: "+track.trackName+" ID: "+track.trackID+" numRaces: "+track.numRaces+"creatorFBID: "+track.creatorFBID);
		
		track.setGyroList(N["gyro"]);
		track.setAcceList(N["acce"]);
		track.setGravList(N["grav"]);
		track.setAttiList(N["atti"]);
		track.setKinectRawList(N["kinect_raw"]);
		track.bestScore = N["bestScore"].AsInt;
	
		track.detectKinectData();
		
		return track;
		
	}
}
