using UnityEngine;
using System;
using UnityOSC;

/// <summary>
/// Navigation hub: every button, list and view reports its clicks here by id. A click is passed to
/// every view through OnClickEvent, then the ids that no view routes itself open their view. With
/// Settings.sendClicksViaOSC and OSC running, a click is only sent out to the stations; each one,
/// this one included, acts when it comes back in as a remote click.
/// </summary>
public class NaviControl : MonoBehaviour {

	/// <summary>
	/// Ids the challenge and car info views switch on, valued as the race view sends them, so Dict
	/// has their labels. Invite and first challenge share a value with a case, which is what they do.
	/// </summary>
	public const int	CLOSE_CURRENT_VIEW							= Def.BTN_0_BACK;
	public const int	BTN_BACK									= Def.BTN_0_HOME;
	public const int	BTN_CAR_INFO_APP_STORE						= Def.BTN_WEBSITE;
	public const int	BTN_CHALLENGE_OPEN							= Def.BTN_31_OPEN_CHALLENGES;
	public const int	BTN_CHALLENGE_PAST							= Def.BTN_32_PAST_CHALLENGES;
	public const int	BTN_CHALLENGE_COMPLETE_CHALLENGES			= Def.BTN_33_CHALLENGE_BACK;
	public const int	BTN_RACE_BACK								= Def.BTN_RACE_THIS_TRACK;
	public const int	BTN_RACE_AGAIN								= Def.BTN_ENGINE_RACE_AGAIN;
	public const int	BTN_TRY_AGAIN								= Def.BTN_CHALLENGE_THIS_TRACK;
	public const int	BTN_CHALLENGE_PREVIEW_FIRST					= Def.BTN_CHALLENGE_THIS_TRACK;
	public const int	BTN_CHALLENGE_PREVIEW_RACE					= Def.BTN_CHALLENGE_AGAIN;
	public const int	BTN_RACE_PAUSE								= Def.BTN_ENGINE_RACE_PAUSE;
	public const int	BTN_CHALLENGE_PREVIEW_RACE_LEAVE			= Def.ENGINE_PAUSED_BTN_QUIT;
	public const int	BTN_CHALLENGE_PREVIEW_RACE_CONTINUE			= Def.ENGINE_PAUSED_BTN_CONTINUE;
	public const int	BTN_CHALLENGE_PREVIEW_RACEAGAIN_YES			= Def.ENGINE_CONFIRM_BTN_YES;
	public const int	BTN_CHALLENGE_PREVIEW_RACEAGAIN_NO			= Def.ENGINE_CONFIRM_BTN_NO;
	public const int	BTN_FB										= Def.BTN_FB_LOGIN;
	public const int	BTN_FB2										= Def.BTN_FB_INVITE;
	public const int	BTN_LOGOUT									= Def.BTN_FB_LOGOUT;
	public const int	BTN_RACE_COMPLETE_INVITE					= Def.BTN_FB_INVITE;
	public const int	BTN_RACE_COMPLETE_SHARE_CHALLENGE_WON		= Def.BTN_POST_RESULT;

	// Fields, not events: the wheel device raises its tab events from outside this class.
	public static Action<int>	OnClickEvent;
	public static Action<int>	OnClickTrackEvent;
	public static Action		OnWheelLeftTabEvent;
	public static Action		OnWheelRightTabEvent;
	public static Action		OnWheelDoubleTabEvent;
	public static Action		OnLangChangeEvent;

	/// <summary>
	/// The id the terms view's back sends: home and settings set 1000, prizes 7 when they open.
	/// </summary>
	public static int LAST_ID = Def.BTN_0_HOME;

	public bool forceGUIDraw;

	private static NaviControl me;

	void Awake() {
		me = this;
	}

	public static NaviControl GetInstance() {
		return me;
	}

	public static void OnNaviClick(int btnID) {
		if(viaOSC())	OSCHandler.Instance.SendMessageToClient<int>("SuperCollider", "RemoteBtnClick", btnID);
		else			OnNaviRemoteClick(btnID);
	}

	public static void OnTrackClick(int trackID) {
		if(viaOSC())	OSCHandler.Instance.SendMessageToClient<int>("SuperCollider", "RemoteTrackClick", trackID);
		else			OnTrackRemoteClick(trackID);
	}

	public static void OnNaviRemoteClick(int btnID) {
		if(OnClickEvent != null) OnClickEvent(btnID);

		switch(btnID) {
			case Def.BTN_1_RACE:				ViewControl.ShowView(Def.VIEW_1_RACE);			break;
			case Def.BTN_2_CREATE:				ViewControl.ShowView(Def.VIEW_2_CREATE);		break;
			case Def.BTN_3_CHALLENGE:			ViewControl.ShowView(Def.VIEW_3_CHALLENGE);		break;
			case Def.BTN_4_RANKING:				ViewControl.ShowView(Def.VIEW_4_RANKING);		break;
			case Def.BTN_5_HOWTO:				ViewControl.ShowView(Def.VIEW_5_HOWTO);			break;
			case Def.BTN_6_PAUSEMODE:			ViewControl.ShowView(Def.VIEW_6_PAUSEMODE);		break;
			case Def.BTN_7_PRIZES:				ViewControl.ShowView(Def.VIEW_7_PRICES);		break;
			case Def.BTN_8_CARINFO:				ViewControl.ShowView(Def.VIEW_8_CARINFO);		break;
			case Def.BTN_TANDC:					ViewControl.ShowView(Def.VIEW_10_TERMS);		break;
			case Def.BTN_11_IDLE:				ViewControl.ShowView(Def.VIEW_11_IDLE);			break;
			case Def.BTN_Y_SETTINGS:			ViewControl.ShowView(Def.VIEW_12_SETTINGS);		break;
			case Def.BTN_12_DEBUGENGINE:		ViewControl.ShowView(Def.VIEW_9_DEBUGENGINE);	break;
			case Def.SERVER_ERROR_BTN_CANCEL:	CEngineHUD.cancelLastRequest();					break;
			case Def.SERVER_ERROR_BTN_RETRY:	CEngineHUD.retryLastRequest();					break;
			case Def.BTN_0_HOME:
				// The ranking view animates its own leave and goes home after it.
				if(VRanking.GetInstance() == null || !VRanking.GetInstance().isActive) ShowHome();
				break;
		}
	}

	public static void OnTrackRemoteClick(int trackID) {
		if(OnClickTrackEvent != null) OnClickTrackEvent(trackID);
	}

	public static void ShowHome() {
		ViewControl.ShowView(Def.VIEW_0_HOME);
	}

	// OscControlNew reads the OSC server, and so the clicks that come back, only with useOSCKinect.
	private static bool viaOSC() {
		return Settings.sendClicksViaOSC && Settings.useOSCKinect && OscControlNew.GetInstance() != null && OscControlNew.GetInstance().useOSC;
	}
}
