/*
 * Runs the home menu. It fades a background in, shows a full-screen key visual and a highlight
 * bar, and on each GUI pass draws the menu buttons on the CEngineHUD for the current state. open
 * resets the engine and starts the menu music. The fade callback onOpenComplete switches to the
 * idle menu and, for a logged-in player, fetches the challenge list, whose length becomes the
 * badge on one button. close keeps the view active until its fade ends so the highlight can
 * animate out, and onCloseComplete then deactivates it.
 */
using UnityEngine;

public class VHome : View 
{
	// ===========================================================================================================
	private static VHome me;
	
	/// <summary>
	/// none is the value before the first open; debug replaces the menu with buttons carrying the
	/// numeric locale ids.
	/// </summary>
	private enum State				{ none, idle, open, close, debug};
	
	// ========================================================================================================================
	private int badgeCnt			= -1;
	private ARCompCluster compCluster;
	private PushButton pushButton;
	private PushButton pushButton2;
	private ARImage back;
	private ARProgress progHighlight;
	
	private Texture2D tex;
	public	int cnt;
	private float kinectTimer;
	
	private State state;
	/// <summary>
	/// Adds Time.deltaTime on every OnGUI call while active and wraps to 0 once past 200;
	/// onOpenComplete restarts it.
	/// </summary>
	private float idleTimer;

	// ===========================================================================================================
	public VHome()
	{
	}

	void Awake()
	{
		me							= this;
		viewID						= Def.VIEW_0_HOME;
		
		GridControl.OnGridChangeEvent		+= onGridChange;
		
		NaviControl.OnClickEvent			+= onNaviClick;
		
		NaviControl.OnWheelDoubleTabEvent  += onWheelBothClick;
		NaviControl.OnWheelLeftTabEvent  	+= onWheelLeftClick;
		NaviControl.OnWheelRightTabEvent 	+= onWheelRightClick;
	}

	void Start()
	{
		ViewControl.RegisterView(me);
		
		uniImage						= DesignFactory.CreateUniImage(this.transform, "views/1x1_white");
		
		int numX						= GridControl.GetNumColumns();
		int numY						= GridControl.GetNumRows();
		
		// The cluster lives on its own child object, so its components sit apart from this view's
		// object while following its transform.
		compCluster						= new GameObject("CompCluster").AddComponent(typeof(ARCompCluster)) as ARCompCluster;
		compCluster					.transform.parent	= this.transform;
		
		back							= compCluster.addImage				(new Rect(0.0f, 0.0f, numX, numY), "views/keyvisual_mobile");
		back							.fullscreen			= true;
		// The key visual gets back.push() on every idle GUI pass; these speeds apply to that push
		// mode.
		back.pushMode = true;
		back.pushSpeed = 0.5f;
		back.pullSpeed = 0.9f;
		
		// With m = 4/3 the bar starts at x = 2m, width 2m, y = -4; open recalculates its x for the
		// sweepstake layout.
		float m = 4f / 3f;
		
		//highlight
		progHighlight					= compCluster.addProgressBar(new Rect(m * 2, -4, m * 2, 1), "1x1_white");
	}

	void OnGUI()
	{
		if(false == isActive) return;

		idleTimer						+= Time.deltaTime;
		
		if(idleTimer > 200)
		{
			idleTimer = 0f;
		}
		
		// Redraws the HUD for the current state on every GUI pass: open shows only the home screen
		// until the fade completes, and close animates the highlight out.
		switch (state)
		{
			case State.open		:	
				CEngineHUD.SetHomeScreen	();
				break;

			case State.close	:	
				// During close the highlight pulses and takes a y offset of 3 until
				// onCloseComplete resets it.
				progHighlight.pulse			(1f);
				progHighlight.setYGridOff	(3f);
				break;

			// In the debug layout the home button returns to idle, and the other buttons send the
			// locale ids handled in onNaviClick.
			case State.debug	:	
				CEngineHUD.SetButtonBG		();
				CEngineHUD.SetBtnHome01			(Def.BTN_0_HOME);
				CEngineHUD.SetBtnHome02			(10001);
				CEngineHUD.SetBtnHome03			(10005);
				CEngineHUD.SetBtnHome04			(10003);
				CEngineHUD.SetBtnHome05			(10006);
				CEngineHUD.SetBtnHome06			(10004);
				break;
				
			case State.idle		:	
				progHighlight.setP			(1f);
				progHighlight.setYGridOff	(0f);
				
				CEngineHUD.SetHomeScreen	();
				CEngineHUD.SetButtonBG		();
				
				// With a sweepstake, how-to takes slot one and prizes slot two; otherwise how-to
				// sits in slot two and slot one is not set.
				if(Settings.HasSweepStake())
				{
					CEngineHUD.SetBtnHome01			(Def.BTN_5_HOWTO);
					CEngineHUD.SetBtnHome02			(Def.BTN_7_PRIZES);
				}
				else
				{
					CEngineHUD.SetBtnHome02			(Def.BTN_5_HOWTO);
				}
				
				CEngineHUD.SetBtnHome03			(Def.BTN_2_CREATE);
				CEngineHUD.SetBtnHome04			(Def.BTN_1_RACE);

				CEngineHUD.SetBtnHome05			(Def.BTN_3_CHALLENGE);
				CEngineHUD.SetBtnHome06			(Def.BTN_4_RANKING);
				
				// Copies the challenge count on every pass, so the badge holds -1 until the list
				// arrives or whenever no player is logged in.
				CEngineHUD.GetInstance().btnHome05.badgeCnt = badgeCnt;
				back.push();
				break;
				
			default	:	
				progHighlight.pulse			(1f);
				break;
		}
	}

	// ========================================================================================================================
	public override void open()
	{
		if(isActive == true) return;

		// Each fresh open marks home as the last navigation id.
		NaviControl.LAST_ID = Def.BTN_0_HOME;
		
		state					= State.open;
		
		isOpenComplete			= false;
		
		isActive				= true;
		
		// Stopping the tween first keeps a running close fade from completing and calling
		// onCloseComplete, which would deactivate the view just opened.
		iTween.Stop				(uniImage.gameObject);
		
		iTween.FadeTo			(uniImage.gameObject, iTween.Hash("delay", Settings.ViewBGDelayIn, "time", Settings.ViewBGTimeIn, "alpha", Settings.ViewBGAlphaIn, 	"oncompletetarget", gameObject, "oncomplete", "onOpenComplete"));
		// At exactly 960x640 the HUD grid and highlight position are left as they were.
		if(Screen.width == 960 && Screen.height == 640) 
		{
		}
		else 
		{
			CEngineHUD.SetHomeNavGridBySweepstake		(Settings.HasSweepStake());
			
			float m = 4f / 3f;
			// Without a sweepstake the bar moves half an m to the left: with m = 4/3, x = 8/3 -
			// 2/3 = 2.0 instead of 8/3.
			float p = Settings.HasSweepStake() == true ? 0f : -(m / 2);

			progHighlight.setGrid		(new Rect(p + m * 2, -4, m * 2, 1));
		}
		
		// Any running race or preview is faded out and cleared before the menu shows;
		// onOpenComplete calls Engine.CleanUp again once the fade ends.
		Engine.FadeOutAndCleanUp	();
		
		compCluster.open();
		
		SoundFactory.PlayLoop("menu");
	}

	public override void close()
	{
		if(false == isActive) return;
		
		// isActive stays true until onCloseComplete, so OnGUI keeps drawing the close animation
		// during the fade.
		state					= State.close;
		
		iTween.Stop				(uniImage.gameObject);
		iTween.FadeTo			(uniImage.gameObject, iTween.Hash("delay", Settings.ViewBGDelayOut, "time", Settings.ViewBGTimeOut, "alpha", Settings.ViewBGAlphaOut, "oncompletetarget", gameObject, "oncomplete", "onCloseComplete"));
	
		CameraControl.GetInstance().blendDownFast();
	}
	
	private void onOpenComplete()
	{
		if(false == isActive) return;
		
		compCluster.open					();

		ViewControl.OnViewOpened			(viewID);

		Engine.CleanUp						();

		isOpenComplete						= true;
		
		idleTimer							= 0f;
		state								= State.idle;
		
		// The challenge list is requested only for a logged-in player, and its count arrives in
		// OnChallengesLoaded; otherwise the badge is reset to -1.
		if(Storage.player.isLoggedIn)		
		{
			Storage.OnChallengeListLoadedEvent	+= OnChallengesLoaded;
			Storage.LoadChallenges				(0, 100, true);
		}
		else
		{
			badgeCnt = -1;
		}
	}
	
	private void OnChallengesLoaded(ChallengeList challengeList)
	{
		Storage.OnChallengeListLoadedEvent	-= OnChallengesLoaded;
		// The count is stored even if the view closed meanwhile, so the next idle pass shows it.
		badgeCnt							= challengeList.challengeList.Count;
			
		if(false == isActive) return;
	}

	private void onFBLogin(bool succ)
	{
	}

	/// <summary>
	/// The view is deactivated only here, after the close fade, and the highlight is cleared so the
	/// next open starts from empty.
	/// </summary>
	private void onCloseComplete()
	{
		isActive			= false;
		ViewControl.OnViewClosed	(viewID);
		
		progHighlight.setPHard	(0f);
	}
	
	// ========================================================================================================================
	// wheel navi control events
	void onWheelLeftClick()
	{
		if(isActive == false || isOpenComplete == false)	return;
		
		// A left wheel tap acts as the pause-mode button and a right tap as create; both wait
		// until the open fade has finished.
		NaviControl.OnNaviClick(Def.BTN_6_PAUSEMODE);
	}
	
	void onWheelRightClick()
	{
		if(isActive == false || isOpenComplete == false)	return;
		
		NaviControl.OnNaviClick(Def.BTN_2_CREATE);
	}

	void onWheelBothClick()
	{
		if(isActive == false || isOpenComplete == false)	return;
	}

	void onNaviClick(int btnID)
	{
		if(isActive == false)	return;
		
		// Home in the debug layout returns to the normal idle menu.
		if(btnID == Def.BTN_0_HOME)
		{
			state = State.idle;
		}
		
		// Numeric ids select locales: 10001 en_en, 10002 at_de, 10003 fr_fr, 10004 pl_pl, 10005
		// es_es, 10006 nl_nl.
		if(btnID == 10003)
		{
			Storage.SetLocaleAndLoadLanguage("fr_fr");
		}
		if(btnID == 10002)
		{
			Storage.SetLocaleAndLoadLanguage("at_de");
		}
		if(btnID == 10006)
		{
			Storage.SetLocaleAndLoadLanguage("nl_nl");
		}
		if(btnID == 10004)
		{
			Storage.SetLocaleAndLoadLanguage("pl_pl");
		}
		if(btnID == 10005)
		{
			Storage.SetLocaleAndLoadLanguage("es_es");
		}
		if(btnID == 10001)
		{
			Storage.SetLocaleAndLoadLanguage("en_en");
		}
	}
	
	// ===========================================================================================================
	void onGridChange()
	{
		// Centres the full-screen background with integer halves of the screen size.
		if(uniImage != null)	uniImage.pixelInset = new Rect(-Screen.width/2,-Screen.height/2, Screen.width, Screen.height);
	}

	// ========================================================================================================================
	public static View GetInstance()
	{
		// Returns the instance stored in Awake.
		return me;
	}
}
