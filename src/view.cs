/*
 * Base class for views: holds the isActive, isOpenComplete and isOut flags, the background image,
 * view ids, the static view mode and the current track. It provides helpers that add a header and
 * a fill-up bar as subcomponents. open and close do nothing here, and the views override them.
 */
using UnityEngine;


/**
 * this class handles the push in and out of
 * VIEWS
 * 
 * @class View
 */




public class View : PushComponent
{
	//============================================================================
	//STATE
	public bool isActive		;	
	/// <summary>
	/// Subclasses set this true when their open fade completes and use it to ignore input before
	/// then.
	/// </summary>
	public bool isOpenComplete	;
	
	//============================================================================
	///	CONSTANTS
	
	public enum ViewMode
	{
        RACE,
		CREATE	,
		CHALLENGE	,
		TRAILER		,
		/// <summary>
		/// Set by VTerms.close while a view is fading out.
		/// </summary>
		TRANSITION	,
		PREVIEW
	}
	
	public class Id
	{
		public const int VRace			= Def.VIEW_1_RACE;
	}
	public const int VIEWID_CHALLENGE	= Def.VIEW_3_CHALLENGE;
	public const int VIEWID_ABOUT		= Def.VIEW_8_CARINFO;
	/// <summary>
	/// GUI.depth for texts drawn over the HUD (a lower depth draws on top).
	/// </summary>
	public const int HUD_DEPTH			= -10;
	
	//============================================================================
	///	VIEW
    public int viewID           = -99  		;
	/// <summary>
	/// Each subclass creates this background and fades it in and out in open and close.
	/// </summary>
	public GUITexture  uniImage					;
	public static View me						;
	
	//============================================================================
	/// BIZZ
	
	public static Track currentTrack			;
	
	//============================================================================
	/// FLAG
	public bool isOut			= true		;
	

	
	//============================================================================
	/// COMPONENTS
	
	public FillUpComponent fillUp							;
	public ViewHeader viewHeader							;
	
	//============================================================================
	/// GRID
	public static ViewMode viewMode                 = ViewMode.RACE		;
	

	


	
	
	
	/// <summary>
	/// Adds a new header over rows 0 to 2 at full width; each call adds another component and
	/// replaces the reference.
	/// </summary>
	public void SetHeader(int defId) {
		viewHeader = gameObject.AddComponent( typeof(ViewHeader) ) as ViewHeader;
		viewHeader.SetFrame( GridControl.GetAbsCellRect(0, 0, GridControl.GetNumColumns(), 3 ) );
		viewHeader.Init(defId);
		AddSubComponent(viewHeader);
	}
	
	/// <summary>
	/// The fill-up bar covers rows 0 and 1, starts disabled, and is added as a subcomponent only
	/// when overall is true.
	/// </summary>
	public void enableFillUp(bool overall = false) {
		fillUp = gameObject.AddComponent( typeof(FillUpComponent) ) as FillUpComponent;
		fillUp.SetFrame( GridControl.GetAbsCellRect(0, 0, GridControl.GetNumColumns(), 2 ) );
		fillUp.enabled = false;
		if (overall){
			AddSubComponent(fillUp);
		}
	}
	
	//============================================================================
	private void Start()
	{
	}
	
	//============================================================================
	public     virtual void open            () {}
	//============================================================================
	public     virtual void close           () {}
}
