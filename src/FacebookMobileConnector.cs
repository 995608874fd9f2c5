/*
 * Logs the player in to Facebook through the Prime31 plugin, registers the session with the game
 * server and opens share and invite dialogs. login or MobileAutoLogin calls initMobile, which
 * subscribes the plugin events once. An opened session runs loginSuccess, which either sends the
 * access token or first requests publish permission, and both reauthorization outcomes send the
 * token too. onPlayerSaved applies the server reply and calls the stored loginCallback. The js_
 * methods take messages from the page hosting the web player.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;
using SimpleJSON;

public class FacebookMobileConnector : MonoBehaviour
{
    public static Rect FBLoginRect = new Rect(0f, 0f, 0f, 0f);
    public static Rect FBInviteRect = new Rect(0f, 0f, 0f, 0f);

    private static Rect oldFBLoginRect = new Rect(0f, 0f, 0f, 0f);
    private static Rect oldFBInviteRect = new Rect(0f, 0f, 0f, 0f);

    public static int takeButtonScreenshot = 0;

    public enum DebugUser : int
    {
        fbdemo_user_teinz,
        fbdemo_user_ferdinand,
        fbdemo_user_brutus,
        fbdemo_user_patrik,
        fbdemo_user_sparrow,
        fbdemo_user_wolfgang,
        fbdemo_user_donna
    };

    public static bool postPending = false;
    public static FacebookMobileConnector me = null;
    public DebugUser debugUser = DebugUser.fbdemo_user_wolfgang;
    /// <summary>
    /// One shared slot: each login call overwrites it, and loginFailedHandler, graphMe and
    /// onPlayerSaved report to whatever it holds at that moment.
    /// </summary>
    private static System.Action<bool> loginCallback;
    /// <summary>
    /// Keeps initMobile to one run, so each plugin event reaches each handler once; a second
    /// subscription would run every handler twice per event.
    /// </summary>
    private static bool isInitialized = false;
    /// <summary>
    /// Grows on every loginFailedEvent; loginFailedHandler reads it to allow the single retry.
    /// </summary>
    private static int loginFailedCounter = 0;
    /// <summary>
    /// Start of the current login in seconds since level load; each stage adds its offset in
    /// milliseconds to logTimesFBLoginProcess, e.g. a loginSuccess 0.75 s after login adds "
    /// loginSuccess: 750". onPlayerSaved reports and clears the text.
    /// </summary>
    private static float starttimeFBLoginProcess;
    private static string logTimesFBLoginProcess = string.Empty;
    void OnGUI()
    {
        // Only a change of x or y triggers the copy; all four fields are then copied, so a size
        // change alone leaves oldFBLoginRect's width and height behind.
        if (FBLoginRect.x != oldFBLoginRect.x ||
            FBLoginRect.y != oldFBLoginRect.y)
        {
            oldFBLoginRect.x = FBLoginRect.x;
            oldFBLoginRect.y = FBLoginRect.y;
            oldFBLoginRect.width = FBLoginRect.width;
            oldFBLoginRect.height = FBLoginRect.height;
        }
    }
    
    #region Monobehaviour
    
    void LateUpdate()
    {
    }
    
    /// <summary>
    /// Track id kept across a login round trip for postTrackToFeed; -1 means none.
    /// </summary>
    private static int postTrackToFeedTrackID = -1;
    /// <summary>
    /// While true, loginSuccess returns at once; the two reauthorization handlers clear it and
    /// continue to the server call themselves.
    /// </summary>
    private static bool runningReauthProcess = false;
    /// <summary>
    /// Counts null permission lists: the first two trigger a new read login, and the third falls
    /// through without publish_actions into reauthorization.
    /// </summary>
    private static int missingPermissionsRetries = 0;

    public void Awake()
    {
        me = this;
    }
    
    // Use this for initialization
    public void Start()
    {

    }
    #endregion
    
    /// <summary>
    /// Unlike login it stores no callback and starts no login; it only continues when the plugin
    /// already holds a valid session.
    /// </summary>
    public static void MobileAutoLogin()
    {
        FacebookMobileConnector.initMobile();
        
        if (FacebookCombo.isSessionValid())
        {
            FacebookMobileConnector.log("login() (mobile) session VALID after init()");
            loginSuccess();
        }
    }

    private static void initMobile()
    {
        if (isInitialized)
            return;
        log("FacebookMobileConnector.initMobile()");
        isInitialized = true;
        // sessionOpenedEvent leads to loginSuccess, so a login begun by loginWithReadPermissions
        // continues there.
        FacebookManager.reauthorizationSucceededEvent += reauthorizationSuccess;
        FacebookManager.reauthorizationFailedEvent += reauthorizationFailed;
        FacebookManager.loginFailedEvent += loginFailedHandler;
        FacebookManager.sessionOpenedEvent += loginSuccess;
        FacebookCombo.init();
    }

    /// <summary>
    /// One automatic logout and retry; once that has failed too, the login callback hears false.
    /// </summary>
    private static void loginFailedHandler(P31Error err)
    {
        log("FBmobileconnector.loginFailedHandler called!");
        Prime31.Utils.logObject(err);
        loginFailedCounter++;
        if (loginFailedCounter < 2)
        {
            // logout resets the player fields and the plugin session before the retry reuses the
            // same callback.
            logout();
            login(loginCallback);
        }
        else if (loginCallback != null)
            loginCallback(false);
    }


    public static void login(System.Action<bool> loginAction)
    {
        starttimeFBLoginProcess = Time.timeSinceLevelLoad;
        loginCallback = loginAction;
        FacebookMobileConnector.initMobile();
        logTimesFBLoginProcess += "initMobil: " + Mathf.FloorToInt((Time.timeSinceLevelLoad - starttimeFBLoginProcess) * 1000);
        if (!FacebookCombo.isSessionValid())
        {
            log("FacebookMobileConnector.login() (mobile) session not valid after init() -> calling loginWithReadPermissions()");
            string[] readPermissions = { "email" };
            // Only email is asked for here; the outcome arrives later through sessionOpenedEvent
            // or loginFailedEvent, not as a return value.
            FacebookCombo.loginWithReadPermissions(readPermissions);
        }
        else
        {
            log("login() (mobile) session VALID after init()");
            loginSuccess();
        }
    }

    public static bool isSessionValid()
    {
        if (FacebookCombo.isSessionValid())
        {
            return true;
        }
        return false;
    }

    public static void inviteFriendsDialog()
    {
        // The login callback reopens this dialog once the player is logged in.
        if (!Storage.player.isLoggedIn)
        {
            login(delegate(bool ret)
                  {
                // When the login fails this callback does nothing, so the dialog is simply not
                // shown.
                if (ret)
                {
                    inviteFriendsDialog();
                }
                });
            return;
        }

        Dictionary<string, string> pars = new Dictionary<string, string>()
            {
                { "title", Dict.GetHeadUnCap(Def.FB_INVITE_PARAM_TITLE) },
                { "message", Dict.GetAny(Def.FB_INVITE_PARAM_MESSAGE) }
            };

        // Returns a new dictionary with the tags filled, hence the reassignment.
        pars = replacePlaceholderInFBpars(pars);

        // A null callback means no handler is attached to dialogCompletedWithUrlEvent.
        FacebookDialog("apprequests", pars, null);
    }

    /// <summary>
    /// Same flow as inviteFriendsDialog with the challenge texts.
    /// </summary>
    public static void inviteFriendsChallengeDialog()
    {
        if (!Storage.player.isLoggedIn)
        {
            login(delegate(bool ret)
                  {
                if (ret)
                {
                    inviteFriendsChallengeDialog();
                }
            });
            return;
        }

        Dictionary<string, string> pars = new Dictionary<string, string>()
            {
                { "title", Dict.GetHeadUnCap(Def.FB_INVITE_CHALLENGE_PARAM_TITLE) },
                { "message", Dict.GetAny(Def.FB_INVITE_CHALLENGE_PARAM_MESSAGE) }
            };

        pars = replacePlaceholderInFBpars(pars);

        FacebookDialog("apprequests", pars, null);
    }
    /// <summary>
    /// When logged out the id is parked and the login callback re-enters with -1:
    /// postTrackToFeed(17) stores 17, and the later postTrackToFeed(-1) turns -1 back into 17.
    /// </summary>
    public static void postTrackToFeed(int trackID)
    {
        if (!Storage.player.isLoggedIn)
        {
            postTrackToFeedTrackID = trackID;
            login(delegate(bool ret)
                  {
                if (ret)
                {
                    postTrackToFeed(-1);
                }
            });
            return;
        }
        if (trackID == -1 && postTrackToFeedTrackID != -1)
        {
            trackID = postTrackToFeedTrackID;
        }
        // Cleared on every logged-in pass, so a parked id is used at most once.
        postTrackToFeedTrackID = -1;

        Dictionary<string, string> pars = new Dictionary<string, string>()
            {
                { "name", Dict.GetHeadUnCap(Def.FB_TRACK_POST_FEED_PARAM_NAME) },
                { "caption", Dict.GetAny(42012) },
                { "description", Dict.GetAny(Def.FB_TRACK_POST_FEED_PARAM_DESCRIPTION) }
            };

        pars.Add("picture", Storage.GetTrackImagePath(trackID));
        pars.Add("link", "http://apps.facebook.com/gt-ride");

        pars = replacePlaceholderInFBpars(pars);

        // isLoggedIn can be true while the plugin session is not valid; then postPending is set
        // and login(null) runs, which also replaces loginCallback with null.
        if (!FacebookCombo.isSessionValid())
        {
            postPending = true;
            login(null);
            return;
        }

        FacebookCombo.showDialog("stream.publish", pars);
    }

    /// <summary>
    /// Posts straight to /me/feed through a Graph API request, with no dialog, no login check and
    /// no completion handler.
    /// </summary>
    public static void postTrackSilent(int trackID)
    {
        log("FacebookMobileConnector.postTrackSilent: " + trackID);
        Dictionary<string, object> pars = new Dictionary<string, object>()
        {
            { "name", Dict.GetHeadUnCap(Def.FB_SILENT_TRACK_POST_FEED_PARAM_NAME) },
            { "caption", Dict.GetAny(Def.FB_SILENT_TRACK_POST_FEED_PARAM_CAPTION) },
            { "description", Dict.GetAny(Def.FB_SILENT_TRACK_POST_FEED_PARAM_DESCRIPTION) }
        };

        pars.Add("picture", Storage.GetTrackImagePath(trackID));
        pars.Add("link", "http://apps.facebook.com/gt-ride");

        // This object-valued overload casts each value with (string), so only strings or null may
        // be put into pars.
        pars = replacePlaceholderInFBpars(pars);

        Facebook.instance.graphRequest("/me/feed", HTTPVerb.POST, pars, null);
    }

    /// <summary>
    /// Builds the post from the track's id; without a valid plugin session it logs in instead of
    /// showing the dialog.
    /// </summary>
    public static void postRaceToFeed(Track _track)
    {
        int trackID = _track.trackID;
        string raceTime = Utils.formatMS(Mathf.FloorToInt(_track.playerTimeMS));

        Dictionary<string, string> pars = new Dictionary<string, string>()
        {
            { "name", Dict.GetHeadUnCap(Def.FB_RACE_POST_FEED_PARAM_NAME) },
            { "caption", Dict.GetAny(42012) },
            { "description", Dict.GetAny(Def.FB_RACE_POST_FEED_PARAM_DESCRIPTION) }
        };

        pars.Add("picture", Storage.GetTrackImagePath(trackID));
        pars.Add("link", "http://apps.facebook.com/gt-ride");

        pars = replacePlaceholderInFBpars(pars);

        if (!FacebookCombo.isSessionValid())
        {
            postPending = true;
            login(null);
            return;
        }

        FacebookCombo.showDialog("stream.publish", pars);
    }

    public static void postChallengeToFeed(int trackID)
    {
        Dictionary<string, string> pars = new Dictionary<string, string>()
            {
                { "name", Dict.GetHeadUnCap(Def.FB_CHALLENGE_POST_FEED_PARAM_NAME) },
                { "caption", Dict.GetAny(42012) },
                { "description", Dict.GetAny(Def.FB_CHALLENGE_POST_FEED_PARAM_DESCRIPTION) }
            };

        pars.Add("picture", Storage.GetTrackImagePath(trackID));
        pars.Add("link", "http://apps.facebook.com/gt-ride");

        pars = replacePlaceholderInFBpars(pars);

        if (!FacebookCombo.isSessionValid())
        {
            postPending = true;
            login(null);
            return;
        }

        FacebookCombo.showDialog("stream.publish", pars);
    }

    /// <summary>
    /// Runs after a session opens, by sessionOpenedEvent or directly from login and
    /// MobileAutoLogin.
    /// </summary>
    private static void loginSuccess()
    {
        if (runningReauthProcess)
            return;
        logTimesFBLoginProcess += " loginSuccess: " + Mathf.FloorToInt((Time.timeSinceLevelLoad - starttimeFBLoginProcess) * 1000);
        log("FacebookMobileConnector.loginSuccess()");
        bool actionPerms = false;
        List<object> perms = FacebookCombo.getSessionPermissions();
        if (perms == null)
        {
            log("FacebookMobileConnector.loginSuccess(): permissions==null!");
            missingPermissionsRetries += 1;
            if (missingPermissionsRetries < 3)
            {
                log("FacebookMobileConnector.loginSuccess(): permissions==null! trying to relogin with email perms...");
                string[] readPermissions = { "email" };
                FacebookCombo.loginWithReadPermissions(readPermissions);
                return;
            }
        }
        else
        {
            log("FacebookMobileConnector.loginSuccess(): checking permissions...)");
            foreach (var perm in perms)
            {
                if (perm.ToString() == "publish_actions")
                    actionPerms = true;
            }
        }
        // With publish_actions the player goes straight to the server; otherwise publish
        // permission is requested and runningReauthProcess blocks loginSuccess until the plugin
        // answers.
        if (actionPerms)
        {
            log("FacebookMobileConnector.loginSuccess(): publish permissions OK...");
            getPlayerFromServerByJSON_TOKEN_ONLY();
        }
        else
        {
            log("FacebookMobileConnector.loginSuccess(): requesting publish permissions...");
            runningReauthProcess = true;
            string[] publishPermissions = { "publish_stream" }; // because ios does not support publish_actions right now
            FacebookCombo.reauthorizeWithPublishPermissions(publishPermissions, FacebookSessionDefaultAudience.Friends);
        }
    }

    private static void reauthorizationSuccess()
    {
        runningReauthProcess = false;
        log("reauthorizationSuccess called!");
        getPlayerFromServerByJSON_TOKEN_ONLY();
    }


    /// <summary>
    /// A refused grant still leads on to server registration, so login completes without publish
    /// rights.
    /// </summary>
    private static void reauthorizationFailed(P31Error perr)
    {
        runningReauthProcess = false;
        log("reauthorizationFailed called!");
        getPlayerFromServerByJSON_TOKEN_ONLY();
    }

    private static float lastGraphMeTime = 0;
    public static void graphMe()
    {
        // Calls within half a second of the previous one are dropped: with lastGraphMeTime at
        // 10.0, a call at 10.3 returns and one at 10.6 proceeds. As the field starts at 0, a call
        // in the first 0.5 s after startup is dropped too.
        if (Time.realtimeSinceStartup - lastGraphMeTime < 0.5)
            return;
        lastGraphMeTime = Time.realtimeSinceStartup;

        log("FacebookMobileConnector.graphMe()");

        // Asks for the friends' first and last names plus the player's own names and email; the
        // reply dictionary is turned back into JSON and sent with savePlayer.
        Facebook.instance.graphRequest("me?fields=friends.fields(last_name,first_name),first_name,last_name,email", HTTPVerb.GET, delegate(string error, object obj)
                                       {
            log("FacebookMobileConnector.graphMe() FB returned...");
            log("graphMe obj:\n" + ObjectDumper.Dump(obj));

            if (error != null)
            {
                // loginCallback is invoked without a null check, so graphMe needs a login
                // callback to have been set.
                loginCallback(false);
                return;
            }
            if (obj == null)
            {
                loginCallback(false);
                return;
            }

            log("graphMe trying to get me...");

            log("graphMe obj as type :\n" + obj.GetType());

            Dictionary<string, object> _fbme = (Dictionary<string, object>)obj;
            string jsonFBme = Prime31.JsonExtensions.toJson(_fbme);
            getPlayerFromServerByJSON(jsonFBme);
            return; //breaks out
        });

    }

    public static void logout()
    {
        log("FBmobileconnector.logout()");
        // These values mark a logged-out player; facebookID "-1" is also what onPlayerSaved treats
        // as a failed registration and what FBImage skips.
        Storage.player.playerName = "n.n.";
        Storage.player.isLoggedIn = false;
        Storage.player.isRegistered = false;
        Storage.player.nachname = "noName";
        Storage.player.vorname = "noName";
        Storage.player.facebookID = "-1";

        FacebookCombo.logout();
    }

    /// <summary>
    /// All shown callers pass a null callback, so only showDialog runs.
    /// </summary>
    static void FacebookDialog(string method, Dictionary<string, string> param, System.Action<string> callback)
    {
        if (callback != null)
        {
            FacebookManager.dialogCompletedWithUrlEvent += callback;
        }
        FacebookCombo.showDialog(method, param);
    }

    private static bool fbSessionValid = false;

    /// <summary>
    /// Token supplied by the web player page; getAccessToken uses it only when the plugin returns
    /// none.
    /// </summary>
    private static string fbAccessToken = string.Empty;

    public static string getAccessToken()
    {
        string accessToken = string.Empty;

        accessToken = FacebookCombo.getAccessToken();
        // The web player has no plugin session: there the token is the one its page delivered
        // (js_fb_login_response_token).
        if (string.IsNullOrEmpty(accessToken))
            accessToken = fbAccessToken;

        return accessToken;
    }

    /// <summary>
    /// Sends the savePlayerByToken command with only locale and token; the reply goes to
    /// onPlayerSaved.
    /// </summary>
    private static void getPlayerFromServerByJSON_TOKEN_ONLY() //no fb friend list, just like loginOrRegister
    {
        logTimesFBLoginProcess += " getPlayerByTOKEN: " + Mathf.FloorToInt((Time.timeSinceLevelLoad - starttimeFBLoginProcess) * 1000);
        log("FacebookMobileConnector.getPlayerFromServerByJSON_TOKEN_ONLY()");

        string accesstoken = getAccessToken();

        string query = "{\"cmd\":\"savePlayerByToken\", \"market\":\"" + Storage.GetLocale() + "\", \"accesstoken\":\"" + accesstoken + "\"}";
        try
        {
            IOc.SendEncrypted(query, onPlayerSaved);
        }
        catch (System.Exception)
        {
            // The exception is only logged; loginCallback is not called on this path.
            log("FacebookMobileConnector.getPlayerFromServerByJSON_TOKEN_ONLY() EXCEPTION!");
        }
    }

    private static void getPlayerFromServerByJSON(string fbplayerfriends)
    {
        string accesstoken = getAccessToken();
        log("FacebookMobileConnector.getPlayerFromServerByJSON()");

        // fbplayerfriends is inserted unquoted as the fbdata value, so it must already be JSON
        // text such as graphMe's toJson output.
        string query = "{\"cmd\":\"savePlayer\", \"market\":\"" + Storage.GetLocale() + "\",\"fbdata\":" + fbplayerfriends + ", \"accesstoken\":\"" + accesstoken + "\"}";
        try
        {
            IOc.SendEncrypted(query, onPlayerSaved);
        }
        catch (System.Exception)
        {
            log("FacebookMobileConnector.getPlayerFromServerByJSON() EXCEPTION!");
        }
    }

    private static void onPlayerSaved(string jsonreply)
    {
        logTimesFBLoginProcess += " onPlayerSaved: " + Mathf.FloorToInt((Time.timeSinceLevelLoad - starttimeFBLoginProcess) * 1000);

        JSONNode ret = JSON.Parse(jsonreply);
        // Parser fills Storage.player from the reply, which is where the facebookID checked below
        // comes from.
        Parser.parseAndUpdatePlayer(ret);

        // With facebookID still "-1" after parsing, the player is logged out and the whole login
        // runs again with the same callback.
        if (Storage.player.facebookID == "-1")
        {
            log("FacebookMobileConnector.onPlayerSaved(): FBID == -1 --> starting: logout(); login(); again...");
            logout();

            login(loginCallback);
            return;
        }

        fbSessionValid = true;
        Storage.player.isLoggedIn = true;

        log("FacebookMobileConnector.onPlayerSaved(): " + Storage.player.playerName + " fbid: " + Storage.player.facebookID);



        // The stage timings go out as an FBtiming error report and are cleared so the next login
        // starts a fresh log.
        IOc.saveError("FBtiming", logTimesFBLoginProcess);
        logTimesFBLoginProcess = string.Empty;

        if (loginCallback != null)
            loginCallback(true);
    }

    /// <summary>
    /// Works in two passes: upper-case and capitalised tags are first made lower-case, then the
    /// lower-case tags are filled. E.g. "[Username] on [TRACKNAME]" becomes "[username] on
    /// [trackname]", then the player name and the current track name. Other spellings such as
    /// [UserName] stay untouched, and a tag stays as is when Storage.player or View.currentTrack is
    /// null.
    /// </summary>
    private static string replacePlaceholders(string input)
    {
        input = input.Replace ("[USERNAME]", "[username]");
        input = input.Replace ("[Username]", "[username]");

        input = input.Replace ("[USERNAME1]", "[username1]");
        input = input.Replace ("[Username1]", "[username1]");

        input = input.Replace ("[USERNAME2]", "[username2]");
        input = input.Replace ("[Username2]", "[username2]");

        input = input.Replace ("[TRACKNAME]", "[trackname]");
        input = input.Replace ("[Trackname]", "[trackname]");

        input = input.Replace ("[TRACKCODE]", "[trackcode]");
        input = input.Replace ("[Trackcode]", "[trackcode]");

        input = input.Replace ("[APPNAME]", "[appname]");
        input = input.Replace ("[Appname]", "[appname]");

        // [username] and [username1] both become the player's name, [username2] the current
        // track's creator.
        if(Storage.player != null)
            input = input.Replace ("[username]", Storage.player.playerName);

        if(Storage.player != null)
            input = input.Replace ("[username1]", Storage.player.playerName);

        if(View.currentTrack != null)
            input = input.Replace ("[username2]", View.currentTrack.creatorName);

        if(View.currentTrack != null)
            input = input.Replace ("[trackname]", View.currentTrack.trackName);

        if(View.currentTrack != null)
            input = input.Replace ("[trackcode]", View.currentTrack.trackName);

        input = input.Replace ("[appname]", "GT-RIDE");



        return input;
    }

    /// <summary>
    /// Both overloads build a new dictionary with every value run through replacePlaceholders and
    /// log each pair; the input dictionary is left unchanged.
    /// </summary>
    private static Dictionary<string, object> replacePlaceholderInFBpars(Dictionary<string, object> pars)
    {
        Dictionary<string, object> tmppars = new Dictionary<string, object>();

        string logstring = string.Empty;

        foreach (KeyValuePair<string, object> pair in pars)
        {
            string val = replacePlaceholders((string)pair.Value);

            logstring += "<" + pair.Key + "><" + val + ">\n";

            tmppars.Add(pair.Key, val);
        }

        log("FacebookMobileConnector.replacePlaceholderInFBpars:\n" + logstring);

        return tmppars;
    }

    private static Dictionary<string, string> replacePlaceholderInFBpars(Dictionary<string, string> pars)
    {
        Dictionary<string, string> tmppars = new Dictionary<string, string>();

        string logstring = string.Empty;

        foreach (KeyValuePair<string, string> pair in pars)
        {
            string val = replacePlaceholders(pair.Value);

            logstring += "<" + pair.Key + "><" + val + ">\n";

            tmppars.Add(pair.Key, val);
        }

        log("FacebookMobileConnector.replacePlaceholderInFBpars:\n" + logstring);

        return tmppars;
    }

    //WEBPLAYER STUFF: ---------------------------------------------------------

    public void js_fb_login_response(string responseJSON)
    {
        // Stores authResponse.accessToken when present, otherwise the marker string in the else
        // branch, so getAccessToken's fallback is non-empty either way.
        FacebookMobileConnector.fbAccessToken = "js_fb_login_response";
        JSONNode ret = JSON.Parse(responseJSON);
        if (ret["authResponse"] != null && ret["authResponse"]["accessToken"] != null)
        {
            FacebookMobileConnector.fbAccessToken = (string)ret["authResponse"]["accessToken"];
        }
        else
        {
            FacebookMobileConnector.fbAccessToken = "nulll";
        }
    }

    public void js_fb_login_response_token(string tokenJS)
    {
        // Goes straight to savePlayerByToken, skipping the plugin permission checks of the mobile
        // path.
        FacebookMobileConnector.fbAccessToken = tokenJS;
        getPlayerFromServerByJSON_TOKEN_ONLY();
    }

    public void js_pause_player(string status)
    {
        // "true" pauses via the idle button, anything else resumes via home.
        if (status == "true")
        {
            NaviControl.OnNaviClick(Def.BTN_11_IDLE);
        }
        else
        {
            NaviControl.OnNaviClick(Def.BTN_0_HOME);
        }
    }

    public void js_fb_graph_me_friends(string meJSON)
    {
        // Restores the page's player size, then sends the delivered JSON with savePlayer.
        maximizeWebPlayer();
        getPlayerFromServerByJSON(meJSON);
    }

    private static void logoutWebplayer()
    {
        // ExternalEval runs the given script in the page that hosts the web player.
        Application.ExternalEval("FB.logout();");
        fbSessionValid = false;
    }

    private static void loginWebPlayer()
    {
        minimizeWebPlayer();
        Application.ExternalEval("GTR.login()");
    }

    private static void minimizeWebPlayer()
    {
        Application.ExternalEval("GTR.minimize();");
    }

    private static void maximizeWebPlayer()
    {
        Application.ExternalEval("GTR.maximize();");
    }

    public void js_fb_ui_response(string responseJSON)
    {
        maximizeWebPlayer();
        // Forwards the page's dialog result only when onFbUiResponse holds a handler.
        if (onFbUiResponse != null) onFbUiResponse(responseJSON);
    }

    //END WEBPLAYER STUFF

    private static System.Action<string> onFbUiResponse;

    private static void log(string msg)
    {
        // {0,10:N3} right-aligns the seconds to ten characters with three decimals, e.g. 1234.5678
        // becomes " 1,234.568" under an English culture.
        Debug.Log("FacebookMobileConnector: " + string.Format(" {0,10:N3} - {1}", Time.realtimeSinceStartup, msg));
    }
    
}
