/*
 * Runs the challenge flow as a state machine: list open or past challenges, preview a selected
 * challenge's track, race the challenger's time, save the score. A selection passes through
 * loadTrackData, a background fade, Storage.LoadTrack, onTrackDataLoaded and Engine.StartPreview
 * before onTrackCreated enters Preview. A race button calls startChallenge, the engine intro event
 * switches to Race, and the finish event judges the result, then asks for login or saves until
 * onScoreSaved reaches SaveScoreComplete. OnGUI reads state on every pass, and the static engine
 * handlers use the static instance.
 */
using UnityEngine;

public class VChallenge : View {
	
	private static VChallenge me;
	
	/// <summary>
	/// Order matters: OnGUI treats the first four values (SwitchState, trans, OpenChallenges,
	/// PastChallenges) as list states via (int)state&lt;4 and draws the list navigation buttons
	/// only for them, so inserting values before PastChallenges changes that.
	/// </summary>
	public enum State {SwitchState, trans, OpenChallenges,PastChallenges,Leaving,LoadTrack,Preview,InitRace,Race,RacePause,RacePauseRequest,RaceComplete,PleaseLoginFB,FBLoginProgress,SaveScore,SaveScoreComplete};
	
	/// <summary>
	/// Stays Leaving until open moves it to OpenChallenges.
	/// </summary>
	public State state = State.Leaving;
	
	/// <summary>
	/// Carries the track id from loadTrackData to loadTrackDataAfterDelay across the background
	/// fade.
	/// </summary>
	private int nextTrackID = -99;

	private int numRows;
	/// <summary>
	/// Set to 50 by the close-view button and decremented on each GUI pass while Leaving.
	/// </summary>
	private int timeout;

	private ARCompCluster compCluster;

	private FlexibleScrollList openChallenges;
	private FlexibleScrollList pastChallenges;
	private PushLoginComponent loginComponent;
	private PushNoChallengesComponent noChallengesComponent;
	
	private ARImage howToSteerIllu;

	private PushLabel HUDChallenger;

	/// <summary>
	/// The selected challenge; badges and the race HUD read it on every pass, and Start gives it an
	/// empty Challenge so drawing works before any selection.
	/// </summary>
	public Challenge tempChallengeObject;
	
	private ChallengeBadge badgeOpponent;
	private ChallengeBadge badgeMe;
	
	private PreviewHeader previewHeader;
	
	/// <summary>
	/// The list state to return to when the preview header's back action fires; set by the two
	/// selection handlers.
	/// </summary>
	private State lastState;
	
	private int points;
	
	/// <summary>
	/// Set together in showRaceResultAndNextSteps, always opposite to each other, and used to pick
	/// won or lost texts and buttons.
	/// </summary>
	private bool wonChallenge, lostChallenge;
	
	/// <summary>
	/// State to restore once the login callback arrives, whatever its result.
	/// </summary>
	private State preFBLoginState;

	private void Awake(){
		me = this;
		viewID = View.VIEWID_CHALLENGE;
		
		uniImage = DesignFactory.CreateUniImage(transform,"views/Nebula");
		
		GridControl.OnGridChangeEvent += onGridChange;
		NaviControl.OnClickEvent += onNaviClick;
	}
	
	// Use this for initialization
	private void Start () {
		ViewControl.RegisterView(me);

		numRows       = GridControl.GetNumRows();
		compCluster   = new GameObject("compCluster").AddComponent(typeof(ARCompCluster)) as ARCompCluster;
		compCluster.transform.parent = transform;
		
		// Mobile builds take a different image-map cell for the steering illustration; both
		// branches give the same frame and flags.
		if(Settings.isiOS || Settings.isAndroid) {
			howToSteerIllu		= compCluster.addImage(new Rect(3,4,2,4), ARComponent.getImageMapCoords(29,3,2));
			howToSteerIllu.fitThatShit = true;
			howToSteerIllu.pushMode = true;
		} else {
			howToSteerIllu		= compCluster.addImage(new Rect(3,4,2,4), ARComponent.getImageMapCoords(45,3,2));

			howToSteerIllu.fitThatShit = true;
			howToSteerIllu.pushMode = true;
		}

		openChallenges = gameObject.AddComponent(typeof(FlexibleScrollList)) as FlexibleScrollList;
		// Both lists share one frame; OnGUI pushes a list only once the other list's animation
		// state is OUT, so they never animate in on top of each other.
		openChallenges.SetFrame(GridControl.GetAbsCellRect(0,3,GridControl.GetNumColumns(),numRows-6));
		openChallenges.onEntrySelected += onOpenChallengeSelected;
		AddSubComponent(openChallenges);

		pastChallenges = gameObject.AddComponent(typeof(FlexibleScrollList)) as FlexibleScrollList;
		pastChallenges.SetFrame(GridControl.GetAbsCellRect(0,3,GridControl.GetNumColumns(),numRows-6));
		pastChallenges.onEntrySelected += onPastChallengeSelected;
		AddSubComponent(pastChallenges);

		previewHeader = gameObject.AddComponent(typeof(PreviewHeader)) as PreviewHeader;
		previewHeader.SetFrame(GridControl.GetAbsCellRect(0,0,GridControl.GetNumColumns(),3));
		previewHeader.onBack += onBack;
		AddSubComponent(previewHeader);
		
		loginComponent = gameObject.AddComponent(typeof(PushLoginComponent)) as PushLoginComponent;
		AddSubComponent(loginComponent);
		loginComponent.Init(Dict.GetHead(Dict.H_CHALLENGES_COMPONENT_LOGIN),Dict.GetCopy(Dict.C_CHALLENGES_COMPONENT_LOGIN));
		loginComponent.Init(Dict.H_CHALLENGES_COMPONENT_LOGIN, Dict.C_CHALLENGES_COMPONENT_LOGIN);

		noChallengesComponent = gameObject.AddComponent(typeof(PushNoChallengesComponent)) as PushNoChallengesComponent;
		AddSubComponent(noChallengesComponent);
		noChallengesComponent.Init(Dict.GetHead(Dict.H_NO_CHALLENGES_COMPONENT),Dict.GetCopy(Dict.C_NO_CHALLENGES_COMPONENT));
		noChallengesComponent.Init(Dict.H_NO_CHALLENGES_COMPONENT, Dict.C_NO_CHALLENGES_COMPONENT);

		enableFillUp(true);
		
		tempChallengeObject  = new Challenge();
		
		badgeOpponent         = gameObject.AddComponent(typeof(ChallengeBadge)) as ChallengeBadge;
		badgeOpponent.SetFrame(GridControl.GetAbsCellRect(0,3,GridControl.GetNumColumns(),3));

		badgeOpponent.isChallenge = true;
		AddSubComponent(badgeOpponent);

		HUDChallenger = gameObject.AddComponent(typeof(PushLabel)) as PushLabel;
		HUDChallenger.SetFrame(GridControl.GetAbsCellRect(GridControl.GetNumColumns()-1.1f,3,1,1));
		AddSubComponent(HUDChallenger);
		
		badgeMe               = gameObject.AddComponent(typeof(ChallengeBadge)) as ChallengeBadge;
		badgeMe.SetFrame(GridControl.GetAbsCellRect(0,6,GridControl.GetNumColumns(),3));
		AddSubComponent(badgeMe);
		
		SetHeader(Dict.H_CHALLENGES);
		
		Engine.OnIntroFinishedEvent  += OnEngineIntroFinished;
		Engine.OnRaceFinishedEvent   += OnEngineRaceFinished;
		Engine.OnOutroFinishedEvent  += OnEngineOutroFinished;
		Engine.OnRaceCanceledEvent   += OnEngineRaceCanceled;
		
		enabled = true;
		
		// The view's own frame matches the list area below the header.
		frame = GridControl.GetAbsCellRect(0,3,GridControl.GetNumColumns(),numRows-6);
	}

	public override void click(){
		// Only toggles between Race and RacePause; clicks in any other state do nothing.
		if(state==State.Race) state = State.RacePause;
		else if (state==State.RacePause) state = State.Race;
	}
	
	private void drawDefault(){
		loginComponent.draw();
		noChallengesComponent.draw();
	}

	private void pushConnectFB(){
		CEngineHUD.SetProgress(Dict.GetHead(Dict.H_FB_LOGIN), 0, "##FEHLER##");
		
		CEngineHUD.SetButtonBG();
		CEngineHUD.SetButton43(NaviControl.BTN_BACK);

		
	}
	private void pushConnect(){
		CEngineHUD.SetProgress(Dict.GetHead(Dict.H_DOWNLOAD), 0, "##FEHLER##");
	}
	private void pushDefault(){
		loginComponent.push();
	}
	
	private void pushNoChallenges(){
		noChallengesComponent.push();
	}
	
	private void OnGUI(){
		
		if(!isOut)push();
		
		calcStatus();
		
		if(!isActive) return;
		
		pushGUI();
		
		CEngineHUD.SetDebugTwo("." + state.ToString());
		
		// True for the four list-related states at the start of the enum; see the State
		// declaration.
		if((int)state<4){
			CEngineHUD.SetButtonBG();
			CEngineHUD.SetButton21(NaviControl.BTN_BACK);
			CEngineHUD.SetButton32(NaviControl.BTN_CHALLENGE_OPEN,state==State.OpenChallenges);
			CEngineHUD.SetButton35(NaviControl.BTN_CHALLENGE_PAST,state==State.PastChallenges);
		}
		
		bool drawRank1 = true, drawRank2 = true;
		
		// Both badges are drawn on every pass, bracketed by the image cache calls, but are only
		// pushed in Preview.
		FBImageCache.BeginLifeCircle(gameObject);
		badgeOpponent.Draw(false,0,tempChallengeObject);
		badgeMe.Draw(false,1,tempChallengeObject);
		FBImageCache.CloseLifeCircle();

		drawDefault();
		

		switch(state)
		{
		case State.Preview:

			// Preview needs a logged-in player; otherwise it falls back to the open list, pushes
			// the login component and ends this pass early.
			if(!Storage.player.isLoggedIn){

				state = State.OpenChallenges;
				pushDefault();
				return;
			}
			
			previewHeader.push();
			previewHeader.Draw(View.currentTrack.trackName,View.currentTrack.numRaces,Utils.formatMS(View.currentTrack.bestTime),true);
			badgeOpponent.push();

			// A positive own time means the player has already raced this challenge; the opponent
			// counts as faster when own time is equal or greater, so 30500 against 30500 marks the
			// opponent faster.
			if(tempChallengeObject.myTimeInMs>0){

				badgeMe.push();
				badgeOpponent.isFaster = tempChallengeObject.myTimeInMs >= tempChallengeObject.timems;
				badgeMe.isFaster = !badgeOpponent.isFaster;
			} else {
				badgeOpponent.isFaster = true;
				badgeMe.isFaster = false;
			}
			// With an own time the button starts the race; without one the first-race button is
			// shown.
			if(tempChallengeObject.myTimeInMs>0){
				CEngineHUD.SetButtonBG();
				CEngineHUD.SetButton43(NaviControl.BTN_CHALLENGE_PREVIEW_RACE);
			} else {
				CEngineHUD.SetButtonBG();
				CEngineHUD.SetButton43(NaviControl.BTN_CHALLENGE_PREVIEW_FIRST);

			}
			
			CEngineHUD.GetProgRace().setYGridOff(0);
			
			CEngineHUD.GetProgRace().pulse(1);
			break;
		case State.LoadTrack:
			pushConnect();
			break;
		case State.InitRace:
			
			// Shows the relative distance to the start line times three, e.g. 0.5 becomes "1.50",
			// while the pulse below gets the raw value.
			CEngineHUD.SetHead1("", (CarDriveControl.GetInstance().getRelDistanceToStartLine()*3.0f).ToString("0.00"));

			CEngineHUD.SetHead3("",Dict.GetHead(Dict.H_RACE_READY));
			
			// Show how to steering
			howToSteerIllu.push();
			
			CEngineHUD.GetProgRace().pulse(CarDriveControl.GetInstance().getRelDistanceToStartLine());
			CEngineHUD.GetProgRace().setYGridOff(3);
			break;
		case State.Race:
			
			// The pause flag is rewritten on each pass from the state, so Race, RacePause and
			// RacePauseRequest alone decide whether the car moves.
			CarDriveControl.GetInstance().isPaused = false;

			CEngineHUD.SetTrackName(Dict.GetLabel(Dict.L_DIST) + " " + CarDriveControl.GetBoostSpeedString(), CarDriveControl.GetSpeed().ToString("0.0") + " KM/H");

			CEngineHUD.SetYourTime(Dict.GetLabel(Dict.L_YOUR_TIME), CarDriveControl.GetRaceTimeFormated());
			CEngineHUD.SetTimeToBeat(Dict.GetLabel(Dict.L_MY_BEST), Utils.formatMS(tempChallengeObject.timems));

			CEngineHUD.SetPauseButton(NaviControl.BTN_RACE_PAUSE);
			
			CEngineHUD.GetProgRace().setP(Engine.GetRaceProgress());
			CEngineHUD.GetProgRace().setYGridOff(3);
			
			// Caps the challenger name label before drawing it in the top-right cell.
			HUDChallenger.limit = 10;
			
			HUDChallenger.DrawLabel(tempChallengeObject.challengerName, HUDChallenger.frame, Constants.TEXTCOLOR_WHITE, FontSize.Custom,false,0,0.3f,false,14,1,TextAnchor.MiddleLeft);
			HUDChallenger.push();
			
			FBImageCache.BeginLifeCircle(gameObject);
			
			// A fbid of "-1" draws no picture.
			if(tempChallengeObject.fbid != "-1"){
				FBImage fbpic = FBImageCache.GetImage(tempChallengeObject.fbid);
				
				if(fbpic != null){
					
					// The picture's fade alpha goes into GUI.color, so the previous color is saved
					// and restored to keep later GUI untinted.
					var color = GUI.color;
					
					GUI.color = new Color(1,1,1,fbpic.alpha);
					
					float dim = Utils.ch;
					// The picture is one cell square (Utils.ch), offset half a cell into the cell
					// at columns-1.6, row 2.7; with ch 64 that is a 64x64 image shifted 32 pixels.
					Rect picFrame = GridControl.GetAbsCellRect(GridControl.GetNumColumns()-(1.6f),2.7f,1,1);
					
					float x = picFrame.x + Utils.ch*0.5f;
					float y = picFrame.y + Utils.ch*0.5f;
					
					GUI.DrawTexture(new Rect(x,y,dim,dim), fbpic.getTexture());
					
					GUI.color = color;
				}
			}
			
			FBImageCache.CloseLifeCircle();
			
			break;
		case State.RacePause:
			CarDriveControl.GetInstance().isPaused = true;
			
			CEngineHUD.SetButtonBG();
			CEngineHUD.SetHead3("", Dict.GetHead(Dict.H_MENU));
			CEngineHUD.SetButton23(NaviControl.BTN_CHALLENGE_PREVIEW_RACE_LEAVE);
			CEngineHUD.SetButton25(NaviControl.BTN_CHALLENGE_PREVIEW_RACE_CONTINUE);

			CEngineHUD.GetProgRace().setYGridOff(0);
			
			break;
		case State.RacePauseRequest:
			CarDriveControl.GetInstance().isPaused = true;
			
			CEngineHUD.SetButtonBG();
			CEngineHUD.SetHead3("", Dict.GetHead(Dict.H_MENU_BACK_TO_START));
			CEngineHUD.SetButton23(NaviControl.BTN_CHALLENGE_PREVIEW_RACEAGAIN_YES);
			CEngineHUD.SetButton25(NaviControl.BTN_CHALLENGE_PREVIEW_RACEAGAIN_NO);

			CEngineHUD.GetProgRace().setYGridOff(0);
			
			break;
		case State.RaceComplete:
			
			pushConnect();
			
			CarDriveControl.GetInstance().isPaused = false;
			
			if(wonChallenge) {
				CEngineHUD.SetHead1("", Dict.GetHead(Dict.H_CHALLENGES_WON) + " " + CarDriveControl.GetRaceTimeFormated());
				CEngineHUD.SetHead2("", Dict.GetCopy(Dict.C_CHALLENGE_WON));
				
			} else {
				CEngineHUD.SetHead1("", Dict.GetHead(Dict.H_CHALLENGES_LOST) + " " + CarDriveControl.GetRaceTimeFormated());
				CEngineHUD.SetHead2("", Dict.GetCopy(Dict.C_CHALLENGE_LOST));
				
			}
			
			CEngineHUD.GetProgRace().setYGridOff(0);
			
			CEngineHUD.GetProgRace().setP(0);
		
			break;
		case State.PleaseLoginFB:

			break;
		case State.SaveScore:
			pushConnect();
			
			if(wonChallenge) {

				CEngineHUD.SetHead1("", Dict.GetHead(Dict.H_CHALLENGES_WON) + " " + CarDriveControl.GetRaceTimeFormated());
				CEngineHUD.SetHead2("", Dict.GetCopy(Dict.C_CHALLENGE_WON));
			} else {
		
				CEngineHUD.SetHead1("", Dict.GetHead(Dict.H_CHALLENGES_LOST) + " " + CarDriveControl.GetRaceTimeFormated());
				CEngineHUD.SetHead2("", Dict.GetCopy(Dict.C_CHALLENGE_LOST));
			}

			CEngineHUD.GetProgRace().setYGridOff(0);
			
			CEngineHUD.GetProgRace().setP(0);
			
			break;
		case State.SaveScoreComplete:
			// A win offers sharing the challenge, a loss offers inviting friends; both get the
			// button back to the challenge list.
			if(wonChallenge) {

				CEngineHUD.SetHead1("", Dict.GetHead(Dict.H_CHALLENGES_WON) +" "+ CarDriveControl.GetRaceTimeFormated());
				CEngineHUD.SetHead2("", Dict.GetCopy(Dict.C_CHALLENGE_WON));

				CEngineHUD.SetButton25(NaviControl.BTN_RACE_COMPLETE_SHARE_CHALLENGE_WON);
			} else {

				CEngineHUD.SetHead1("", Dict.GetHead(Dict.H_CHALLENGES_LOST) + " " + CarDriveControl.GetRaceTimeFormated());
				CEngineHUD.SetHead2("", Dict.GetCopy(Dict.C_CHALLENGE_LOST));
				
				CEngineHUD.SetButton25(NaviControl.BTN_RACE_COMPLETE_INVITE);
			}
			
			CEngineHUD.GetProgRace().setYGridOff(0);
			
			CEngineHUD.GetProgRace().setP(0);
			
			CEngineHUD.SetButtonBG();
			CEngineHUD.SetButton23(NaviControl.BTN_CHALLENGE_COMPLETE_CHALLENGES);
			break;
		case State.FBLoginProgress:
			pushConnectFB();
			break;
		case State.OpenChallenges:

			viewHeader.push();

			// While IOc is connecting a progress bar replaces the list; a logged-out player sees
			// the login component; an empty list shows the no-challenges component.
			if(IOc.getState()==IOc.State.connect) {
				pushConnect();
			} else {
				if(!Storage.player.isLoggedIn){
					pushDefault();
				} else {
			
					drawRank1 = true;
		
					// Init runs on every GUI pass in this state, sized to numRows-6 rows.
					openChallenges.Init(numRows-6,CellType.OPEN_CHALLENGE);

					if(Storage.player.isLoggedIn && openChallenges.GetLength()==0 && IOc.getState() != IOc.State.connect){
						pushNoChallenges();
					} else {
						if (pastChallenges.animationState == PushComponentAnimationState.OUT) {
							openChallenges.push();

							CEngineHUD.GetProgRace().setYGridOff(0);

							CEngineHUD.GetProgRace().setP(0);

							CEngineHUD.SetButtonBG();

						}
					}
				}
			}	
			
			break;
		case State.PastChallenges:

			viewHeader.push();

			if(IOc.getState()==IOc.State.connect) {
				pushConnect();
			} else {
				if(!Storage.player.isLoggedIn){
					pushDefault();
				} else {
			
					drawRank2 = true;
		
					// Mirrors the open list: it is pushed only after the open list has animated
					// out.
					pastChallenges.Init(numRows-6, CellType.PAST_CHALLENGE);
					if(Storage.player.isLoggedIn && pastChallenges.GetLength()==0 && IOc.getState() != IOc.State.connect){
						pushNoChallenges();
					} else {
						if (openChallenges.animationState == PushComponentAnimationState.OUT) {
							pastChallenges.push();

							CEngineHUD.GetProgRace().setYGridOff(0);

							CEngineHUD.GetProgRace().setP(0);

							CEngineHUD.SetButtonBG();

						}
					}
				}
			}	
			break;
		
		case State.Leaving:
			// Counts down once per GUI pass while the view is leaving.
			timeout--;
			CEngineHUD.GetProgRace().setP(0);
			break;
		}
	}
		
	private void onBack(){
		// Returns to the list stored by the selection handler and fades the background back to
		// full alpha; onOpenComplete runs again, repeating the opened report and camera reset.
		state = lastState;
		viewHeader.delay = 1;
		iTween.FadeTo(uniImage.gameObject, iTween.Hash("time", Settings.ViewBGTimeIn,    "alpha", 1,  "oncompletetarget", gameObject, "oncomplete", "onOpenComplete"));
	}
	
	private void showBG(){

		// Used after a completed challenge to bring the background back once the engine scene is
		// cleaned up.
		iTween.FadeTo(uniImage.gameObject, iTween.Hash("time", Settings.ViewBGTimeIn,    "alpha", 1));
	}
	
	private void hideBG(){

		iTween.FadeTo(uniImage.gameObject, iTween.Hash("time", Settings.ViewBGTimeIn,    "alpha", 0));

	}
	
	private void onOpenChallengeSelected(object data){
		
		// data must be a Challenge; any other object makes the cast yield null and the following
		// reads throw.
		lastState = State.OpenChallenges;
		
		// Preview is overwritten at once by loadTrackData (trans) while active; it returns only
		// when onTrackCreated fires.
		state = State.Preview;
		previewHeader.delay = 1;

		tempChallengeObject = data as Challenge;
				
		print("---------");
		print (tempChallengeObject.challengerName);
		print (tempChallengeObject.timems);
		print (tempChallengeObject.myTimeInMs);
		print (tempChallengeObject.trackName);
		
		print("---------");
		loadTrackData((data as Challenge).trackID);
	}
	/// <summary>
	/// Identical to onOpenChallengeSelected except that Back leads to the past-challenge list.
	/// </summary>
	private void onPastChallengeSelected(object data){
		
		lastState = State.PastChallenges;
		
		state = State.Preview;
		previewHeader.delay = 1;
		
		tempChallengeObject = data as Challenge;
				
		print("---------");
		print (tempChallengeObject.challengerName);
		print (tempChallengeObject.timems);
		print (tempChallengeObject.myTimeInMs);
		print (tempChallengeObject.trackName);
		
		print("---------");
		loadTrackData((data as Challenge).trackID);
	}

	////////////////////////////////////////////
	// Play Challenge
	////////////////////////////////////////////
	
	// Load track and play it
	private void loadTrackData(int _trackID){
		// trans has no case in OnGUI, so during the 1.5 second fade only the list buttons are
		// drawn.
		if(!isActive) return;
		
		print(GetType().Name + ".loadTrackData." + _trackID);
		state = State.trans;
		nextTrackID = _trackID;
		Engine.FadeOutAndCleanUp();
		iTween.FadeTo(uniImage.gameObject, iTween.Hash("time", 1.5f,   "alpha", 0,  "oncompletetarget", gameObject, "oncomplete", "loadTrackDataAfterDelay"));
	}
	
	private void loadTrackDataAfterDelay(){
		// The view may have closed during the fade, so the load is dropped then.
		if(!isActive) return;
		
		// A Track holding only the id stands in until Storage delivers the loaded track.
		View.currentTrack = new Track();
		View.currentTrack.trackID = nextTrackID;
		View.viewMode = View.ViewMode.CHALLENGE;
		state = State.LoadTrack;
		// Subscribing before LoadTrack keeps a load that reports synchronously from being missed.
		Storage.OnTrackLoadedEvent += onTrackDataLoaded;
		Storage.LoadTrack(View.currentTrack.trackID);
	}
	
	private void onTrackDataLoaded(Track _track){
		// Unsubscribes before the guard, so the handler fires once per request even if the view
		// closed meanwhile.
		Storage.OnTrackLoadedEvent -= onTrackDataLoaded;
		if(!isActive) return;
		View.currentTrack = _track;
		TrackCreator.OnTrackCreatedEvent += onTrackCreated;
		Engine.StartPreview(View.currentTrack);
	}
	
	private void onTrackCreated(){
		// Same one-shot pattern as onTrackDataLoaded; the preview is shown only once the track
		// exists.
		TrackCreator.OnTrackCreatedEvent -= onTrackCreated;
		if(!isActive) return;
		state = State.Preview;
	}
	
	private void startChallenge(){

		// InitRace lasts until the engine's intro event switches to Race.
		Engine.StartRace(View.currentTrack);
		state = State.InitRace;
	}
	
	public static void OnEngineIntroFinished(){
		
		
		// The engine events are hooked in Start for the view's lifetime, so each handler returns
		// while the view is inactive.
		if(!me.isActive) return;
		
		SoundFactory.PlayLoop("game");
		me.state                     = State.Race;
		
		
	}
	
	public static void OnEngineRaceFinished(){
		if(!me.isActive) return;
		
		// Points are computed from the race time before judging the result, because saveHighscore
		// sends them.
		me.points = PathCreator.CalcPoints(CarDriveControl.GetRaceTime());

		me.showRaceResultAndNextSteps();
		SoundFactory.PlayLoop("menu");
		
	}
	
	public static void OnEngineOutroFinished(){
		
		
		if(!me.isActive) return;
		
		SoundFactory.PlayLoop("menu");
	}
	
	public static void OnEngineRaceCanceled(){
		if(!me.isActive) return;
		
		
		// A canceled race is treated as finished: the result is judged and possibly saved, then
		// the menu music starts.
		OnEngineRaceFinished();
		OnEngineOutroFinished();
		
	}
	
	private void showRaceResultAndNextSteps(){
		
		// RaceComplete is replaced before this method returns, by PleaseLoginFB or by SaveScore.
		state = State.RaceComplete;
		
		// Only a strictly faster time wins: 29999 ms against 30000 ms wins, 30000 against 30000
		// loses.
		if(CarDriveControl.GetRaceTimeMS() < tempChallengeObject.timems){
			wonChallenge = true;
			lostChallenge = false;
		} else {
			wonChallenge = false;
			lostChallenge = true;
		}
		
		
		if(!Storage.player.isLoggedIn){
			state = State.PleaseLoginFB;
			
		} else {
			
			saveHighscore();
		}
	}

	
	private void saveHighscore(){

		state = State.SaveScore;
		
		// The stored time is floored to whole milliseconds, e.g. 31234.7 becomes 31234.
		Storage.SaveScoreAndCall(new Score(){trackID = View.currentTrack.trackID,
		                                  		score = points,
		                                  		fbid = Storage.player.facebookID, 
		                                   		timems = Mathf.FloorToInt(CarDriveControl.GetRaceTimeMS())},onScoreSaved);
	}
	
	private void onScoreSaved(string result){
		print(GetType().Name + ".onScoreSaved");

		// The result string is not inspected; any callback moves to SaveScoreComplete.
		state = State.SaveScoreComplete;
	}
	
	private void FBLogin(){
		
		preFBLoginState = state;
		state = State.FBLoginProgress;
		FacebookMobileConnector.login(onFBLogin);
	}
	
	private void onFBLogin(bool f){
		// Restores the state from before FBLogin regardless of the login result f.
		state = preFBLoginState;
	}
	
	private void FBInvite(){
		FacebookMobileConnector.inviteFriendsDialog();
	}
	
	private void FBPostChallengeToFeed(){
		FacebookMobileConnector.postChallengeToFeed(View.currentTrack.trackID);
	}
	
	private void FBPostRaceToFeed(){
		FacebookMobileConnector.postRaceToFeed(View.currentTrack);
	}

	private void FBPostTrackToFeed(){
		FacebookMobileConnector.postTrackToFeed(View.currentTrack.trackID);
	}
	
	
	/////////////////////////////////////////////////////////////////////

	public override void open () {

		// No active guard here, so reopening always resets to the open list; the image is
		// re-enabled because onCloseComplete disables it.
		state = State.OpenChallenges;


        isActive = true;
		uniImage.enabled = true;
		isOut = false;
		
		compCluster.open();
		float d = Settings.ViewBGDelayIn;
		float t = Settings.ViewBGTimeIn;

		
		iTween.FadeTo(uniImage.gameObject, 	iTween.Hash("delay", d,   "time", t,    "alpha", Settings.ViewBGAlphaIn,  "oncompletetarget", gameObject, "oncomplete", "onOpenComplete"));


		CameraControl.GetInstance().setContentCam();

	}
	
	public override void close () {
		if(!isActive) return;
		
		state = State.Leaving;

		
		compCluster.close();
		
		// The close fade waits one second before starting, and the engine scene is cleaned up
		// right away.
		float d = 1;
		float t = Settings.ViewBGTimeOut;
		
		iTween.FadeTo(uniImage.gameObject, iTween.Hash("delay", d,   "time", t,    "alpha", Settings.ViewBGAlphaOut,  "oncompletetarget", gameObject, "oncomplete", "onCloseComplete"));
		
		Engine.FadeOutAndCleanUp();
	}
	
	/// <summary>
	/// Runs after the open fade and also after the preview header's back fade.
	/// </summary>
	private void onOpenComplete(){
		
		
		ViewControl.OnViewOpened(viewID);
		CameraControl.KillEvents();
		CameraControl.GetInstance().blendUp();
		CameraControl.GetInstance().setContentCam();
		Engine.FadeOutAndCleanUp();
	}
	
	private void onCloseComplete(){
		
		ViewControl.OnViewClosed(viewID);
		uniImage.enabled = false;
		
		
		isOut = true;
        isActive = false;
		
		// Resets the race progress bar to zero once the view is closed.
		CEngineHUD.GetProgRace().setPHard(0);
		
	}
	
	private void onNaviClick(int btnID){
		// Buttons are ignored while inactive or leaving.
		if(!isActive || state == State.Leaving) return;
		
		print(transform.name + ".onNaviClick." + btnID);
		switch(btnID){
			case NaviControl.CLOSE_CURRENT_VIEW:
				timeout = 50;
				break;
			case NaviControl.BTN_CHALLENGE_OPEN:
				// Each list refreshes before it becomes current; clearing the no-challenges delay
				// lets that component show at once.
				openChallenges.checkRefresh();
				state = State.OpenChallenges;

				noChallengesComponent.delay = 0;

				break;
			case NaviControl.BTN_CHALLENGE_PAST:
				pastChallenges.checkRefresh();
				state = State.PastChallenges;
				noChallengesComponent.delay = 0;

				break;
			case NaviControl.BTN_CHALLENGE_COMPLETE_CHALLENGES:
				Engine.FadeOutAndCleanUp();
				showBG();
				openChallenges.checkRefresh();
				state = State.OpenChallenges;
				break;
			// All four race buttons restart the race on the current track.
			case NaviControl.BTN_RACE_BACK:
			case NaviControl.BTN_RACE_AGAIN:
			case NaviControl.BTN_TRY_AGAIN:
			case NaviControl.BTN_CHALLENGE_PREVIEW_RACE:
				startChallenge();
				break;
			case NaviControl.BTN_RACE_PAUSE:
				state = State.RacePause;
				break;
			case NaviControl.BTN_CHALLENGE_PREVIEW_RACE_LEAVE:
				state = State.RacePauseRequest;
				break;
			case NaviControl.BTN_CHALLENGE_PREVIEW_RACE_CONTINUE:
				state = State.Race;
				break;
			// Resumes the race after calling insertPlayerBeforeFinish on the car controller.
			case NaviControl.BTN_CHALLENGE_PREVIEW_RACEAGAIN_YES:
				state = State.Race;
				CarDriveControl.GetInstance().insertPlayerBeforeFinish();
				break;
			case NaviControl.BTN_CHALLENGE_PREVIEW_RACEAGAIN_NO:
				state = State.Race;
				break;
			case NaviControl.BTN_FB:
				FBLogin();
				break;
			case NaviControl.BTN_FB2:
				FBInvite();
				break;
			case NaviControl.BTN_LOGOUT:
 				// After logout the open list state shows the login component, because the player
 				// is no longer logged in.
 				FacebookMobileConnector.logout();

				state = State.OpenChallenges;
				break;
			case NaviControl.BTN_RACE_COMPLETE_SHARE_CHALLENGE_WON:
				FBPostChallengeToFeed();
				break;
		}
		
	
	}

	private void onGridChange(){
		if(uniImage != null){ 
			// Same full-screen centring as in the other views, e.g. 1024x768 gives
			// (-512,-384,1024,768).
			uniImage.pixelInset = new Rect(-Screen.width/2,-Screen.height/2,Screen.width,Screen.height);
		}
		
	}

	public static View GetInstance(){
		return me;
	}
	
}
