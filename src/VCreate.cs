/*
 * Drives a track-creation screen as a state machine over CreateState. Once the view opens it waits
 * idle. When a tracked user enters the area it moves to prepare, and touching the countdown rect
 * starts a countdown. After the countdown it samples hand positions into a Track until time or
 * length runs out, then saves the track and hands it to Engine for a preview and an optional test
 * drive. FixedUpdate advances the countdown and recording through the shared timer field, while
 * OnGUI reads state to draw the HUD and progress bars and to fire the idle timeout. Publish steps
 * pass through SendNetworkCommand, which sends them over OSC or runs ExecNetworkCommand locally on
 * the static instance me.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class VCreate : View
{
	/// <summary>
	/// Set in Awake. The static Engine handlers and ExecNetworkCommand reach the instance only
	/// through this field, so they need Awake to have run first.
	/// </summary>
	private static VCreate me; 
    
    /// <summary>
    /// Command IDs for SendNetworkCommand and ExecNetworkCommand. ExecNetworkCommand dispatches
    /// only IDs 4 through 8 and 23; any other ID passes through its switch with no effect.
    /// </summary>
    public const int CommandStartRecording = 1;
    public const int CommandOnRecordingFinished = 2;

    public const int CommandInitTestDrive = 21;
    public const int CommandStartTestDrive = 22;

    public const int CommandShowRaceResultAndNextSteps = 3;

    public const int CommandShowPublishTrackScreen = 4;
    public const int CommandShowPublishScoreScreen = 5;
    public const int CommandShowPublishScoreComplete = 6;

    /// <summary>
    /// These two commands carry the dialog's field text in commandData.
    /// </summary>
    public const int CommandSetPublishTrackDialogFieldVal = 7;
    public const int CommandSetPublishScoreDialogFieldVal = 8;

    /// <summary>
    /// OnGUI also uses this value as the HUD button ID for slot 25 and for the right arrow.
    /// </summary>
    public const int CommandSendDataToNexus = 23;

	#region FIELDS
	public OscControlNew OscControlRef;
	/// <summary>
	/// Gates whether recorded samples are stored. When false, nothing is appended, pointList stays
	/// empty, rawLength never grows, and the recording ends in startIdleMode because fewer than 20
	/// raw points exist.
	/// </summary>
	public bool isKinectTracking = true;

	private ARCompCluster compCluster;
	private ARImage create01;
	private ARImage create03;
	private ARImage dotInner;

	private ARProgress progCreate;
	private ARProgress progRace;
	private ARProgress progPublish;

	private ARCompCluster create01Cluster;
	private ARCompCluster create02Cluster;
	private ARCompCluster create03Cluster;
	private ARCompCluster progressCluster;
	private ARCompCluster publishTrackCluster;
	private ARCompCluster publishScoreCluster;
	private ARCompCluster publishResultCluster;
	
	private ARText resCreateHead;
	private ARText resCreateCopy;

	private ARText resRaceHead;
	private ARText resRaceCopy;
	
	private ARText resPublishHead;
	private ARText resPublishCopy;
	
	private ARDialog publishTrackDialog;
	private ARDialog publishScoreDialog;
	
	/// <summary>
	/// Replaced by a fresh Track in startRecording. onRecordingFinished and startTestDrive publish
	/// it as View.currentTrack, and saveTrack stores this same object.
	/// </summary>
	private Track recordingTrack = new Track();
	/// <summary>
	/// Rects in grid cells. Start resizes both to the column count. FixedUpdate hit-tests
	/// countDownBlobRect after converting it with GridControl.GetAbsCellRect.
	/// </summary>
	private Rect	countDownBlobRect		= new Rect(3f, 2f, 1f, 2f);
	private Rect	smokeIconBlobRect		= new Rect(3f, 2f, 1f, 2f);
	
	private ARCompCluster createIdleNavi;
	private ARCompCluster arrowCluster;
	private ARImage raceSkip;

	/// <summary>
	/// Both durations are in seconds and are measured by timer.
	/// </summary>
	private float maxCountdownTime = 3f;
	private float maxRecordingTime = 10f;

	/// <summary>
	/// Shared by the countdown and recording states. Each state-entry method resets it to 0 so
	/// every phase counts from zero.
	/// </summary>
	private float timer;
	/// <summary>
	/// Last whole second seen during the countdown; a change of Mathf.FloorToInt(timer) fires one
	/// tick of sound, OSC and blink. With maxCountdownTime 3, ticks fire as timer crosses 1 and 2.
	/// A tick also fires on the first frame of a countdown while this still holds 3 from an earlier
	/// one.
	/// </summary>
	private int countdownTime;

	/// <summary>
	/// Grows in OnGUI only while state is idle and resets in any other state. Past 120 it triggers
	/// the pause-mode navi button.
	/// </summary>
	private float	idleTimer;

	private Color debugColor = new Color(1f, 1f, 1f, 0.2f);

	private ARImage arrowLeft;
	private ARImage arrowRight;

	private float	isInCountDownRectTimer;
    
    /// <summary>
    /// Last stored sample for each of the three inputs. They supply the midpoint when a new sample
    /// jumps more than 40 units.
    /// </summary>
    private Vector3 lastRecPos;
    private Vector3 lastRecOne;
    private Vector3 lastRecTwo;
    /// <summary>
    /// Counts inserted midpoints for the log only; it is reset when a recording stores its first
    /// point.
    /// </summary>
    private int interpolationCount;

	/// <summary>
	/// Per-frame decision in the recording branch on whether the current sample is stored.
	/// </summary>
	private bool doSaveData;
	
	private CreateState state;
    private int points;
    
    /// <summary>
    /// Created in Start and sampled against real time to add depth noise to recorded points.
    /// </summary>
    private Perlin perlin;
    #endregion
    
    /// <summary>
    /// Raised by startRecording and onRecordingFinished. Both are null-checked because an event has
    /// no subscribers until someone adds one.
    /// </summary>
    public static event System.Action OnStartRecordingEvent;
    public static event System.Action OnStopRecordingEvent;
    
	/// <summary>
	/// Sets me and viewID before any other script's Start can call GetInstance, creates the
	/// background image, and subscribes to grid, navi and engine events.
	/// </summary>
	void Awake()
	{
        me = this;

        this.viewID = Def.VIEW_2_CREATE;  
        uniImage = DesignFactory.CreateUniImage(this.transform, "views/Nebula");
        GridControl.OnGridChangeEvent += onGridChange;
		
		NaviControl.OnClickEvent += onNaviClick;
		NaviControl.OnWheelDoubleTabEvent += onWheelDoubleClick;
		NaviControl.OnWheelLeftTabEvent += onWheelLeftClick;
		NaviControl.OnWheelRightTabEvent += onWheelRightClick;
		
		Engine.OnIntroFinishedEvent += OnEngineIntroFinished;
		Engine.OnRaceFinishedEvent += OnEngineRaceFinished;
		Engine.OnOutroFinishedEvent += OnEngineOutroFinished;
		Engine.OnRaceCanceledEvent += OnEngineRaceCanceled;
	}
	
	/// <summary>
	/// Registers the view and subscribes to the tracking-area events. It then builds every cluster,
	/// image, progress bar and dialog that the state methods later open and close.
	/// </summary>
	void Start()
	{
        perlin = new Perlin();

		ViewControl.RegisterView(me);
        
        OscControlNew.OnEnterKinectAreaEvent += onEnterKinectArea;
        OscControlNew.OnLeaveKinectAreaEvent += onLeaveKinectArea;

		// The column count sizes the rects with a three-cell margin on each side. For example,
		// with 20 columns, x 3 and width 14 span columns 3 to 16.
		int numCols = GridControl.GetNumColumns();
		int numRows = GridControl.GetNumRows();

		create01Cluster = (new GameObject("create01Cluster")).AddComponent(typeof(ARCompCluster)) as ARCompCluster; 
		create02Cluster = (new GameObject("create02Cluster")).AddComponent(typeof(ARCompCluster)) as ARCompCluster; 
		create03Cluster = (new GameObject("create03Cluster")).AddComponent(typeof(ARCompCluster)) as ARCompCluster; 
		progressCluster = (new GameObject("progressCluster")).AddComponent(typeof(ARCompCluster)) as ARCompCluster; 
		publishTrackCluster = (new GameObject("publishTrackCluster")).AddComponent(typeof(ARCompCluster)) as ARCompCluster; 
		publishScoreCluster = (new GameObject("publishScoreCluster")).AddComponent(typeof(ARCompCluster)) as ARCompCluster; 
		publishResultCluster = (new GameObject("publishResult")).AddComponent(typeof(ARCompCluster)) as ARCompCluster; 

		create01Cluster.transform.parent = transform;
		create02Cluster.transform.parent = transform;
		create03Cluster.transform.parent = transform;
		progressCluster.transform.parent = transform;
		publishTrackCluster.transform.parent = transform;
		publishResultCluster.transform.parent = transform;
		
		createIdleNavi = (new GameObject("create01Navi")).AddComponent(typeof(ARCompCluster)) as ARCompCluster; 
		createIdleNavi.addSlickButton(new Rect(0, 8f, 2f, 2f), 0);
		
		smokeIconBlobRect 		= new Rect(3f, 7f, numCols - 6f, 4f);
		countDownBlobRect		= new Rect(3f, 2f, numCols - 6f, 3f);

		// These values are the ones used: the icon sits at rows 7 to 10 and the countdown target
		// at rows 3 to 5.
		smokeIconBlobRect 		= new Rect(3f, 7f, numCols - 6f, 4f);
		countDownBlobRect		= new Rect(3f, 3f, numCols - 6f, 3f);

        // Both images belong to create01Cluster, so opening or closing that cluster affects both;
        // show and hide on each picks which one is visible inside it.
        create01 = create01Cluster.addImage(smokeIconBlobRect, ARComponent.getImageMapCoords(48, 2,2));
		create01.outPos = Vector3.up * numRows;
		create01.delayIN = 0f;

		create03 = create01Cluster.addImage(countDownBlobRect, ARComponent.getImageMapCoords(50, 2,2));
		create03.outPos = Vector3.up * numRows;
		create03.delayIN = 0f;

		// Three step bars side by side at x 2, 4 and 6 show create, race and publish progress.
		// OnGUI shifts them with setYGridOff while driving.
		progCreate = progressCluster.addProgressBar(new Rect(2f, -4f, 2f, 1f), "1x1_white");
		progRace = progressCluster.addProgressBar(new Rect(4f, -4f, 2f, 1f), "1x1_white");
		progPublish = progressCluster.addProgressBar(new Rect(6f, -4f, 2f, 1f), "1x1_white");
	
		// Both dialogs span the width with a two-column margin, and their text field starts empty.
		publishTrackDialog = publishTrackCluster.addPublishTrackDialog(new Rect(2f, 6f, GridControl.GetNumColumns()-4f, 6f), string.Empty);
		publishScoreDialog = publishScoreCluster.addPublishScoreDialog(new Rect(2f, 6f, GridControl.GetNumColumns()-4f, 6f), string.Empty);


	}

	/// <summary>
	/// Sends the OSC message in every active state before the checks. Only open, close, idle,
	/// prepare, recordingFailed and the three savingTrack states fall through to prepareCountdown.
	/// </summary>
	void onEnterKinectArea()
	{
		if (!isActive) return;
        
        if (Settings.sendArduinoViaOSC)
    		OSCHandler.Instance.SendMessageToClient<string>("Arduino", "/arduino", "redup;");

		if (state == CreateState.countdown) return;
		if (state == CreateState.recording) return;
		if (state == CreateState.recordingFinished) return;
		
		if (state == CreateState.initTestdrive) return;
		if (state == CreateState.testdrive) return;
		if (state == CreateState.testdriveComplete) return;

		if (state == CreateState.publishTrack) return;
		if (state == CreateState.savingScore) return;
		if (state == CreateState.publishScore) return;
		if (state == CreateState.publishScoreComplete) return;
		
		prepareCountdown();
		SoundFactory.EnterKinect();
    }

	/// <summary>
	/// Unlike entering, leaving during countdown is let through. It cancels the countdown via
	/// stopCountdown, and prepare falls back to idle via startIdleMode.
	/// </summary>
	void onLeaveKinectArea()
	{
		if (!isActive) return;

        if (Settings.sendArduinoViaOSC)
            OSCHandler.Instance.SendMessageToClient<string>("Arduino", "/arduino", "whiteup;");

		if (state == CreateState.recording) return;
		if (state == CreateState.recordingFinished) return;
		
		if (state == CreateState.initTestdrive) return;
		if (state == CreateState.testdrive) return;
		if (state == CreateState.testdriveComplete) return;

		if (state == CreateState.publishTrack) return;
		if (state == CreateState.savingScore) return;
		if (state == CreateState.publishScore) return;
		if (state == CreateState.publishScoreComplete) return;

		if (state == CreateState.prepare) startIdleMode();
		if (state == CreateState.countdown) stopCountdown();

		SoundFactory.LeaveKinect();
		create01.show();
		create03.hide();
	}

    /// <summary>
    /// The isActive guard makes repeated opens no-ops. onOpenComplete runs when the background fade
    /// sends its oncomplete message to this GameObject.
    /// </summary>
    public override void open()
	{
		if (isActive) return;

		isOut = false;
		isActive = true;

		iTween.FadeTo(uniImage.gameObject, iTween.Hash("delay", Settings.ViewBGDelayIn, "time", Settings.ViewBGTimeIn, "alpha", Settings.ViewBGAlphaIn, "oncompletetarget", this.gameObject, "oncomplete", "onOpenComplete"));

		state = CreateState.open;
		isOpenComplete = false;
    }

	/// <summary>
	/// Clusters close at once while the background fades out. onCloseComplete then marks the view
	/// out and reports it closed.
	/// </summary>
	public override void close()
	{
		if (!isActive) return;

		isActive = false;
		    
      	iTween.FadeTo(uniImage.gameObject, iTween.Hash("delay", Settings.ViewBGDelayIn, "time", Settings.ViewBGTimeOut, "alpha", Settings.ViewBGAlphaOut, "oncompletetarget", this.gameObject, "oncomplete", "onCloseComplete"));

		create01Cluster.close();
		create02Cluster.close();
		create03Cluster.close();
		progressCluster.close();
		publishTrackCluster.close();
		publishScoreCluster.close();
		publishResultCluster.close();

		View.viewMode = ViewMode.TRANSITION;
		state = CreateState.close;
	}

	private void onOpenComplete()
	{
        // Guards against a close that arrived while the open fade was still running.
        if (!isActive) return;
		isOpenComplete = true;

		View.viewMode = ViewMode.CREATE;
		ViewControl.OnViewOpened(viewID);
		iTween.FadeTo(uniImage.gameObject, iTween.Hash("time", 0.2f, "alpha", 0));
		
		startIdleMode();
	}

	private void onCloseComplete()
	{
		isOut = true;
		ViewControl.OnViewClosed(viewID);
	}

	/// <summary>
	/// push keeps running until the close fade finishes, and calcStatus runs on every call. The
	/// rest draws only while active.
	/// </summary>
	void OnGUI()
	{
		if (!isOut) push();

		calcStatus();

		if (!isActive) return;
		pushGUI();

		if (state == CreateState.idle)
		{ idleTimer += Time.deltaTime;}
		else { idleTimer = 0f;}
		
		// After 120 seconds idle, the view hands off to pause mode and stops drawing for this
		// call.
		if (idleTimer > 120f )
		{
			idleTimer = 0f;
			NaviControl.OnNaviClick(Def.BTN_6_PAUSEMODE);
			return;
		}

		GUI.skin = DesignFactory.GetGUISkin();
		GUI.skin.textArea.fontSize = DesignFactory.GetMainButtonFontSize(1)*1;
        GUI.color = debugColor;

        

		// While a test drive is being prepared or driven the HUD gets no buttons. In every other
		// state the same four buttons are set on each GUI call.
		switch(state)
		{
			case CreateState.initTestdrive: break;
			case CreateState.testdrive: break;
			
			default: 
				CEngineHUD.SetButtonBG();
				CEngineHUD.SetButton21(Def.BTN_0_HOME);
				CEngineHUD.SetButton23(CommandStartTestDrive);			
				CEngineHUD.SetButton25(CommandSendDataToNexus);			
				CEngineHUD.SetButton27(Def.BTN_24_PUBLISH);			
				break;
		}

		if (state == CreateState.idle)
		{
            CEngineHUD.SetHead2("Step 1", Dict.GetHead(Def.HEADL_CREATE_101));
			create01.push();


			progCreate.setYGridOff(0f);
			progRace.setYGridOff(0f);
			progPublish.setYGridOff(0f);

			progCreate.setP(0f);
			progRace.setP(0f);
			progPublish.setP(0f);
		}
		else 

		if (state == CreateState.prepare)
		{
            CEngineHUD.SetHead3("Step 2", Dict.GetHead(Def.HEADL_CREATE_102));


			progCreate.setYGridOff(0f);
			progRace.setYGridOff(0f);
			progPublish.setYGridOff(0f);

			progCreate.pulse(1f);
			progRace.setP(0f);
			progPublish.setP(0f);
		}
		else
		
		if (state == CreateState.countdown) 
		{
			// Seconds left in the countdown; once timer reaches maxCountdownTime the text becomes
			// "Go!".
			float count = maxCountdownTime-timer;
			string countDown		= "create in " + count.ToString("0.0 SEC");
			if (count <= 0f) countDown = "Go!";
		    CEngineHUD.SetHead1(string.Empty, countDown);
		}
		else
	
		if (state == CreateState.recording)
		{
            CEngineHUD.SetHead1("Wave your hand above \nthe terminal to draw your track.", "Create your track now.");
            		
			// Time left is maxRecordingTime minus timer; for example, timer 4 gives "06.00".
			CEngineHUD.SetTime("TIME LEFT", (maxRecordingTime - timer).ToString("00.00"));
			CEngineHUD.SetSpeed("TRACK LENGTH", recordingTrack.rawLength.ToString("0000.00"));
			progCreate.setP(timer/maxRecordingTime);
		}
		else

		if (state == CreateState.recordingFinished)
		{
            CEngineHUD.SetHead2("Track complexity: ", PathCreator.getPathComplexityVisualized().ToString());
            CEngineHUD.SetHead3(Dict.GetCopy(Def.COPY_RECORDING_FINISHED), Dict.GetHead(Def.HEAD_RECORDING_FINISHED));
			
			CEngineHUD.SetArrowLeft(Dict.GetButton(Def.BTN_25_RECREATE), Def.BTN_25_RECREATE);
			CEngineHUD.SetArrowRight(Dict.GetButton(CommandSendDataToNexus), CommandSendDataToNexus);
			progCreate.setP(1f);
		}
		else 

		if (state == CreateState.initTestdrive)
		{
            CEngineHUD.SetHead1("Preparing", "your Track.");
			// Shows the car's relative distance to the start line multiplied by three, and pulses
			// the race bar with the unscaled value.
			CEngineHUD.SetHead3("Get Ready", (CarDriveControl.GetInstance().getRelDistanceToStartLine()*3f).ToString("0.00"));
			
			progRace.pulse(CarDriveControl.GetInstance().getRelDistanceToStartLine());
			progRace.setYGridOff(3f);
			progCreate.setYGridOff(3f);
			progPublish.setYGridOff(3f);
		}
		else

		if (state == CreateState.testdrive)
		{
            CEngineHUD.SetHead1("RACE", "YOUR TRACK.");
            CEngineHUD.SetTime("Time", CarDriveControl.GetRaceTime().ToString("00.00") + " SEC");
            CEngineHUD.SetSpeed("Speed", CarDriveControl.GetSpeed().ToString("0.0") + " KM/H");

			CEngineHUD.SetGameSteerButtons();

			progCreate.setP(1f);
			progRace.setP(Engine.GetRaceProgress());
			
			progRace.setYGridOff(3f);
			progCreate.setYGridOff(3f);
			progPublish.setYGridOff(3f);
		}
		else 

		if (state == CreateState.testdriveComplete)
		{
            CEngineHUD.SetSpeed("Complexity", PathCreator.getPathComplexityVisualized().ToString());
            CEngineHUD.SetTime("Your Time", CarDriveControl.GetRaceTime().ToString("00.00") + " SEC");
            CEngineHUD.SetHead1("Your Score", points + " points");

            CEngineHUD.SetArrowLeft(Dict.GetButton(Def.BTN_25_RECREATE), Def.BTN_25_RECREATE);
			CEngineHUD.SetArrowRight(Dict.GetButton(CommandSendDataToNexus), CommandSendDataToNexus);
			
			progRace.setYGridOff(0f);
			progCreate.setYGridOff(0f);
			progPublish.setYGridOff(0f);
			
			progRace.setP(1f);
			progCreate.setP(1f);
			progPublish.setP(0f);
            
            

        }
		else

		if (state == CreateState.savingTrackData)
		{ 
            CEngineHUD.SetHead3("Saving Your Track.", string.Empty);
        }
		else
		
		if (state == CreateState.savingTrackImageData)
		{ 
            // Upload progress is shown as text and drives the publish bar.
            CEngineHUD.SetHead3("Uploading Image Data.", string.Empty + IO.GetUploadProgress());
			progPublish.setYGridOff(0f);
			progPublish.setP(IO.GetUploadProgress());
		}
		else
		 
		if (state == CreateState.publishTrack) {}
		else 

		if (state == CreateState.publishScore) {}	
		else

		if (state == CreateState.publishScoreComplete)
		{ 
            CEngineHUD.SetHead3("Well Done!", "Thanks for participating.");
		}

		GUI.color = Color.white;
	}

	/// <summary>
	/// Runs at the fixed physics rate. The debug R key and SetRecordMode sit before the isActive
	/// check, so they act even while the view is inactive.
	/// </summary>
	void FixedUpdate()  
	{
		if (Input.GetKeyUp(KeyCode.R) && Settings.isDebug)
		{ startRecording(); }

        OscCursor.SetRecordMode(state == CreateState.recording);

		if (!isActive) return;
        
		if (state == CreateState.prepare)
		{
			// The countdown starts when either the OSC cursor or the mouse falls inside the
			// countdown rect, converted to absolute coordinates.
			Vector2 p1 = OscCursor.Get2DPos();
			Rect  d = GridControl.GetAbsCellRect(countDownBlobRect);

        	if (d.Contains(p1) || d.Contains(Input.mousePosition))
			{ 
				startCountdown(); 
				SoundFactory.EnterKinect();
        	}
        
            
        }
		else
        
        if (state == CreateState.countdown)
		{
			int newCountdownTime = Mathf.FloorToInt(timer);

			if (newCountdownTime != countdownTime)
			{
				countdownTime = newCountdownTime;
                
				SoundFactory.EnterKinect();
				OSCHandler.Instance.SendMessageToClient<string>	("Arduino", "/arduino", "redup;");
				progCreate.setPHard(1f);
				progCreate.blink();
            }

			timer+= Time.deltaTime;

			// On overrun, the timer is clamped and startRecording then resets it to 0 and sets
			// state to recording.
			if (timer>maxCountdownTime)	
			{
                timer = maxCountdownTime;
				countdownTime = Mathf.FloorToInt(maxCountdownTime);
				state = CreateState.recording;
				
				SoundFactory.LeaveKinect();
				startRecording();
				Engine.StartCreation();
			}
		}
		else
        
		if (state == CreateState.recording)
		{
			Quaternion attitude = Input.gyro.attitude;

            timer			+= Time.deltaTime;

			if (attitude.eulerAngles.magnitude == 0f)
			{
                float mouseValX				= Input.mousePosition.x / Screen.width;
                float mouseValY				= Input.mousePosition.y / Screen.height;
                attitude = Quaternion.Euler		(new Vector3(mouseValY*360f, mouseValX * 360f, 0f));
            }
   
            Quaternion attitudeKinect	= OscControlNew.GetAttitude();
            Vector3 k					= OscControlNew.GetPosition();
            Vector3 one					= OscControlNew.GetRabbitOnePosition();
            Vector3 two					= OscControlNew.GetRabbitTwoPosition();
            
            // The recorded point is the midpoint of the two rabbit positions and replaces
            // GetPosition. For example, one (0,0,0) and two (10,20,0) give k (5,10,0).
            k = (one + two)/2f;

            // Perlin noise scaled by 20 is added to depth only, varying with real time rather than
            // frame count.
            float depthNoise = perlin.Noise(Time.realtimeSinceStartup*1.1f)*20f;
            Debug.Log("depthNoise"+depthNoise);
            k.z += depthNoise;
            
            float distFromLastRec = 0f;
            
            print(""+recordingTrack.pointList.Count);
            
            doSaveData = false;
            
            // The first sample of a recording is stored whenever tracking is on.
            if (recordingTrack.pointList.Count == 0) 
            {
                distFromLastRec = 0f;
                doSaveData		= true;

                interpolationCount = 0;
            }   
            else  
            {
                // Distance is measured to the last stored point, and rawLength adds it on every
                // frame, stored or not. For example, with a stored point at x 0, frames at x 1, 2
                // and 3 add 6 and store nothing; a frame at x 5 then adds 5 and is stored.
                distFromLastRec	 = Vector3.Distance(k, recordingTrack.pointList[recordingTrack.pointList.Count-1]);
                doSaveData = (distFromLastRec > 4f);
                recordingTrack.rawLength += distFromLastRec;
            }

			if ( doSaveData && isKinectTracking)
			{
                // A jump over 40 units first inserts the midpoint into all four lists, so the
                // lists stay the same length. For example, last (0,0,0) and k (50,0,0) store
                // (25,0,0) and then (50,0,0).
                if (distFromLastRec > 40 && recordingTrack.pointList.Count>0)
                {
                    recordingTrack.pointList.Add((k+lastRecPos)/2f);
                    recordingTrack.kinectRawList.Add((k+lastRecPos)/2f);
    				recordingTrack.rabbitOneList.Add((one+lastRecOne)/2f);
		        	recordingTrack.rabbitTwoList.Add((two+lastRecTwo)/2f);
                    
                    print("interpolate40."+(interpolationCount++));
                }
                
                
                
                recordingTrack.pointList.Add(k);
                recordingTrack.kinectRawList.Add(k);
    			recordingTrack.rabbitOneList.Add(one);
		       	recordingTrack.rabbitTwoList.Add(two);

                // Kept for the next midpoint; these change only when a sample is stored.
                lastRecPos = k;
                lastRecOne = one;
                lastRecTwo = two;
            }   
                        
            // Recording ends on timeout, on a raw length over 15000, or on the debug Q key. With
            // fewer than 20 raw points the take is dropped and the view returns to idle; otherwise
            // the track is cleaned and finished.
            if (timer > maxRecordingTime || recordingTrack.rawLength>15000f || (Input.GetKeyUp(KeyCode.Q) && Settings.isDebug))
            {
                if (timer > maxRecordingTime) print("timer>maxRecordingTime");
                if (recordingTrack.rawLength>5000f) print("recordingTrack.rawLength>5000");
                
                if (recordingTrack.kinectRawList.Count<20) {Engine.CleanUp();startIdleMode();} else
                {
                    Engine.StopCreation();
                    recordingTrack.cleanUp();
    			    onRecordingFinished();
                }
		    }  
        }
        else

		if (state == CreateState.publishTrack) {}
		else 
		
        if (state == CreateState.publishScore) {}
	}

	public bool isRecordingFinished()
	{
		return state == CreateState.recordingFinished;
	}

	/// <summary>
	/// Full reset to idle. Only create01Cluster and the progress bars are open, Engine is cleaned
	/// and creation restarted, the bars are zeroed and timer is cleared.
	/// </summary>
	private void startIdleMode()
	{
		state = CreateState.idle;

		create01Cluster.open();
		create02Cluster.close();
		create03Cluster.close();
		progressCluster.open();
		publishTrackCluster.close();
		publishScoreCluster.close();
		publishResultCluster.close();

        Engine.CleanUp();
        Engine.StartCreation();

		progCreate.setP(0f);
		progRace.setP(0f);
		progPublish.setP(0f);

		create01.show();
		create03.hideHard();

		CEngineHUD.ReOpen();
        
		timer = 0f;
	}

	/// <summary>
	/// Swaps the idle icon for the countdown target. FixedUpdate then hit-tests that target while
	/// state is prepare.
	/// </summary>
	private void prepareCountdown()
	{
		state = CreateState.prepare;
		create01.hide();
		create03.show();
		CEngineHUD.ReOpen();
        
		timer = 0f;
    }
    
    /// <summary>
    /// Closing create01Cluster removes both images. FixedUpdate counts timer up from 0 in the
    /// countdown state.
    /// </summary>
    private void startCountdown()
	{
        OSCHandler.Instance.SendMessageToClient<string>("Arduino", "/arduino", "white;");
		create01Cluster.close();
		create02Cluster.close();
		create03Cluster.close();
		progressCluster.open();
		publishTrackCluster.close();
		publishScoreCluster.close();
		publishResultCluster.close();
        
		state = CreateState.countdown;
		timer = 0f;
		create01.hide();
		create03.hide();
		CEngineHUD.ReOpen();
	}
	
	/// <summary>
	/// Changes only state, timer and the HUD and sends the OSC message. The clusters and Engine
	/// stay as startCountdown left them.
	/// </summary>
	private void stopCountdown()
	{
        OSCHandler.Instance.SendMessageToClient<string>("Arduino", "/arduino", "red;");
		state = CreateState.idle;
		CEngineHUD.ReOpen();
		
		timer = 0f;
	}

    /// <summary>
    /// With OSC enabled, sends the ID and data as two strings to the named OSC client and does not
    /// call ExecNetworkCommand itself. Without OSC, the command runs at once in this process.
    /// </summary>
    public static void SendNetworkCommand(int commandID, string commandData)
    {
		if (OscControlNew.GetInstance().useOSC)
        {
            List<string> args = new List<string>();
            args.Add(commandID.ToString());
			args.Add(commandData);
				
			OSCHandler.Instance.SendMessageToClient<string>("SuperCollider", "CreateCommand", args);
		}
        else {ExecNetworkCommand(commandID, commandData);}
    }

	/// <summary>
	/// Applies a command on the static instance me; an unknown ID does nothing.
	/// </summary>
	public static void ExecNetworkCommand(int commandID, string _data)
	{
		switch(commandID)
		{
			case CommandShowPublishTrackScreen: me.showPublishTrackScreenRemote(); break;
			case CommandShowPublishScoreScreen: me.showPublishScoreScreenRemote(); break;
			case CommandShowPublishScoreComplete: me.showPublishScoreCompleteRemote(); break;
			
			case CommandSetPublishTrackDialogFieldVal: me.setPublishTrackDialogFieldValRemote(_data); break;
			case CommandSetPublishScoreDialogFieldVal: me.setPublishScoreDialogFieldValRemote(_data); break;

			case CommandSendDataToNexus: me.sendDataToNexusRemote(_data); break;
		}
	}

	/// <summary>
	/// Each non-Remote method only routes through SendNetworkCommand. Its Remote counterpart
	/// applies the change when ExecNetworkCommand dispatches it.
	/// </summary>
	private void setPublishTrackDialogFieldVal(string _data)
	{
        SendNetworkCommand(CommandSetPublishTrackDialogFieldVal, _data);
	}

	private void setPublishTrackDialogFieldValRemote(string _data)
	{
		print("setPublishTrackDialogFieldValRemote."+_data);
        publishTrackDialog.setField0Val(_data);
	}

	private void setPublishScoreDialogFieldVal(string _data)
	{
        SendNetworkCommand(CommandSetPublishScoreDialogFieldVal, _data);
	}

	private void setPublishScoreDialogFieldValRemote(string _data)
	{
        print("setPublishScoreDialogFieldValRemote."+_data);
        publishScoreDialog.setField0Val(_data);	
	}
	
	/// <summary>
	/// Holds the last data received with CommandSendDataToNexus; it starts as "no data".
	/// </summary>
	private string nexusData = "no data";
	
	private void sendDataToNexus(string _data)
	{
        SendNetworkCommand(CommandSendDataToNexus, _data);
    }
    
    private void sendDataToNexusRemote(string _data)
	{
        nexusData = _data;
    }

	/// <summary>
	/// A new Track per take means earlier samples are never appended to. Engine is cleaned before
	/// state becomes recording, and the start event fires last.
	/// </summary>
	private void startRecording()
	{
		create01Cluster.close();
		create02Cluster.close();
		create03Cluster.close();
		
		progressCluster.open();
		publishTrackCluster.close();
		publishResultCluster.close();

		recordingTrack = new Track();
        recordingTrack.trackName= "Kinect Track";
		recordingTrack.isFreshCreated = true;
		recordingTrack.isKinectData = true;
		
		Engine.CleanUp();

		timer = 0f;
		state = CreateState.recording;

        if (OnStartRecordingEvent != null) { OnStartRecordingEvent(); }
	}

	/// <summary>
	/// Publishes the take as View.currentTrack and starts its save. onTrackSaved later writes the
	/// returned ID into that same object. The preview then starts, and the stop event fires last.
	/// </summary>
	private void onRecordingFinished()
	{
		state = CreateState.recordingFinished;
		View.currentTrack = recordingTrack;
				
		View.viewMode = View.ViewMode.CREATE;
	
		progCreate.setP(1f);
		progPublish.setP(0f);
		progRace.setPHard(0f);
		progRace.pulse(1f);

		create01Cluster.close();
		create02Cluster.open();
		create03Cluster.close();

		progressCluster.open();
		publishTrackCluster.close();
		publishResultCluster.close();
		
		saveTrack();
		
		Engine.StartCreationPreview(View.currentTrack);
        
        if (OnStopRecordingEvent != null) { OnStopRecordingEvent(); }
	}

	/// <summary>
	/// Entering the result screen saves the score at once with the points set by
	/// OnEngineRaceFinished.
	/// </summary>
	private void showRaceResultAndNextSteps()
	{
		state = CreateState.testdriveComplete;
		
		progCreate.setP(1f);
		progRace.setP(1f);
		progPublish.setP(0f);
		
		create01Cluster.close();
		create02Cluster.close();
		create03Cluster.open();

		progressCluster.open();
		publishTrackCluster.close();
		publishScoreCluster.close();
		publishResultCluster.close();
		
		saveHighscore();
	}

    

	/// <summary>
	/// Static no-ops. Awake subscribes the instance handlers onWheelLeftClick and onWheelRightClick
	/// instead.
	/// </summary>
	public static void OnWheelLeftClick() {}
	public static void OnWheelRightClick() {}
	
	
	private void showPublishTrackScreen()
	{
        SendNetworkCommand(CommandShowPublishTrackScreen, string.Empty);
	}

	/// <summary>
	/// Clears both dialog fields, sets the publish bar to half, and opens only the track dialog
	/// beside the progress bars.
	/// </summary>
	private void showPublishTrackScreenRemote()
	{
		state = CreateState.publishTrack;
		publishTrackDialog.setField0Val(string.Empty);
		publishScoreDialog.setField0Val(string.Empty);
	
		progCreate.setP(1f);
		progRace.setP(1f);
		progPublish.setP(0.5f);

		create01Cluster.close();
		create02Cluster.close();
		create03Cluster.close();

		progressCluster.open();
		publishTrackCluster.open();
		publishScoreCluster.close();
		publishResultCluster.close();
		
		CameraControl.GetInstance().showPreviewCam();
	}

	private void showPublishScoreScreen()
	{
        SendNetworkCommand(CommandShowPublishScoreScreen, string.Empty);
	}

	private void showPublishScoreScreenRemote()
	{
		state = CreateState.publishScore;
	
		progCreate.setP(1f);
		progRace.setP(1f);
		progPublish.setP(1f);
		
		publishScoreDialog.setField0Val(string.Empty);

		create01Cluster.close();
		create02Cluster.close();
		create03Cluster.close();

		progressCluster.open();
		publishTrackCluster.close();
		publishScoreCluster.open();
		publishResultCluster.close();
	}

	private void showPublishScoreComplete()
	{
        SendNetworkCommand(CommandShowPublishScoreComplete, string.Empty);
	}

	/// <summary>
	/// All three bars return to zero while the progress cluster stays open.
	/// </summary>
	private void showPublishScoreCompleteRemote()
	{
		state = CreateState.publishScoreComplete;

		progCreate.setP(0f);
		progRace.setP(0f);
		progPublish.setP(0f);
		
		create01Cluster.close();
		create02Cluster.close();
		create03Cluster.close();

		progressCluster.open();
		publishTrackCluster.close();
		publishScoreCluster.close();
		publishResultCluster.close();
	}

	/// <summary>
	/// Reached through Engine's intro event, and only while this view is active; OnGUI then draws
	/// the race HUD.
	/// </summary>
	public static void OnEngineIntroFinished()
	{
		if (!me.isActive) return;
		
		SoundFactory.PlayLoop("game");
	
		me.state = CreateState.testdrive;
	}

	public static void OnEngineRaceFinished()
	{
		if (!me.isActive) return;

		// Points come from the race time through PathCreator.CalcPoints before the result screen
		// saves them.
		me.points = PathCreator.CalcPoints(CarDriveControl.GetRaceTime());
        me.showRaceResultAndNextSteps();
    }

	public static void OnEngineOutroFinished()
	{
		if (!me.isActive) return;
		SoundFactory.PlayLoop("menu");
	}

	/// <summary>
	/// A canceled race runs the same path as a finished one, so it is still scored and saved, and
	/// then the menu loop plays.
	/// </summary>
	public static void OnEngineRaceCanceled()
	{
		if (!me.isActive) return;
		OnEngineRaceFinished();
		OnEngineOutroFinished();
	}

	
	
	/// <summary>
	/// Wheel taps are re-dispatched as navi button IDs, so their effect follows the same mapping as
	/// the buttons.
	/// </summary>
	private void onWheelLeftClick() 
	{
		if (!isActive) return;
		
		switch(state)
		{
			case CreateState.idle:	NaviControl.OnNaviClick(Def.BTN_0_BACK); break;
			case CreateState.recordingFinished:	NaviControl.OnNaviClick(Def.BTN_25_RECREATE); break;
			case CreateState.testdriveComplete:	NaviControl.OnNaviClick(Def.BTN_25_RECREATE); break;
		}
	}

	private void onWheelRightClick() 
	{
		if (!isActive) return;

		switch(state)
		{
			case CreateState.recordingFinished: NaviControl.OnNaviClick(Def.BTN_23_TESTDRIVE); break;
			case CreateState.testdriveComplete: NaviControl.OnNaviClick(Def.BTN_23_TESTDRIVE); break;
		}
	}

	/// <summary>
	/// Only a test drive reacts to a double tap, by skipping the race; the listed states do
	/// nothing.
	/// </summary>
	private void onWheelDoubleClick() 
	{
		if (!isActive) return;

		switch(state)
		{
			case CreateState.testdrive:	Engine.SkipRace();	break;
			case CreateState.idle: break;
			case CreateState.recordingFinished: break;
			case CreateState.testdriveComplete: break;
		}
	}
	
	/// <summary>
	/// Several IDs share a handler: 23, 26 and 27 start a test drive, and 24 and 28 open the
	/// publish screen. The dialog IDs are checked after the switch with separate if statements.
	/// </summary>
	private void onNaviClick(int btnID)
	{
		if (!isActive) return; 
		
		print(transform.name+".onNaviClick."+btnID);

		switch(btnID)
        {
			case Def.BTN_21_BACK:	NaviControl.ShowHome(); break;
			case Def.BTN_25_RECREATE:	startIdleMode(); break;
			
			case Def.BTN_22_NEW_TRACK:	startIdleMode(); break;
			case Def.BTN_ENGINE_RACE_SKIP:	CarDriveControl.GetInstance().insertPlayerBeforeFinish(); break;
			
			
			case Def.BTN_23_TESTDRIVE: 
			case Def.BTN_26_RACETRACK: 
			case Def.BTN_27_RERACE: initTestDrive(); break;
			
			case Def.BTN_24_PUBLISH: 
			case Def.BTN_28_SAVETRACK: showPublishTrackScreen(); break;
		}
		
		if (btnID == Def.DIALOG_24_PUBLISH_BTN1) saveUntitledTrack();
		if (btnID == Def.DIALOG_24_PUBLISH_BTN2) saveTrack();
		if (btnID == Def.DIALOG_25_PUBLISH_BTN1) skipHighscore();
		if (btnID == Def.DIALOG_25_PUBLISH_BTN2) saveHighscore();
	}
	
	/// <summary>
	/// A skipped score reaches the same callback as a saved one, with "skipped" as the result.
	/// </summary>
	private void skipHighscore()
	{
		onScoreSaved("skipped");
	}
	
	private void saveHighscore()
	{
		Score newScore			= new Score();
		// Uses the ID that onTrackSaved wrote into View.currentTrack; before that callback runs,
		// the track keeps whatever ID it already held.
		newScore.trackID		= View.currentTrack.trackID;
		newScore.score			= points;
		newScore.playerName		= "iaa";
		
		Storage.SaveScoreAndCall(newScore, onScoreSaved);
	}
	
	private void onScoreSaved(string result)
	{
	}
	
	/// <summary>
	/// The drive does not start here: once the camera finishes blendDown, the OnBlendDown event
	/// calls startTestDrive.
	/// </summary>
	private void initTestDrive()
	{
		state = CreateState.initTestdrive;

		create01Cluster.close();
		create02Cluster.close();
		create03Cluster.close();
		publishScoreCluster.close();
		publishTrackCluster.close();
		
		progRace.setP(0f);
		
		// The handler is added on every call; startTestDrive removes it again when the blend fires.
		CameraControl.OnBlendDown += startTestDrive;
		CameraControl.GetInstance().blendDown();
	}
	
	private void startTestDrive()
	{
		// Unsubscribing first keeps a later blend from starting another drive.
		CameraControl.OnBlendDown -= startTestDrive;
		View.currentTrack = recordingTrack;
		View.viewMode = View.ViewMode.CREATE;

		Engine.StartTestDrive(View.currentTrack);
	}

	private void saveUntitledTrack()
	{
		publishTrackDialog.setField0Val("Untitled");
        saveTrack();
    }

	private void saveTrack()
	{
		Storage.SaveTrackAndCall(recordingTrack, onTrackSaved);
	}
	
	
	/// <summary>
	/// View.currentTrack is recordingTrack at this point, as onRecordingFinished set it before
	/// saving.
	/// </summary>
	private void onTrackSaved(int newTrackID)
	{
        print("VCreate.onTrackSaved.newTrackID"+newTrackID);
        View.currentTrack.trackID = newTrackID;
    }

	private void onTrackImageSaved()
	{
		print("VCreate.onTrackImageSaved");
		state = CreateState.savingTrackImageDataComplete;
	}

	/// <summary>
	/// Stretches the background over the whole screen, centered on the origin; for example, 1920 by
	/// 1080 gives (-960, -540, 1920, 1080).
	/// </summary>
	private void onGridChange()
	{
		if (uniImage != null)
		    uniImage.pixelInset = new Rect(-Screen.width/2,-Screen.height/2,Screen.width,Screen.height);
    }

	/// <summary>
	/// States read by OnGUI, FixedUpdate and the input handlers, grouped into recording, test
	/// drive, track publishing and score publishing.
	/// </summary>
	private enum CreateState 
	{
		open,
		close,

		idle,
		prepare,
		countdown,
		recording,
		recordingFinished,
		recordingFailed,
		
		initTestdrive,
		testdrive,
		testdriveComplete,
		
		publishTrack,
		savingTrackData,
		savingTrackImageData,
		savingTrackImageDataComplete,
		
		publishScore,
		savingScore,
		publishScoreComplete
	}

	/// <summary>
	/// Returns the instance set in Awake, or null before any Awake has run.
	/// </summary>
	public static View GetInstance()
	{
		return me;
	}
}
