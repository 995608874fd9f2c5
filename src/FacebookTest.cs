/*
 * Debug panel for the Facebook connector. OnGUI stacks buttons for login or logout, a test error
 * report and the invite dialog above a text area showing label. When the login callback fires, the
 * player's profile picture is downloaded and put on this object's material.
 */
using UnityEngine;
using System.Collections;
using Prime31;

public class FacebookTest : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public static string label = string.Empty;

    void OnGUI()
    {
        // Each Rect adds 50 before use, so the buttons sit at y 50, 100 and 150 and the text area
        // at 200.
        int topRowY = 0;
        if (FacebookMobileConnector.isSessionValid())
        {
            if (GUI.Button(new Rect(20, topRowY += 50, 150, 30), "Logout"))
            {
                FacebookMobileConnector.logout();
            }
        }
        else
        {
            if (GUI.Button(new Rect(20, topRowY += 50, 150, 30), "Login"))
            {
                FacebookMobileConnector.login(loginSuccess);
            }
        }

        if (GUI.Button(new Rect(20, topRowY += 50, 150, 30), "saveError"))
        {
            IOc.saveError("DEBUGTEST", "someone pressed the testerror-button");
        }



        if (GUI.Button(new Rect(20, topRowY += 50, 150, 30), "invite Honks"))
        {
            FacebookMobileConnector.inviteFriendsDialog();
        }

        GUI.TextArea(new Rect(20, topRowY += 50, 800, 350), label);
        topRowY += 400;
    }

    void uiSuccess(string JSONresponse)
    {
        label += JSONresponse;
    }

    void loginSuccess(bool success)
    {
        // The success flag is not checked, so a failed login also starts the download.
        StartCoroutine(loadTex(Storage.player.facebookID));
    }

    IEnumerator loadTex(string fbid)
    {
        Debug.Log("loading texture");
        WWW www = new WWW("http://graph.facebook.com/" + fbid + "/picture");    
        yield return www;
        Debug.Log("applying texture");
        renderer.material.mainTexture = www.texture;
    }
}
