/*
 * Shows the terms-of-use and registration form: name and email inputs, toggles for the terms and
 * the newsletter, a scrolling terms text and a header with a back action. Awake stores the static
 * instance, creates the background and subscribes to grid and navigation events, and Start lays
 * out the form in grid cells. open fades the background in, and its completion moves the view to
 * the pleaseRegisterTerms state, the only state in which OnGUI draws the form. close clears
 * isActive at once and puts the shared view mode into TRANSITION before the fade-out ends. Back in
 * the header replays the last navigation id, and the back button goes home.
 */
using UnityEngine;

/**
 * this class implements the terms of use
 * and registration view
 *
 * @class VTerms
 * @extends View
 */
public class VTerms : View
{
	//============================================================================
	private static VTerms me;

	//============================================================================
	public OscControlNew OscControlRef;

	/// <summary>
	/// Only pleaseRegisterTerms draws anything; open, close and idle leave the form hidden.
	/// </summary>
	private enum State
	{
		open		,
		close		,
		idle		,
		pleaseRegisterTerms,
	};

	/// <summary>
	/// Set to open by open(), to pleaseRegisterTerms when the fade-in completes and to close by
	/// close().
	/// </summary>
	private State state;
	
	//============================================================================
	//COMPONENTS
	private ARCompCluster		compCluster		;

	///	FBLOGIN
	
	private FBLoginButton loginButton;
	
	
	///	PLEASE LOGIN

	private PushLabel headlineNoLogin;
	private PushLabel copyNoLogin;

	
	///	CONNECTING
	
	private PushLabel headlineConnect;
	
	///	PUBLISH SUCCESS

    private PushButton createMoreButton;
    private PushButton myTracksButton;
	
	private PushLabel headPublishComplete;
	private PushLabel copyPublishComplete;
	
	private ARCompCluster arrowCluster;
	
	private ARImage raceSkip;

	
	private PushLabel headline;
	private PushLabel copy;
	private PushLabel copyTerms;
	
	private PushInput _firstname;
	private PushInput _lastname;
	private PushInput _email;

	private HeadlineHeader termsHeader;
	
	private PushToggleButton _radioTerms;
	private PushToggleButton _radioNews;
	


	
	//============================================================================
	private Perlin perlin = null;
	
	//============================================================================
	private float				isInCountDownRectTimer;
	private Vector3			lastRecPos;
	private Vector3			lastRecOne;
	private Vector3			lastRecTwo;
	private int				interpolationCount;
	
	//============================================================================
	private void Awake()
	{
		//BASICS
		VTerms.me 							= this;

		//VIEW
		viewID     					= Def.VIEW_10_TERMS;
			// Created in Awake so open() and onGridChange can use it even before Start.
			uniImage				= DesignFactory.CreateUniImage(
									transform,
									"views/Nebula"
									)											;	
		
		GridControl.OnGridChangeEvent += onGridChange;	
		NaviControl.OnClickEvent += onNaviClick;
	}	
	
	//============================================================================
	private void Start()
	{
		perlin = new Perlin();
		ViewControl.RegisterView(VTerms.me);
		
		//============================================================================
		int numCols			= GridControl.GetNumColumns()			;
		int numRowsFrame	= GridControl.GetNumRows()				;

		
		//============================================================================
		headline				= gameObject.AddComponent( typeof(PushLabel) ) as PushLabel;
		headline.SetFrame( GridControl.GetAbsCellRect(.3F, 0, numCols-2, 4 ) );
		AddSubComponent(headline);
		
		copy				= gameObject.AddComponent( typeof(PushLabel) ) as PushLabel;
		copy.SetFrame( GridControl.GetAbsCellRect(.3F, 4, numCols-2, 4 ) );
		AddSubComponent(copy);
		
		copyTerms				= gameObject.AddComponent( typeof(PushLabel) ) as PushLabel;
			// The terms text starts at column 1.3, row 4, and is numRowsFrame − 5 rows tall and
			// scrollable: with 20 rows it covers rows 4 to 18, over the copy and the inputs.
			copyTerms.SetFrame( GridControl.GetAbsCellRect(1.3F, 4, numCols-2, numRowsFrame-5 ) );
			copyTerms.scrollable = true;
			AddSubComponent(copyTerms);
		
		_firstname				= gameObject.AddComponent( typeof(PushInput) ) as PushInput;
		// First and last name sit side by side, each 3.5 cells wide, at 0.3 and 3.9, with a
		// 0.1-cell gap; email goes below at row 10.
		_firstname.SetFrame( GridControl.GetAbsCellRect(.3F, 8, 3.5F, 1.7f) );
		_firstname.defaultText = Dict.GetLabel(622);
		// controlId tells the inputs apart.
		_firstname.controlId = "firstname";
		AddSubComponent(_firstname);
		
		_lastname				= gameObject.AddComponent( typeof(PushInput) ) as PushInput;
		_lastname.SetFrame( GridControl.GetAbsCellRect(3.9F, 8, 3.5F, 1.7f) );
		_lastname.defaultText = Dict.GetLabel(623);
		_lastname.controlId = "lastname";
		AddSubComponent(_lastname);
		
		_email					= gameObject.AddComponent( typeof(PushInput) ) as PushInput;
		_email.SetFrame( GridControl.GetAbsCellRect(.3F, 10, 3.5F, 1.7f) );
		_email.defaultText = Dict.GetLabel(621);
		_email.controlId = "email";
		AddSubComponent(_email);
		
		// The two toggles sit on rows 13 and 15, under the inputs.
		_radioTerms				= gameObject.AddComponent( typeof(PushToggleButton) ) as PushToggleButton;
		_radioTerms.SetFrame( GridControl.GetAbsCellRect(.3F, 13, numCols-2, 1.7f) );
		_radioTerms.controlId = "terms";
		AddSubComponent(_radioTerms);
		
		_radioNews				= gameObject.AddComponent( typeof(PushToggleButton) ) as PushToggleButton;
		_radioNews.SetFrame( GridControl.GetAbsCellRect(.3F, 15, numCols-2, 1.7f) );
		_radioNews.controlId = "newsletter";
		AddSubComponent(_radioNews);
		
		termsHeader = gameObject.AddComponent( typeof(HeadlineHeader) ) as HeadlineHeader;
		// The header's back action is routed to onBack.
		termsHeader.onBack += this.onBack;
		
		AddSubComponent(termsHeader);
	}
	
	/// <summary>
	/// Sets a delay of 1 on the labels, inputs and toggles, leaving out copyTerms, then replays
	/// NaviControl.LAST_ID so the navigation that set it last runs again.
	/// </summary>
	public void onBack()
	{
		headline.delay = 1;
		copy.delay = 1;
		_firstname.delay = 1;
		_lastname.delay = 1;
		_email.delay = 1;
		_radioNews.delay = 1;
		_radioTerms.delay = 1;
		NaviControl.OnNaviClick(NaviControl.LAST_ID);
	}
	
	public override void open()
	{
		//RETURN ON CONDITION
		if (isActive ) return;

		// Set before the fade starts, so a second open() returns early while the first fade is
		// running.
		isActive = true;
		
		
		//============================================================================

		iTween.FadeTo(uniImage.gameObject, iTween.Hash(	"delay"		, Settings.ViewBGDelayIn,
                                                        "time", Settings.ViewBGTimeIn,
                                                        "alpha", Settings.ViewBGAlphaIn,
                                                        "oncompletetarget", gameObject,
                                                        "oncomplete", "onOpenComplete"
        ));
		state = State.open;
		
		//FLAGS
		isOut			= false			;
		uniImage.enabled		= true			;

		// isOpenComplete stays false until onOpenComplete runs.
		isOpenComplete	= false			;
	}


	//============================================================================
	public override void close()
	{
		//RETURN ON CONDITION
		if (!isActive) return;
		
		//RESET FLAGS
		isActive = false;
		// isActive is already false here, so OnGUI stops drawing the form at once and a pending
		// onOpenComplete returns early.
		iTween.FadeTo(	uniImage.gameObject, iTween.Hash(	"delay"		, Settings.ViewBGDelayIn,
															"time"		, Settings.ViewBGTimeOut,
															"alpha"		, Settings.ViewBGAlphaOut,
															"oncompletetarget"	, gameObject,
															"oncomplete"		, "onCloseComplete"
        ));

		//SWITCH TO TRANSITION STATE
		View.viewMode = View.ViewMode.TRANSITION;
		// The shared static viewMode is changed, so every view that reads View.viewMode sees
		// TRANSITION from this point.
		state = State.close;
	}
	
	//============================================================================
	private void onOpenComplete()
	{		
		// Returns early if close() ran before the fade-in finished.
		if (!isActive) return;

		isOpenComplete = true;

		ViewControl.OnViewOpened(viewID);
		// From here OnGUI draws the form.
		state = State.pleaseRegisterTerms;
	}
	
	//============================================================================
	private void onCloseComplete()
	{		
		//RESET FLAGS
		isOut 		= true			;
		
		// Only isOut is set here; isActive was already cleared in close().
		ViewControl.OnViewClosed(viewID);
	}
	
	private void pushConnect() {
	}
	//============================================================================
	private void OnGUI()
	{
		// Components are pushed before the isActive check, so they can still animate out after
		// close() until onCloseComplete sets isOut.
		if ( !isOut )
			push();
		
		calcStatus();
		
		if ( !isActive ) return;
		
		pushGUI();
		// Shows the current state name on the HUD debug line.
		CEngineHUD.SetDebugTwo("." + state);
		


		// The skin is set before any drawing so every control below uses it.
		GUI.skin = DesignFactory.GetGUISkin();
		switch(state)
		{
        case State.pleaseRegisterTerms:
			headline.DrawLabel(Dict.GetHead(6001), headline.frame, Constants.TEXTCOLOR_WHITE, FontSize.GameHudBig, true, 0, 0, true, 0, 1, TextAnchor.LowerLeft);
			copy.DrawLabel(6003, copy.frame, Constants.TEXTCOLOR_WHITE, FontSize.Copytext, false, 0, 0, false, 0);
			
			_firstname.Draw(_firstname.frame, Constants.TEXTCOLOR_WHITE, FontSize.GameHudBig, true, 0, 0);
			_lastname.Draw(_lastname.frame, Constants.TEXTCOLOR_WHITE, FontSize.GameHudBig, true, 0, 0);
			_email.Draw(_email.frame, Constants.TEXTCOLOR_WHITE, FontSize.GameHudBig, true, 0, 0);
			
			copyTerms.DrawLabel(8024, copyTerms.frame, Constants.TEXTCOLOR_WHITE, FontSize.Copytext, false, 0, 0, false, 0);
			
			_radioTerms.Draw(_radioTerms.frame, Dict.GetLabel(624), Constants.TEXTCOLOR_WHITE, FontSize.Copytext, true, 0, 0, false, 0, 1, TextAnchor.MiddleLeft);
			_radioNews.Draw(_radioNews.frame, Dict.GetLabel(625), Constants.TEXTCOLOR_WHITE, FontSize.Copytext, true, 0, 0, false, 0, 1, TextAnchor.MiddleLeft);
			
			termsHeader.Draw(Dict.GetHead(6002));
			// Draws the header and then pushes it, in that order, on every GUI event while the
			// form is shown.
			termsHeader.push();
			
			copyTerms.push();
			break;
		}

		
		
		// Resets GUI.color in case any draw above changed it.
		GUI.color = Color.white;		
	}

	//============================================================================
	
	private void onNaviClick(int btnID)
	{
		//RETURN ON CONDITION
		if (!isActive) return;
		
		//DEBUG
		print(transform.name + ".onNaviClick." + btnID);
		
		// Only the back button is handled here; it goes home directly instead of through onBack.
		switch(btnID){
        case Def.BTN_21_BACK:
				NaviControl.ShowHome();
				break;
		}
	}
	
	// The static events would keep a destroyed view and call it; it leaves them when destroyed.
	private void OnDestroy()
	{
		GridControl.OnGridChangeEvent -= onGridChange;
		NaviControl.OnClickEvent -= onNaviClick;
	}
	
	/// <summary>
	/// Fits the background to the new screen size, centred on its position.
	/// </summary>
	private void onGridChange()
	{
		if(uniImage != null)
		{
			uniImage.pixelInset = new Rect(-Screen.width/2, -Screen.height/2,
										Screen.width,
										Screen.height);
		}
	}
	
	//============================================================================
	public static View GetInstance()
	{
		// Returns the instance stored in Awake, or null before any Awake has run.
		return me;
	}
}
