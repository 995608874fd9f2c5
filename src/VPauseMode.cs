/*
 * Runs an unattended demo. Opening fades the background in, and then onOpenComplete blends the
 * camera down, loads either the fixed demo track or a random one, and subscribes to Engine events.
 * When the engine's intro starts, the video and image cluster opens and the idleMode_01 animation
 * plays. The A-prefixed methods switch demoMode between video, text and engine and drive camera
 * blends, while OnGUI renders the zoom images in text mode. In random mode each finished race
 * loads another track; close unsubscribes the Engine events, stops the cluster and animation and
 * fades out.
 */
using UnityEngine;

public class VPauseMode : View {
	private enum DemoMode { idle, video, engine, text, image }
	
	
	public enum TextChart { 
		gtride1,
		gtride2,
		gtride3,
		starring,
		theproceedgt,
		create,
		logox,
		yourtrack,
		race,
		tryitnow,
		logoout,
		
		none
	}
	
	public string currentText = "";
	
	static VPauseMode me;
	
	ARCompCluster compCluster;
	
	public Animation ani;
	public AnimationClip clip;
	
	ARVideo vid01;
	ARVideo vid02;
	ARVideo vid03;
	ARZoomImage z_gtride1;
    ARZoomImage z_gtride2;
    ARZoomImage z_gtride3;
    ARZoomImage z_starring;
    ARZoomImage z_theproceedgt;
    ARZoomImage z_create;
    ARZoomImage z_logox;
    ARZoomImage z_yourtrack;
    ARZoomImage z_race;
    ARZoomImage z_tryitnow;
    ARZoomImage z_logoout;

	DemoMode demoMode = DemoMode.idle;
	
	/// <summary>
	/// Index of the zoom image to show, 0 to 10 in TextChart order; -99 matches none, so every
	/// image renders hidden.
	/// </summary>
	int textChartID = -99;
	
	public TextChart currentTextChart;
	TextChart currentChart = TextChart.none;
	
	public bool isRandomPausemode;
	int nextTrackID;
	
	bool isDemoMode;
	bool camIsBlending;
	
	/// <summary>
	/// Track loaded when isRandomPausemode is false; as a public field it is serialized by Unity,
	/// so a scene value replaces this default.
	/// </summary>
	public int pauseModeTrackID = 152;
	
	void Awake() {
		uniImage = DesignFactory.CreateUniImage(transform, "views/nebula");

		me = this;
		
		viewID = Def.VIEW_6_PAUSEMODE;
		
		ViewControl.RegisterView(me);
		
		GridControl.OnGridChangeEvent += onGridChange;
		NaviControl.OnClickEvent += onNaviClick;
		
		NaviControl.OnWheelDoubleTabEvent += onWheelBothClick;
		NaviControl.OnWheelLeftTabEvent += onWheelLeftClick;
		NaviControl.OnWheelRightTabEvent += onWheelRightClick;
	}
	
	void Start() {
		int numCols = GridControl.GetNumColumns();
		int numRows = GridControl.GetNumRows();
		
		// Needs an Animation on this object with a clip named idleMode_01; Stop keeps it idle
		// until the intro starts.
		ani = GetComponent(typeof(Animation)) as Animation;
		clip = ani.GetClip("idleMode_01");
		ani.Stop();
		
		compCluster = gameObject.AddComponent(typeof(ARCompCluster)) as ARCompCluster;
	
		Rect videoFrame = new Rect(2, 4, numCols-4, numRows);
		Rect imageFrame = new Rect(2, 7, numCols-4, numRows);
	
		vid01 = compCluster.addVideo (videoFrame, "create/GT_Ride_insert_01_cut_600x600");
		vid02 = compCluster.addVideo (videoFrame, "create/GT_Ride_insert_02_cut_600x600");
		vid03 = compCluster.addVideo (videoFrame, "create/GT_Ride_insert_03_cut_600x600");
			
		z_gtride1		= compCluster.addZoomImage (imageFrame, "demo/Messe_trailer_0000_01 Logo");
        z_gtride2		= compCluster.addZoomImage (imageFrame, "demo/Messe_trailer_0001_01 logo ani");
        z_gtride3		= compCluster.addZoomImage (imageFrame, "demo/Messe_trailer_0002_03 logo ani");
        z_starring		= compCluster.addZoomImage (imageFrame, "demo/Messe_trailer_0003_04 starring");
        z_theproceedgt	= compCluster.addZoomImage (imageFrame, "demo/Messe_trailer_0004_05 GT");
        z_create		= compCluster.addZoomImage (imageFrame, "demo/Messe_trailer_0005_06 Create");
        z_logox			= compCluster.addZoomImage (imageFrame, "demo/Messe_trailer_0006_create icon");
        z_yourtrack		= compCluster.addZoomImage (imageFrame, "demo/Messe_trailer_0007_07 your track");
        z_race			= compCluster.addZoomImage (imageFrame, "demo/Messe_trailer_0008_08 race");
        z_tryitnow		= compCluster.addZoomImage (imageFrame, "demo/Messe_trailer_0011_10 try it now");
        z_logoout		= compCluster.addZoomImage (imageFrame, "demo/Messe_trailer_0012_challenge icon");
	
		// The cluster stays closed from creation until OnEngineIntroStarted opens it.
		compCluster.closeHard();
	}

	
	void OnGUI() {
		if (!isActive) return;
		
		if (demoMode == DemoMode.text) {
				
			// Each image gets true only when its index equals textChartID, so at most one is
			// shown.
			z_gtride1.render(	textChartID == 0);
			z_gtride2.render(	textChartID == 1);
			z_gtride3.render(	textChartID == 2);
			z_starring.render(	textChartID == 3);
			z_theproceedgt.render(textChartID == 4);
			z_create.render(	textChartID == 5);
			z_logox.render(		textChartID == 6);
			z_yourtrack.render(	textChartID == 7);
			z_race.render(		textChartID == 8);
			z_tryitnow.render(	textChartID == 9);
			z_logoout.render(	textChartID == 10);
		}
	}
		
	void trace(string txt) {
	 	print("VPauseMode."+txt);
	 }
		
	void ASetIntroSequence() {
		if (!isActive) return;
		CarDriveControl.GetInstance().startIntro();
		CameraControl.GetInstance().blendUp();
	}
	
	
	void ASetFinishSequence() {
		if (!isActive) return;
		CarDriveControl.GetInstance().insertPlayerBeforeFinish();
	}
		
	/// <summary>
	/// Stores the chart's text and index, and stops every video through AShowClip(99). Text mode is
	/// set only afterwards, because AShowClip leaves demoMode at video.
	/// </summary>
	void ASetTextChart(TextChart chart) {
		if (!isActive) return;
		
		string txt = string.Empty;
		textChartID = -99;
		switch (chart) {
            case TextChart.gtride1:			txt = "GT / RIDE";							textChartID = 0; break;
            case TextChart.gtride2:			txt = "GT > RIDE";							textChartID = 1; break;
            case TextChart.gtride3:			txt = "GT X RIDE";							textChartID = 2; break;
            case TextChart.starring:		txt = "STARRING";							textChartID = 3; break;
            case TextChart.theproceedgt:	txt = "THE PRO_CEE'D GT";					textChartID = 4; break;
            case TextChart.create:			txt = "CREATE";								textChartID = 5; break;
            case TextChart.logox:			txt = "X";									textChartID = 6; break;
            case TextChart.yourtrack:		txt = "YOUR TRACK";							textChartID = 7; break;
            case TextChart.race:			txt = "RACE";								textChartID = 8; break;
            case TextChart.tryitnow:		txt = "TRY IT NOW";							textChartID = 9; break;
            case TextChart.logoout:			txt = "X";									textChartID = 10; break;
		}
		currentTextChart = chart;
		currentText = txt;
		

		CameraControl.GetInstance().blendDownMegaFast();
		
		AShowClip(99);
		demoMode = DemoMode.text;
	}
	
	void ASetRandomCam() {
		if (!isActive) return;
		print("ASetRandomCam");
		
		vid01.drawGUI = false;
		
		CameraControl.GetInstance().setRandomCam();
		CameraControl.GetInstance().blendUpFast();
		
		demoMode = DemoMode.engine;
	}
	
	/// <summary>
	/// Numbers 0 to 2 start that video and stop the other two; any other number stops all three.
	/// Either way demoMode becomes video and the camera blends down.
	/// </summary>
	void AShowClip(int clipNo) {
		if (!isActive) return;
		print("AShowClip01."+clipNo);
		
		switch (clipNo) {
			case 0:
				vid01.startVideo();
				vid02.stopVideo();
				vid03.stopVideo();
				break;
			case 1:
				vid01.stopVideo();
				vid02.startVideo();
				vid03.stopVideo();
				break;
			case 2:
				vid01.stopVideo();
				vid02.stopVideo();
				vid03.startVideo();
				break;
			default:
				vid01.stopVideo();
				vid02.stopVideo();
				vid03.stopVideo();
				break;
		}
	
		demoMode = DemoMode.video;
		
		CameraControl.GetInstance().blendDownSuperFast();

	}
	
	/// <summary>
	/// Unlike the other A-prefixed methods, this one runs even while the view is inactive.
	/// </summary>
	void AStopClip(int clipNo) { 
		print("AStopClip."+clipNo);
		
		vid01.stopVideo();
		vid02.stopVideo();
		vid03.stopVideo();
		
		demoMode = DemoMode.video;

		CameraControl.GetInstance().blendDownFast();
	}
	
	public override void open() {
		if (isActive) return;
		
		// Wheel handlers ignore input until onOpenComplete sets this.
		isOpenComplete = false;
		isActive = true;
		// Stops any fade still running on the background before the fade-in starts.
		iTween.Stop(uniImage.gameObject);
		iTween.FadeTo(uniImage.gameObject, iTween.Hash("delay", Settings.ViewBGDelayIn, "time", 1, "alpha", Settings.ViewBGAlphaIn, "oncompletetarget", gameObject, "oncomplete", "onOpenComplete"));
		
		// Resets the animation to its start without playing it.
		ani.Rewind();
		ani.Stop();
	}
	public override void close() {
		if (!isActive) return;
		
		// Removes the Engine handlers added in onOpenComplete; removing a handler that was never
		// added, as when closing before the fade-in ends, does nothing.
		Engine.OnIntroStartedEvent -= OnEngineIntroStarted;
		Engine.OnIntroFinishedEvent -= OnEngineIntroFinished;
		Engine.OnRaceFinishedEvent -= OnEngineRaceFinished;
		Engine.OnOutroFinishedEvent -= OnEngineOutroFinished;
		Engine.OnRaceCanceledEvent -= OnEngineRaceCanceled;
		
		Engine.FadeOutAndCleanUp();
		
		isActive = false;
		iTween.Stop(uniImage.gameObject);
		iTween.FadeTo(uniImage.gameObject, iTween.Hash("delay", Settings.ViewBGDelayIn, "time", Settings.ViewBGTimeOut, "alpha", Settings.ViewBGAlphaOut, "oncompletetarget", gameObject, "oncomplete", "onCloseComplete"));

		compCluster.closeAndCleanUp();
						
		ani.Stop();
		
		
		Engine.FadeOutAndCleanUp();
	}
	
	void onOpenComplete() {
		if (!isActive) return;
		ViewControl.OnViewOpened(viewID);
		
		isOpenComplete = true;
			
		// Loading starts only after the fade-in, while LOADING is shown, and the Engine events are
		// subscribed right after.
		loadPauseTrack();
		CEngineHUD.SetHead3("LOADING", "");
		CEngineHUD.ReOpen();
		
		Engine.OnIntroStartedEvent += OnEngineIntroStarted;
		Engine.OnIntroFinishedEvent += OnEngineIntroFinished;
		Engine.OnRaceFinishedEvent += OnEngineRaceFinished;
		
		Engine.OnOutroFinishedEvent += OnEngineOutroFinished;
		Engine.OnRaceCanceledEvent += OnEngineRaceCanceled;
		
	}
	
	
	void onTrackListLoaded(TrackList list) {
		if (!isActive) return;
		Storage.OnTrackListLoadedEvent += onTrackListLoaded;
		
		loadPauseTrack();
	}
	
	void loadPauseTrack() {
		if (!isActive) return;
		// The track is loaded in loadPauseTrackAfterDelay once the camera reports it has blended
		// down.
		CameraControl.OnBlendDown += loadPauseTrackAfterDelay;
		CameraControl.GetInstance().blendDown();
	}
	
	void loadPauseTrackAfterDelay() {
		// KillEvents runs before the isActive check, so it happens even if the view has closed in
		// the meantime.
		CameraControl.KillEvents();
		
		if (!isActive) return;
		CameraControl.KillEvents();
		
		Engine.CleanUp();
			
		// Subscribed before branching; the random branch may call onTrackDataLoaded directly,
		// which removes this subscription on entry.
		Storage.OnTrackLoadedEvent += onTrackDataLoaded;
		
		int id;
		
		if (isRandomPausemode) {
			// A newly randomized track comes with its data; a listed one is loaded from the server.
			Track randomTrack = Storage.GetRandomTrack();
			if (randomTrack.hasData()) onTrackDataLoaded(randomTrack);
			else Storage.LoadTrack(randomTrack.trackID);
			return;
		} else {
			id = pauseModeTrackID;
		}
			
		Storage.LoadDemoTrack(id);
	}
	
	void onTrackDataLoaded(Track _track) {
		// Unsubscribes on entry, so each load must subscribe again before it can arrive here.
		Storage.OnTrackLoadedEvent -= onTrackDataLoaded;
		if (!isActive) return;
		
		// check if pausemode track has data
		if (!(_track.hasData()) && !_track.isKinectData)
		{	// started with bad data
			// A track without data that is not flagged isKinectData switches to random mode and
			// retries, so later loads and races stay random too.
			isRandomPausemode = true;
			loadPauseTrackAfterDelay();
			return;
		}
		
		View.currentTrack = _track;
				
		// Sets the shared view mode to RACE before the engine starts the demo on the chosen track.
		View.viewMode = ViewMode.RACE;
		Engine.StartDemo(View.currentTrack);
	}
	
	void onCloseComplete() {
		ViewControl.OnViewClosed(viewID);
	}
	
	
	void Update() {
		if (!me.isActive) return;
		if (!isDemoMode) return;
		
	}
	
	public void OnEngineIntroStarted() {
		if (!isActive) return;
		
		SoundFactory.PlayLoop("game");
		
		isDemoMode = true;

		
		CameraControl.GetInstance().blendUp();
		
		//show video clips
		compCluster.open();
		
		CEngineHUD.SetHead3("", "");
		// TextChart.none leaves textChartID at -99 and stops all videos, so the cluster opens with
		// nothing shown.
		ASetTextChart(TextChart.none);
				
		ani.Play();
		
	}
	
	public void OnEngineIntroFinished() {
		if (!isActive) return;
	}
	
	public void OnEngineOutroFinished() {
		if (!isActive) return;
		
	}
	
	public void OnEngineRaceFinished() {
		if (!isActive) return;
		
		// Only random mode moves on to a new track after a race; the fixed demo track is not
		// reloaded here.
		if (isRandomPausemode) {
			ani.Stop();
			loadPauseTrack();
		}
		
	}
	
	public void OnEngineRaceCanceled() {
		if (!isActive) return;
		
		
	}
	
	
	private void onWheelLeftClick () {
		if (!isActive || !isOpenComplete) return;
	}
	
	private void onWheelRightClick () {
		if (!isActive || !isOpenComplete) return;
		// A right wheel tap acts like pressing the create button.
		NaviControl.OnNaviClick(Def.BTN_2_CREATE);
	}
	
	private void onWheelBothClick () {
		if (!isActive || !isOpenComplete) return;
	}
	
	void onNaviClick(int btnID) {
		
		if (!isActive) {
			return;
		}
		print (transform.name+".onNaviClick."+btnID);
		switch (btnID) {
				
			case Def.BTN_ENGINE_RACE_SKIP: 
				Engine.SkipRace();
				break;
				
			// Both demo buttons set the mode and then reload through loadPauseTrack, which blends
			// down before loading.
			case Def.BTN_IDLE_FIX: //normal demo
				isRandomPausemode = false;
				loadPauseTrack();
				break;
			case Def.BTN_IDLE_RND:
				isRandomPausemode = true;
				loadPauseTrack();
				break;
				
		}
		
		
	}
		
	/// <summary>
	/// Resizes the background to the full screen, centred on its origin.
	/// </summary>
	void onGridChange() {
		if (uniImage != null) {
			uniImage.pixelInset = new Rect(-Screen.width/2, -Screen.height/2, Screen.width, Screen.height);
		}
	}
	
	
	
	/// <summary>
	/// Returns the instance set by the most recent Awake.
	/// </summary>
	public static View GetInstance() {
		return me;
	}
	
}
