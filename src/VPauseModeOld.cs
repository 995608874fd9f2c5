/*
 * Runs a self-playing demo race as a pause screen. Awake registers the view and input handlers,
 * and Start builds a background image plus a cluster holding a full-grid video and a logo strip.
 * open fades the background in; when the fade ends, the view reports itself opened and requests a
 * track, and the load handler attaches engine events and starts a demo race. Between the race
 * intro's end and the race's end, Update randomly blends or cuts cameras and toggles the video
 * overlay. A finished or canceled race loads another track, so races loop until close detaches the
 * engine handlers and cleans up the engine.
 */
using UnityEngine;

public class VPauseModeOld : View{
	/// <summary>
	/// Set in Awake; the static engine handlers and Update read isActive through it, so they act on
	/// the most recently awakened instance.
	/// </summary>
	private static VPauseModeOld me;
	ARCompCluster compCluster;
	ARVideo vid;
	
	/// <summary>
	/// True from the intro's end until the race ends or is canceled; it gates the random effects in
	/// Update.
	/// </summary>
	bool isDemoMode;
	/// <summary>
	/// Set when Update starts a blend-down and cleared by onCameraBlendUp, so a second blend chain
	/// never starts while one is running.
	/// </summary>
	bool camIsBlending;
	public VPauseModeOld() {}
	void Awake () {
		me = this;
		viewID = Def.VIEW_6_PAUSEMODE;
		ViewControl.RegisterView(me);
		GridControl.OnGridChangeEvent += onGridChange;//register to resize event.
		NaviControl.OnClickEvent += onNaviClick;
	}
	void Start()
	{
		int numColumns = GridControl.GetNumColumns();
		int numRows = GridControl.GetNumRows();

		uniImage = DesignFactory.CreateUniImage(transform,"views/Packshot");
		
		compCluster = gameObject.AddComponent(typeof(ARCompCluster)) as ARCompCluster;
		// The video fills the grid; the logo sits two columns in from each side, one row down and
		// one row tall, so with 12 columns it spans columns 2 to 9.
		vid = compCluster.addVideo(new Rect(0,0,numColumns,numRows),"create/130830_3_ZENTEMEX_GT_Ride_track-building_Test");
		compCluster.addImage(new Rect(2,1,numColumns-4,1),"logo_new");
		CameraControl.OnBlendUp+=onCameraBlendUp;
		CameraControl.OnBlendDown+=onCameraBlendDown;
	}
	void OnGUI()
	{
		if(!isActive)return;
	}
	void trace(string txt)
	{
		print("VPauseMode."+txt);
	}
	public override void open()
	{
		if (isActive)return;
		isActive=true;
		iTween.Stop(uniImage.gameObject);
		// onOpenComplete is called only when this fade finishes, and that is where the first track
		// is requested.
		iTween.FadeTo(uniImage.gameObject,iTween.Hash("delay",Settings.ViewBGDelayIn,"time",1,"alpha",Settings.ViewBGAlphaIn,"oncompletetarget", gameObject,"oncomplete", "onOpenComplete"));
		compCluster.open();
		
	}
	public override void close()
	{
		if (!isActive)return;
		// The handlers are removed before the engine clean-up, so engine events raised during or
		// after it do not reach this view.
		Engine.OnIntroFinishedEvent-=OnEngineIntroFinished;
		Engine.OnRaceFinishedEvent-=OnEngineRaceFinished;
		Engine.OnOutroFinishedEvent-=OnEngineOutroFinished;
		Engine.OnRaceCanceledEvent-=OnEngineRaceCanceled;
		Engine.FadeOutAndCleanUp();
		isActive=false;
		// The clean-up drops the camera events, so a blend under way never reports its end.
		camIsBlending=false;
		iTween.Stop(uniImage.gameObject);
		iTween.FadeTo(uniImage.gameObject,iTween.Hash("delay",Settings.ViewBGDelayIn,"time",Settings.ViewBGTimeOut,"alpha",Settings.ViewBGAlphaOut,"oncompletetarget", gameObject,"oncomplete", "onCloseComplete"));
		compCluster.close();
	}
		void onOpenComplete()
		{
		// The view may have been closed during the fade; in that case no track is loaded.
		if (!isActive)return;
		ViewControl.OnViewOpened(viewID);
		loadPauseTrack();
		}
		void loadPauseTrack()
		{
		Track t=Storage.CreateRandomTrack();
			t=new Track();
		t.trackID=152;
		// This handler is added on every load and removes itself when the track arrives.
		Storage.OnTrackLoadedEvent+=onTrackDataLoaded;
		Storage.LoadTrack(t.trackID);
		}	
			void onTrackDataLoaded(Track _track)
			{
			// Unsubscribed first, so a load that arrives after close() starts no race, and each race
			// keeps one copy of the engine handlers.
			Storage.OnTrackLoadedEvent-=onTrackDataLoaded;
			if (!isActive)return;
			View.currentTrack=_track;
			View.viewMode = View.ViewMode.RACE;
			// Removing each handler before adding it keeps exactly one subscription, even if an
			// earlier race left them attached; removing a handler that is not attached has no
			// effect.
			Engine.OnIntroFinishedEvent-=OnEngineIntroFinished;
			Engine.OnRaceFinishedEvent-=OnEngineRaceFinished;
			Engine.OnOutroFinishedEvent-=OnEngineOutroFinished;
			Engine.OnRaceCanceledEvent-=OnEngineRaceCanceled;
			Engine.OnIntroFinishedEvent+=OnEngineIntroFinished;
			Engine.OnRaceFinishedEvent+=OnEngineRaceFinished;
			Engine.OnOutroFinishedEvent+=OnEngineOutroFinished;
			Engine.OnRaceCanceledEvent+=OnEngineRaceCanceled;
				Engine.StartDemo(View.currentTrack);
				
			}
		void onCloseComplete()
		{
		ViewControl.OnViewClosed(viewID);
		}
		void Update () {
		if (!me.isActive)return;
		if (!isDemoMode) return;
		// Random.Range with int arguments excludes the maximum, so each roll is 0 to 99 and each
		// branch has a 2-in-100 chance. A later branch is tried only when the earlier rolls fail,
		// so a camera cut happens on about 2% of frames when no blend is running.
		if (Random.Range(0,100)<2 && !camIsBlending)
		{
			camIsBlending=true;
			// The chain runs as a blend-down, then onCameraBlendDown switches to a random camera
			// and blends up, then onCameraBlendUp clears camIsBlending.
			CameraControl.OnBlendDown+=onCameraBlendDown;
			CameraControl.GetInstance().blendDown();
		}
		else
		if (Random.Range(0,100)<2 && !camIsBlending)		
		{
			CameraControl.GetInstance().setRandomCam();
		}
		else
		if (Random.Range(0,100)<2)
		{
			// The overlay toggle is not blocked by camIsBlending, so it can happen mid-blend.
			vid.drawGUI=!vid.drawGUI;
		}
	}
	void onCameraBlendUp()
	{
		if (!me.isActive)return;
		CameraControl.OnBlendUp-=onCameraBlendUp;
		print("onCameraBlendDown");
		camIsBlending=false;
		
	}
	void onCameraBlendDown()
	{
		if (!me.isActive)return;
		print("onCameraBlendDown");
		CameraControl.OnBlendDown-=onCameraBlendDown;
		CameraControl.GetInstance().setRandomCam();
		CameraControl.OnBlendUp+=onCameraBlendUp;
		CameraControl.GetInstance().blendUp();
	}
		
		/// <summary>
		/// Static so it can be attached to the static engine events; it reaches the instance
		/// through me.
		/// </summary>
		public static void OnEngineIntroFinished()
				{
					if (!me.isActive)return;
					
					
					SoundFactory.PlayLoop("game");
					me.isDemoMode=true;
					
				}
		public static void OnEngineOutroFinished()
				{
					if (!me.isActive)return;
					
				}
				
		public static void OnEngineRaceFinished()
				{
					if (!me.isActive)return;
					
					SoundFactory.PlayLoop("menu");
					me.isDemoMode=false;
					// Loading a new track restarts the demo through onTrackDataLoaded.
					me.loadPauseTrack();
					
				}
		public static void OnEngineRaceCanceled()
				{
					if (!me.isActive)return;
					
					// A canceled race is handled exactly like a finished one, including loading
					// the next track.
					OnEngineRaceFinished();
					
					
				}
	void onNaviClick(int btnID)
	{
		if (!isActive)return;
		print(transform.name+".onNaviClick."+btnID);
		if (btnID==Def.BTN_ENGINE_RACE_SKIP)
		{
			Engine.SkipRace();
		}
	}

	void onGridChange()
	{
		if(uniImage!=null)
		{
			// Covers the full screen centred on the origin; with a 1920×1080 screen the inset is
			// (-960,-540,1920,1080).
			uniImage.pixelInset=new Rect(-Screen.width/2, -Screen.height/2, Screen.width, Screen.height);
		}
	}
	public static View GetInstance()
	{
		return me;
	}

}
