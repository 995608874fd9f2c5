using UnityEngine;

public class ARZoomImage : ARComponent
{
	


	public float delayIN = 0.5f;								// IN animation delay
	public float delayOUT = 0.0f;								// OUT animation delay
	public float easeTimeIn = 1.75f;							// IN animation duration
	public float easeTimeOut = 0.75f;							// OUT animation duration
	iTween.EaseType easeTypeIn = iTween.EaseType.easeOutExpo;		// IN ease formula for the iTween library
	iTween.EaseType easeTypeOut = iTween.EaseType.easeOutExpo;	// OUT ease formula for the iTween library

	public bool useActualSize = false;							// Rendering size of the object
	public bool fullscreen = false;							// If the object will be rendered over all screens
	public int fullscreenMode = 0;								// If the object will be rendered borderless or fullscreen
 	Rect grid = new Rect(0f, 0f, 0f, 0f);				// Grid rect position of the image

	public float imageAspect = 1.0f;					// Apsect ratio of the image, automatically generated
	public string o_ = "________________";				// Empty variables, used for nothing except visual separation of variables in the inspector
	public string o__ = "________________";				// -||-


	// --------------------------------------------------------------------
	// Localvariables
	// --------------------------------------------------------------------

	Transform animator;			// Transforms position property, used by iTween to animate the object
	Texture2D texture;			// Texture2D texture of the image
	float alpha = 1.0f;			// Alpha value of the image
	float kenburns = 0.0f;		// Current value for the Ken Burns scaling effect
	float kenalpha = 0.0f;		// Current alpha value for the Ken Burns scaling effect
	int w;						// Width of the image
	int h;						// Height of the image





// --------------------------------------------------------------------
// Initialization functions
// --------------------------------------------------------------------

	void Awake ()
	{
		// ---- create animation transform holder ------------
		
		animator		= new GameObject("animator").transform;
		animator.position	= Vector3.zero;
		animator.parent		= this.transform;
		
		// ---- calculate default positions ------------------
		orgPos			= Vector3.zero;
		// Multiplying by zero puts the out position at the origin, whatever the column width.
		outPos			= Vector3.right * GridControl.GetColumnWidth() * 0f;
		
		// ---- overwrite position in z-axis -----------------
		orgPos.z 		= 1.0f;
		outPos.z 		= 0.0f;
		
		// ---- set the animator position as the visible position ---
		animator.position = outPos;
	}

	public enum Type
	{	
		Image, 
		ImageFull
	}

	public Type type = Type.Image;

	public void render(bool _doRender)	// [Called by StateControl]
	{
		if (_doRender)
		{
			kenburns += 10 * Time.deltaTime;
			kenalpha +=  0.05f* Time.deltaTime;

			// The clamp keeps kenalpha at or below 1, a valid colour alpha.
			if (kenalpha > 1.0f)
				kenalpha = 1.0f;

			absCellRect = GridControl.GetAbsCellRect(grid);
			// Height comes from the cell width and the texture aspect, so the cell's own height is
			// ignored. With a cell 400 wide and aspect 2 the image is drawn 200 high.
			absCellRect.height = absCellRect.width/imageAspect; 
			// Each side grows by kenburns, so the rect widens by 2*kenburns and the height by
			// 2*kenburns/imageAspect, keeping the aspect. At 10 units per second, after 3 s a
			// 400x200 rect (aspect 2) becomes 460x230.
			absCellRect.yMin-=kenburns/imageAspect;
			absCellRect.yMax+=kenburns/imageAspect;
			absCellRect.xMin-=kenburns;
			absCellRect.xMax+=kenburns;
			if (alpha > 0f)
			{
				GUI.color = new Color(1,1,1,kenalpha);
				// GUI.color is reset to white before drawing, so the texture is drawn at full
				// opacity whatever kenalpha holds.
				GUI.color= Color.white;
	
				GUI.DrawTexture(absCellRect,texture);
			}
		}else{
			kenburns = 0f;
			// A start of -2 keeps kenalpha below zero for 40 seconds of rendering at 0.05 per
			// second before it starts to rise.
			kenalpha = -2f;
		}
	}

	// --------------------------------------------------------------------
	// GUI related functions
	// --------------------------------------------------------------------	
	
	public override void OnGUICustomized()	// [custom call by ScriptableGUI]
	{
		
	}
	

	// --------------------------------------------------------------------
	// Animation functions
	// --------------------------------------------------------------------

	public override void show()
	{
		drawGUI = true;
		
		// Any running tween on the animator is stopped first, so a show that interrupts a hide
		// does not leave both moving it.
		iTween.Stop(animator.gameObject);
		iTween.MoveTo(animator.gameObject, iTween.Hash("delay", delayIN, "time", easeTimeIn, "position", orgPos ,"easetype", easeTypeIn,
			"oncompletetarget", this.gameObject, "oncomplete", "onFadeInComplete"));
	}
	
	public override void hide()
	{
		// The element is locked for the whole slide out, and no hover or press state is set by
		// this class until the next fade in completes.
		state = State.locked;
		
		iTween.Stop(animator.gameObject);
		iTween.MoveTo(animator.gameObject, iTween.Hash("delay", delayOUT, "time", easeTimeOut, "position", outPos, "easetype", easeTypeOut,
			"oncompletetarget", this.gameObject, "oncomplete", "onFadeOutComplete"));
	}
	
	public override void hideHard()
	{
		state = State.locked;
		
		animator.position = outPos;
		iTween.Stop(animator.gameObject);
	}
	
	void onFadeInComplete()
	{
		state = State.norm;
	}
	
	void onFadeOutComplete()
	{
		drawGUI = false;
	}
	
	// --------------------------------------------------------------------
	// Button functions
	// --------------------------------------------------------------------
	
	public override void onMouseOver ()
	{
		// A hover that arrives just after a release does not overwrite it, so the release is not
		// lost.
		if (state != State.over && state != State.release) {
			state = State.over;
		}
	}

	public override void onMouseOut ()
	{
		if (state != State.leave) {
			state = State.leave;
		}
	}

	public override void onMousePress ()
	{
		if (state != State.press) {
			state = State.press;		
		}
	}

	public override void onMouseRelease ()
	{
		// The guard calls NaviControl.OnNaviClick only once per release and drops repeated release
		// calls.
		if (state != State.release) {
			state = State.release;
			NaviControl.OnNaviClick(btnID);
		}
	}

	public void init(Rect _grid, string _resource){
		grid= _grid;
		texture = Resources.Load(_resource) as Texture2D;
		// The cast to float keeps the fraction, so 1024x768 gives 1.333 rather than 1. A missing
		// resource leaves texture null, and the width read here then throws.
		imageAspect = (float)texture.width / (float)texture.height;
		w = texture.width;
		h = texture.height;
		
		type = Type.Image;
	}
}
