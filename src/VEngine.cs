/*
 * Shows a track preview inside the engine. When the background fade-in finishes, the view decides
 * whether View.currentTrack can be used directly, must first be loaded from Storage, or is
 * randomized, and then starts a preview for the PREVIEW, CREATE and CHALLENGE modes. Its button
 * handler returns to the view matching the mode, steps to neighbouring tracks through the same
 * load callback, or starts races, test drives and challenges on the current track. The Engine
 * race-event handlers are static and reach the view through the instance set in Awake.
 */
using UnityEngine;

public class VEngine : View
{
	// ========================================================================================================================
	private static VEngine 		me;

	// ========================================================================================================================
	private ARCompCluster compCluster;

	private CEngineHUD cengineHud;

	public VEngine() 
	{
	}
	
	/// <summary>
	/// Handlers are attached once for the object's lifetime, so each of them checks isActive.
	/// </summary>
	void Awake()
	{
		me							= this;
		viewID						= Def.VIEW_ENGINE;
		
		ViewControl.RegisterView	(me);
		
		GridControl.OnGridChangeEvent	+= onGridChange;
		NaviControl.OnClickEvent		+= onNaviClick;
		
		// me is assigned above, before these static handlers are attached, so they can dereference
		// it.
		Engine.OnIntroFinishedEvent		+= OnEngineIntroFinished;
        Engine.OnRaceFinishedEvent		+= OnEngineRaceFinished;
		Engine.OnOutroFinishedEvent		+= OnEngineOutroFinished;
		Engine.OnRaceCanceledEvent		+= OnEngineRaceCanceled;
	}

	void Start()
	{
		uniImage					= DesignFactory.CreateUniImage(this.transform);
		
		ViewControl.RegisterView	(me);

		int numX					= GridControl.GetNumColumns();
		int numY					= GridControl.GetNumRows();
	}

	void Update()
	{
		if(Input.GetKeyUp(KeyCode.S))
		{
		}
	}
	
	void onTrackImageSaved()
	{
	}
	
	public override void open()
	{
		print("VEngine.open");
		if(isActive) return;
			
		isActive			= true;
		
		// The rest of the opening happens in onOpenComplete when this fade ends.
		iTween.FadeTo		(uniImage.gameObject, iTween.Hash("delay", Settings.ViewBGDelayIn, "time", Settings.ViewBGTimeIn, "alpha", Settings.ViewBGAlphaIn, 	"oncompletetarget", gameObject, "oncomplete", "onOpenComplete"));
	}
	
	public override void close()
	{
		if(isActive == false)	return;
		
		// isActive is cleared at once, so a fade or track load that finishes later starts nothing.
		isActive			= false;
		
		iTween.FadeTo		(uniImage.gameObject, iTween.Hash("delay", Settings.ViewBGDelayIn, "time", Settings.ViewBGTimeOut, "alpha", Settings.ViewBGAlphaOut, "oncompletetarget", gameObject, "oncomplete", "onCloseComplete"));
	
		Engine.FadeOutAndCleanUp	();
	}

	void onOpenComplete()
	{
		print("VEngine.onOpenComplete");
		
		// The open fade can finish after close(); a closed view must not report itself opened.
		if(isActive == false)	return;
		
		ViewControl.OnViewOpened			(viewID);

		// After the view reports itself opened, the background fades fully out over four seconds
		// so the engine scene shows.
		iTween.FadeTo(uniImage.gameObject, iTween.Hash("time", 4, "alpha", 0));
		
		// Without a current track nothing is previewed.
		if(View.currentTrack == null)		return;
		
		// A freshly created track is used as it is. One without data and with an id of 0 or more
		// is fetched by id. Any other track, one that already has data or has an id below 0, is
		// randomized in place first.
		if(View.currentTrack.isFreshCreated)
		{
			onTrackDataLoaded(View.currentTrack);
		}
		else if(View.currentTrack.hasData() == false && View.currentTrack.trackID > -1)
		{
			Storage.OnTrackLoadedEvent += onTrackDataLoaded;
			Storage.LoadTrack(View.currentTrack.trackID);
		}
		else
		{
			View.currentTrack.randomize();
			onTrackDataLoaded(View.currentTrack);
		}
	}
	
	//track model data load
	private void onTrackDataLoaded(Track _track)
	{
		print("VEngine.onTrackDataLoaded." + _track.trackName);

		// The track is stored and the handler removed before the isActive check, so a load that
		// lands after close still updates View.currentTrack.
		View.currentTrack			= _track;
		Storage.OnTrackLoadedEvent -= onTrackDataLoaded;
		
		if(isActive == false)	return;

		// Only these three modes start a preview; in any other mode the track is stored but
		// nothing runs.
		if(View.viewMode == View.ViewMode.PREVIEW)	Engine.StartPreview	(View.currentTrack);
		if(View.viewMode == View.ViewMode.CREATE)	Engine.StartPreview	(View.currentTrack);
		if(View.viewMode == View.ViewMode.CHALLENGE)Engine.StartPreview	(View.currentTrack);
	}

	void	onCloseComplete()
	{
		ViewControl.OnViewClosed			(viewID);
	}
	
	// simulator race events
	public static void OnEngineIntroFinished()
	{
		// These static handlers read me, the instance set in Awake, and do nothing beyond the
		// isActive check.
		if(me.isActive == false)	return;
	}
	
	public static void OnEngineOutroFinished()
	{
		if(me.isActive == false)	return;
	}

    public static void OnEngineRaceFinished()
    {
		if(me.isActive == false)	return;
    }

    public static void OnEngineRaceCanceled()
    {
		if(me.isActive == false)	return;
    }

	// navi events

	void onNaviClick(int btnID)
	{
		if(isActive == false)	return;
		
		print(transform.name + ".onNaviClick." + btnID);
		
		// Back does not return early, but no later check matches the back id.
		if(btnID == Def.BTN_0_BACK)
		{
			if(View.viewMode == View.ViewMode.PREVIEW)	ViewControl.ShowView(Def.VIEW_1_RACE);
			if(View.viewMode == View.ViewMode.CREATE)	ViewControl.ShowView(Def.VIEW_2_CREATE);
			if(View.viewMode == View.ViewMode.CHALLENGE)ViewControl.ShowView(Def.VIEW_3_CHALLENGE);
		}
		if(btnID == Def.BTN_ENGINE_PREV_RACE)
		{
			// The running preview is cleared before the neighbouring track loads; the handler is
			// attached once however often this is pressed, and detached again in onTrackDataLoaded.
			Engine.FadeOutAndCleanUp	();
			Storage.OnTrackLoadedEvent	-= onTrackDataLoaded;
			Storage.OnTrackLoadedEvent	+= onTrackDataLoaded;
			Storage.LoadPrevTrack		(View.currentTrack.trackID);
			return;
		}
		
		// Works like the previous-track case, loading the following track instead.
		if(btnID == Def.BTN_ENGINE_NEXT_RACE)
		{
			Engine.FadeOutAndCleanUp	();
			Storage.OnTrackLoadedEvent	-= onTrackDataLoaded;
			Storage.OnTrackLoadedEvent	+= onTrackDataLoaded;
			Storage.LoadNextTrack		(View.currentTrack.trackID);
			return;
		}
		
		// The remaining buttons act on View.currentTrack as it stands; a rerun makes the same call
		// as the first start.
		if(btnID == Def.BTN_ENGINE_RACE_SKIP)												Engine.SkipRace	();
		if(btnID == Def.BTN_ENGINE_START_RACE)												Engine.StartRace(View.currentTrack);
		if(btnID == Def.BTN_ENGINE_START_TESTDRIVE)											Engine.StartTestDrive(View.currentTrack);
		
		if(btnID == Def.BTN_ENGINE_RACE_AGAIN)												Engine.StartRace(View.currentTrack);//restart race	
		if(btnID == Def.BTN_ENGINE_TEST_AGAIN)												Engine.StartTestDrive(View.currentTrack);//restart testdrive
		// Publish is recognised but only ends the method.
		if(btnID == Def.BTN_ENGINE_TEST_PUBLISH)
		{
			return;
		}
		
		// A challenge rerun restarts the challenge on the current track.
		if(btnID == Def.BTN_ENGINE_CHALLANGE_AGAIN)											Engine.StartChallenge	(View.currentTrack);
	}

	//misc events
	
	void onGridChange()
	{
		// Centres the background on the screen using integer halves, e.g. 1334x750 gives
		// Rect(-667, -375, 1334, 750).
		if(uniImage != null)				uniImage.pixelInset = new Rect(-Screen.width/2,-Screen.height/2, Screen.width, Screen.height);
	}

	// ########################################################################################################################
	// ########################################################################################################################
	// ########################################################################################################################
	public static View GetInstance()
	{
		// Returns the instance set in Awake.
		return me;
	}
}
