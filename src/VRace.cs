/*
 * Runs the race screen: a gallery of the player's own or popular tracks, a preview of the chosen
 * track, the race itself, the result, an optional registration form and score saving. A private
 * State value drives everything: navigation clicks, static Engine callbacks, Storage callbacks and
 * iTween completions mostly just set state. OnGUI then reads state every frame to push components
 * and set HUD buttons, and a few of its cases change state in turn. The static `me` lets the
 * static Engine handlers reach the instance. A track selection runs onTrackClick, a fade,
 * onTrackClickAfterDelay, Storage.LoadTrack, onTrackDataLoaded, another fade, CreateTrack and
 * onTrackCreated, ending in preview; initRace then leads through intro and race to raceComplete.
 */
using UnityEngine;

public class VRace : View
{
	private TrackScrollList trackListMyTracks;
	private TrackScrollList trackListPopularTracks;
	/// <summary>
	/// Grid row count cached in Start; list heights are derived from it, e.g. with 14 rows the
	/// track lists get 14 - 6 = 8 rows and the highscore list 14 - 8 = 6.
	/// </summary>
	private int numRows;
	/// <summary>
	/// Set to true while the my-tracks gallery is drawn; BTN_ENGINE_GALLERY passes it to
	/// showGallery to pick which gallery to return to and which list to refresh.
	/// </summary>
	private bool lastType;
	private PreviewHeader previewHeader;
	/// <summary>
	/// State saved when the highscore button is pressed; onBack returns to it only if it was
	/// preview or raceComplete.
	/// </summary>
	private State lastState;
	/// <summary>
	/// Gallery state last drawn in OnGUI; onBack falls back to it when lastState does not apply.
	/// </summary>
	private State originState;
	private FlexibleScrollList trackHighscore;
	private HighscoreInfoBadge infoBadge;
	
	
	/// <summary>
	/// Only progressCluster, raceResultCluster and publishScoreCluster are parented to this view;
	/// compCluster holds the steering illustration shown during the intro.
	/// </summary>
	private ARCompCluster compCluster, progressCluster, raceResultCluster, publishScoreCluster;
	private ARDialog publishScoreDialog;
	private ARProgress progRace, progSave, progUpload;
	private ARImage howToSteerIllu;

	private PushNoTracksComponent noTracksComponent;
	private PushLabel headlineConnect;
	private PushLabel headServerError, copyServerError;
	private PushLoginComponent loginComponent;
	private PushLoginComponent resultLoginComponent;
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

	/// <summary>
	/// Read in onOpenComplete to choose between the two galleries and cleared in close, so it has
	/// to be set before each open that should start with the player's own tracks.
	/// </summary>
	public static bool startWithMyGallery;

	/// <summary>
	/// Holds the state that was active when IOc first reported an error; OnGUI writes it only on
	/// entering connectError, so later error frames do not overwrite it.
	/// </summary>
	private State preErrorState = State.open;
	private State state = State.open;
	/// <summary>
	/// Computed from the race time in OnEngineRaceFinished and sent as the score value by
	/// saveHighscore.
	/// </summary>
	public int points;
	/// <summary>
	/// Carries the clicked track id across the fade between onTrackClick and
	/// onTrackClickAfterDelay.
	/// </summary>
	private int nextTrackID;
	/// <summary>
	/// Restored by onFBLogin whatever the login result is.
	/// </summary>
	private State preFBLoginState = State.open;
	
	/// <summary>
	/// Keeps saveHighscore to one save per race; initRace resets it.
	/// </summary>
	private bool highscoreSaved = false;

	/// <summary>
	/// open..close take 0..3 implicitly; the later members have explicit values that match that
	/// order.
	/// </summary>
	private enum State { open = 0, connectError, trans, close,
		galleryMyTracks = 4, galleryPopularTracks = 5, loadPreview = 6, buildingTrack = 7, preview = 8, intro = 9, race = 10,
		raceComplete = 11, RacePause = 12, RacePauseRequest = 13, raceCompleteNoFB = 14, FBLoginProgress = 15,
		pleaseRegister = 16, pleaseRegisterTerms = 17, pleaseRegisterPrivacy = 18, registerProgress = 19 , result = 20, publishScore = 21, savingScore = 22, publishScoreComplete = 23, Highscore = 24
	}
	
	/// <summary>
	/// Singleton set in Awake; the static Engine handlers and GetInstance go through it, so the
	/// most recently awakened instance receives all engine events.
	/// </summary>
	private static VRace me = null;
	
	/// <summary>
	/// Runs before Start, so the event handlers are attached before any component exists; each
	/// handler checks isActive first, which open sets.
	/// </summary>
	private void Awake()
	{
		VRace.me = this;
		viewID = View.Id.VRace;
		uniImage = DesignFactory.CreateUniImage(transform, "views/Nebula");
		
		GridControl.OnGridChangeEvent += this.onGridChange;

		NaviControl.OnClickEvent += this.onNaviClick;
		NaviControl.OnClickTrackEvent += this.onTrackClick;
		
		NaviControl.OnWheelLeftTabEvent += this.onWheelDoubleClick;
		NaviControl.OnWheelLeftTabEvent += this.onWheelLeftClick;
		NaviControl.OnWheelRightTabEvent += this.onWheelRightClick;
		Engine.OnEngineInitializedEvent += OnEngineInitialized;
		Engine.OnIntroFinishedEvent += OnEngineIntroFinished;
		Engine.OnRaceFinishedEvent += OnEngineRaceFinished;
		Engine.OnOutroFinishedEvent += OnEngineOutroFinished;
		Engine.OnRaceCanceledEvent += OnEngineRaceCanceled;
	}

	/// <summary>
	/// Called by the preview header's back button. From Highscore entered out of preview, lastState
	/// is preview, so state goes back to preview and the background fades to 0 to show the 3D track
	/// again. In preview itself both values are preview, so the else branch cleans up the engine
	/// and returns to the gallery with the background faded in.
	/// </summary>
	private void onBack()
	{
		switch(state) {
		case State.preview: Engine.FadeOutAndCleanUp();	break;
		}
		this.viewHeader.delay = 1.0f;
		// The state != checks keep back from a state into that same state; in that case the
		// gallery is shown instead.
		if((lastState == State.preview && state != State.preview) || (lastState == State.raceComplete && state != State.raceComplete)){
			state = lastState;
			iTween.FadeTo(this.uniImage.gameObject, iTween.Hash("time",1, "alpha", 0 ));
		}else{
			iTween.FadeTo(this.uniImage.gameObject, iTween.Hash("time",Settings.ViewBGTimeIn, "alpha", 1 ));
			state = originState;
		}
	}

	/// <summary>
	/// Builds every sub component once. They are added to this GameObject and registered via
	/// AddSubComponent; OnGUI only draws and pushes them.
	/// </summary>
	private void Start()
	{
		ViewControl.RegisterView(VRace.me);
		
		compCluster = new GameObject ("create01Cluster").AddComponent (typeof(ARCompCluster)) as ARCompCluster;
		
		progressCluster = new GameObject ("progressCluster").AddComponent ( typeof(ARCompCluster)) as ARCompCluster;
		// progRace is the race progress bar that OnGUI moves and pulses; progSave and progUpload
		// show I/O progress every frame.
		progRace = progressCluster.addProgressBar (new Rect (  2, -4, 4, 1), "1x1_white");
		progSave = progressCluster.addProgressBar (new Rect (  2, 660, 2, 1), "1x1_white");
		progUpload = progressCluster.addProgressBar (new Rect (  4, 660, 2, 1), "1x1_white");
		progressCluster.transform.parent = transform;

		raceResultCluster = new GameObject ("raceResultCluster").AddComponent (typeof(ARCompCluster)) as ARCompCluster;
		raceResultCluster.transform.parent = transform;
		
		publishScoreCluster = new GameObject ("publishScoreCluster").AddComponent (typeof(ARCompCluster)) as ARCompCluster;
		// The publish dialog spans the grid width minus four columns, starting at column 2.
		publishScoreDialog = publishScoreCluster.addPublishScoreDialog(new Rect(2,6,GridControl.GetNumColumns()-4,6), string.Empty);
		publishScoreCluster.transform.parent = transform;
		
		// Both platform branches build the same image and differ only in the image map coordinates
		// used.
		if (Settings.isiOS || Settings.isAndroid) {
			howToSteerIllu = compCluster.addImage(new Rect(3, 4, 2 , 4), ARComponent.getImageMapCoords(29, 3, 2));
			howToSteerIllu.fitThatShit = true;
			howToSteerIllu.pushMode = true;
		}
		else {
			howToSteerIllu = compCluster.addImage(new Rect(3, 4, 2, 4), ARComponent.getImageMapCoords(45, 3, 2));
			howToSteerIllu.fitThatShit = true;
			howToSteerIllu.pushMode = true;
		}
		
		// Read once here, so a later grid change does not resize the lists sized below.
		numRows = GridControl.GetNumRows();
		
		this.trackHighscore = base.gameObject.AddComponent(typeof(FlexibleScrollList)) as FlexibleScrollList;
		this.trackHighscore.SetFrame(GridControl.GetAbsCellRect(0, 5, GridControl.GetNumColumns(), numRows - 8));
		this.AddSubComponent (this.trackHighscore);
		
		this.infoBadge = base.gameObject.AddComponent(typeof(HighscoreInfoBadge)) as HighscoreInfoBadge;
		this.infoBadge.SetFrame(GridControl.GetAbsCellRect(0, 3, GridControl.GetNumColumns(), 2f));
		this.AddSubComponent (this.infoBadge);
		
		this.trackListMyTracks = base.gameObject.AddComponent(typeof(TrackScrollList)) as TrackScrollList;
		this.trackListMyTracks.SetFrame(GridControl.GetAbsCellRect(0, 3, GridControl.GetNumColumns(), numRows - 6));
		this.trackListMyTracks.onEntrySelected += this.onTrackSelected;
		this.trackListMyTracks.mineOnly = true;
		this.AddSubComponent (this.trackListMyTracks);
		
		this.trackListPopularTracks = base.gameObject.AddComponent(typeof(TrackScrollList)) as TrackScrollList;
		this.trackListPopularTracks.SetFrame(GridControl.GetAbsCellRect(0, 3, GridControl.GetNumColumns(), numRows - 6));
		this.trackListPopularTracks.onEntrySelected += this.onTrackSelected;
		this.AddSubComponent (this.trackListPopularTracks);
		
		this.previewHeader = base.gameObject.AddComponent(typeof(PreviewHeader)) as PreviewHeader;
		this.previewHeader.SetFrame(GridControl.GetAbsCellRect(0, 0, GridControl.GetNumColumns(), 3f));
		this.previewHeader.onBack += this.onBack;
		this.AddSubComponent (this.previewHeader);
		
		headlineConnect = base.gameObject.AddComponent (typeof(PushLabel)) as PushLabel;
		headlineConnect.SetFrame ( GridControl.GetAbsCellRect (1,  5, GridControl.GetNumColumns () - 2,  2));
		AddSubComponent (headlineConnect);
		
		headServerError = base.gameObject.AddComponent (typeof(PushLabel)) as PushLabel;
		headServerError.SetFrame ( GridControl.GetAbsCellRect (1,  5, GridControl.GetNumColumns () - 2,  2));
		AddSubComponent (headServerError);

		copyServerError = base.gameObject.AddComponent (typeof(PushLabel)) as PushLabel;
		copyServerError.SetFrame ( GridControl.GetAbsCellRect (1,  7, GridControl.GetNumColumns () - 2,  3));
		AddSubComponent (copyServerError);
		
		loginComponent = base.gameObject.AddComponent (typeof(PushLoginComponent)) as PushLoginComponent;
		AddSubComponent (loginComponent);
		// The two login components get different dictionary ids; loginComponent appears in the
		// my-tracks gallery and resultLoginComponent after a race when the player is not logged
		// in.
		loginComponent.Init (192, 191);
		
		resultLoginComponent = base.gameObject.AddComponent (typeof(PushLoginComponent)) as PushLoginComponent;
		AddSubComponent (resultLoginComponent);
		resultLoginComponent.Init (441, 442);
		
		this.noTracksComponent = base.gameObject.AddComponent(typeof(PushNoTracksComponent)) as PushNoTracksComponent;
		AddSubComponent (noTracksComponent);
		
		enabled = true;
		
		headline = base.gameObject.AddComponent (typeof(PushLabel)) as PushLabel;
		headline.SetFrame ( GridControl.GetAbsCellRect (0.3f,  0, GridControl.GetNumColumns () - 2,  4f));
		AddSubComponent (headline);	
		
		copy = base.gameObject.AddComponent (typeof(PushLabel)) as PushLabel;
		copy.SetFrame ( GridControl.GetAbsCellRect (0.3f,  4, GridControl.GetNumColumns () - 2,  4));
		
		copyTerms = base.gameObject.AddComponent (typeof(PushLabel)) as PushLabel;
		copyTerms.SetFrame ( GridControl.GetAbsCellRect (1.3f,  4, GridControl.GetNumColumns () - 2,  numRows - 5));
		copyTerms.scrollable = true;
		AddSubComponent (copyTerms);
		
		copyPrivacy = base.gameObject.AddComponent (typeof(PushLabel)) as PushLabel;
		copyPrivacy.SetFrame ( GridControl.GetAbsCellRect (1.3f,  4, GridControl.GetNumColumns () - 2,  numRows - 5));
		copyPrivacy.scrollable = true;
		AddSubComponent (copyPrivacy);
		
		print("FB DATA " + Storage.player.vorname + " // " + Storage.player.nachname + " // " + Storage.player.email);

		_firstname = base.gameObject.AddComponent (typeof(PushInput)) as PushInput;
		_firstname.SetFrame (GridControl.GetAbsCellRect (0.3f, 6, 3.5f, 1.7f));
		// Default texts fall back to dictionary labels when the player is not logged in or a field
		// is empty; open repeats this because login status can change after Start.
		_firstname.defaultText = Storage.player.isLoggedIn && Storage.player.vorname != string.Empty ? Storage.player.vorname : Dict.GetLabel(622);
		_firstname.controlId = "firstname";
		AddSubComponent (_firstname);
		
		_lastname = base.gameObject.AddComponent (typeof(PushInput)) as PushInput;
		_lastname.SetFrame (GridControl.GetAbsCellRect (3.9f, 6, 3.5f, 1.7f));
		_lastname.defaultText = Storage.player.isLoggedIn && Storage.player.nachname != string.Empty ? Storage.player.nachname : Dict.GetLabel(623);
		_lastname.controlId = "lastname";
		AddSubComponent (_lastname);
		
		_email = base.gameObject.AddComponent (typeof(PushInput)) as PushInput;
		_email.SetFrame (GridControl.GetAbsCellRect (0.3f, 8, 3.5f, 1.7f));
		_email.defaultText = Storage.player.isLoggedIn && Storage.player.email != string.Empty ? Storage.player.email : Dict.GetLabel(621);
		_email.controlId = "email";
		AddSubComponent (_email);
		
		_radioTerms = base.gameObject.AddComponent (typeof(PushToggleButton)) as PushToggleButton;
		_radioTerms.SetFrame (GridControl.GetAbsCellRect (0.3f, 11, GridControl.GetNumColumns () - 2, 1.7f));
		_radioTerms.controlId = "terms";
		AddSubComponent (_radioTerms);
		// All three toggles share onDeeplinkClicked; the newsletter toggle uses the "privacy" link
		// too, so it opens the privacy text.
		_radioTerms.onDeeplinkClicked+= this.onDeeplinkClicked;
		_radioTerms.deepLink = "toc";
		
		_radioPrivacy = base.gameObject.AddComponent (typeof(PushToggleButton)) as PushToggleButton;
		_radioPrivacy.SetFrame (GridControl.GetAbsCellRect (0.3f, 13, GridControl.GetNumColumns () - 2, 1.7f));
		_radioPrivacy.controlId = "privacy";
		AddSubComponent (_radioPrivacy);
		_radioPrivacy.onDeeplinkClicked+= this.onDeeplinkClicked;
		_radioPrivacy.deepLink = "privacy";
		
		_radioNews = base.gameObject.AddComponent (typeof(PushToggleButton)) as PushToggleButton;
		_radioNews.SetFrame (GridControl.GetAbsCellRect (0.3f, 15, GridControl.GetNumColumns () - 2, 1.7f));
		_radioNews.controlId = "newsletter";
		AddSubComponent (_radioNews);
		_radioNews.onDeeplinkClicked+= this.onDeeplinkClicked;
		_radioNews.deepLink = "privacy";
		
		termsHeader =  base.gameObject.AddComponent (typeof(HeadlineHeader)) as HeadlineHeader;
		termsHeader.onBack += this.onBackToForm;
		AddSubComponent (termsHeader);

		privacyHeader = base.gameObject.AddComponent (typeof(HeadlineHeader)) as HeadlineHeader;
		privacyHeader.onBack += this.onBackToForm;
		AddSubComponent (privacyHeader);
		
		// The view's own frame matches the track list area below the three header rows.
		frame = GridControl.GetAbsCellRect (0, 3, GridControl.GetNumColumns (), numRows - 6);
		
		SetHeader (18);
	}
	
	/// <summary>
	/// Sets the delays on the header and copy before switching state, so these components are set
	/// up before OnGUI starts pushing them in the next frame; unknown link names change nothing.
	/// </summary>
	public void onDeeplinkClicked(string dl){
		switch(dl){
		case "toc":
			termsHeader.delay = 1.0f;
			copyTerms.delay = 1.0f;
			state = State.pleaseRegisterTerms;
			break;
		case "privacy":
			privacyHeader.delay = 1.0f;
			copyPrivacy.delay = 1.0f;
			state = State.pleaseRegisterPrivacy;
			break;
		}
		
	}
	
	
	/// <summary>
	/// Header back from the terms or privacy text; it resets the delays on every form component and
	/// returns to the form state, which pushes them again.
	/// </summary>
	public void onBackToForm(){
		headline.delay = 1.0f;
		copy.delay = 1.0f;
		_firstname.delay = 1.0f;
		_lastname.delay = 1.0f;
		_email.delay = 1.0f;
		_radioNews.delay = 1.0f;
		_radioTerms.delay = 1.0f;
		_radioPrivacy.delay = 1.0f;
		state = State.pleaseRegister;
	}
	
	/// <summary>
	/// Toggles between race and RacePause only; in every other state a click does nothing.
	/// </summary>
	public override void click()
	{
		if(state == State.race) {
			state = State.RacePause;
		}else
		if(state == State.RacePause) {
			state = State.race;
		}
	}
	
	/// <summary>
	/// The isActive guard makes a repeated open a no-op. The fade calls onOpenComplete by name
	/// through iTween, so renaming that method breaks opening.
	/// </summary>
	public override void open()
	{
		if(isActive) return;
		state = State.open;
		// Refreshed here because Start ran only once and login status may have changed since then.
		_firstname.defaultText = Storage.player.isLoggedIn && Storage.player.vorname != string.Empty ? Storage.player.vorname : Dict.GetLabel(622);
		_lastname.defaultText = Storage.player.isLoggedIn && Storage.player.nachname != string.Empty ? Storage.player.nachname : Dict.GetLabel(623);
		_email.defaultText = Storage.player.isLoggedIn && Storage.player.email != string.Empty ? Storage.player.email : Dict.GetLabel(621);
		this.uniImage.enabled = true;
		this.isActive = true;
		iTween.Stop(this.uniImage.gameObject);
		iTween.FadeTo(this.uniImage.gameObject, iTween.Hash(
			"delay", Settings.ViewBGDelayIn,
			"time", Settings.ViewBGTimeIn, 
			"alpha", Settings.ViewBGAlphaIn,
			"oncompletetarget", base.gameObject,
			"oncomplete", "onOpenComplete"
			));
		compCluster.open ();
		progRace.setPHard(0);
		CEngineHUD.Open();
	}
	
	/// <summary>
	/// Setting state to close stops onNaviClick and keeps a connection error from replacing the
	/// state while the close fade runs; onCloseComplete is called by name after the fade.
	/// </summary>
	public override void close()
	{
		if(!isActive) return;
		print("VRace.close");
		isOut = false;
		state = State.close;
		print("VRace.close2");
		startWithMyGallery = false;
		iTween.Stop(this.uniImage.gameObject);
		iTween.FadeTo(this.uniImage.gameObject, iTween.Hash(
			"delay", 1f,
			"time", Settings.ViewBGTimeOut, 
			"alpha", Settings.ViewBGAlphaOut, 
			"oncompletetarget", base.gameObject,
			"oncomplete", "onCloseComplete" 
		));
		print("VRace.close3");
		compCluster.close ();
		publishScoreCluster.close ();
		progressCluster.close ();
		print("VRace.close4");
		CameraControl.KillEvents();
		// Tears down any preview or race scene still running in the engine.
		Engine.FadeOutAndCleanUp();
		print ("VRace.close: finished!");
	}
	
	/// <summary>
	/// isOut becomes true here, which stops OnGUI from calling push on every frame. If the view was
	/// closed during the fade, the gallery is not shown.
	/// </summary>
	private void onOpenComplete()
	{
		this.isOut = true;
		if(!this.isActive)
			return;
		progressCluster.open();
		ViewControl.OnViewOpened(viewID);
		showGallery(startWithMyGallery);
	}
	
	/// <summary>
	/// Invoked by name by the close fade; only here does isActive become false.
	/// </summary>
	private void onCloseComplete()
	{
		this.isActive = false;
		this.uniImage.enabled = false;
		print ("VRace.onCloseComplete");
		ViewControl.OnViewClosed(viewID);
		print ("VRace.onCloseComplete-finished");  
	}
	
	/// <summary>
	/// Track list entries carry Track objects; only the id is passed on, and the full track is
	/// reloaded later.
	/// </summary>
	private void onTrackSelected(object data)
	{
		onTrackClick(((Track)data).trackID);
	}
	
	/// <summary>
	/// Draws the connect and server error labels on every frame; they only show on screen once
	/// pushed, from pushConnect or pushServerError.
	/// </summary>
	private void drawDefault(){
		headlineConnect.DrawLabel ("connecting", headlineConnect.frame, Constants.TEXTCOLOR_WHITE, FontSize.GameHudBig, false, 0, 0, true, 0, 1, TextAnchor.LowerCenter); 
		headServerError.DrawLabel (Dict.GetHead(3019), headServerError.frame, Constants.TEXTCOLOR_WHITE, FontSize.GameHudBig, false, 0, 0, true, 0, 1, TextAnchor.LowerCenter);
		copyServerError.DrawLabel (Dict.GetCopy(3020), copyServerError.frame, Constants.TEXTCOLOR_WHITE, FontSize.Headline, false, 0, 0, true, 0, 1, TextAnchor.UpperCenter);
	}

	private void pushConnect() {
		CEngineHUD.SetProgress ((Dict.GetHead(3017)), 0f, "##FEHLER##");
	}

	private void pushConnectFB() {
		CEngineHUD.SetProgress ((Dict.GetHead(3018)), 0f, "##FEHLER##");
		CEngineHUD.SetButtonBG ();

		CEngineHUD.SetButton43 (1000);
	}

	/// <summary>
	/// Shown in the my-tracks gallery when the player is not logged in.
	/// </summary>
	private void pushDefault(){
		loginComponent.push ();
	}
	
	private void pushServerError(){
		headServerError.push ();
		copyServerError.push ();
	}
	
	private void pushResultNoLogin(){
		resultLoginComponent.push ();
	}

	private void pushNoOwnTracks(){
		noTracksComponent.push ();
	}

	/// <summary>
	/// Each frame runs three passes over state: HUD buttons, then the registration form's drawing,
	/// then pushes and state changes. The last pass can return early while IOc is connecting, so
	/// later code in that frame is skipped.
	/// </summary>
	private void OnGUI (){
		
		if (!isActive) {
			return;
		}
		
		// Until onOpenComplete sets isOut, the view pushes itself every frame.
		if(!isOut) push();
		calcStatus (); 
		pushGUI (); 

		// Debug shortcut: the S key saves the current track's image.
		if ((Input.GetKeyUp (KeyCode.S)) && Settings.isDebug) {
			saveTrackImage ();
		}
		
		CEngineHUD.SetDebugTwo ("." + state);
		
		// Each bar shows the sum of two I/O sources' progress.
		progSave.setP (IOc.GetUploadProgress() + IO.GetUploadProgress() );
		progUpload.setP (IOc.GetProgress() + IO.GetProgress() );
		
		drawDefault();
		
		// While IOc is connecting, the connect progress is pushed regardless of state.
		if(IOc.getState() == IOc.State.connect) {
			pushConnect ();
		}
		
		// A connection error overrides every state except close; the buttons for connectError are
		// set in the switch below.
		if(IOc.getState() == IOc.State.error && state != State.close) {
			if(state != State.connectError) preErrorState = state;
			state = State.connectError;
		}
		
		switch (state) {
			case State.connectError:
				pushServerError ();
				CEngineHUD.SetButtonBG ();
				CEngineHUD.SetButton21 (1000);
				CEngineHUD.SetButton32 (3021);
				CEngineHUD.SetButton35 (3022);
				break;
			case State.race:
			case State.RacePause:
			case State.RacePauseRequest:
				push();
				break;
			case State.galleryPopularTracks:
				CEngineHUD.SetButtonBG (); 
				CEngineHUD.SetButton21 (1000);
				CEngineHUD.SetButton32 (9091, true);
				CEngineHUD.SetButton35 (9092);
			break;
			case State.galleryMyTracks:
				CEngineHUD.SetButtonBG (); 
				CEngineHUD.SetButton21 (1000);
				CEngineHUD.SetButton32 (9091);
				CEngineHUD.SetButton35 (9092, true);
			break;
			// Preview buttons depend on ownership: the creator gets buttons 368, 371, 373 and
			// start race data 621; anyone else gets 620 and 373. The arrows map to 911 and 912 for
			// prev and next.
			case State.preview:
				previewHeader.Draw (View.currentTrack.trackName, View.currentTrack.numRaces, Utils.formatMS (View.currentTrack.bestTime), true);
				previewHeader.push ();

				CEngineHUD.SetButtonBG ();
				CEngineHUD.SetButton21 (1000);
				if (View.currentTrack.creatorFBID == Storage.player.facebookID) {
					CEngineHUD.SetButton23 (368);
					CEngineHUD.SetButton25 (371);
					CEngineHUD.SetButton27 (373);
					CEngineHUD.GetStartRace().pushData ((Dict.GetButton(910)), 621);
				} else {
					CEngineHUD.SetButton43 (620);
					CEngineHUD.SetButton27 (373);
				}
				CEngineHUD.SetButton27 (373);
				
				CEngineHUD.SetArrowLeft (Dict.GetButton(911), 911);
				CEngineHUD.SetArrowRight (Dict.GetButton(912), 912);
			break;
			// Highscore shows the track's header above the highscore list; Init is called on every
			// frame with the list height numRows - 8.
			case State.Highscore:
				previewHeader.Draw (View.currentTrack.trackName, View.currentTrack.numRaces, Utils.formatMS (View.currentTrack.bestTime), true);
				previewHeader.push ();	
				
				progRace.setYGridOff (0);
				progRace.setP (0);
				trackHighscore.Init (numRows-8, CellType.TRACK_HIGHSCORE);
				trackHighscore.push ();
				infoBadge.push ();
				infoBadge.scoreType = ScoreType.Track;

				CEngineHUD.SetButtonBG ();
				CEngineHUD.SetButton21 (1000);

				if (View.currentTrack.creatorFBID == Storage.player.facebookID) {
					CEngineHUD.SetButton23 (368);
					CEngineHUD.SetButton25 (371);
					CEngineHUD.SetButton27 (373, true);
				} else {
					CEngineHUD.SetButton43 (620);
					CEngineHUD.SetButton27 (373, true);	
				}
				break;
			case State.raceComplete:
				CEngineHUD.SetButtonBG ();
				CEngineHUD.SetButton21 (1000);
				CEngineHUD.SetButton23 (368);
				CEngineHUD.SetButton25 (372);
				CEngineHUD.SetButton27 (373);
				CEngineHUD.GetStartRace().pushData ((Dict.GetButton(914)), 914);
			
				progRace.setYGridOff (0);	
				progRace.setP (0);
				break;
			case State.raceCompleteNoFB:
				CEngineHUD.SetButtonBG ();
				CEngineHUD.SetButton21 (1000);
				CEngineHUD.SetButton43 (914);
				CEngineHUD.SetButton27 (373);
				
				progRace.setYGridOff (0);	
				progRace.setP (0);
				break;
			case State.pleaseRegister:
				CEngineHUD.SetButtonBG ();
				CEngineHUD.SetButton23 (61);
				CEngineHUD.SetButton25 (62, true);
				break;
			case State.pleaseRegisterTerms:

				break;
			case State.pleaseRegisterPrivacy:

				break;
			case State.publishScoreComplete:
				CEngineHUD.SetButtonBG ();
				CEngineHUD.SetButton21 (1000);
				CEngineHUD.SetButton23 (368);
				CEngineHUD.SetButton25 (372);
				CEngineHUD.SetButton27 (373);
				CEngineHUD.GetStartRace().pushData ((Dict.GetButton(914)), 914);
				
				progRace.setYGridOff (0);	
				progRace.setP (0);
				break;
			default:
				break;
		}
		
		// The form's labels, inputs, toggles and both texts are drawn in all three registration
		// states; the third pass decides which of them are pushed.
		switch (state) {
			case State.pleaseRegister:
			case State.pleaseRegisterTerms:
			case State.pleaseRegisterPrivacy:
				
				headline.DrawLabel (Dict.GetHead(6001), headline.frame, Constants.TEXTCOLOR_WHITE, FontSize.GameHudBig, true, 0, 0, true, 0, 1, TextAnchor.LowerLeft);
				copy.DrawLabel (6003, copy.frame, Constants.TEXTCOLOR_WHITE, FontSize.Copytext, false, 0, 0, false, 0, 1, TextAnchor.UpperLeft);
				
				// Fills in player data only while a field is empty, so text typed by the user is
				// not overwritten on later frames.
				if(_firstname.inputText == string.Empty)	{
					_firstname.inputText		= Storage.player.isLoggedIn && Storage.player.vorname != string.Empty ? Storage.player.vorname : string.Empty;
				}
				if(_lastname.inputText == string.Empty)	{
					_lastname.inputText 		= Storage.player.isLoggedIn && Storage.player.nachname != string.Empty ? Storage.player.nachname : string.Empty;
				}
				if(_email.inputText == string.Empty)	{
					_email.inputText 			= Storage.player.isLoggedIn && Storage.player.email != string.Empty ? Storage.player.email : string.Empty;
				}
				
				_firstname.defaultText				= Dict.GetLabel(622);
				_lastname.defaultText				= Dict.GetLabel(623);
				_email.defaultText					= Dict.GetLabel(621);
				
				_firstname.Draw(_firstname.frame, Constants.TEXTCOLOR_WHITE, FontSize.GameHudBig, true, 0, 0, false, 0, 1, TextAnchor.UpperLeft);
				_lastname.Draw(_lastname.frame, Constants.TEXTCOLOR_WHITE, FontSize.GameHudBig, true, 0, 0, false, 0, 1, TextAnchor.UpperLeft);
				_email.Draw(_email.frame, Constants.TEXTCOLOR_WHITE, FontSize.GameHudBig, true, 0, 0, false, 0, 1, TextAnchor.UpperLeft);
				
				_radioTerms.Draw(_radioTerms.frame, Dict.GetLabel(624), Constants.TEXTCOLOR_WHITE, FontSize.Copytext,true, 0, 0, false, 0, 1, TextAnchor.MiddleLeft);
				_radioNews.Draw(_radioNews.frame, Dict.GetLabel(625), Constants.TEXTCOLOR_WHITE, FontSize.Copytext,true, 0, 0, false, 0, 1, TextAnchor.MiddleLeft);
				_radioPrivacy.Draw(_radioPrivacy.frame, Dict.GetLabel(626), Constants.TEXTCOLOR_WHITE, FontSize.Copytext,true, 0, 0, false, 0, 1, TextAnchor.MiddleLeft);

				termsHeader.Draw(Dict.GetHead(6002));
				privacyHeader.Draw(Dict.GetHead(6006));
				copyTerms.DrawLabel (Dict.GetCopy(8024),copyTerms.frame, Constants.TEXTCOLOR_WHITE, FontSize.Copytext, false, 0, 0, false, 0, 1, TextAnchor.UpperLeft);
				copyPrivacy.DrawLabel (Dict.GetCopy(6006),copyPrivacy.frame, Constants.TEXTCOLOR_WHITE, FontSize.Copytext, false, 0, 0, false, 0, 1, TextAnchor.UpperLeft);
				break;
		}
		
		// Third pass: pushes per-state components, sets progRace, and handles the transitions that
		// OnGUI makes itself.
		switch (state) {
			case State.galleryMyTracks:
				progRace.setP (0);
				progRace.setYGridOff (0);
				viewHeader.push ();
				
				if(IOc.getState() == IOc.State.connect) {
					pushConnect ();
					return;
				}
			
				// The login prompt replaces the my-tracks list for logged-out players, so the list
				// is never initialised for them.
				if(!Storage.player.isLoggedIn) {
					pushDefault ();
					return;
				}
				
				trackListMyTracks.Init (numRows-6);
				originState = State.galleryMyTracks;
				lastType = true;
				
				// The list is pushed only when trackListPopularTracks.a is 0 and there are tracks;
				// an empty list shows the no-tracks component instead.
				if(trackListPopularTracks.a == 0 && trackListMyTracks.GetLength() > 0) trackListMyTracks.push ();
				
				if(Storage.player.isLoggedIn && trackListMyTracks.GetLength() == 0) {
					pushNoOwnTracks();
					return;
				}
				
				break;
			case State.galleryPopularTracks:
				progRace.setP (0);
				progRace.setYGridOff (0);
				viewHeader.push ();
				
				if(IOc.getState() == IOc.State.connect) {
					pushConnect ();
					return;
				}
				
				trackListPopularTracks.Init (numRows-6);
				originState = State.galleryPopularTracks;
				
				// Pushed only when trackListMyTracks.a is 0.
				if(trackListMyTracks.a == 0) trackListPopularTracks.push ();
				
				break;
			case State.FBLoginProgress:
			pushConnectFB ();
			
				break;
			case State.loadPreview:
				if(IOc.getState() == IOc.State.connect) {
					pushConnect ();
					return;
				}
				
				progRace.setP (0);
				break;
			case State.buildingTrack:
				progRace.pulse (1);
				break;
			case State.preview:
				progRace.pulse (1);
				progRace.setYGridOff (0);
				break;
			case State.intro:
				// The distance to the start line times 3 is shown with two decimals, e.g. 0.5
				// gives "1.50"; the same relative distance drives the progress pulse.
				CEngineHUD.SetHead1 (string.Empty,  (CarDriveControl.GetInstance().getRelDistanceToStartLine()*3).ToString("0.00") );
				CEngineHUD.SetHead3 (string.Empty,  Dict.GetHead(19) );
				
				
				howToSteerIllu.push();
				
				progRace.pulse (CarDriveControl.GetInstance().getRelDistanceToStartLine());
			
				progRace.setYGridOff (3);
				break;
			// Unpauses the car on every race frame, so leaving RacePause through any path resumes
			// driving.
			case State.race:
				CarDriveControl.GetInstance().isPaused = false; 
				CEngineHUD.SetTrackName (Dict.GetLabel(319)+" "+  CarDriveControl.GetBoostSpeedString(), CarDriveControl.GetSpeed().ToString("0.0") + " KM/H");
				CEngineHUD.SetYourTime (Dict.GetLabel(312), CarDriveControl.GetRaceTimeFormated());
				CEngineHUD.SetPauseButton(917);
				CEngineHUD.SetGameSteerButtons();

				progRace.setP (Engine.GetRaceProgress ());
				
				progRace.setYGridOff (3);
			break;
			// Both pause states freeze the car; RacePauseRequest shows the confirm buttons whose
			// yes and no are handled in onNaviClick.
			case State.RacePause:
				CarDriveControl.GetInstance().isPaused = true; 
				CEngineHUD.SetButtonBG();
				CEngineHUD.SetHead3 (string.Empty,  Dict.GetHead(940) );
				CEngineHUD.SetButton23 (941);
				CEngineHUD.SetButton25 (942);
				progRace.setYGridOff (0);
			break;
			case State.RacePauseRequest:
				CarDriveControl.GetInstance().isPaused = true; 
				CEngineHUD.SetButtonBG();
				CEngineHUD.SetHead3 (string.Empty,  Dict.GetHead(943) );
				CEngineHUD.SetButton23 (945);
				CEngineHUD.SetButton25 (944);
				progRace.setYGridOff (0);
			break;
			case State.raceComplete:
				progRace.setP (0);
				progRace.setYGridOff (0);
				CEngineHUD.SetSpeed (Dict.GetLabel (462), View.currentTrack.yourRank == 0?"-":View.currentTrack.yourRank.ToString ());
				if(View.currentTrack.creatorFBID == Storage.player.facebookID){
					CEngineHUD.SetHead1 (string.Empty, Dict.GetCopy(123));
					CEngineHUD.SetHead2 (string.Empty, Dict.GetHead(122) + " " + CarDriveControl.GetRaceTimeFormated());
				}else{
					CEngineHUD.SetHead1 (string.Empty, Dict.GetCopy(121));
					
					CEngineHUD.SetHead2 (string.Empty, Dict.GetHead(120) + " " + CarDriveControl.GetRaceTimeFormated());
				}
			break;
			// Checks for a result that was not saved: a logged-out player gets the login prompt; a
			// logged-in but unregistered player goes to the form when a sweepstake is on;
			// otherwise saveHighscore runs, which moves state to raceComplete.
			case State.raceCompleteNoFB:
				progRace.setP(0);
				progRace.setYGridOff(0);
				if(!Storage.player.isLoggedIn) {
					pushResultNoLogin ();
				}
				else if(!Storage.player.isRegistered && Settings.HasSweepStake()) 
				{
					state = State.pleaseRegister;
				}
				else {
					saveHighscore ();
				}
				break;
			case State.pleaseRegister:
				if(IOc.getState() == IOc.State.connect) {
					pushConnect ();
					return;
				}
				
				headline.push ();
				_firstname.push();
				_lastname.push();
				_email.push();
				_radioNews.push();
				_radioTerms.push();
				_radioPrivacy.push();
				
				// Copies non-empty fields into Storage.player on every frame, so the values
				// entered are there when registerTNC runs; the newsletter flag is copied even when
				// unchecked.
				if(_firstname.GetText() != string.Empty) Storage.player.enteredVorname = _firstname.GetText();
				if(_lastname.GetText() != string.Empty) Storage.player.enteredNachname = _lastname.GetText();
				if(_email.GetText() != string.Empty) Storage.player.enteredEmail = _email.GetText();
				Storage.player.wantsNewsletter = _radioNews.isChecked;
				
				
				break;
			case State.pleaseRegisterTerms:
				termsHeader.push();
				copyTerms.push();
				break;
			case State.pleaseRegisterPrivacy:
				privacyHeader.push();
				copyPrivacy.push();
				break;
			case State.registerProgress:
				if(IOc.getState() == IOc.State.connect) {
					pushConnect ();
					return;
				}
				break;
			case State.publishScore:
				progRace.setP (0);
				progRace.setYGridOff (0);
				pushConnect ();
				break;
			// Lasts one frame: the first pass already set its buttons, and here state moves on to
			// raceComplete with a thank-you header.
			case State.publishScoreComplete:
				state = State.raceComplete;
				CEngineHUD.SetHead2 ("Well Done!", "Thanks for participating.");
				progRace.setP (0);
				progRace.setYGridOff (0);
				break;
			case State.savingScore:
				pushConnect ();
				progRace.setP (0);
				progRace.setYGridOff (0);
				break;
		}
	}
	
	/// <summary>
	/// The player's time is stored on the track before saveHighscore, which reads it. Only players
	/// who are both logged in and registered save at once; others go through raceCompleteNoFB.
	/// </summary>
	private void showRaceResultAndNextSteps() {
		state = State.raceComplete;
		progRace.setP (1);

		View.currentTrack.playerTimeMS = CarDriveControl.GetRaceTimeMS ();
		
		if (Storage.player.isLoggedIn && Storage.player.isRegistered) {
			saveHighscore ();
		} else {
			state = State.raceCompleteNoFB;
		}
	}
	
	public static void OnEngineInitialized()
	{
		if (!VRace.me.isActive)
			return;
		print ("VRace.OnEngineInitialized-----------");
	}
	
	/// <summary>
	/// The intro end switches to the race state and the game music.
	/// </summary>
	public static void OnEngineIntroFinished()
	{
		if (!VRace.me.isActive)
			return;
		
		SoundFactory.PlayLoop ("game");
		VRace.me.state = State.race;
	}
	
	public static void OnEngineRaceFinished()
	{
		if (!VRace.me.isActive)
			return;
		
		// Points come from the race time, so a cancelled race is scored by the time reached when
		// it stopped.
		VRace.me.points = PathCreator.CalcPoints(CarDriveControl.GetRaceTime ());
		VRace.me.showRaceResultAndNextSteps ();
		
		SoundFactory.PlayLoop ("menu");
	}

	/// <summary>
	/// Each validate call runs before the results are combined, so with showMissing every invalid
	/// field can flag itself, not just the first one.
	/// </summary>
	private bool checkForm(bool showMissing = false)
	{
		bool lastname = _lastname.validate(showMissing);
		bool firstname = _firstname.validate(showMissing);
		bool email = _email.validate(showMissing);
		bool terms = _radioTerms.validate(showMissing);
		bool privacy = _radioPrivacy.validate(showMissing);
		
		return lastname && firstname && email && terms && privacy;
	}
	
	/// <summary>
	/// A cancelled race takes the same path as a finished one, with points and score saving.
	/// </summary>
	public static void OnEngineRaceCanceled()
	{
		if (!VRace.me.isActive)
			return;
		
		VRace.OnEngineRaceFinished ();
	}
	
	public static void OnEngineOutroFinished()
	{
		if (!VRace.me.isActive)
			return;

		SoundFactory.PlayLoop ("menu");
	}

	/// <summary>
	/// Without an argument it opens the popular gallery, as the confirm-yes button does after
	/// quitting a race.
	/// </summary>
	private void showGallery(bool mineOnly = false)
	{
		state = mineOnly ? State.galleryMyTracks : State.galleryPopularTracks;
		iTween.FadeTo(this.uniImage.gameObject, iTween.Hash("time",1f, "alpha", 1 ));
		Engine.FadeOutAndCleanUp();
	}
	
	private void onPrevTrackClick(int _trackID)
	{
		onTrackClick(Storage.GetPrevTrackID(_trackID));
	}
	
	private void onNextTrackClick(int _trackID)
	{
		onTrackClick(Storage.GetNextTrackID(_trackID));
	}

	/// <summary>
	/// Accepted only from a gallery or the preview, which covers prev and next in the preview. The
	/// highscore list is refreshed at once, and loading continues in onTrackClickAfterDelay after
	/// the one-second fade-out.
	/// </summary>
	private void onTrackClick(int _trackID)
	{
		if(!isActive)
			return;
		
		if(state != State.galleryPopularTracks && state != State.galleryMyTracks  && state != State.preview )
			return;
		
		state = State.loadPreview;
		this.nextTrackID = _trackID;
		this.trackHighscore.refreshWithTrackId(_trackID);
		Engine.FadeOutAndCleanUp();
		iTween.FadeTo(this.uniImage.gameObject, iTween.Hash("time",1f, "alpha", 0, "oncompletetarget", this.gameObject, "oncomplete", "onTrackClickAfterDelay"));
	}
	
	/// <summary>
	/// The new Track holds only the id until Storage returns the full track. The handler is
	/// attached before LoadTrack so the callback is caught even if loading completes during that
	/// call.
	/// </summary>
	private void onTrackClickAfterDelay()
	{
		if(!isActive)
			return;
		
		View.currentTrack = new Track();
		View.currentTrack.trackID = this.nextTrackID;
		View.viewMode = View.ViewMode.RACE;
		state = State.loadPreview;
		Storage.OnTrackLoadedEvent += this.onTrackDataLoaded;
		Storage.LoadTrack(View.currentTrack.trackID);
	}
	
	private void onTrackDataLoaded(Track _track)
	{
		// Detached before the isActive check, so the handler is removed even when the view closed
		// while loading.
		Storage.OnTrackLoadedEvent -= this.onTrackDataLoaded;
		if(!isActive)
			return;
		state = State.buildingTrack;
		print ("VRace.onTrackDataLoaded: " + _track.trackName);
		View.currentTrack = _track;
		// CreateTrack runs by name after this fade, so its name must stay in step with this
		// string.
		iTween.FadeTo(this.uniImage.gameObject, iTween.Hash("time",1f, "alpha", 0, "oncompletetarget", this.gameObject, "oncomplete", "CreateTrack"));
	}
	
	/// <summary>
	/// Subscribes before StartPreview; onTrackCreated detaches itself and moves to preview.
	/// </summary>
	private void CreateTrack()
	{
		print ("VRace.CreateTrack");
		TrackCreator.OnTrackCreatedEvent += this.onTrackCreated;
		Engine.StartPreview(View.currentTrack);
	}
	
	private void onTrackCreated()
	{
		TrackCreator.OnTrackCreatedEvent -= this.onTrackCreated;
		if(!isActive)
			return;

		state = State.preview;
	}
	
	/// <summary>
	/// Removes itself from the camera motion event first, so it works both as a direct call and as
	/// a one-shot camera callback.
	/// </summary>
	private void saveTrackImage ()
	{
		CameraControl.OnCameraMotionFinished -= saveTrackImage;
		Storage.SaveTrackImageAndCall(View.currentTrack, this.onTrackImageSaved);
	}
	
	private void onTrackImageSaved()
	{
	print ("VRace.onTrackImageSaved");
	}
	
	/// <summary>
	/// The wheel tabs act only in preview, where they forward to the prev and next race buttons.
	/// </summary>
	private void onWheelLeftClick()
	{
		if(!isActive)
			return;

		switch (state) {
			case State.preview:
				NaviControl.OnNaviClick(Def.BTN_ENGINE_PREV_RACE);
				break;
		}
	}
	
	private void onWheelRightClick()
	{
		if(!isActive)
			return;
		
		switch (state) {
			case State.preview:
				NaviControl.OnNaviClick(Def.BTN_ENGINE_NEXT_RACE);
				break;
		}
	}
	
	private void onWheelDoubleClick()
	{
		if(!isActive)
			return;
		
	}
	
	/// <summary>
	/// Ignores clicks when the view is inactive or closing. Several button ids share handlers: the
	/// race-again, race-this, race-your and challenge buttons all run initRace.
	/// </summary>
	private void onNaviClick(int btnID)
	{
		if(!isActive || state == State.close) {
			return;
		}
		
		switch (btnID) {
			case Def.BTN_0_BACK: 	
				NaviControl.ShowHome();
				break;
			case Def.BTN_FB_LOGIN:	FBLogin();									break;
			case Def.BTN_FB_INVITE:	FBInvite();									break;
			case Def.BTN_POST_RESULT:	FBPostRaceToFeed();							break;
			case Def.BTN_POST_TRACK:	FBPostTrackToFeed();						break;
			case Def.BTN_Y_SETTINGS:	saveTrackImage(); 							break;
			// lastState is recorded so the header's back button can return to preview or
			// raceComplete; the background fades in behind the list.
			case Def.BTN_TRACK_HIGHSCORE:	lastState = state; state = State.Highscore; 
									iTween.FadeTo (uniImage.gameObject, iTween.Hash ("time", 1, "alpha", 1)); break;
			case Def.BTN_ENGINE_GALLERY:	showGallery(lastType);	
									if(lastType) this.trackListMyTracks.forceRefresh();
									else this.trackListPopularTracks.forceRefresh();
									break;
			case Def.BTN_ENGINE_GALLERY_POPULAR_TRACKS:	this.trackListPopularTracks.forceRefresh(); showGallery(false);		break;
			case Def.BTN_ENGINE_GALLERY_MY_TRACKS:	this.trackListMyTracks.forceRefresh(); showGallery(true);			break;
			case Def.BTN_ENGINE_PREV_RACE:	onPrevTrackClick(View.currentTrack.trackID); break;
			case Def.BTN_ENGINE_NEXT_RACE:	onNextTrackClick(View.currentTrack.trackID); break;
			case Def.BTN_ENGINE_START_RACE:	initRace(); break;
			case Def.BTN_ENGINE_RACE_AGAIN:
			case Def.BTN_RACE_THIS_TRACK: 
			case Def.BTN_RACE_YOUR_TRACK: 
			case Def.BTN_CHALLENGE_THIS_TRACK:
			case Def.BTN_CHALLENGE_AGAIN:
			initRace(); break;
			case Def.BTN_ENGINE_RACE_PAUSE:	state = State.RacePause;					break;
			case Def.ENGINE_PAUSED_BTN_QUIT:	state = State.RacePauseRequest;				break;
			case Def.ENGINE_PAUSED_BTN_CONTINUE:	state = State.race;							break;
			case Def.ENGINE_CONFIRM_BTN_YES:	showGallery();								break;
			case Def.ENGINE_CONFIRM_BTN_NO:	state = State.race;							break;
			
			// Cancelling the form marks the player as registered, so raceCompleteNoFB does not
			// show the form again, and then saves the score.
			case Def.BTN_61_CANCEL:	Storage.player.isRegistered = true; state = State.raceComplete; saveHighscore(); break;
			// With an invalid form it returns with the missing fields flagged and stays in
			// pleaseRegister.
			case Def.BTN_62_TAKE_PART:	if(!checkForm(true)) return;	registerTNC();	break;
			case Def.BTN_63_TERMSOFUSE:	state = State.pleaseRegisterTerms;			break;
			
			case Def.BTN_ENGINE_RACE_SKIP:	CarDriveControl.GetInstance().insertPlayerBeforeFinish();	break;
			
			case Def.BTN_ENGINE_RACE_SAVE:	showPublishScoreScreen (); break;
			case Def.DIALOG_25_PUBLISH_BTN1:	skipHighscore(); break;
			case Def.DIALOG_25_PUBLISH_BTN2:	saveHighscore(); break;
		}
	}
	
	/// <summary>
	/// Stores the state before login so onFBLogin can return to it.
	/// </summary>
	private void FBLogin()
	{
		this.preFBLoginState = state;
		state = State.FBLoginProgress;
		FacebookMobileConnector.login(this.onFBLogin);
		
	}
	
	private void onFBLogin(bool f)
	{
		state = this.preFBLoginState;
	}
	
	private void FBInvite()
	{
		FacebookMobileConnector.inviteFriendsDialog();
	}
	
	private void FBPostRaceToFeed()
	{
		FacebookMobileConnector.postRaceToFeed(View.currentTrack);
	}
	
	private void FBPostTrackToFeed()
	{
		FacebookMobileConnector.postTrackToFeed(View.currentTrack.trackID);
	}
	
	/// <summary>
	/// Passes true for terms together with the newsletter choice copied from the form;
	/// onRegisterTNC detaches itself, then saves the score.
	/// </summary>
	private void registerTNC()
	{
		state = State.registerProgress;
		Storage.OnTNCSavedEvent += this.onRegisterTNC;
		Storage.saveTermsAndConditionsAndNewsletter(true, Storage.player.wantsNewsletter);
	}
	
	private void onRegisterTNC()
	{
		Storage.OnTNCSavedEvent -= this.onRegisterTNC;
		state = State.raceComplete;
		saveHighscore();
	}
	
	
	/// <summary>
	/// Resets the save guard for the new race and enters intro; OnEngineIntroFinished then switches
	/// to race.
	/// </summary>
	private void initRace( )
	{
		highscoreSaved = false;
		state = State.intro;
		progRace.setP (0);
		iTween.FadeTo(this.uniImage.gameObject, iTween.Hash("time", 1, "alpha", 0));
		startRaceAfterBlendDown();
	}
	
	
	/// <summary>
	/// Clears pending camera events before the engine builds the race scene.
	/// </summary>
	private void startRaceAfterBlendDown() {
		CameraControl.KillEvents();
		View.viewMode = View.ViewMode.RACE;
		progressCluster.open();
		progRace.show ();
		Engine.StartRace(View.currentTrack);
	}
	
	
	/// <summary>
	/// Goes straight to the score callback with "skipped" and stores nothing.
	/// </summary>
	private void skipHighscore()
	{
		this.onScoreSaved("skipped");
	}
	
	/// <summary>
	/// The dialog's field is cleared each time the screen opens; the race result cluster is closed
	/// and the publish cluster opened.
	/// </summary>
	private void showPublishScoreScreen() {
		publishScoreDialog.setField0Val(string.Empty);
		
		state = State.publishScore;
		progRace.setP (1);
		
		progressCluster.open();
		raceResultCluster.close ();
		publishScoreCluster.open ();
	}
	
	/// <summary>
	/// The guards stop a second save in the same race, a save after close, and a save while one is
	/// in progress.
	/// </summary>
	private void saveHighscore() {
		if(this.highscoreSaved)
			return;
		
		if (!isActive)
			return;
		
		if (state == State.savingScore)
			return;
		
		Score score = new Score ();
		score.trackID = View.currentTrack.trackID;
		score.score = this.points;
		score.timems = View.currentTrack.playerTimeMS;
		// The flag is set before the asynchronous save, so the raceCompleteNoFB branch of OnGUI,
		// which can call this on every frame, stores the score only once.
		highscoreSaved = true;
		state = State.raceComplete;
		Storage.SaveScoreAndCall (score, this.onScoreSaved);
	}
	
	private void onScoreSaved(string result)
	{
	}
	
	
	/// <summary>
	/// Keeps the background centred on the full screen, e.g. 1024x768 gives the inset (-512, -384,
	/// 1024, 768).
	/// </summary>
	private void onGridChange () {
		if (this.uniImage != null) {
			this.uniImage.pixelInset = new Rect (-Screen.width / 2, -Screen.height / 2, Screen.width, Screen.height);
		}
	}
	
	/// <summary>
	/// Returns the instance set in Awake; it is null before any VRace has awakened.
	/// </summary>
	public static View GetInstance () {
		return VRace.me;
	}
}
