/*
 * Runs a race session as a static state machine over one Engine instance. A Start method sets
 * engineMode and hands the track to InitEngine, which either restarts the loaded track at once or
 * waits for the camera to blend down, then has PathCreator build the track and carries on in
 * onEngineInitialized. From there the mode decides whether only a preview camera is shown or the
 * car is set up and the intro, race, outro and parking phases follow, each advanced when its On...
 * method is called. Static methods reach the instance through me, set in Awake, while engineMode,
 * currentTrackID and nextTrack carry state between the asynchronous steps; static events announce
 * each phase to listeners.
 */
using System;
using UnityEngine;

public class Engine : MonoBehaviour {

	public enum EngineMode { 
		IDLE,
		DEMO,
		PREVIEW,
		RACE,
		CREATE,
		CREATIONPREVIEW,
		TESTDRIVE,
		CHALLENGE,
		TRAILER,
		LOADING,
		INITIALIZING
	};
	
	/// <summary>
	/// Shared by every static method; each Start method sets it before calling InitEngine because
	/// InitEngine and onEngineInitialized branch on its value.
	/// </summary>
	public static EngineMode engineMode=EngineMode.IDLE;

	//EVENTS
	public static event Action OnIntroStartedEvent;
	public static event Action OnIntroFinishedEvent;
	public static event Action OnRaceFinishedEvent;
	public static event Action OnRaceCanceledEvent;
	public static event Action OnOutroFinishedEvent;
	public static event Action OnEngineKilledEvent;
	public static event Action OnEngineInitializedEvent;


	/// <summary>
	/// Only assigned through SetCarDriveControl, so every method that calls into it needs that call
	/// to have happened first.
	/// </summary>
	CarDriveControl carDriveControl;

	public CameraControl cameraControl;

	/// <summary>
	/// Replaced in initEngine by nextTrack once a new track is built.
	/// </summary>
	public static Track currentTrack=new Track();
	
	/// <summary>
	/// Set in Awake; every static method dereferences it, so they work only after an Engine has
	/// woken, and a later Awake points them at the newer instance.
	/// </summary>
	static Engine me;
	void Awake() {
		me=this;
		cameraControl=CameraControl.GetInstance();

	}

	void Start() {
		cameraControl=CameraControl.GetInstance();
	}
	
	public static void SetCarDriveControl(CarDriveControl cdr) {
		me.carDriveControl=cdr;
	}
	
	/// <summary>
	/// Only LOADING and INITIALIZING do anything here, rewriting the HUD headline every frame while
	/// the mode lasts.
	/// </summary>
	void Update() {
		switch(engineMode) {
		case EngineMode.CREATIONPREVIEW:
			break;
		
		case EngineMode.LOADING:
			CEngineHUD.SetHead1("Loading Track", string.Empty);
			break;

		case EngineMode.INITIALIZING:
			CEngineHUD.SetHead1("Initializing Track", string.Empty);
			break;

		case EngineMode.PREVIEW:
			break;

		case EngineMode.DEMO:
			break;

		case EngineMode.TESTDRIVE:
			break;

		case EngineMode.RACE:
		case EngineMode.CHALLENGE:
			break;

		}

	}



	/// <summary>
	/// Written by InitEngine and LoadTrack and read back in LoadTrackAfterBlendDown after the
	/// blend-down finishes.
	/// </summary>
	static int nextTrackID; 


	//LOADING RACE
	////////////////////////
	public static void StartDemo(Track track) {
		engineMode=EngineMode.DEMO;
		InitEngine(track);
	}
	
	public static void StartPreview(Track track) {
		engineMode=EngineMode.PREVIEW;
		InitEngine(track);
	}	

	/// <summary>
	/// Creation skips InitEngine entirely and drives the camera and car control directly.
	/// </summary>
	public static void StartCreation() {
		engineMode=EngineMode.CREATE;
		CameraControl.GetInstance().blendUp();
		CameraControl.GetInstance().showCreationCam();
		me.carDriveControl.initAsCreator();
		
	}
	
	public static void StartCreationPreview(Track track) {
		engineMode=EngineMode.CREATIONPREVIEW;
		InitEngine(track);
	}

	public static void StopCreation() {
		engineMode=EngineMode.IDLE;
		CameraControl.GetInstance().blendUp();
		CameraControl.GetInstance().showCreationCam();
		me.carDriveControl.stopCreation();
		
	}

	public static void StartRace(Track track) {
		engineMode=EngineMode.RACE;
		InitEngine(track);
	}

	public static void StartTestDrive(Track track) {
		engineMode=EngineMode.TESTDRIVE;
		InitEngine(track);
	}
	
	public static void StartChallenge(Track track) {
		engineMode=EngineMode.CHALLENGE;
		InitEngine(track);
	}

	
	public static float GetRaceProgress() {
		return me.carDriveControl.getRaceProgress();
	}
	
	public static Ray GetRabbitRay() {
		return me.carDriveControl.getRabbitRay();
	}
	

	/// <summary>
	/// The event fires before the car and camera switch, so listeners run ahead of the intro
	/// itself.
	/// </summary>
	public static void StartIntro() {
		if(OnIntroStartedEvent!=null) {
			OnIntroStartedEvent();
		}	

		me.carDriveControl.startIntro();
		
		me.cameraControl.showPreview2IntroCam();

	}

	public static void OnIntroFinished() {
		if(OnIntroFinishedEvent!=null) {
			OnIntroFinishedEvent();
		}	
		
		// Preview and creation modes never reach the race phase; only these four modes continue.
		if(engineMode==EngineMode.RACE) 		StartRace();
		if(engineMode==EngineMode.DEMO) 		StartRace();
		if(engineMode==EngineMode.TESTDRIVE)	StartRace();
		if(engineMode==EngineMode.CHALLENGE) 	StartRace();
			
	}
	
	
	//starts racing after intro
	public static void StartRace() {
		me.cameraControl.blendUp();
		me.cameraControl.showRaceCam();
		me.carDriveControl.startRace();
	}

	
	public static void OnRaceFinished() {
		// The outro starts before the semi blend-down and before listeners are told the race
		// finished.
		if(engineMode==EngineMode.RACE) 		StartOutro();
		if(engineMode==EngineMode.DEMO) 		StartOutro();
		if(engineMode==EngineMode.CHALLENGE) 	StartOutro();
		if(engineMode==EngineMode.TESTDRIVE) 	StartOutro();

		me.cameraControl.blendDownSemi();
		
		if(OnRaceFinishedEvent!=null) {
			OnRaceFinishedEvent();
		}	
			
	}


	public static void StartOutro() {
		me.cameraControl.showFrontCam();
		me.carDriveControl.startOutro();
	}	


	public static void OnOutroFinished() {
		
		me.carDriveControl.startParking();
		
		if(OnOutroFinishedEvent!=null) {
			OnOutroFinishedEvent();
		}	
		
	}

	/// <summary>
	/// Listeners hear of the cancel before the car stops; engineMode is left unchanged.
	/// </summary>
	public static void SkipRace() {
		
		if(OnRaceCanceledEvent!=null) {
			OnRaceCanceledEvent();
		}	
		me.carDriveControl.stopRace();
	}
	

	
	/// <summary>
	/// Runs the teardown immediately, whereas FadeOutAndCleanUp defers it until the camera has
	/// blended down. The -99 sentinel keeps the next InitEngine from taking the restart path unless
	/// a track really has ID -99.
	/// </summary>
	public static void CleanUp() {
		me.spreadTheKillWord();


		currentTrackID=-99;
		engineMode=EngineMode.IDLE;
	}

	public static void FadeOutAndCleanUp() {
		CameraControl.KillEvents();
		CameraControl.OnBlendDown+=me.spreadTheKillWord;
		CameraControl.GetInstance().blendDownToClean();
		//set this last because the camera is blending down
		engineMode=EngineMode.IDLE;
	}


	/// <summary>
	/// Resets car control, the track ID, camera events and the path, tells listeners, then unloads
	/// unused assets and forces a garbage collection.
	/// </summary>
	void spreadTheKillWord() {
		CarDriveControl.Reset();
		currentTrackID=-99;
		CameraControl.KillEvents();	
		PathCreator.CleanUp();
		
		if(OnEngineKilledEvent!=null) {
			OnEngineKilledEvent();
		}	
		
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	

	/// <summary>
	/// Builds a fresh generated track and loads it straight through InitEngine, without the
	/// LoadTrack blend-down.
	/// </summary>
	void SetPerlinTrack() {
		InitEngine(Storage.CreateRandomTrack());
	}
	
	void SetRandomTrack() {
		trace("SetRandomTrack");
		
		LoadTrack(Storage.GetRandomTrack().trackID);
	}

	/// <summary>
	/// Holds its default of 0 until a track is built, so a first InitEngine with trackID 0 is
	/// treated as a restart.
	/// </summary>
	public static int currentTrackID;
	static Track nextTrack;
	//in some cases we dont do a blend down but generate directly
	//in this case nextTrackID==currentTrackID - see: initEngine(Track track)
	public static void InitEngine(Track track) {
		
		if(engineMode==EngineMode.CREATIONPREVIEW) { //one exception: while track creation do not blend down
			nextTrack=track;
			nextTrackID=track.trackID;
			me.initEngine();
		} else {	
			if(currentTrackID==track.trackID) { //this is: NO NEW TRACK LOADED. JUST RESTART TRACK.
				me.onEngineInitialized();
				
			} else { 						    //this is: NEW TRACK LOADED. BLEND DOWN CAM, CREATE NEW TRACK
				nextTrack=track;
				nextTrackID=track.trackID; //we cannot use Engine.currentTrackID, as it is not defined yet. this will be done at initEngine
				// The handler is attached after KillEvents and before the fast blend-down starts,
				// so initEngine runs once the camera is down.
				CameraControl.KillEvents();
				CameraControl.OnBlendDown+=me.initEngine;
				CameraControl.GetInstance().blendDownFast();
			}
			
		}
	}
	

	/// <summary>
	/// nextTrack must be set before this runs. The completion handler is attached before InitTrack
	/// is called so the build's completion reaches onEngineInitialized.
	/// </summary>
	void initEngine() {
		
		CameraControl.KillEvents();
		
		currentTrack=nextTrack;
		currentTrackID=nextTrack.trackID;
		
		PathCreator.OnRomeCreatedEvent+=onEngineInitialized;

		PathCreator.InitTrack(currentTrack);
	}
	

	void onEngineInitialized() {
		// Detaching keeps later builds from firing this twice; on the restart path it was never
		// attached, and removing an absent handler from a C# event does nothing.
		PathCreator.OnRomeCreatedEvent-=onEngineInitialized;

		if(OnEngineInitializedEvent!=null) {
			OnEngineInitializedEvent();
		}	

		// Every listed mode blends the camera up; PREVIEW and CREATIONPREVIEW stop at the preview
		// camera, while the race modes initialise the car before the intro starts.
		switch(engineMode) {
			case EngineMode.CREATIONPREVIEW: 
				CameraControl.GetInstance().blendUp();
				CameraControl.GetInstance().showPreviewCam();
				break;
			case EngineMode.PREVIEW: 
				CameraControl.GetInstance().blendUp();
				CameraControl.GetInstance().showPreviewCam();
				break;
			case EngineMode.DEMO: 
				CameraControl.GetInstance().blendUp();
				carDriveControl.init();
				StartIntro();
				break;
			case EngineMode.TESTDRIVE:			
				CameraControl.GetInstance().blendUp();
				carDriveControl.init();
				StartIntro();
				break;
				
			case EngineMode.RACE:
				CameraControl.GetInstance().blendUp();
				carDriveControl.init();
				StartIntro();
				break;
			
			case EngineMode.CHALLENGE:
				CameraControl.GetInstance().blendUp();
				carDriveControl.init();
				StartIntro();
				break;
		}
		
		
		// The HUD receives the mode for every mode, including those with no case above.
		CEngineHUD.SetEngineMode(engineMode);
		
	}
	
	 
	public static Engine GetInstance() {
		return me;
	}


	void trace(string txt) {
		
	}

	/// <summary>
	/// Loading chains LoadTrack, blendDown, LoadTrackAfterBlendDown, Storage.LoadTrack,
	/// onTrackLoaded and StartRace(track); when the track ID differs, InitEngine adds a second,
	/// fast blend-down.
	/// </summary>
	public static void LoadTrack(int trackID) {



		nextTrackID=trackID;
		CameraControl.OnBlendDown+=LoadTrackAfterBlendDown;
		me.cameraControl.blendDown();
		
	}
	
	public static void LoadTrackAfterBlendDown() {
		// Removing itself first keeps later blend-downs from starting another load; LOADING makes
		// Update show the loading headline until onTrackLoaded switches to RACE.
		CameraControl.OnBlendDown-=LoadTrackAfterBlendDown;
		engineMode=EngineMode.LOADING;
		
		Storage.OnTrackLoadedEvent+=me.onTrackLoaded;
		Storage.LoadTrack(nextTrackID);
	}
	
	void onTrackLoaded(Track track) {
		// Detached before use so one load triggers one race start.
		Storage.OnTrackLoadedEvent-=onTrackLoaded;
		View.currentTrack=track;
		
		StartRace(track);
		
		StatusControl.SetText(track.trackName);
	}
	

	
}
