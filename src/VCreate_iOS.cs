/*
 * Runs the track-creation screen as a state machine over the private State enum. The player arms a
 * countdown by touching or clicking an area. Once it ends, each physics step records device
 * attitude, acceleration, gravity and rotation rate into a Track. Recording stops at a time or
 * length limit, and the track is then built, test-driven through Engine, and published as track,
 * score and image in that order. Awake subscribes to grid, navigation and engine events, and Start
 * builds the UI. FixedUpdate advances the countdown and recording timers, while OnGUI draws the
 * HUD for the current state and switches GyroControl on or off. Async completions from iTween,
 * TrackCreator and Storage move the state forward, and the static `me` lets the static engine
 * handlers reach the instance.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


/// <summary>
/// Awake overwrites the static `me` with this instance, so the static engine handlers and
/// GetInstance act on whichever instance woke last.
/// </summary>
public class VCreate_iOS : View { 

	/// <summary>
	/// Raised at the end of startRecording, after gyro and sound recording have started; the null
	/// check makes it safe to have no subscribers.
	/// </summary>
	public static event Action OnStartRecordingEvent;
	/// <summary>
	/// Raised from onRecordingFinished, which also runs for the P-key random track, a path that
	/// never raises the start event.
	/// </summary>
	public static event Action OnStopRecordingEvent;
		
	/// <summary>
	/// Member order matters: OnGUI tests `state &gt;= State.recordingFinished` and `state &gt;=
	/// State.testdriveComplete` to decide which HUD buttons appear, so moving a member changes the
	/// buttons shown in that state.
	/// </summary>
	private enum State {
		open,
		close,
		idle,
		prepare,
		countdown,
		recording,
		recordingFinished,
		recordingFinishedBuildTrack,
		recordingFailed,
		initTestdrive,
		testdrive,
		RacePause,
		RacePauseRequest,
		testdriveOutro,
		testdriveComplete,
		pleaseLoginFB,
		FBLoginProgress,
		pleaseRegister,
		pleaseRegisterTerms,
		pleaseRegisterPrivacy,
		registerProgress,
		savingTrackData,
		savingTrackScore,
		savingTrackImageData,
		savingTrackImageDataComplete,
		savingScore,
		savingScoreComplete,
	}
	
	/// <summary>
	/// Start replaces this with a grid-based rect centred vertically; FixedUpdate also uses this
	/// rect, widened in pixels, as the touch area that starts the countdown.
	/// </summary>
	private Rect countDownBlobRect = new Rect( 3f, 2f, 1f, 2f );
	/// <summary>
	/// Start replaces this with the same grid rect as countDownBlobRect; it positions the pulsing
	/// create01 image.
	/// </summary>
	private Rect smokeIconBlobRect = new Rect( 3f, 2f, 1f, 2f );
	
	public bool isKinectTracking = true;
	
	/// <summary>
	/// Holds the track being built, test-driven and saved. startRecording and startPerlinTrack
	/// replace it with a fresh Track, so earlier samples are dropped.
	/// </summary>
	private Track recordingTrack = new Track();
	
	/// <summary>
	/// Seconds. FixedUpdate clamps timer to this value when the countdown ends, and OnGUI shows the
	/// remaining time.
	/// </summary>
	private float maxCountdownTime = 3f;	
	/// <summary>
	/// Seconds of sampling before FixedUpdate ends the recording; OnGUI shows the remainder and
	/// fills progCreate as timer divided by this value.
	/// </summary>
	private float maxRecordingTime = 10f;
	
	private Color debugColor = new Color(1f,1f,1f,0.2f);
	
	/// <summary>
	/// Set in Awake; the static engine handlers and GetInstance depend on it being assigned before
	/// any engine event fires.
	/// </summary>
	private static VCreate_iOS me;
	
	public OscControlNew OscControlRef;
	
	private ARCompCluster compCluster;
	
	private ARImage createBG;
	private ARImage createAR;
	private ARImage create01;
	private ARImage create01illu;
	private ARImage howToSteerIllu;
	private ARImage create03;
	private ARImage create03illu;

	private ARImage dotInner;

	private ARProgress progCreate;
	private ARProgress progRace;
	private ARProgress progPublish;

	
	private ARCompCluster componentCluster;
	private ARCompCluster progressCluster;
	private ARText resCreateHead;
	private ARText resCreateCopy;
	private ARText resRaceHead;
	private ARText resRaceCopy;
	private ARText resPublishHead;
	private ARText resPublishCopy;

	private ARDialog publishTrackDialog;
	private ARDialog publishScoreDialog;

	private PushLabel headlinePublish;
	private PushLabel copyPublish;
	private PushLabel headlineConnect;
	private PushButton publishButton;
	private PushButton createMoreButton;
	private PushButton myTracksButton;
	
	private PushLabel headPublishComplete;
	private PushLabel copyPublishComplete;
	private ARCompCluster arrowCluster;
	private ARImage raceSkip;
	
	private PushNoTracksComponent noTracksComponent;
	private PushLoginComponent loginComponent;
	
	private PushLabel headline;
	private PushLabel copy;
	private PushInput _firstname;
	private PushInput _lastname;
	private PushInput _email;
	
	private HeadlineHeader termsHeader;
	private PushLabel copyTerms;
	private HeadlineHeader privacyHeader;
	private PushLabel copyPrivacy;
	private PushToggleButton _radioTerms;
	private PushToggleButton _radioPrivacy;
	private PushToggleButton _radioNews;
	
	private Perlin perlin;
	private ARImage tutorialOne;
	private ARImage tutorialTwo;
	

	
	/// <summary>
	/// Current step of the flow. It is read by OnGUI, FixedUpdate and the wheel handlers, and
	/// written by button handlers and async callbacks.
	/// </summary>
	private State state;
	
	//VARIABLES
	private float timer = 0f;
	/// <summary>
	/// Whole-second part of timer from the last check, so FixedUpdate plays a sound once each time
	/// a second boundary is crossed.
	/// </summary>
	private int countdownTime;
	
	private float idleTimer;
	
	private bool trackSaved = false;
	/// <summary>
	/// Computed by PathCreator.CalcPoints from the race time when the race finishes, and later sent
	/// as the score value in saveHighscore.
	/// </summary>
	private int points = 0;
	
	private ARImage arrowLeft;
	private ARImage arrowRight;
	/// <summary>
	/// Counts seconds spent in idle; OnGUI alternates the two tutorial slides every 5 seconds, e.g.
	/// 7 s gives floor(7/5)=1, which is odd, so the second slide shows.
	/// </summary>
	private float slideTimer;

	private float isInCountDownRectTimer;
	
	private Vector3 lastRecPos = Vector3.zero;
	private Vector3 lastRecOne = Vector3.zero;
	private Vector3 lastRecTwo = Vector3.zero;
	private int interpolationCount;
		
	private static Dictionary<string, int> pts;
	
	private bool doSaveData;
	
	
	/// <summary>
	/// Everything here runs before Start, so the static handlers can reach `me` as soon as engine
	/// events begin firing.
	/// </summary>
	void Awake () {
		me = this;
		viewID = Def.VIEW_2_CREATE;
		uniImage = DesignFactory.CreateUniImage( this.transform, "views/Nebula" );
		// Grid changes resize the background image, navigation clicks and wheel gestures go to the
		// instance handlers, and engine race phases go to the static handlers.
		GridControl.OnGridChangeEvent 	+= onGridChange;
		NaviControl.OnClickEvent 		+= onNaviClick;
		NaviControl.OnWheelDoubleTabEvent += onWheelDoubleClick;
		NaviControl.OnWheelLeftTabEvent += onWheelLeftClick;
		NaviControl.OnWheelRightTabEvent += onWheelRightClick;
		
		Engine.OnIntroFinishedEvent		+= OnEngineIntroFinished;
		Engine.OnRaceFinishedEvent		+= OnEngineRaceFinished;
		Engine.OnOutroFinishedEvent		+= OnEngineOutroFinished;
		Engine.OnRaceCanceledEvent		+= OnEngineRaceCanceled;

	}
	
	// Use this for initialization
	void Start () {
		perlin = new Perlin(); 
		// Registers with ViewControl through `me`, which Awake has already set.
		ViewControl.RegisterView( me );
		
		// Parent for the AR images created below, so that componentCluster.open() in
		// onOpenComplete shows them together.
		componentCluster = new GameObject("componentCluster").AddComponent<ARCompCluster>();
		componentCluster.transform.parent = this.transform;
		
		// Vertically centred around the middle row. With integer division and 15 rows, 15/2 = 7,
		// giving y = 5 and a height of 3 cells.
		smokeIconBlobRect = new Rect( 3.25f, GridControl.GetNumRows()/2 - 2, 1.5f, 3f );
		countDownBlobRect = new Rect( 3.25f, GridControl.GetNumRows()/2 - 2, 1.5f, 3f );
		
		// Mobile builds use a different image-map cell for the steering illustration than other
		// platforms.
		if ( Settings.isiOS || Settings.isAndroid ) {
			howToSteerIllu = componentCluster.addImage( new Rect( 3f, 4f, 2f, 4f ), ARComponent.getImageMapCoords( 29, 3, 2 ) );
			howToSteerIllu.fitThatShit = true;
			howToSteerIllu.pushMode = true;
		} else {
			howToSteerIllu = componentCluster.addImage( new Rect( 3f, 4f, 2f, 4f ), ARComponent.getImageMapCoords( 45, 3, 2 ) );
			howToSteerIllu.fitThatShit = true;
			howToSteerIllu.pushMode = true;
		}
		
		tutorialOne = componentCluster.addImage( new Rect( 0f, 0f, 1f, 1f ), "temp/01bgCreate" );
		tutorialOne.fullscreen = true;
		tutorialTwo = componentCluster.addImage( new Rect( 0f, 0f, 1f, 1f ), "temp/02bgCreate" );
		tutorialTwo.fullscreen = true;
		
		createBG = componentCluster.addImage( new Rect( 2f, GridControl.GetNumRows() - 8, 6f, 5f ), ARComponent.getImageMapCoords( 47, 1, 1 ) );
		createAR = componentCluster.addImage( new Rect( 2f, GridControl.GetNumRows() - 11, 2f, 3f ), ARComponent.getImageMapCoords( 44, 3, 1 ) );
		createBG.fitThatShit = true;
		createAR.fitThatShit = true;
		
		create01 = componentCluster.addImage( smokeIconBlobRect, ARComponent.getImageMapCoords( 40, 1, 1 ) );
		if ( Settings.isiOS || Settings.isAndroid ) {
			create01illu = componentCluster.addImage( new Rect( 3f, 2.5f, 2.5f, 6f ), ARComponent.getImageMapCoords( 26, 3, 2 ) );
			create01illu.fitThatShit = true;
			create01illu.pushMode = true;
		} else {
			create01illu = componentCluster.addImage( new Rect( 3f, GridControl.GetNumRows()/2 - 4, 2.5f, 6f ), ARComponent.getImageMapCoords( 34, 3, 2 ) );
			create01illu.fitThatShit = true;
			create01illu.pushMode = true;
		}
		create03 = componentCluster.addImage( countDownBlobRect, ARComponent.getImageMapCoords( 40, 1, 1 ) );
		create03illu = componentCluster.addImage( new Rect( 2f, 2f, 1f, 3f ), ARComponent.getImageMapCoords( 54, 2, 2 ) );
		create03illu.pushMode = true;
		create01.pulse = true;
		create03.pulse = true;
		
		// The three phase bars (create, race, publish) start at y -4 cells; OnGUI shifts them per
		// state with setYGridOff(0, 3 or 5).
		progCreate 	= componentCluster.addProgressBar( new Rect( 2f, -4f, 2f, 1f ), "1x1_white" );
		progRace 	= componentCluster.addProgressBar( new Rect( 4f, -4f, 2f, 1f ), "1x1_white" );
		progPublish = componentCluster.addProgressBar( new Rect( 6f, -4f, 2f, 1f ), "1x1_white" );
		
		// The Push components are added to this GameObject and registered through AddSubComponent,
		// so the View base handles them together.
		headlineConnect = gameObject.AddComponent<PushLabel>();
		headlineConnect.SetFrame( GridControl.GetAbsCellRect( 1f, 5f, GridControl.GetNumColumns() - 2, 2f ) );
		AddSubComponent( headlineConnect );
		
		loginComponent = gameObject.AddComponent<PushLoginComponent>();
		AddSubComponent( loginComponent );
		loginComponent.Init( Dict.GetAny(261), Dict.GetCopy(262) );
		loginComponent.Init( 261, 262 );
		
		headlinePublish = gameObject.AddComponent<PushLabel>();
		headlinePublish.SetFrame( GridControl.GetAbsCellRect( 1f, 4f, GridControl.GetNumColumns() - 2, 3f ) );
		AddSubComponent( headlinePublish );
		
		copyPublish = gameObject.AddComponent<PushLabel>();
		copyPublish.SetFrame( GridControl.GetAbsCellRect( 1f, 6f, GridControl.GetNumColumns() - 2, 3f ) );
		AddSubComponent( copyPublish );
		
		publishButton = gameObject.AddComponent<PushButton>();
		// Centred horizontally and placed one pattern-column height below the bottom of
		// copyPublish, so copyPublish's frame must be set first.
		publishButton.center = new Vector2( GridControl.GetCenter().x, copyPublish.frame.y + copyPublish.frame.height + GridControl.GetPatternColumnHeight() );
		publishButton.btnID = Def.BTN_28_SAVETRACK;
		AddSubComponent( publishButton );
		
		headPublishComplete = gameObject.AddComponent<PushLabel>();
		headPublishComplete.SetFrame( GridControl.GetAbsCellRect( 1f, 4f, GridControl.GetNumColumns() - 2, 3f ) );
		AddSubComponent( headPublishComplete );
		
		copyPublishComplete = gameObject.AddComponent<PushLabel>();
		copyPublishComplete.SetFrame( GridControl.GetAbsCellRect( 1f, 6f, GridControl.GetNumColumns() - 2, 5f ) );
		AddSubComponent( copyPublishComplete );
		
		createMoreButton = gameObject.AddComponent<PushButton>();
		createMoreButton.btnID = Def.BTN_29_CREATEMORE;
		// Positioned from copyPublishComplete's frame in the same way as publishButton, so it
		// depends on that SetFrame above.
		createMoreButton.center = new Vector2( GridControl.GetCenter().x, copyPublishComplete.frame.y + copyPublishComplete.frame.height + GridControl.GetPatternColumnHeight() );
		AddSubComponent( createMoreButton );
		
		myTracksButton = gameObject.AddComponent<PushButton>();
		// Uses twice the copy height, which places this button lower than createMoreButton.
		myTracksButton.center = new Vector2( GridControl.GetCenter().x, copyPublishComplete.frame.y + copyPublishComplete.frame.height * 2f + GridControl.GetPatternColumnHeight() );
		myTracksButton.btnID = Def.BTN_30_VIEWMYTRACKS;
		AddSubComponent( myTracksButton );
		
		int numRows = GridControl.GetNumRows();
		
		headline = gameObject.AddComponent<PushLabel>();
		headline.SetFrame( GridControl.GetAbsCellRect( 0.3f, 0f, GridControl.GetNumColumns() - 2, 4f ) );
		AddSubComponent( headline );
		
		copy = gameObject.AddComponent<PushLabel>();
		copy.SetFrame( GridControl.GetAbsCellRect( 0.3f, 4f, GridControl.GetNumColumns() - 2, 4f ) );
		
		copyTerms = gameObject.AddComponent<PushLabel>();
		// Terms and privacy text share one scrollable frame; OnGUI pushes only one of the two,
		// depending on the registration sub-state.
		copyTerms.SetFrame( GridControl.GetAbsCellRect( 1.3f, 4f, GridControl.GetNumColumns() - 2, numRows - 5 ) );
		copyTerms.scrollable = true;
		AddSubComponent( copyTerms );
		
		copyPrivacy = gameObject.AddComponent<PushLabel>();
		copyPrivacy.SetFrame( GridControl.GetAbsCellRect( 1.3f, 4f, GridControl.GetNumColumns() - 2, numRows - 5 ) );
		copyPrivacy.scrollable = true;
		AddSubComponent( copyPrivacy );
		
		print( "FB DATA " + Storage.player.vorname + " // " + Storage.player.nachname + " // " + Storage.player.email );
		
		_firstname = gameObject.AddComponent<PushInput>();
		_firstname.SetFrame( GridControl.GetAbsCellRect( 0.3f, 6f, 3.5f, 1.7f ) );
		// The placeholder is the stored first name when the player is logged in and has one,
		// otherwise a localized label. open recomputes it, because login status can change between
		// visits.
		_firstname.defaultText = Storage.player.isLoggedIn && Storage.player.vorname != string.Empty ? Storage.player.vorname : Dict.GetLabel(622);
		_firstname.controlId = "firstname";
		AddSubComponent( _firstname );
		
		_lastname = gameObject.AddComponent<PushInput>();
		_lastname.SetFrame( GridControl.GetAbsCellRect( 3.9f, 6f, 3.5f, 1.7f ) );
		_lastname.defaultText = Storage.player.isLoggedIn && Storage.player.nachname != string.Empty ? Storage.player.nachname : Dict.GetLabel(623);
		_lastname.controlId = "lastname";
		AddSubComponent( _lastname );
		
		_email = gameObject.AddComponent<PushInput>();
		_email.SetFrame( GridControl.GetAbsCellRect( 0.3f, 8f, 3.5f, 1.7f ) );
		_email.defaultText = Storage.player.isLoggedIn && Storage.player.email != string.Empty ? Storage.player.email : Dict.GetLabel(621);
		_email.controlId = "email";
		AddSubComponent( _email );
		
		_radioTerms = gameObject.AddComponent<PushToggleButton>();
		_radioTerms.SetFrame( GridControl.GetAbsCellRect( 0.3f, 11f, GridControl.GetNumColumns() - 2, 1.7f ) );
		_radioTerms.controlId = "terms";
		AddSubComponent( _radioTerms );
		// Each toggle's deep link goes to onDeeplinkClicked, where "toc" opens the terms text and
		// "privacy" opens the privacy text.
		_radioTerms.onDeeplinkClicked += onDeeplinkClicked;
		_radioTerms.deepLink = "toc";
		
		_radioPrivacy = gameObject.AddComponent<PushToggleButton>();
		_radioPrivacy.SetFrame( GridControl.GetAbsCellRect( 0.3f, 13f, GridControl.GetNumColumns() - 2, 1.7f ) );
		_radioPrivacy.controlId = "privacy";
		AddSubComponent( _radioPrivacy );
		_radioPrivacy.onDeeplinkClicked += onDeeplinkClicked;
		_radioPrivacy.deepLink = "privacy";
		
		_radioNews = gameObject.AddComponent<PushToggleButton>();
		_radioNews.SetFrame( GridControl.GetAbsCellRect( 0.3f, 15f, GridControl.GetNumColumns() - 2, 1.7f ) );
		_radioNews.controlId = "newsletter";
		AddSubComponent( _radioNews );
		_radioNews.onDeeplinkClicked += onDeeplinkClicked;
		_radioNews.deepLink = "privacy";
		
		termsHeader = gameObject.AddComponent<HeadlineHeader>();
		// Both text pages share onBack, which returns to the registration form.
		termsHeader.onBack += onBack;
		AddSubComponent( termsHeader );
		
		privacyHeader = gameObject.AddComponent<HeadlineHeader>();
		privacyHeader.onBack += onBack;
		AddSubComponent( privacyHeader );
	}	
	
	/// <summary>
	/// Sets a delay of 1 on the header and text about to be shown, then switches state; OnGUI
	/// pushes those components in the new state. An unrecognized link leaves the state unchanged.
	/// </summary>
	public void onDeeplinkClicked( string dl ) {
		switch ( dl ) {
			case "toc":
				termsHeader.delay = 1f;
				copyTerms.delay = 1f;
				state = State.pleaseRegisterTerms;
				break;
			case "privacy":
				privacyHeader.delay = 1f;
				copyPrivacy.delay = 1f;
				state = State.pleaseRegisterPrivacy;
				break;
		}
	}
	
	/// <summary>
	/// Puts a delay of 1 on every form component before OnGUI pushes the form again in
	/// pleaseRegister.
	/// </summary>
	public void onBack() {
		headline.delay = 1f;
		copy.delay = 1f;
		_firstname.delay = 1f;
		_lastname.delay = 1f;
		_email.delay = 1f;
		_radioNews.delay = 1f;
		_radioTerms.delay = 1f;
		_radioPrivacy.delay = 1f;
		state = State.pleaseRegister;
	}

	
	/// <summary>
	/// Repeated calls do nothing while active. The view becomes usable only when the background
	/// fade calls onOpenComplete, and isOpenComplete stays false until then.
	/// </summary>
	public override void open() {
		if ( isActive == true ) {
			return;
		}
		// Recomputed on every open, because the player may have logged in since Start.
		_firstname.defaultText = Storage.player.isLoggedIn && Storage.player.vorname != string.Empty ? Storage.player.vorname : Dict.GetLabel(622);
		_lastname.defaultText = Storage.player.isLoggedIn && Storage.player.nachname != string.Empty ? Storage.player.nachname : Dict.GetLabel(623);
		_email.defaultText = Storage.player.isLoggedIn && Storage.player.email != string.Empty ? Storage.player.email : Dict.GetLabel(621);
		isActive = true;
		iTween.FadeTo( uniImage.gameObject, iTween.Hash(	"delay", Settings.ViewBGDelayIn,
														"time", Settings.ViewBGTimeIn,
														"alpha", Settings.ViewBGAlphaIn,
														"oncompletetarget", this.gameObject,
														"oncomplete", "onOpenComplete" ) );
	
		state = State.open;
		isOut = false;
		isOpenComplete = false;
		CameraControl.GetInstance().setCreateGyroCam();
		
	}
	/// <summary>
	/// isActive stays true until onCloseComplete, so OnGUI keeps running in State.close during the
	/// fade-out and zeroes the bars there.
	/// </summary>
	public override void close() {
		if ( isActive == false ) {
			return;
		}

		iTween.FadeTo( uniImage.gameObject, iTween.Hash(	"delay",Settings.ViewBGDelayIn,
														"time", Settings.ViewBGTimeOut, 
														"alpha", Settings.ViewBGAlphaOut,
														"oncompletetarget", this.gameObject,
														"oncomplete", "onCloseComplete" ) );
		state = State.close;
		progCreate.setP(0f); 
		progPublish.setP(0f); 
		progRace.setP(0f); 

		// Stops gyro input and recording, and fades out the engine scene, right away rather than
		// waiting for the fade to finish.
		GyroControl.isActive = false;
		
		GyroControl.StopRecording();
		Engine.FadeOutAndCleanUp();
	}
	/// <summary>
	/// Returns early if close ran during the fade-in. Otherwise it enters idle mode and opens the
	/// AR component cluster.
	/// </summary>
	void onOpenComplete(){
		if ( isActive == false ) return;
		isOpenComplete = true;
		viewMode = ViewMode.CREATE;
		ViewControl.OnViewOpened( viewID );
		startIdleMode();
		GyroControl.StartIdleMode();
		
		componentCluster.open();
	}
	/// <summary>
	/// Marks the view out and inactive, reports the close, and resets the bars with setPHard.
	/// </summary>
	void onCloseComplete(){ 
		isActive = false;
		isOut = true;
		ViewControl.OnViewClosed( viewID );
		progCreate.setPHard(0f); 
		progRace.setPHard(0f);
		progPublish.setPHard(0f);
	}
	
	/// <summary>
	/// These three helpers fill the HUD progress display and pass their strings through unchanged.
	/// </summary>
	private void pushBuildTrack(){
		CEngineHUD.SetProgress("", 0f, "##FEHLER##" );
	}
	private void pushConnect(){
		CEngineHUD.SetProgress( Dict.GetHead(3017), 0f, "##FEHLER##" );
	}
	private void pushConnectFB(){
		CEngineHUD.SetProgress( Dict.GetHead(3018), 0f, "##FEHLER##" );
	}
	
	/// <summary>
	/// Runs every GUI event. push and calcStatus run even while inactive, but everything after the
	/// isActive check only runs while the view is active. The switches run in order: HUD buttons,
	/// gyro gating, registration form, then per-state HUD content.
	/// </summary>
	void OnGUI(){
		
		if ( !isOut ) {
			push();
		}
		
		calcStatus();

		if ( !isActive ) return;
		
		pushGUI(); // load Guidata if needed
		
		CEngineHUD.SetDebugTwo("."+state);
 										
		GUI.skin = DesignFactory.GetGUISkin();

		// Drawn on every active frame; the state switch below pushes these labels only in
		// testdriveComplete and savingTrackImageDataComplete.
		headlinePublish.DrawLabel( Dict.GetAny(231), headlinePublish.frame, Constants.TEXTCOLOR_WHITE, FontSize.GameHudBig, false, 0f, 0f, true, 0f, 1, TextAnchor.UpperCenter );
		copyPublish.DrawLabel( 230, copyPublish.frame, Constants.TEXTCOLOR_WHITE, FontSize.Headline, false, 0f, 0f, true, 0f, 1, TextAnchor.UpperCenter );

		headPublishComplete.DrawLabel( Dict.GetAny(250), headPublishComplete.frame, Constants.TEXTCOLOR_WHITE, FontSize.GameHudBig, false, 0f, 0f, true, 0f, 1, TextAnchor.UpperCenter );
		copyPublishComplete.DrawLabel( 251, copyPublishComplete.frame, Constants.TEXTCOLOR_WHITE, FontSize.Headline, false, 0f, 0f, true, 0f, 1, TextAnchor.UpperCenter );
		
		// Chooses the bottom HUD buttons. Test drive, pause and the terms and privacy pages show
		// none from this switch.
		switch( state ) {
			case State.initTestdrive:
			case State.testdrive:
				break;
				
			case State.pleaseRegister:
				
				CEngineHUD.SetButtonBG(); 
				CEngineHUD.SetButton23(Def.BTN_61_CANCEL);
				CEngineHUD.SetButton25(Def.BTN_62_TAKE_PART,true);
				break;	
				
			case State.pleaseRegisterTerms:
				
				break;	
				
			case State.pleaseRegisterPrivacy:
				
				break;	
				
			case State.savingTrackImageDataComplete:
				
				CEngineHUD.SetButtonBG(); 
				CEngineHUD.SetButton21(Def.BTN_0_HOME);
				CEngineHUD.SetButton23(Def.BTN_FB_INVITE);
				CEngineHUD.SetButton25(Def.BTN_29_CREATEMORE);
				CEngineHUD.SetButton27(Def.BTN_30_VIEWMYTRACKS);
				break;
				
			case State.RacePause:
			case State.RacePauseRequest:
				break;					
			default:
				// While the preview camera is still tweening after the race, this returns before
				// any button, gyro or state drawing runs this frame.
				if ( state == State.testdriveComplete && CameraControl.isTweening() ) return;
				CEngineHUD.SetButtonBG(); 
				CEngineHUD.SetButton21(Def.BTN_0_HOME);
				CEngineHUD.SetButton23(Def.BTN_22_NEW_TRACK,state==State.idle);
				// Shown from recordingFinished onward among the states that reach this default
				// branch, but the flags are true only in recordingFinished itself. During
				// recordingFinishedBuildTrack, for example, the button appears with those flags
				// false.
				if ( state >= State.recordingFinished ) CEngineHUD.SetButton25(Def.BTN_23_TESTDRIVE,state==State.recordingFinished,false,state==State.recordingFinished);
				// The publish button is enabled only in testdriveComplete; the third flag is true
				// while either IO layer reports connecting.
				if ( state >= State.testdriveComplete  && !CameraControl.isTweening()) CEngineHUD.SetButton27(Def.BTN_24_PUBLISH, state==State.testdriveComplete && !CameraControl.isTweening(),
																				IOc.getState() == IOc.State.connect || IO.state == IO.State.connect || CameraControl.isTweening(),
																				state==State.testdriveComplete);
    			break;
		}
			
		// Gyro input runs only in the four create states, and the countdown flag is set only
		// during the countdown; every other state turns both off.
		switch( state ) {
			case State.idle:
			case State.prepare:
			case State.countdown:
			case State.recording:
				GyroControl.isCountdown = state == State.countdown;
				GyroControl.isActive = true; 
				break;
			default:
				GyroControl.isActive = false;
				GyroControl.isCountdown = false;
				break;
		}
		
		// Draws the form in all three registration states, so the form fields stay drawn while a
		// terms or privacy page is shown.
		switch( state ) {
				case State.pleaseRegister:
				case State.pleaseRegisterTerms:
				case State.pleaseRegisterPrivacy:
				headline.DrawLabel( Dict.GetHead(6001), headline.frame, Constants.TEXTCOLOR_WHITE, FontSize.GameHudBig, true, 0f, 0f, true, 0f, 1, TextAnchor.LowerLeft );
				copy.DrawLabel( 6003, copy.frame, Constants.TEXTCOLOR_WHITE, FontSize.Copytext );
				// Each field is prefilled from player data only while it is empty, so text the
				// user has typed is never overwritten on the next frame.
				if ( _firstname.inputText == string.Empty ) {
					_firstname.inputText = Storage.player.isLoggedIn && Storage.player.vorname != string.Empty ? Storage.player.vorname : string.Empty;
				}
				if ( _lastname.inputText == string.Empty ) {
					_lastname.inputText = Storage.player.isLoggedIn && Storage.player.nachname != string.Empty ? Storage.player.nachname : string.Empty;
				}
				if ( _email.inputText == string.Empty ) {
					_email.inputText = Storage.player.isLoggedIn && Storage.player.email != string.Empty ? Storage.player.email : string.Empty;
				}
				// Placeholders switch to the plain labels here, replacing the player-data defaults
				// set in Start and open.
				_firstname.defaultText 	= Dict.GetLabel(622);
				_lastname.defaultText 	= Dict.GetLabel(623);
				_email.defaultText 		= Dict.GetLabel(621);
				_firstname.Draw(_firstname.frame, Constants.TEXTCOLOR_WHITE, FontSize.GameHudBig );
				_lastname.Draw(_lastname.frame, Constants.TEXTCOLOR_WHITE, FontSize.GameHudBig );
				_email.Draw(_email.frame, Constants.TEXTCOLOR_WHITE, FontSize.GameHudBig );
				_radioTerms.Draw(_radioTerms.frame, Dict.GetLabel(624), Constants.TEXTCOLOR_WHITE, FontSize.Copytext, _align:TextAnchor.MiddleLeft );
				_radioNews.Draw(_radioNews.frame, Dict.GetLabel(625), Constants.TEXTCOLOR_WHITE, FontSize.Copytext, _align:TextAnchor.MiddleLeft );
				_radioPrivacy.Draw(_radioPrivacy.frame, Dict.GetLabel(626), Constants.TEXTCOLOR_WHITE, FontSize.Copytext, _align:TextAnchor.MiddleLeft );
				termsHeader.Draw(Dict.GetHead(6002));
				privacyHeader.Draw(Dict.GetHead(6006));
				copyTerms.DrawLabel( Dict.GetCopy(8024), copyTerms.frame, Constants.TEXTCOLOR_WHITE, FontSize.Copytext );
				copyPrivacy.DrawLabel( Dict.GetCopy(6006), copyPrivacy.frame, Constants.TEXTCOLOR_WHITE, FontSize.Copytext );
			break;
		}
		
			// Per-state HUD content and progress-bar positions.
			switch( state ) {
				case State.idle:
					slideTimer += Time.deltaTime;
					if ( Settings.isiOS || Settings.isAndroid ) {
						// Mobile alternates two fullscreen tutorial images; other platforms keep
						// create01illu and change only the text.
						if( (int)Mathf.Floor(slideTimer/5) % 2 == 0 ) {
							CEngineHUD.SetTutorial01("", Dict.GetAny(203) );
							tutorialOne.push();
						} else {
							CEngineHUD.SetTutorial02("", Dict.GetAny(204) );
							tutorialTwo.push();
						}
					} else {
						if( (int)Mathf.Floor(slideTimer/5) % 2 == 0 ) {
							CEngineHUD.SetTutorial01("", Dict.GetAny(205) );
							create01illu.push();
						} else {
							CEngineHUD.SetTutorial02("", Dict.GetAny(206) );
							create01illu.push();
						}
					}
					progCreate.setYGridOff(0f);
					progRace.setYGridOff(0f);
					progPublish.setYGridOff(0f);
					progCreate.pulse(1f);
					progRace.setP(0f);
					progPublish.setP(0f);
					break;
				case State.countdown:
					// For example, timer 1.2 gives a display of 1.8. timeLeft reaches 0 only after
					// FixedUpdate clamps timer to maxCountdownTime, and then the text reads "Go!".
					float timeLeft = (maxCountdownTime - timer);
					string timeLeftText = Dict.GetHead(207) + " " + timeLeft.ToString("0.0");
					if(timeLeft<=0) timeLeftText = "Go!";
					CEngineHUD.SetHead1("", timeLeftText );
				 	break;
				case State.recording:
				 	// For example, timer 2.5 shows "07.50", and progCreate is set to 2.5/10 =
				 	// 0.25.
				 	CEngineHUD.SetHead1("", (maxRecordingTime - timer).ToString("00.00") );
				 	CEngineHUD.SetHead2("", Dict.GetHead(208) );
					progCreate.setP(timer/maxRecordingTime);
					progRace.setP(0f);
					progPublish.setP(0f);
				 	break;
				 	
				case State.recordingFinishedBuildTrack:
					pushBuildTrack();
					break;

				case State.recordingFinished:
					CEngineHUD.SetHead1("", Dict.GetCopy(221) );
					CEngineHUD.SetHead2("", Dict.GetHead(220) );
					progCreate.setP(1f);
					progRace.pulse(1f);
					progPublish.setP(0f);
					break;
				case State.initTestdrive:
					// Shows the relative distance to the start line scaled by 3, while the race
					// bar pulses with the unscaled value.
					CEngineHUD.SetHead1("", (CarDriveControl.GetInstance().getRelDistanceToStartLine()*3f).ToString("0.00") );
					CEngineHUD.SetHead3("", Dict.GetHead(19) );
					howToSteerIllu.push();
					progCreate.setP(1f);
					progRace.pulse(CarDriveControl.GetInstance().getRelDistanceToStartLine());
					progPublish.setP(0f);
					progRace.setYGridOff(3f);
					progCreate.setYGridOff(3f);
					progPublish.setYGridOff(3f);
					break;			
				case State.testdrive:
					// Unpauses the car on every testdrive frame; the pause states set isPaused to
					// true, so resuming only requires switching the state back.
					CarDriveControl.GetInstance().isPaused = false;
					CEngineHUD.SetTrackName( Dict.GetLabel(319) + " " + CarDriveControl.GetBoostSpeedString(), CarDriveControl.GetSpeed().ToString("0.0")+" KM/H" );
					CEngineHUD.SetYourTime( Dict.GetLabel(312), CarDriveControl.GetRaceTimeFormated() );
					CEngineHUD.SetPauseButton(Def.BTN_ENGINE_RACE_PAUSE);
					progCreate.setP(1f);
					progRace.setP(Engine.GetRaceProgress());
					progPublish.setP(0f);
					
					progRace.setYGridOff(3f);
					progCreate.setYGridOff(3f);
					progPublish.setYGridOff(3f);
					break;
				case State.RacePause:
					CarDriveControl.GetInstance().isPaused = true;
					CEngineHUD.SetButtonBG();
					CEngineHUD.SetHead3("", Dict.GetHead(940));
					CEngineHUD.SetButton23(Def.ENGINE_PAUSED_BTN_QUIT);
					CEngineHUD.SetButton25(Def.ENGINE_PAUSED_BTN_CONTINUE);

					progRace.setYGridOff(5f);
					progCreate.setYGridOff(5f);
					progPublish.setYGridOff(5f);
					break;	
				
				case State.RacePauseRequest:
					CarDriveControl.GetInstance().isPaused = true;
					CEngineHUD.SetButtonBG();
					CEngineHUD.SetHead3("", Dict.GetHead(943));
					CEngineHUD.SetButton23(Def.ENGINE_CONFIRM_BTN_YES);
					CEngineHUD.SetButton25(Def.ENGINE_CONFIRM_BTN_NO);

					progRace.setYGridOff(5f);
					progCreate.setYGridOff(5f);
					progPublish.setYGridOff(5f);
					break;		
					
				case State.testdriveComplete:
					// Skips all testdrive-complete content until the preview camera has settled,
					// matching the check in the first switch.
					if ( CameraControl.isTweening() ) return;
					headlinePublish.push();
					copyPublish.push();
					progRace.setYGridOff(0f);
					progCreate.setYGridOff(0f);
					progPublish.setYGridOff(0f);
					progRace.setP(1f);
					progCreate.setP(1f);
					progPublish.pulse(1f);
					break;
				case State.pleaseLoginFB:
				
				// Checked again every frame while waiting for login. Once logged in, the player
				// either goes straight to saving or, when a sweepstake is on and they are not
				// registered, to the registration form.
				if ( Storage.player.isLoggedIn && (Storage.player.isRegistered || !Settings.HasSweepStake())  ) {
					saveTrack();
					return;
				} else if ( Storage.player.isLoggedIn && !Storage.player.isRegistered && Settings.HasSweepStake() ) {
					state = State.pleaseRegister;
					return;
				} else {
					loginComponent.push();
				}
					break;					
				case State.FBLoginProgress:
					pushConnectFB();
					break;	
						
				case State.pleaseRegister:
					progRace.setYGridOff(5f);
					progCreate.setYGridOff(5f);
					progPublish.setYGridOff(5f);
					// While IOc is connecting, only the connect progress shows and the form is not
					// pushed.
					if ( IOc.getState() == IOc.State.connect) {
						pushConnect();
						return;
					} else {
						headline.push();
						_firstname.push();
						_lastname.push();
						_email.push();
						_radioNews.push();
						_radioTerms.push();
						_radioPrivacy.push();
						// Copies non-empty field text into the player's entered values every
						// frame, and mirrors the newsletter toggle, so registerTNC reads the
						// latest input.
						if(_firstname.GetText()!=string.Empty) Storage.player.enteredVorname = _firstname.GetText();
						if(_lastname.GetText()!=string.Empty) Storage.player.enteredNachname = _lastname.GetText();
						if(_email.GetText()!=string.Empty) Storage.player.enteredEmail = _email.GetText();
						Storage.player.wantsNewsletter = _radioNews.isChecked;
					}
					break;		
				case State.pleaseRegisterTerms:
					progRace.setYGridOff(5f);
					progCreate.setYGridOff(5f);
					progPublish.setYGridOff(5f);
					
						termsHeader.push();
						copyTerms.push();
					break;	
				case State.pleaseRegisterPrivacy:
					progRace.setYGridOff(5f);
					progCreate.setYGridOff(5f);
					progPublish.setYGridOff(5f);
						privacyHeader.push();
						copyPrivacy.push();
					break;				
				case State.registerProgress:
					progRace.setYGridOff(5f);
					progCreate.setYGridOff(5f);
					progPublish.setYGridOff(5f);
					if ( IOc.getState() == IOc.State.connect) {
						pushConnect();
						return;
					}
					break;		
				case State.savingTrackData:
					pushConnect();
					CEngineHUD.SetHead2( Dict.GetHead(240),"");
					progRace.setYGridOff(0f);
					progCreate.setYGridOff(0f);
					progPublish.setYGridOff(0f);
					// Track and score uploads report progress through IOc; the image upload below
					// uses IO.
					progPublish.setP( IOc.GetUploadProgress() );
					break;
				case State.savingTrackScore:
					pushConnect();
					CEngineHUD.SetHead2( Dict.GetHead(240),"");
					progRace.setYGridOff(0f);
					progCreate.setYGridOff(0f);
					progPublish.setYGridOff(0f);
					progPublish.setP( IOc.GetUploadProgress() );
					break;
				case State.savingTrackImageData:
					pushConnect();
					CEngineHUD.SetHead2( Dict.GetHead(240),"");
					progPublish.setYGridOff(0f);
					progPublish.setP( IO.GetUploadProgress() );
					break;
				case State.savingTrackImageDataComplete: 
					headPublishComplete.push();
					copyPublishComplete.push();
					progRace.setYGridOff(0f);
					progCreate.setYGridOff(0f);
					progPublish.setYGridOff(0f);
					progRace.setP(0f);
					progCreate.setP(0f);
					// The publish bar pulses with 0 here, unlike the pulse of 1 in
					// testdriveComplete.
					progPublish.pulse(0f);
					break;
					
				case State.close:
					progCreate.setP(0f);
					progRace.setP(0f);
					progPublish.setP(0f);
					break;	
				default:
					break;		
		}
		
		// Restores the default GUI colour for later GUI code. The early returns above skip this
		// line.
		GUI.color = Color.white;
	}
		
	/// <summary>
	/// All five validators run, without short-circuiting, so with showMissing each invalid field
	/// can show its marker. The newsletter toggle is not required.
	/// </summary>
	private bool checkForm(bool showMissing = false)
	{
		bool ret_lastname = _lastname.validate(showMissing);
		bool ret_firstname = _firstname.validate(showMissing);
		bool ret_email = _email.validate(showMissing);
		bool ret_radio_terms = _radioTerms.validate(showMissing);
		bool ret_radio_privacy = _radioPrivacy.validate(showMissing);
		return ret_lastname && ret_firstname && ret_email && ret_radio_terms && ret_radio_privacy;
	}
	void FixedUpdate(){
		// Checked before the isActive guard, so the P key builds a random track through
		// startPerlinTrack whether or not the view is active.
		if ( Input.GetKeyUp(KeyCode.P) ) {
			startPerlinTrack();
		}
		
		if ( !isActive ) return;
		if ( state == State.prepare || state == State.idle ) {
			var mousePixPos = (Vector2) Input.mousePosition;
			var countDownBlobAbsRect = GridControl.GetAbsCellRect( countDownBlobRect );
			// A negative inset widens the pixel rect by 20 on each side, e.g. x 100..200 becomes
			// 80..220.
			int inset = -20;
			countDownBlobAbsRect.xMin += inset;
			countDownBlobAbsRect.xMax -= inset;
			countDownBlobAbsRect.yMin += inset;
			countDownBlobAbsRect.yMax -= inset;
			// Holding a touch or the left mouse button inside the area starts the countdown from
			// idle or prepare; the state then changes, so it starts once.
			if ( Input.GetMouseButton(0) && countDownBlobAbsRect.Contains(mousePixPos) ) {
				startCountdown();
				SoundFactory.EnterKinect();
			}
		} else if ( state == State.countdown ){
			// Plays a sound and blinks the create bar each time the whole-second part of timer
			// changes, for example when crossing 1.0 and 2.0.
			int newCountdownTime  = Mathf.FloorToInt(timer);
			if ( newCountdownTime != countdownTime ) {
				countdownTime = newCountdownTime;
				SoundFactory.EnterKinect();
				progCreate.setPHard(1f);
				progCreate.blink();
			}
			timer += Time.deltaTime;
			// Clamping makes OnGUI show "Go!" for this frame; startRecording then resets timer to
			// 0 and switches to recording.
			if( timer > maxCountdownTime ){
				timer = maxCountdownTime;
				countdownTime  = Mathf.FloorToInt(maxCountdownTime);
				state = State.recording;
				SoundFactory.LeaveKinect();
				startRecording();
			}
		} else if ( state == State.recording ){
			
			int newCountdownTime  = Mathf.FloorToInt(timer);
			if ( newCountdownTime != countdownTime ) {
				countdownTime = newCountdownTime;
				SoundFactory.LeaveKinect();
			}
			
			timer += Time.deltaTime;
			// The position is captured only before the first sample, so it marks where the track
			// begins.
			if ( ( recordingTrack.attiList.Count < 1 ) ) {
				recordingTrack.firstPos = GyroControl.GetPosition();
			}
				// One sample per list per physics step, so the lists grow with the fixed-step
				// count, about 500 entries over 10 s at a 0.02 s step.
				Quaternion attitude = GyroControl.GetAttitude();
				recordingTrack.attiList.Add( attitude );
				recordingTrack.acceList.Add( Input.acceleration );
				recordingTrack.gravList.Add( Input.gyro.gravity );
				recordingTrack.gyroList.Add( Input.gyro.rotationRate );
		
			// Ends when time runs out, when the track's raw length passes the limit, or when Q is
			// pressed; cleanUp runs before the track is handed on.
			if ( (timer > maxRecordingTime)  || (recordingTrack.rawLength > 15000f) || Input.GetKeyUp(KeyCode.Q)
				) {
				if ( timer > maxRecordingTime   ) print("timer>maxRecordingTime");
				if ( recordingTrack.rawLength > 5000f    ) print("recordingTrack.rawLength>5000");
				recordingTrack.cleanUp();
				onRecordingFinished();
			}
			
		} 
	}
	
	public bool isRecordingFinished() {
		return state == State.recordingFinished;
	}	
	
	/// <summary>
	/// Resets to the idle starting point: the engine is cleaned up, the camera blends are applied,
	/// the bars and both timers are zeroed, and the smoke icon shows while the countdown icon
	/// hides.
	/// </summary>
	void startIdleMode() {
		state = State.idle;
		Engine.CleanUp();
		CameraControl.GetInstance().blendUp();
		CameraControl.GetInstance().setCreateGyroCam();	
		progCreate.setP(0f);
		progRace.setP(0f);
		progPublish.setP(0f);
		create01.show();
		create03.hideHard();
		GyroControl.StartIdleMode();
		CameraControl.GetInstance().blendDownSemi();
		timer = 0f;
		slideTimer = 0f;
	}
	void prepareCountdown(){
		state = State.prepare;
		timer = 0f;
	}
	
	/// <summary>
	/// Does not check the current state. It is reached from the touch area, BTN_20_CREATE, and
	/// BTN_22_NEW_TRACK while idle.
	/// </summary>
	void startCountdown(){
		GyroControl.StartCountdown();
		CameraControl.GetInstance().blendUp();
		state = State.countdown;
		timer = 0f;
	}
	void stopCountdown(){
		state = State.idle;
		timer = 0f;
	}
	/// <summary>
	/// Called at the end of the countdown; it creates a new Track so samples from an earlier
	/// recording are discarded.
	/// </summary>
	void startRecording(){
		recordingTrack = new Track();
		recordingTrack.trackName = Dict.GetLabel(31);
		recordingTrack.isFreshCreated = true;
		Handheld.Vibrate();
		Engine.CleanUp();
		timer = 0f;
		state = State.recording;
		GyroControl.StartRecording();
		SoundFactory.StartRecording();
		if ( OnStartRecordingEvent != null ) OnStartRecordingEvent();
		
	}
	/// <summary>
	/// Skips the countdown and recording and goes straight to building a track from
	/// Storage.CreateRandomTrack.
	/// </summary>
	void startPerlinTrack(){
		recordingTrack = Storage.CreateRandomTrack();
		recordingTrack.isFreshCreated = true;
		onRecordingFinished();
	}
	/// <summary>
	/// Enters the build state at once. The 1.5 s FadeTo on this GameObject acts as a timer that
	/// calls CreateTrack when it completes.
	/// </summary>
	void onRecordingFinished(){
		state = State.recordingFinishedBuildTrack;
		currentTrack = recordingTrack;
		viewMode = ViewMode.CREATE;
		
		progCreate.setP(1f);
		progPublish.setP(0f);
		progRace.setPHard(0f);
		progRace.pulse(1f);
		GyroControl.StopRecording();
		SoundFactory.StopRecording();
		Handheld.Vibrate();
		if ( OnStopRecordingEvent != null ) OnStopRecordingEvent();
		
		iTween.FadeTo( gameObject, iTween.Hash(	"time", 1.5f, "alpha", 1, "oncompletetarget", this.gameObject, "oncomplete", "CreateTrack" ) );
	}
	
	/// <summary>
	/// Subscribes before starting the preview, so the handler is in place when TrackCreator reports
	/// completion.
	/// </summary>
	void CreateTrack(){
		print("VCreate_iOS.CreateTrack");
		TrackCreator.OnTrackCreatedEvent += OnTrackCreated;
		Engine.StartCreationPreview( currentTrack );
		
	}
	
	/// <summary>
	/// Unsubscribes itself so each CreateTrack receives one callback, and ignores the result if the
	/// view has closed in the meantime.
	/// </summary>
	void OnTrackCreated(){
		TrackCreator.OnTrackCreatedEvent -= OnTrackCreated;
		if ( !isActive ) return;
		state = State.recordingFinished;
	}
		
	/// <summary>
	/// Switches to testdriveComplete and shows the preview camera after 2 s; OnGUI holds back the
	/// HUD until that camera stops tweening.
	/// </summary>
	void showRaceResultAndNextSteps(){
		
		trackSaved = false;
		state = State.testdriveComplete;
		
		CameraControl.GetInstance().showPreviewCamDelayed(2f);
	}

	public static void OnWheelLeftClick() {
	}
	public static void OnWheelRightClick() {
	}
	/// <summary>
	/// The static engine handlers reach the view through `me` and do nothing while it is inactive.
	/// </summary>
	public static void OnEngineIntroFinished() {
		if( !me.isActive ) return;
		
		SoundFactory.PlayLoop("game");
		me.state = State.testdrive;
		
	}
	public static void OnEngineRaceFinished() {
			if( !me.isActive ) return;
		// The score comes from the race time, and saveHighscore submits it later.
		me.points = PathCreator.CalcPoints(CarDriveControl.GetRaceTime());
		me.showRaceResultAndNextSteps();
		SoundFactory.PlayLoop("menu");
	}
	
	
	public static void OnEngineOutroFinished() {
			if( !me.isActive ) return;
		SoundFactory.PlayLoop("menu");
	}
	/// <summary>
	/// A cancelled race is handled like a finished race followed by an outro, so the results and
	/// publish step still appear.
	/// </summary>
	public static void OnEngineRaceCanceled() {
			if( !me.isActive ) return;
		OnEngineRaceFinished();
		OnEngineOutroFinished();
	}
	/// <summary>
	/// Wheel-left goes back from idle and starts a re-create from the two review states.
	/// </summary>
	void onWheelLeftClick() {
		if ( isActive == false ) return;
		switch ( state ) {
			case State.idle:
				NaviControl.OnNaviClick(Def.BTN_0_BACK);
				break;
			case State.recordingFinished:
				NaviControl.OnNaviClick(Def.BTN_25_RECREATE);
				break;	
			case State.testdriveComplete:
				NaviControl.OnNaviClick(Def.BTN_25_RECREATE);
				break;			
			default:
				break;
		}
	}
	/// <summary>
	/// Wheel-right starts a test drive from either review state.
	/// </summary>
	void onWheelRightClick() {
		if ( isActive == false ) return;
		switch ( state ) {
			case State.recordingFinished:
				NaviControl.OnNaviClick(Def.BTN_23_TESTDRIVE);
				break;	
			case State.testdriveComplete:
				NaviControl.OnNaviClick(Def.BTN_23_TESTDRIVE);
				break;	
			default:
				break;
		}
	}
	/// <summary>
	/// Only during the test drive does a double tap skip the race; the other cases do nothing.
	/// </summary>
	void onWheelDoubleClick() {
		if ( isActive == false ) return;
		switch ( state ) {
			case State.testdrive:
				Engine.SkipRace();
				break;
			case State.idle:
				break;
			case State.recordingFinished:
				break;	
			case State.testdriveComplete:
				break;			
			default:
				break;
		}
	}	
	void onNaviClick( int btnID ) {
		// Ignores clicks while inactive or while closing.
		if ( isActive == false || state == State.close ) return;
		print(transform.name+".onNaviClick."+btnID);
		switch( btnID ) {
			case Def.BTN_21_BACK:
				NaviControl.ShowHome();
				break;
	
			case Def.BTN_25_RECREATE:
					startIdleMode();
				break;
							
			case Def.BTN_20_CREATE:
				startCountdown();
				break;
			
			// The same button starts the countdown from idle and resets to idle from any other
			// state.
			case Def.BTN_22_NEW_TRACK:
				if ( state == State.idle ) {
					startCountdown();
				} else {
					startIdleMode();
				}
				break;
			
			case Def.BTN_23_TESTDRIVE:
			case Def.BTN_26_RACETRACK:
			case Def.BTN_27_RERACE:
			case Def.BTN_ENGINE_START_RACE:
				initTestDrive();
				break;
			
			case Def.BTN_ENGINE_RACE_PAUSE:
				state = State.RacePause;
				break;
				
			case Def.BTN_ENGINE_RACE_SKIP:
				startIdleMode();
				break;
			
			case Def.ENGINE_PAUSED_BTN_QUIT:
				state = State.RacePauseRequest;
				break;
				
			case Def.ENGINE_PAUSED_BTN_CONTINUE:
				state = State.testdrive;
				break;
				
			// Confirming the quit returns to idle mode, which cleans up the engine.
			case Def.ENGINE_CONFIRM_BTN_YES:
				state = State.testdrive;
				startIdleMode();
				break;
				
			case Def.ENGINE_CONFIRM_BTN_NO:
				state = State.testdrive;
				break;
	
				
			case Def.BTN_24_PUBLISH:
			case Def.BTN_28_SAVETRACK:
				saveTrack();
				break;
				
				case Def.BTN_FB_LOGIN:
					FBLogin();
					break;
				case Def.BTN_FB_INVITE:
					FBInvite();
					break;
				case Def.BTN_FB_LOGOUT:
					FacebookMobileConnector.logout();
					break;
					
				// Marks the player registered, so saveTrack moves to saving for a logged-in player
				// instead of showing the form again.
				case Def.BTN_61_CANCEL: // Without
					Storage.player.isRegistered = true;
					state = State.savingTrackData;
					saveTrack();
					break;
				
				case Def.BTN_62_TAKE_PART: // Send Data
					// Shows the missing-field markers and stays on the form if any required field
					// or toggle is invalid.
					if ( !checkForm(true) ) return;
					registerTNC();
					break;
				
				case Def.BTN_63_TERMSOFUSE:
					termsHeader.delay = 1f;
					state = State.pleaseRegisterTerms;
					break;
				
				case Def.BTN_29_CREATEMORE:
					NaviControl.OnNaviClick(Def.BTN_2_CREATE);
					break;
					
				case Def.BTN_30_VIEWMYTRACKS:
					VRace.startWithMyGallery = true;
					NaviControl.OnNaviClick(Def.BTN_1_RACE);
					break;
		}
	}
	
	/// <summary>
	/// Subscribes before the save call; onRegisterTNC unsubscribes and then continues into
	/// saveTrack.
	/// </summary>
	void registerTNC(){
		state = State.registerProgress;
		Storage.OnTNCSavedEvent += onRegisterTNC;
		Storage.saveTermsAndConditionsAndNewsletter(true,Storage.player.wantsNewsletter);
	}	
	void onRegisterTNC(){
		Storage.OnTNCSavedEvent -= onRegisterTNC;
		saveTrack();
	}
	
	void onCreateMoreClick(){
		NaviControl.OnNaviClick(Def.BTN_2_CREATE);
	}
	void onMyTracksClick(){
		NaviControl.OnNaviClick(Def.BTN_1_RACE);
	}
	
	/// <summary>
	/// State before the login started, restored by onFBLogin.
	/// </summary>
	State preFBLoginState;
	void FBLogin(){
		preFBLoginState = state;
		state = State.FBLoginProgress;
		FacebookMobileConnector.login(onFBLogin);
	}
	/// <summary>
	/// Restores the earlier state whatever the login result; pleaseLoginFB then re-checks login
	/// status in OnGUI.
	/// </summary>
	void onFBLogin(bool f){
		state = preFBLoginState;	
	}
	void FBInvite(){
		FacebookMobileConnector.inviteFriendsDialog();
	}

	void initTestDrive(){
		state = State.initTestdrive;
		progRace.setP(0f);
		startTestDrive();

	}
	/// <summary>
	/// The test drive always uses the recorded track, which becomes currentTrack.
	/// </summary>
	void startTestDrive(){
		currentTrack = recordingTrack;
		viewMode = ViewMode.CREATE;
		Engine.StartTestDrive(currentTrack);
	}
	
	
	/// <summary>
	/// A logged-in player saves when registered or when there is no sweepstake. A logged-in,
	/// unregistered player goes to registration, and anyone not logged in goes to the Facebook
	/// login. Saving starts only after a 1.5 s background fade.
	/// </summary>
	void saveTrack() {
		if ( Storage.player.isLoggedIn && (Storage.player.isRegistered || !Settings.HasSweepStake())  ) {
			state = State.savingTrackData;
			iTween.FadeTo( uniImage.gameObject, iTween.Hash( "time", 1.5f, "alpha", 0, "oncompletetarget", this.gameObject, "oncomplete", "saveTrackAfterDelay" ) );
		} else {
			if ( Storage.player.isLoggedIn && !Storage.player.isRegistered ) {
				state = State.pleaseRegister;
			} else {
				state = State.pleaseLoginFB;
			}
		}
	}
	/// <summary>
	/// Starts a chain of callbacks, track then score then image, where each completion starts the
	/// next save.
	/// </summary>
	void saveTrackAfterDelay() {
		state = State.savingTrackData;
		// The saved track is named after the player's nachname, replacing the label set in
		// startRecording.
		recordingTrack.trackName = Storage.player.nachname;
		Storage.SaveTrackAndCall(recordingTrack, onTrackSaved);
	}

	/// <summary>
	/// Stores the ID returned for the saved track on currentTrack, because saveHighscore reads it
	/// from there.
	/// </summary>
	void onTrackSaved(int newTrackID){
		print("VCreate.onTrackSaved.newTrackID"+newTrackID);
		currentTrack.trackID = newTrackID;
		saveHighscore();
	}
	
	/// <summary>
	/// Race time in seconds becomes whole milliseconds, e.g. 12.3456 s becomes 12345.
	/// </summary>
	void saveHighscore(){
		Storage.SaveScoreAndCall(
			new Score{
				trackID = currentTrack.trackID, score = points, fbid = Storage.player.facebookID
				,timems = Mathf.FloorToInt(CarDriveControl.GetRaceTime()*1000f)
			}
			,onScoreSaved);
	}
	
	/// <summary>
	/// The result string is not used; the image save always follows.
	/// </summary>
	void onScoreSaved(string result) {
		state = State.savingTrackImageData;
		Storage.SaveTrackImageAndCall(recordingTrack,onTrackImageSaved);
	}
	
	void onTrackImageSaved() {
		print("VCreate.onTrackImageSaved");
		state = State.savingTrackImageDataComplete;
	}
	#region State Handling
		void onGridChange(){
		// Covers the whole screen centred on the origin, e.g. 1024x768 gives (-512, -384, 1024,
		// 768).
		if ( uniImage != null ) uniImage.pixelInset = new Rect(  -(Screen.width/2),-(Screen.height/2),Screen.width,Screen.height );
		}
		public static View GetInstance() {
		return me;
	}
	#endregion
}
