/*
 * Runs a self-playing debug race. Once the view has faded in, it loads either a fixed demo track
 * or a generated one, hands it to Engine.StartRace, and then follows the race through Engine's
 * events. The state field is the only link between those event handlers and OnGUI. OnGUI redraws
 * the CEngineHUD on each GUI pass from that state and from CarDriveControl, and also writes the
 * car's pause flag. open, the fade callback onOpenComplete and close must run in that order.
 * Engine subscriptions exist only between onOpenComplete and close, while the grid and navigation
 * handlers stay attached from Awake and rely on their isActive guards.
 */
using UnityEngine;

public class VDebugEngine : View
{
	// ========================================================================================================================
	private static VDebugEngine				me;
	
	/// <summary>
	/// Normal flow is open, init, intro, race, outro, with close set when the view shuts; the pause
	/// and continue buttons toggle between race and racePause. OnGUI draws only for init, intro,
	/// race, racePause and outro.
	/// </summary>
	private enum State { idle, open, close, init,	intro, race, racePause, settings, outro }
	private State							state;

	// ========================================================================================================================
	private ARCompCluster compCluster;
	//perlin / gallery 
	public	Animation ani;
	public	AnimationClip clip;
	
	/// <summary>
	/// When true, loadPauseTrack races a track from Storage.CreateRandomTrack instead of loading
	/// pauseModeTrackID, and the car is left to the player rather than auto-steered.
	/// </summary>
	public bool createPerlinTrack;
	
	//progress
	private ARProgress progRace;
	
	private int nextTrackID		= 0;
	/// <summary>
	/// Demo track id passed to Storage.LoadDemoTrack, editable in the Unity inspector; it is
	/// ignored while createPerlinTrack is true.
	/// </summary>
	public int pauseModeTrackID		= 152;
	/// <summary>
	/// Score of the last finished race, computed from its race time in OnEngineRaceFinished and
	/// shown by the outro HUD.
	/// </summary>
	private int points;

	// ========================================================================================================================
	public VDebugEngine()
	{
	}

	/// <summary>
	/// Grid and navigation handlers are attached here for the object's whole lifetime, so each one
	/// must return early while the view is inactive.
	/// </summary>
	void Awake()
	{
		uniImage	= DesignFactory.CreateUniImage(this.transform, "views/nebula");
		me			= this;
		viewID		= Def.VIEW_9_DEBUGENGINE;
		
		GridControl.OnGridChangeEvent	+= onGridChange;
		NaviControl.OnClickEvent		+= onNaviClick;
		NaviControl.OnWheelDoubleTabEvent	+= onWheelBothClick;
		NaviControl.OnWheelLeftTabEvent  	+= onWheelLeftClick;
		NaviControl.OnWheelRightTabEvent 	+= onWheelRightClick;
	}

	/// <summary>
	/// compCluster is created only here and open dereferences it, so open must not run before
	/// Start.
	/// </summary>
	void Start()
	{
		ViewControl.RegisterView(me);

		int numX					= GridControl.GetNumColumns();
		int numY					= GridControl.GetNumRows();
		
		compCluster					= gameObject.AddComponent(typeof(ARCompCluster)) as ARCompCluster;
		
		progRace					= compCluster.addProgressBar			(new Rect(2.0f, 0.0f, 4.0f, 1.0f), "1x1_white");
	}

	/// <summary>
	/// Redraws the HUD for the current state on every GUI pass, so HUD calls and the car's isPaused
	/// flag are reapplied continuously rather than once per state change.
	/// </summary>
	void OnGUI()
	{
		if(isActive == false)	return;
		
		switch(state)
		{
		case State.init :
			CEngineHUD.SetHead2				("constructing", string.Empty);
			break;
			
		case State.intro :	
			// The countdown is the car's relative distance to the start line times three, e.g. 0.5
			// shows "1.5 SEC"; the same value drives the progress bar's pulse.
			CEngineHUD.SetHead3				("Get Ready in", (CarDriveControl.GetInstance().getRelDistanceToStartLine() * 3f).ToString("0.0") + " SEC" );
			progRace.pulse					(CarDriveControl.GetInstance().getRelDistanceToStartLine());
			break;
			
		case State.race :	
			// Clearing isPaused on every pass is what resumes the car after the continue button
			// sets the state back to race.
			CarDriveControl.GetInstance().isPaused		= false;
			
		    // During the first three seconds of race time a prompt to take over the car is added.
		    if(CarDriveControl.GetRaceTime() < 3f)
			{
				CEngineHUD.SetHead2			("...", "Take Control now");
			}
			CEngineHUD.SetHead1				(CarDriveControl.GetInstance().getSoundState(), "Debug." + CarDriveControl.GetInstance().pos.x);
			CEngineHUD.SetHead2				(CarDriveControl.GetInstance().getGroundType(), string.Empty);
			
			CEngineHUD.SetTime				("MountainVal", CameraControl.GetInstance().mountainVal.ToString("000.00"));
			CEngineHUD.SetSpeed				("Speed " + CarDriveControl.GetBoostSpeedString(), CarDriveControl.GetSpeed().ToString("0.0") + " KM/H");
			
			CEngineHUD.SetButton23			(Def.BTN_ENGINE_RACE_SKIP);
			CEngineHUD.SetButton25			(Def.BTN_ENGINE_RACE_PAUSE);
			
			// The progress bar follows the car's race progress in this state only.
			progRace.setP					(CarDriveControl.GetInstance().getRaceProgress());
			break;

		case State.racePause :	
			// Setting isPaused on every pass holds the car still for as long as the state stays
			// racePause.
			CarDriveControl.GetInstance().isPaused	= true;
			
			CEngineHUD.SetButtonBG			();
			// A quality button is highlighted when the current level equals the level onNaviClick
			// sets for it: 0 for low, 3 for medium, 1 for high. Both places must change together.
			CEngineHUD.SetButton12			(Def.BTN_131_QUALITY_LO, QualitySettings.GetQualityLevel() == 0);
			CEngineHUD.SetButton13			(Def.BTN_132_QUALITY_ME, QualitySettings.GetQualityLevel() == 3);
			CEngineHUD.SetButton14			(Def.BTN_133_QUALITY_HI, QualitySettings.GetQualityLevel() == 1);
			
			CEngineHUD.SetButton25			(Def.ENGINE_PAUSED_BTN_CONTINUE);
			break;
		
		// Shows the finished race's result, using the points fixed when OnEngineRaceFinished ran,
		// and offers settings or a rerun.
		case State.outro :	
			CEngineHUD.SetButtonBG			();
			CEngineHUD.SetButton21			(Def.BTN_Y_SETTINGS);
			CEngineHUD.SetButton43			(Def.BTN_ENGINE_RACE_AGAIN);
			CEngineHUD.SetSpeed				("Complexity", PathCreator.getPathComplexityVisualized().ToString());
			CEngineHUD.SetTime				("Your Time", CarDriveControl.GetRaceTime().ToString("00.00") + " SEC");
			CEngineHUD.SetHead1				("Your Score", points + " points");
			break;
		}
	}
	
	private void trace(string txt)
	{
		print("VDebugEngine." + txt);
	}
	
	// #########################################################################################################################	
	public override void open()
	{
		// A second open while active is ignored, so the fade and compCluster.open run once per
		// activation.
		if(isActive) return;
	
		isOpenComplete		= false;
		isActive			= true;
		
		state				= State.open;
	
		// Stopping any running tween first keeps a still-running close fade from completing later
		// and firing onCloseComplete.
		iTween.Stop(uniImage.gameObject);
		
		iTween.FadeTo		(uniImage.gameObject, iTween.Hash("delay", Settings.ViewBGDelayIn, "time", 1, "alpha", Settings.ViewBGAlphaIn, 	"oncompletetarget", gameObject, "oncomplete", "onOpenComplete"));
		compCluster.open();
	}
	
	public override void close()
	{
		// Engine handlers are removed here to match their addition in onOpenComplete, so each
		// reopen attaches each of them exactly once again.
		if(isActive == false)	return;

		state				= State.close;

		Engine.OnIntroStartedEvent	-= OnEngineIntroStarted;
		Engine.OnIntroFinishedEvent	-= OnEngineIntroFinished;
        Engine.OnRaceFinishedEvent  -= OnEngineRaceFinished;
		Engine.OnOutroFinishedEvent -= OnEngineOutroFinished;
		Engine.OnRaceCanceledEvent  -= OnEngineRaceCanceled;
		
		Engine.FadeOutAndCleanUp();
		
		// isActive goes false before the fade ends, so a late onOpenComplete or track-load
		// callback does nothing.
		isActive			= false;
		
		iTween.Stop(uniImage.gameObject);
		iTween.FadeTo		(uniImage.gameObject, iTween.Hash("delay", Settings.ViewBGDelayIn, "time", Settings.ViewBGTimeOut, "alpha", Settings.ViewBGAlphaOut, "oncompletetarget", gameObject, "oncomplete", "onCloseComplete"));
		Engine.FadeOutAndCleanUp();
	}

	/// <summary>
	/// Runs when the open fade ends; the isActive check drops it if the view was closed in the
	/// meantime.
	/// </summary>
	void onOpenComplete()
	{
		if(isActive == false)	return;

		ViewControl.OnViewOpened			(viewID);
		state								= State.init;
		
		isOpenComplete						= true;
		CEngineHUD.SetHead3					("LOADING", string.Empty);
		CEngineHUD.ReOpen					();
		
		loadPauseTrack						();
	
		// Attached here rather than in Awake, so race events reach this view only while it is
		// open.
		Engine.OnIntroStartedEvent	+= OnEngineIntroStarted;
		Engine.OnIntroFinishedEvent	+= OnEngineIntroFinished;
        Engine.OnRaceFinishedEvent  += OnEngineRaceFinished;
		Engine.OnOutroFinishedEvent += OnEngineOutroFinished;
		Engine.OnRaceCanceledEvent  += OnEngineRaceCanceled;
	}
	
	/// <summary>
	/// Clears camera events and the engine, then gets a track either synchronously from the
	/// generator or asynchronously through Storage's track-loaded event. Both paths end in
	/// onTrackDataLoaded.
	/// </summary>
	private	void loadPauseTrack()
	{
		if(isActive == false)	return;		
		
		//reset
		CameraControl.KillEvents	();
		Engine.CleanUp				();
		
		if(createPerlinTrack)
		{
			// A generated track is handed over directly, skipping Storage; its race is not
			// auto-steered (OnEngineIntroFinished).
			onTrackDataLoaded(Storage.CreateRandomTrack());
			return;
		}
		
		//load
		Storage.OnTrackLoadedEvent += onTrackDataLoaded;
		
		// onTrackDataLoaded, subscribed just above, removes itself when the demo track arrives.
		int id	= pauseModeTrackID;
		
		Storage.LoadDemoTrack(id);
		
	}
	
	private void onTrackDataLoaded(Track _track)
	{
		print("onTrackDataLoaded");
		// Detaching before the isActive check drops the subscription even when the load finishes
		// after close. Removing a handler that was never added, as on the generated-track path,
		// does nothing for a C# event.
		Storage.OnTrackLoadedEvent -= onTrackDataLoaded;
		
		if(isActive == false)	return;
		
		// The track and race mode go into the shared View statics; the rerun button reads the
		// track back from there.
		View.currentTrack			= _track;
		View.viewMode				= View.ViewMode.RACE;
	
		// onTrackCreated is attached before StartRace, so it also catches the event if track
		// creation completes inside that call.
		TrackCreator .OnTrackCreatedEvent	+= onTrackCreated;
		Engine.StartRace(View.currentTrack);
	}
	
	private void onTrackCreated()
	{
		// Only removes its own subscription; the race itself advances through the Engine events.
		TrackCreator.OnTrackCreatedEvent -= onTrackCreated;
		
		if(isActive == false)	return;
	}
	
	void	onCloseComplete()
	{
		ViewControl.OnViewClosed	(viewID);
	}
	
	// #########################################################################################################################	
	void Update()
	{
		if(me.isActive == false)	return;
	}
	
	/// <summary>
	/// At intro start the view switches to the countdown HUD, blends the camera up, reopens the
	/// component cluster and clears the loading text set in onOpenComplete.
	/// </summary>
	public void OnEngineIntroStarted()
	{
		if(isActive == false)	return;
		state					= State.intro;
		
		CameraControl.GetInstance().blendUp();
		compCluster.open();
		
		CEngineHUD.SetHead3					(string.Empty, string.Empty);
	}
	
	/// <summary>
	/// Race phase begins; OnGUI shows the race HUD from its next pass on.
	/// </summary>
	public void OnEngineIntroFinished()
	{
		if(isActive == false)	return;
		state			= State.race;
		// Set after startIntro, which clears it for every race.
		if(createPerlinTrack == false) CarDriveControl.GetInstance().autoSteer	= true;
	}
	
	/// <summary>
	/// The state stays outro afterwards, so the result screen remains until a button is pressed.
	/// </summary>
	public void OnEngineOutroFinished()
	{
		if(isActive == false)	return;
	}
	
    public void OnEngineRaceFinished()
    {
		if(isActive == false)	return;
		// Points are taken from the final race time before the state changes, so the first outro
		// pass already shows this race's score.
		points			= PathCreator.CalcPoints(CarDriveControl.GetRaceTime());
		state			= State.outro;
    }
	
    public void OnEngineRaceCanceled()
    {
		if(isActive == false)	return;
    }
	
	// wheel navi control events
	void onWheelLeftClick()
	{
		if(isActive == false || isOpenComplete == false)	return;
	}
	
	void onWheelRightClick()
	{
		if(isActive == false || isOpenComplete == false)	return;
		// A right wheel tap is forwarded as a create-button click to all navigation listeners.
		NaviControl.OnNaviClick(Def.BTN_2_CREATE);
	}

	void onWheelBothClick()
	{
		if(isActive == false || isOpenComplete == false)	return;
	}
	
	// navi events

	void onNaviClick(int btnID)
	{
		// Handles the buttons shown in the race, pause and outro HUDs. Pause and continue only
		// flip the state; OnGUI then applies the car's pause flag.
		if(isActive == false)	return;
		
		print(transform.name + ".onNaviClick." + btnID);
		
		switch (btnID)
		{
			case Def.BTN_ENGINE_RACE_SKIP	:
				Engine.SkipRace	();
				break;
				
			case Def.BTN_ENGINE_RACE_PAUSE	:
				state		= State.racePause;
				break;

			case Def.ENGINE_PAUSED_BTN_CONTINUE	:
				state		= State.race;
				break;

			// Rerun hands the current track to Engine.InitEngine instead of loading it from
			// Storage again.
			case Def.BTN_ENGINE_RACE_AGAIN	:
				Engine.InitEngine	(View.currentTrack);
				break;
				
			case Def.BTN_131_QUALITY_LO	:
				QualitySettings.SetQualityLevel(0);
				break;
			case Def.BTN_132_QUALITY_ME	:
				QualitySettings.SetQualityLevel(3);
				break;
			case Def.BTN_133_QUALITY_HI	:
				QualitySettings.SetQualityLevel(1);
				break;
		}
	}
	
	// misc events
	
	void onGridChange()
	{
		// Centres the background on the screen using integer halves, e.g. 1024x768 gives
		// Rect(-512, -384, 1024, 768).
		if(uniImage != null)	uniImage.pixelInset = new Rect(-Screen.width/2,-Screen.height/2, Screen.width, Screen.height);
	}
	
	// ########################################################################################################################
	// ########################################################################################################################
	// ########################################################################################################################
	public static View GetInstance()
	{
		// Returns the instance stored in Awake; it is null until an Awake has run.
		return me;
	}
}
