/*
 * Global configuration held mostly in static fields so any code can read it without a reference.
 * Awake sets isAndroid and stores the instance. Start keeps the screen awake and turns off
 * ForceFullscreen in the editor. OnGUI mirrors the inspector's drawGUI flag into the static
 * DrawGUI on every GUI pass. The prize-related checks read checkboxes through Dict.
 */
using System.Collections;
using UnityEngine;


public class Settings : MonoBehaviour {
    
    public bool drawGUI = true;
    
    public bool ForceFullscreen = true;
    public bool ForceAlwaysMaximized = true;
    public bool showCursor = true;
    /// <summary>
    /// Alpha, duration and delay values for the view background's fade in and fade out.
    /// </summary>
    public static float ViewBGAlphaIn = 0.5f;
    public static float ViewBGAlphaOut = 0f;
    public static float ViewBGTimeIn = 0.5f;
    public static float ViewBGTimeOut = 0.51f;
    public static float ViewBGDelayOut = 0.2f;
    public static float ViewBGDelayIn = 0f;
    public static bool autoCombineMeshes = true;
    public static bool lanternsCastShadows = true;
    public static bool playerNeedsToRegister = true;

    public static bool drawDebugStuff = true;

    public static bool sendClicksViaOSC = true;
    public static bool sendArduinoViaOSC = true;
    public static bool useOSCKinect = true;

    public static bool isDebug;
    public static bool isiOS;
    public static bool isAndroid;
    public static bool isStandalone;

    /// <summary>
    /// Network endpoint settings used for OSC communication.
    /// </summary>
    public static int oscPort = 9017;
    public static int oscArduinoPort = 9001;
    public static string oscHost = "192.168.2.255";

    private static Settings me;

    public static bool isLoPerformance;
    public static bool isHiPerformance;

    public static bool DrawGUI = true;

    public static string lang = "en";

    private int hwnd = -1;

    void Awake() {
        isAndroid = true;
        me = this;
    }


    /// <summary>
    /// Each of the three queries passes a different Def key to Dict.GetCheckbox.
    /// </summary>
    public static bool HasSweepStake() {
        return Dict.GetCheckbox(Def.CHECK_PRICES);
    }

    public static bool HasFirstPricePage() {
        return Dict.GetCheckbox(Def.CHECK_PRICES_PAGE_1);
    }

    public static bool HasSecondPrizePage() {
        return Dict.GetCheckbox(Def.CHECK_PRICES_PAGE_2);
    }

    void Start() {
        // -1 is Unity's SleepTimeout.NeverSleep value, so the display does not dim.
        Screen.sleepTimeout = -1;
        Light light = (GameObject.Find("Sun").GetComponent(typeof(Light))) as Light;
        if (Application.isEditor) {
            ForceFullscreen = false;
        } else {
            StartFull();
	    }
    }

    private IEnumerator StartFull() {
        yield return new WaitForSeconds(1);
    }

    /// <summary>
    /// These helpers return fixed values and touch no window.
    /// </summary>
    static int GetForegroundWindow() {
        return 0;
    }

    static bool ShowWindow(int _hwnd, int cmdShow) {
        return true;
    }

    bool setWindowActive() {
        return true;
    }

    void Update() {

    }
    /// <summary>
    /// Copied on every GUI pass, so a change in the inspector reaches DrawGUI by the next OnGUI.
    /// </summary>
    public void OnGUI() {
        DrawGUI = this.drawGUI;
    }

}
