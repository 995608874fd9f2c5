/*
 * Draws one grid-placed button with Unity's immediate-mode GUI and fades it in and out through a
 * push/pull scheme. A caller keeps the button visible by calling a pushData overload repeatedly:
 * each call raises pushAlpha and arms a short timeout, and once pushes stop, OnGUICustomized pulls
 * the alpha back down and stops drawing at zero. The alpha drives the opacity, a slide-in offset
 * and, for Main buttons, an icon tilt. The type field selects the drawing branch. Main, Icon and
 * side clicks go to NaviControl with the button id, and the steer types call CarDriveControl while
 * the state is press.
 */
using UnityEngine;

public class ARButton : ARComponent {
	public string o_					= "________________";							//spacer
	public enum Type {MainBG,Main,SideLeft,SideRight,Form, GameSteerLeft, GameSteerRight, DebugToggle, Icon };
	public Type type = Type.Main;
	public string o__					= "________________";							//spacer
	
	public bool drawBG					= false;
	public bool isBlind					= false;
	public bool drawShadowRect			= true;
	public bool isHighlighted			= false;
	public bool useActualSize			= false;
	/// <summary>
	/// A value of -1 hides the badge. Any value of 0 or more draws one.
	/// </summary>
	public int badgeCnt					= -1;
	
	public float pulseWidth				= 8;
	public bool pulse					= false;
	
	public bool pushMode				= false;
	/// <summary>
	/// Kept between 0 and 1. Input is enabled only at exactly 1.
	/// </summary>
	public float pushAlpha				= 0;
	/// <summary>
	/// Both speeds are per second, scaled by deltaTime. At 60 fps, 0.5 needs about 120 pushed
	/// frames to reach full alpha, and a pull speed of 1.5 fades out in about 40 frames.
	/// </summary>
	public float pushSpeed				= 0.5f;
	public float pullSpeed				= 1.5f;
	public int pushTimeOut				= 0;
	public bool wasPushed				= false;	
	
	public float baseAlpha				= 1;	
	private float delayIN				= 0.5f;
	private float delayOUT				= 0;
	private float easeTimeIn			= 1.75f;
	private float easeTimeOut			= 0.75f;
	
	
	private iTween.EaseType easeTypeIn	= iTween.EaseType.easeOutExpo;
	private iTween.EaseType easeTypeOut	= iTween.EaseType.easeOutExpo;
	
	private float aspect				= 1f;
	private int btnID					= -1;
	public Color bgColor				= new Color(.25f,.33f,.33f,.6f);
	public Color bgColorBlack			= new Color(.0f,.0f,.0f,.5f);
	public Rect grid					= new Rect(0,0,0,0);	
	private float alpha					= 1;
	private int w						= 0;
	private int h						= 0;
	

	void Awake()  {
		orgPos     = Vector3.zero;
		outPos     = Vector3.right*GridControl.GetColumnWidth()*1;
		// Down times a negative count gives (0, 3 × column height, 0). In GUI coordinates y grows
		// downward, so a hidden button sits three rows lower.
		outPos     = Vector3.down*GridControl.GetColumnHeight()*-3;
		
		orgPos.z   = 1;
		outPos.z   = 0;
		
		// The textures are static and loaded once for all instances. The white pixel is tinted
		// through GUI.color for fills and lines, and the second texture is the icon atlas.
		if (ARComponent.uniImage == null)	ARComponent.uniImage = Resources.Load("1x1_white") as Texture2D;
		if (ARComponent.imageMap == null)	ARComponent.imageMap = Resources.Load("icons/icons_anim") as Texture2D;
	}
	
	// Overrides	
	public override void setBtnID( int _id ) {
		btnID        = _id;
		mouseEnabled = true;
	}

	public override void setData( string _string ) {
		txtVal = _string;
	}

	/// <summary>
	/// Only this overload resets pushAlpha when the id changes, so a button reused for another id
	/// fades in from zero. It also leaves pulse as it was.
	/// </summary>
	public void pushData( string _string, int _btnID ) {
		isBlind = false;
		isHighlighted = false;
		pushMode = true;
		txtVal = _string;
		if (_btnID != btnID)  pushAlpha = 0;			
		btnID = _btnID;
		// A negative id marks a display-only button.
		mouseEnabled = (_btnID > -1);

		pushVisibility();
	}

	public void pushData( string _string, int _btnID, bool _highlighted) {
		isHighlighted = _highlighted;
		isBlind = false;
		pulse = false;
		pushMode = true;
		txtVal = _string;
		btnID = _btnID;
		mouseEnabled = (_btnID > -1);
		
		pushVisibility();
	}

	public void pushData( string _string, int _btnID, bool _highlighted, bool _blinded, bool _pulse = false) {
		isHighlighted = _highlighted;			
		isBlind = _blinded;
		pulse = _pulse;
		pushMode = true;
		txtVal = _string;
		btnID = _btnID;
		mouseEnabled = (_btnID > -1);

		pushVisibility();
	}
	
	void pushVisibility() {
		drawGUI = true;			
		
		pushAlpha += Time.deltaTime * pushSpeed;
		if (pushAlpha > 1)		pushAlpha = 1;

		// pullVisibility returns early while this counts down through 2 and 1. Fading starts on
		// the third call that comes without a new push.
		pushTimeOut	= 2;
		wasPushed	= true;
		
	}
	
	void pullVisibility() {
		if (pushTimeOut-- > 0)	return;

		pushAlpha -= Time.deltaTime * pullSpeed;
		if (pushAlpha < 0)	{
			pushAlpha = 0;
			// Drawing stops here until the next push sets drawGUI again.
			drawGUI = false;
		}

		// The post-decrement above left the counter at -1, so it is set back to 0.
		pushTimeOut	= 0;
	}

	public override void OnGUICustomized() {
	
		if (!drawGUI)	return;		

		// Input is accepted only while the button is fully faded in and its id is not negative
		// (display only). This covers the whole fade in and fade out.
		mouseEnabled = (pushAlpha == 1) && btnID > -1;			
		// The input gate above uses the alpha from before this pull. A button whose pushes stop
		// therefore loses input on the frame its fade begins.
		if ( pushMode ) pullVisibility();
		
		var saveColorAll	= GUI.color;

		int w               = GridControl.GetColumnWidth();
		int h               = GridControl.GetColumnHeight();
		absCellRect         = GridControl.GetAbsCellRect (grid, useOvershootCoords);
		guiCellRect         = GridControl.GetGuiCellRect (grid, useOvershootCoords);

		// * Alpha based on push visibility
        alpha               = pushAlpha;
      
		// * Position offsets based on push visibility
  		float forbiddenBlend= (1-alpha);        
		// The offset shrinks with (1-alpha)². At alpha 0.5 the button sits a quarter of outPos
		// away, and at 1 it is in place.
		absCellRect.x      += outPos.x * (forbiddenBlend*forbiddenBlend);
		absCellRect.y      += outPos.y * (forbiddenBlend*forbiddenBlend);
        
		// * Button Pulse 
		float pulsAmt       = pulse ? Mathf.Sin(Time.realtimeSinceStartup*1.5f) * pulseWidth : 0;
		pulsAmt             = 0;
        
		absCellRect.xMin   -= pulsAmt;
		absCellRect.xMax   += pulsAmt;
		absCellRect.yMin   -= pulsAmt;
		absCellRect.yMax   += pulsAmt;
        
		// * Icon position within button
		float ew            = w + pulsAmt;
		icoCellRect         = absCellRect;
		// The icon is a square one column wide, centred horizontally and raised h/4 + h/8 above
		// the cell centre. For h = 80 that is 30 px.
		icoCellRect.xMin    = absCellRect.center.x - ew/2;
		icoCellRect.xMax    = absCellRect.center.x + ew/2;
		icoCellRect.yMin    = absCellRect.center.y - ew/2 - (h/4) - (h/8);
		icoCellRect.yMax    = absCellRect.center.y + ew/2 - (h/4) - (h/8);
        
		// Font sizes are written into the shared GUI.skin, so they carry over to any later drawing
		// with that skin.
		if ( type == Type.Main)			GUI.skin.button.fontSize = DesignFactory.GetMainButtonFontSize();
		if ( type == Type.Form)			GUI.skin.button.fontSize = DesignFactory.GetFormButtonFontSize();
        if ( type == Type.SideLeft )	GUI.skin.button.fontSize = DesignFactory.GetSideButtonFontSize();
        if ( type == Type.SideRight)	GUI.skin.button.fontSize = DesignFactory.GetSideButtonFontSize();
        
		if (type == Type.GameSteerLeft)
		{            
            icoCellRect = absCellRect;
            // Steer buttons draw their icon over the whole cell and use no GUI.Button. Steering
            // depends on the state set by the mouse callbacks below.
            GUI.DrawTextureWithTexCoords(icoCellRect, imageMap,getBtnImageMapCoords(btnID));

			if (this.state == State.press)	CarDriveControl.GetInstance().steerLeft();
		} 
		else if (type == Type.GameSteerRight)
		{
            icoCellRect = absCellRect;
            GUI.DrawTextureWithTexCoords(icoCellRect, imageMap, getBtnImageMapCoords(btnID));

			if (this.state == State.press)	CarDriveControl.GetInstance().steerRight();
		}
		
		if (type == Type.Icon)
		{
			// (sin + 2) / 4 swings between 0.25 and 0.75, then is scaled by the fade alpha.
			float pulseBlink	= ((Mathf.Sin(Time.realtimeSinceStartup*3) + 2) / 4) * alpha;
			GUI.color			= new Color (1,1,1, pulse ? pulseBlink : (alpha*baseAlpha) );
			
			absCellRect.height	= absCellRect.width;
			icoCellRect			= absCellRect;
			icoCellRect.height	= icoCellRect.width;			
			
			// The button is still drawn while blind, but a click only reaches navigation when it
			// is not blind.
			if (GUI.Button(absCellRect, "") && !isBlind)  NaviControl.OnNaviClick(btnID );			
			GUI.DrawTextureWithTexCoords(icoCellRect, imageMap,getBtnImageMapCoords(btnID));
			GUI.color			= saveColorAll;
		}
		
		if (type == Type.Main)
		{
			GUI.skin.button.contentOffset = Vector2.zero;
			GUI.skin.button.alignment     = TextAnchor.LowerCenter;
			GUI.skin.button.margin        = new RectOffset(4,4,0,0);
			GUI.skin.button.padding       = new RectOffset(2,2,4,GridControl.GetColumnHeight()/8);
			
			if (drawBG) {
				// The background pulses between 0.25 and 0.75 alpha regardless of the fade.
				bgColor.a			= ((Mathf.Sin(Time.realtimeSinceStartup*3) + 2) / 4);
				GUI.color			= bgColor;
    			GUI.DrawTexture(absCellRect, uniImage);
			}
			
			if (isHighlighted) {
				bgColorBlack.a		= ((Mathf.Sin(Time.realtimeSinceStartup*3) + 2) / 4) * alpha;
				// Without pulse, the highlight is a steady half of the fade alpha.
				if (!pulse)		bgColorBlack.a		= (alpha*0.5f);
				GUI.color			= bgColorBlack;
    			GUI.DrawTexture(absCellRect, uniImage);
			}

			GUI.color = new Color (1,1,1, alpha*(isBlind ? 0.5f : 1) * baseAlpha);			
			if (GUI.Button(absCellRect, Dict.GetButton(btnID)) && !isBlind)  NaviControl.OnNaviClick(btnID );
			
			if (badgeCnt > -1)
			{
				Rect bRect		= absCellRect;
				bRect.width		= absCellRect.width / 4;
				bRect.height	= absCellRect.width / 4;
				bRect.x			= absCellRect.center.x + absCellRect.width / 3;
				bRect.y			= absCellRect.yMin;
				// This centre assignment sets the final position: width/4 square, centred width/3
				// right of the cell centre and 10% of the height below the top. For a width of 120
				// that is a 30 px badge 40 px right and 12 px down.
				bRect.center	= new Vector2(bRect.x - absCellRect.width * 0, absCellRect.yMin+absCellRect.height*0.1f );
				
				GUI.DrawTextureWithTexCoords(bRect, imageMap,getImageMapCoords(52,1,1));				
				GUI.skin.label.fontSize		= DesignFactory.GetBadgeFontSize();
				GUI.skin.label.alignment	= TextAnchor.MiddleCenter;
				GUI.color					= new Color (1,1,1, alpha);	
				// Counts above 99 display as 99.
				GUI.Label(bRect,""+Mathf.Min(badgeCnt, 99));
			}
			
			var iconOpacity			= alpha*(isBlind ? 0.5f : 1) * baseAlpha;
			GUI.color				= new Color (1,1,1, iconOpacity);
            Vector2 pivotPosIcon    = icoCellRect.center;
            Matrix4x4 saveMatrix    = GUI.matrix;
            // The icon tilts 10° × (1-alpha)², so it is upright when fully visible. The saved
            // matrix is restored right after drawing.
            GUIUtility.RotateAroundPivot(10*forbiddenBlend*forbiddenBlend,pivotPosIcon);
            GUI.DrawTextureWithTexCoords(icoCellRect, imageMap,getBtnImageMapCoords(btnID));
            GUI.matrix              = saveMatrix;
            GUI.color               = saveColorAll;
            

		}		
		
		if (type == Type.MainBG)
		{
			// The background strip spans the screen with an 8 px overhang on each side.
			absCellRect.xMin = -8;
			absCellRect.xMax = Screen.width+8;
			GUI.color = new Color (0,0,0,.5f);
    		GUI.DrawTexture(absCellRect, uniImage);
		}

		if (type == Type.Form)
		{
			GUI.skin.button.contentOffset = Vector2.up;			
			GUI.skin.button.alignment     = TextAnchor.MiddleCenter;
			GUI.skin.button.margin        = new RectOffset(0,0,0,0);
			GUI.skin.button.padding       = new RectOffset(0,0,0,0);
			
			GUI.color = new Color (1,1,1, alpha);	
			GUI.Button(absCellRect, Dict.GetButton(btnID));
			GUI.color					= saveColorAll;
		}

		if (type == Type.SideLeft)
		{
			GUI.skin.button.contentOffset = Vector2.up;
			GUI.skin.button.alignment = TextAnchor.MiddleCenter;
			GUI.skin.button.margin = new RectOffset(0,0,0,0);
			GUI.skin.button.padding = new RectOffset(0,0,0,0);
			
			GUI.color = new Color (1,1,1, alpha);			
			absCellRect.height = absCellRect.width; 
			// Side buttons navigate on click even when isBlind is set; only the overlay below
			// reflects it.
			if (GUI.Button(absCellRect, ""))  NaviControl.OnNaviClick(btnID );
			GUI.DrawTextureWithTexCoords(absCellRect, imageMap,getImageMapCoords(13,1,1));
			GUI.color					= saveColorAll;
		}

		if (type == Type.SideRight)
		{
			GUI.skin.button.contentOffset = Vector2.up;
			GUI.skin.button.alignment = TextAnchor.MiddleCenter;
			GUI.skin.button.margin = new RectOffset(0,0,0,0);
			GUI.skin.button.padding = new RectOffset(0,0,0,0);
			
			GUI.color = new Color (1,1,1, alpha);			
			absCellRect.height = absCellRect.width; 
			if (GUI.Button(absCellRect, ""))  NaviControl.OnNaviClick(btnID );
			GUI.DrawTextureWithTexCoords(absCellRect, imageMap,getImageMapCoords(21,1,1));
			GUI.color					= saveColorAll;
		}
		
		// * Button BLIND overlay
		if (this.isBlind) {
			GUI.color					= new Color (1,1,1, alpha*.5f);
			GUI.DrawTextureWithTexCoords(absCellRect, imageMap,getBlindImageMapCoords());			
		}
			
	    // The frame draws light left and right edges, plus a top edge for MainBG only. It then
	    // draws a dark inner right edge and a bottom edge.
	    if (!drawShadowRect) return;

		GUI.color = new Color(1,1,1, alpha*.2f);
		if ( type == Type.MainBG ) GUI.DrawTexture(new Rect(absCellRect.x,absCellRect.y,absCellRect.width-1, 			1), uniImage);
		GUI.DrawTexture(new Rect(absCellRect.x,absCellRect.y,1, 					absCellRect.height), uniImage);
		GUI.DrawTexture(new Rect(absCellRect.xMax,absCellRect.y,1, 					absCellRect.height), uniImage);
		
		GUI.color = new Color(0,0,0, alpha*.9f);
		GUI.DrawTexture(new Rect(absCellRect.xMax-1,absCellRect.y+1,1, 				absCellRect.height-2), uniImage);
		GUI.DrawTexture(new Rect(absCellRect.x+1,absCellRect.yMax,absCellRect.width-2, 	1), uniImage);
		
		// The colour ends as plain white, not the colour saved at the start.
		GUI.color = Color.white;
		
	}

	/// <summary>
	/// Unlike setBtnID, init leaves mouseEnabled unchanged.
	/// </summary>
	public void init( Rect _grid, int _btnID )	{
		grid		= _grid;		
		btnID		= _btnID;
	}

	public void setGrid( Rect _grid )	{
		grid		= _grid;	
	}

	/// <summary>
	/// Hovering does not overwrite a release. The release state stays until the mouse leaves or
	/// presses again.
	/// </summary>
	public override void onMouseOver()	{ if (state != State.over && state != State.release ) state = State.over; 	}
	public override void onMouseOut()	{ if (state != State.leave) 		state = State.norm;	}
	public override void onMousePress()	{ if (state != State.press)  		state = State.press;	}
	public override void onMouseRelease() { if (state != State.release)  	state = State.release;}
}
