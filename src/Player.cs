/// <summary>
/// Plain data record for one player profile: identifiers, names, contact and locale fields, login
/// counters and status flags, and separate entered-name and email fields, each with a placeholder
/// default. The ranking section pairs each counted activity with a score, then holds national and
/// international ranks.
/// </summary>
public class Player {

    // Detilas:
    public int playerID = 0;
    public string deviceID;
    public string facebookID = "-1";
    public string playerName = "noplayer";
    public string vorname = "noplayer";
    public string nachname = "noplayer";
    public string email = "nomail";
    public string country;
    public string lang;
    public long lastLogin;
    public long numLogins;
    public bool isRegistered = false;
    public bool wantsNewsletter = false;
    public bool isLoggedIn = false;
    public bool isInvited = false;

    public string enteredVorname = "noFirstname";
    public string enteredNachname = "noLastname";
    public string enteredEmail = "noEmail";
	
    // Ranking
    public int publishedTracks = 0;
    public int publishedTracksScore = 0;
    public int racesOnMyTracks = 0;
    public int racesOnMyTracksScore = 0;
    public int drivenRaces = 0;
    public int drivenRacesScore = 0;
    public int wonChallenges = 0;
    public int wonChallengesScore = 0;
    public int rankNational = 0;
    public int rankInternational = 0;
}
