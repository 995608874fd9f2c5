/*
 * Shows a ranking screen with national, international and personal tabs, plus states for leaving
 * and for a Facebook login in progress. Awake stores the static instance and subscribes to grid
 * and navigation events. Start builds the score lists, info badge, personal score panel and login
 * prompt in grid-cell frames. open fades the background in and onOpenComplete reports the view as
 * opened, while close fades it out and onCloseComplete reports it closed. OnGUI runs on every GUI
 * event: it draws the tab buttons with the current tab selected and brings a tab's panel in only
 * after the other panels have animated out. Navigation clicks change the state.
 */
using UnityEngine;

/**
 * this class implements the ranking view
 * with national, international and personal scores
 *
 * @class VRanking
 * @extends View
 */
public class VRanking : View
{
	//============================================================================
	private enum State
	{
		National		, 
		International	, 
		Score 			,
		Leaving,
		FBLoginProgress
	};
	/// <summary>
	/// Chosen by navigation clicks and read on every OnGUI call to decide which panels are pushed.
	/// </summary>
	private State state;
	
	//============================================================================
	private static VRanking me;
	
	//============================================================================
	private FlexibleScrollList scoresNational;
	private FlexibleScrollList scoresInternational;
	private HighscoreInfoBadge infoBadge;	
	private UserScoreDetail userScore;
	
	private PushLoginComponent loginComponent;
	
	private int numRows;

	/// <summary>
	/// Holds the tab to return to once the Facebook login callback arrives.
	/// </summary>
	private State preFBLoginState;
	
	//TIMEOUT COUNTER
	private int timeout = 0;
	
	//============================================================================
	private void Awake()
	{
		//BASICS
		VRanking.me 							= this;

		//VIEW
		viewID     					= Def.VIEW_4_RANKING;
			// Created in Awake so the background already exists when open or onGridChange use it.
			uniImage				= DesignFactory.CreateUniImage(transform, "views/Nebula" );								
		
		// These handlers are added to the shared events. Nothing shown here removes
		// them, so they stay attached for the life of the object.
		GridControl.OnGridChangeEvent += onGridChange;	
		NaviControl.OnClickEvent += onNaviClick;
	}	
	
	//============================================================================
	private void Start()
	{
		// Registered in Start, after every view has stored its static instance in Awake.
		ViewControl.RegisterView(VRanking.me);

		numRows			 = GridControl.GetNumRows() ;
		
		//============================================================================			
		scoresNational			= gameObject.AddComponent( typeof(FlexibleScrollList) ) as FlexibleScrollList;
		// Both lists share one frame, from row 5 with a height of numRows − 8: with 20 rows they
		// cover rows 5 to 16.
		scoresNational.SetFrame( GridControl.GetAbsCellRect(0, 5, GridControl.GetNumColumns(), numRows-8 ));
		AddSubComponent(scoresNational);

		
		//============================================================================	
		scoresInternational			= gameObject.AddComponent( typeof(FlexibleScrollList) ) as FlexibleScrollList;
		scoresInternational.SetFrame( GridControl.GetAbsCellRect(0, 5, GridControl.GetNumColumns(), numRows-8 )	);
		AddSubComponent(scoresInternational);
		// Marks the second list as the international one; everything else about the two lists is
		// set up the same way.
		scoresInternational.isInternational = true;
		
		
		//============================================================================	
		infoBadge			= gameObject.AddComponent( typeof(HighscoreInfoBadge) ) as HighscoreInfoBadge;
		// The badge takes rows 3 and 4, just above the lists.
		infoBadge.SetFrame( GridControl.GetAbsCellRect(0, 3, GridControl.GetNumColumns(), 2 )	) ;
		AddSubComponent(infoBadge);
		
		//============================================================================	
		userScore			= gameObject.AddComponent( typeof(UserScoreDetail) ) as UserScoreDetail;
		// The personal panel starts at row 3 and overlaps both the badge and the lists, so only
		// one of them may be in at a time.
		userScore.SetFrame(GridControl.GetAbsCellRect(0, 3, GridControl.GetNumColumns(), numRows-6 )	);
		AddSubComponent(userScore);
		
		//============================================================================
		loginComponent			= gameObject.AddComponent(typeof(PushLoginComponent)) as PushLoginComponent;
		AddSubComponent(loginComponent);
        loginComponent.Init(Dict.GetHead(Def.HIGHSCORE_HEAD_PLEASE_LOGIN),
            Dict.GetCopy(Def.HIGHSCORE_COPY_PLEASE_LOGIN));
		loginComponent.Init(Def.HIGHSCORE_HEAD_PLEASE_LOGIN, Def.HIGHSCORE_COPY_PLEASE_LOGIN);
		
		
		//============================================================================
		enableFillUp(true);
		
		//============================================================================
		SetHeader(Def.HEAD_HIGHSCORE);
		// Offsets the header horizontally by 0.3 when it moves in and by −0.3 when it moves out.
		viewHeader.offsetIn = new Vector2(.3f, 0);
		viewHeader.offsetOut = new Vector2(-.3f, 0);
	}

    
    
	//============================================================================
	public override void open()
	{
		// timeout and state are reset before the isActive check, so opening an already active view
		// still returns to the national tab.
		timeout = 0;
		
		//RETURN IF DONE
		state = State.National;
		if (isActive) return;
		isActive = true;
		uniImage.enabled = true;
		isOut	= false;		
		
		print("uniImage");
		
		
		//============================================================================
		isActive = true;
		// onOpenComplete runs only after the background fade ends.
		iTween.FadeTo(uniImage.gameObject, iTween.Hash(	"delay"		, Settings.ViewBGDelayIn,
							"time"		, Settings.ViewBGTimeIn,
							"alpha"		, Settings.ViewBGAlphaIn,
							"oncompletetarget"	, this.gameObject,
							"oncomplete"		, "onOpenComplete"
        ));
		
	}
	//============================================================================
    private void pushConnectFB()
    {
        // Shows a progress HUD with value 0 and a Facebook connect heading while the login is in
        // progress.
        CEngineHUD.SetProgress(Dict.GetHead(Def.HEAD_FACEBOOK_CONNECT), 0, "##FEHLER##");
    }
    private void pushConnect()
    {
        CEngineHUD.SetProgress(Dict.GetHead(Def.HEAD_SERVER_CONNECT), 0, "##FEHLER##");
    }
    private void pushDefault()
    {
        loginComponent.push();
    }


	//============================================================================
	public override void close()
	{
		//RETURN IF DONE
		if ( !isActive ) return;
		
		
		// isActive stays true until onCloseComplete, so OnGUI keeps drawing during the fade-out;
		// the Leaving state only hides the tab buttons.
		state = State.Leaving;
		iTween.FadeTo(uniImage.gameObject, iTween.Hash(	"delay"		, Settings.ViewBGDelayOut,
						"time"		, Settings.ViewBGTimeOut,
						"alpha"		, Settings.ViewBGAlphaOut,
						"oncompletetarget"	, this.gameObject,
						"oncomplete"		, "onCloseComplete"
        ));
	}
	

	//============================================================================
	private void onOpenComplete()
	{		
		// Skipped if the view was already fully closed before the fade-in ended.
		if (!isActive) return;		
		ViewControl.OnViewOpened(viewID);
		
		CameraControl.KillEvents();
		CameraControl.GetInstance().blendUp();	
		CameraControl.GetInstance().setContentCam();
		Engine.FadeOutAndCleanUp();
	}

	//============================================================================
	private void OnGUI()
	{
		// push and calcStatus run before the isActive check, so panels can still animate while the
		// view is inactive but not yet marked out.
		if ( !isOut )
			push();
		
		calcStatus();
		
		if ( !isActive ) return;

		pushGUI();
		viewHeader.push();


		if (state != State.Leaving){
			CEngineHUD.SetButtonBG();
			
			CEngineHUD.SetButton21(Def.BTN_0_HOME);
            // The second argument marks the button of the current tab as selected.
            CEngineHUD.SetButton23(Def.BTN_41_OVERALL, state == State.International);
            CEngineHUD.SetButton25(Def.BTN_42_REGION, state == State.National);
            CEngineHUD.SetButton27(Def.BTN_43_PERSONAL, state == State.Score);
        }
		
		
		switch(state){
		case State.National:
			loginComponent.active = false;
			
			// A server-connect progress HUD is shown while IOc is connecting, but the list is
			// still built.
			if (IOc.getState() == IOc.State.connect){
				pushConnect();
			}
			// Called on every OnGUI call.
			scoresNational.Init(numRows-8, CellType.HIGHSCORE);
			
			//SWITCH TABS
			if(userScore.animationState != PushComponentAnimationState.OUT)
				break;
			else
				infoBadge.push();
			
			// The badge can come in while the other list is still leaving, but this list waits
			// until it is fully out.
			if(scoresInternational.animationState != PushComponentAnimationState.OUT)
				break;
			
			infoBadge.scoreType = ScoreType.National;
			scoresNational.push();
			break;
		//============================================================================
		case State.International:
			loginComponent.active = false;
			
			if (IOc.getState() == IOc.State.connect){
				pushConnect();
			}
			scoresInternational.Init(numRows - 8, CellType.HIGHSCORE);
			
			//SWITCH TABS
			if(userScore.animationState != PushComponentAnimationState.OUT)
				break;
			else
				infoBadge.push();
			
			if(scoresNational.animationState != PushComponentAnimationState.OUT)
				break;
			
			infoBadge.scoreType = ScoreType.International;
			scoresInternational.push();
			break;
		//============================================================================
		case State.Score:
			loginComponent.active = true;
			
			// On the personal tab the connect state stops the rest of the tab, so nothing else is
			// pushed.
			if (IOc.getState() == IOc.State.connect){
				pushConnect();
				return;
			}
			
			//CONTENTS
			if (!Storage.player.isLoggedIn) {
				// The login prompt waits until the badge has left.
				if(infoBadge.animationState != PushComponentAnimationState.OUT)
					break;
				else
					pushDefault();
				return;
			}
				
			// The personal panel comes in only once both lists are out.
			if(scoresNational.animationState != PushComponentAnimationState.OUT)
				break;
			
			if(scoresInternational.animationState != PushComponentAnimationState.OUT)
				break;
			
			userScore.push();
			
			break;
			case State.FBLoginProgress:
			pushConnectFB();
			break;
		//============================================================================
		case State.Leaving:
			// Counts down once per OnGUI call, which can run several times a frame, so 50 is a
			// count of GUI events, not of frames.
			timeout --;
			if (timeout == 0)
				NaviControl.ShowHome();
			break;
		}
	}

	//============================================================================
	private void onCloseComplete()
	{	
		isActive 		= false;
		isOut				= true;
		ViewControl.OnViewClosed(viewID);
	}

	//============================================================================
	private void onNaviClick(int btnID)
	{
		//RETURN ON CONDITION
		if (!isActive || state == State.Leaving) return;
		
		//DEBUG
		print(transform.name + ".onNaviClick." + btnID);		
		
		//SWITCH BUTTONS
		switch(btnID)
		{
			
			case Def.BTN_0_HOME:
				// Leaving does not close the view here; it hides the tab buttons until the
				// countdown reaches zero and NaviControl.ShowHome runs.
				timeout = 50;
				state = State.Leaving;
				break;
				
			case Def.BTN_41_OVERALL:
				state = State.International;
				// Switching tabs asks the target list whether it needs new data.
				scoresInternational.checkRefresh();
				break;
				
			case Def.BTN_42_REGION:
				state = State.National;
				scoresNational.checkRefresh();
				break;
				
			case Def.BTN_43_PERSONAL:
				state = State.Score;
				break;
				
			case Def.BTN_FB_LOGIN:
				FBLogin();
			break;
			
		}
	}
	
	private void FBLogin()
	{
		// The state is saved before switching, so the tab shown before the login comes back when
		// it ends.
		preFBLoginState = state;
		state = State.FBLoginProgress;
		FacebookMobileConnector.login(onFBLogin);
	}
	
	private void onFBLogin(bool f)
	{
		// Restores the earlier tab whether or not the login succeeded.
		state = preFBLoginState;
	}
		
	private void FBInvite(){
		FacebookMobileConnector.inviteFriendsDialog();
	}
	
	private void onGridChange()
	{
		if(uniImage != null)
		{
			// Fits the background to the new screen size, centred on its position.
			uniImage.pixelInset = new Rect(-Screen.width/2, -Screen.height/2,
										Screen.width,
										Screen.height);
		}
	}
	
	/// <summary>
	/// Returns the instance stored in Awake, or null before any Awake has run.
	/// </summary>
	public static View GetInstance()
	{
		return me;
	}
}
