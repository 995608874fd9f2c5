/*
 * Draws a texture, a region of the image map or one frame of a sprite sheet inside a grid cell,
 * optionally fitted to the full screen. Visibility can be driven by push: each push raises
 * pushAlpha and arms a short hold, and every draw while pushMode is on lets it decay until drawGUI
 * turns off. Each draw maps the grid to pixels, applies the push alpha, picks a sizing rule,
 * insets by margin plus an optional pulse and draws according to type.
 */
using UnityEngine;

public class ARImage : ARComponent 
{		
	public enum Type {Image, ImageMap, ImageFull, ImageSpriteSheet}
	
	public 	float 	delayIN			= 0.5f; 	
	public 	float 	delayOUT		= 0.0f;  
	public 	float   easeTimeIn		= 1.75f; 
	public 	float   easeTimeOut		= 0.75f; 
	iTween.EaseType easeTypeIn		= iTween.EaseType.easeOutExpo;
	iTween.EaseType easeTypeOut 	= iTween.EaseType.easeOutExpo;
	
	public 	float	imageAspect		= 1.0f;
	public 	bool	useActualSize;
	public 	bool	fitThatShit;
	
	public 	bool	fullscreen;
	
	public 	bool	useSpriteSheet;
	public 	bool	loopAnimation;
	
	public	int		animStart;
	public 	int 	animEnd = 64;
	public	int		numSpritesX = 4;
	public	int		numSpritesY = 16;
	public 	int 	spriteAnimPos;
	
	public 	int 	fullscreenMode;
			
	public 	Type	type;
		
	public 	string 	o_	= "________________";
	public 	string 	o__	= "________________";
	
	Rect 		grid 		= new Rect(0, 0, 0, 0);
	Texture2D 	texture;
	float		alpha		= 1.0f;
	
	public	bool 	pulse;
	public 	float 	pulseWidth 		= 8.0f;
	public	bool 	pushMode;
	public	float 	pushAlpha;
	public 	float	pushSpeed 		= 0.9f;
	public 	float 	pullSpeed 		= 0.9f;
	public  int		pushTimeOut;
	public  bool	wasPushed;
    int lastFrameRendered;
	
	int w, h;
	Rect imageMapRect;
	
	public ARImage()
	{
	}
	
	void Awake()
	{
		orgPos = UnityEngine.Vector3.zero; 
		outPos = UnityEngine.Vector3.right * GridControl.GetColumnWidth() * 0; 

		orgPos.z = 1.0f;
		outPos.z = 0.0f;
	}
	
	public void 	push()
	{
		pushMode = true;
		pushVisibility();
	}
	
	// use this method if alpha is gaining
	void 	pushVisibility()
	{
		drawGUI = true;
		pushAlpha += Time.deltaTime * pushSpeed;
		if(pushAlpha > 1.0f) pushAlpha = 1.0f;
		
		// The hold of 2 makes pullVisibility skip its next two calls, so a push repeated every
		// frame keeps the image at or rising toward full alpha without decaying in between.
		pushTimeOut = 2;
		wasPushed = true;
	}
	
	// use this method if alpha is lossing
	void 	pullVisibility()
	{
		if(pushTimeOut-- > 0) return;
		
		pushAlpha -= Time.deltaTime * pullSpeed;
		if(pushAlpha < 0.0f) {
			pushAlpha = 0.0f;
			drawGUI = false;
		}

		pushTimeOut = 0;
	}
	
	
	
	public override void OnGUICustomized() 
	{
		if(drawGUI == false) return;

		lastFrameRendered = Time.frameCount;
		
		Color OrgColor 		= GUI.color;

		// retrieve rect and margin
		absCellRect				= GridControl.GetAbsCellRect(grid, useOvershootCoords);
		guiCellRect				= GridControl.GetGuiCellRect(grid);

		// allow push mode
		if(pushMode) pullVisibility();
		
		// save local alpha
		float negAlpha 			= 1.0f - alpha;
		alpha 					= pushAlpha;
		
		// offset by outpos and the clients alphapos
		absCellRect.x			+= outPos.x * (negAlpha * negAlpha);
		absCellRect.y			+= outPos.y * (negAlpha * negAlpha);



		
		// check for fullscreenmode
		int sw = Screen.width;
		int sh = Screen.height;
		
		if(fullscreen) {
			
			float screenAspect 		= (float)sw / (float)sh;

			// if the screenaspect is bigger then the image aspect
			// make the screenrects width full and adjust the height
			// that it matches the imageaspect
			if(screenAspect > imageAspect) {
				// make it full screen width 
				float fullWidth = sw;
				// E.g. a 1920x1080 screen (aspect 1.78) and imageAspect 1.5 give a 1920x1280 rect
				// at y -100, overflowing top and bottom equally.
				float height 	= fullWidth / imageAspect;
				
				absCellRect 	= new Rect(0, (sh - height) / 2.0f, fullWidth, height);
			}

			// if the imageaspect is wider then the screen, keep the height and
			// crop the image in the center
			else {
				// make it full screen heigh
				float fullHeight 	= sh;
				float width 		= fullHeight * imageAspect;
				
				absCellRect 	= new Rect((sw - width) / 2.0f, 0, width, fullHeight);
			}		
		}
		else if(useSpriteSheet) {			
			
			// Looping advances two cells per frame and wraps within animStart to animEnd, e.g.
			// start 0, end 64 and frame 40 give 80 % 64 = 16; otherwise pushAlpha picks the frame,
			// so 0.5 on a 4x16 sheet gives floor(0.5 * 63) = 31.
			if(loopAnimation == true) 	spriteAnimPos = animStart + ((Time.frameCount * 2) % (animEnd - animStart));
			else						spriteAnimPos = Mathf.FloorToInt(pushAlpha * (float)(numSpritesX * numSpritesY - 1));
			
			if(spriteAnimPos >= animEnd) spriteAnimPos = animStart;				
			imageMapRect		= getSpriteMapCoords(spriteAnimPos, numSpritesX, numSpritesY);
			imageAspect			= (float)numSpritesY / (float)numSpritesX;
			absCellRect.height 	= absCellRect.width / imageAspect;
			
		} else if(useActualSize) {
			absCellRect			= new Rect(absCellRect.center.x - w / 2, absCellRect.y - h/2, w, h);
		} else if(!fitThatShit) {
			// adjust the height to correct the aspect
			absCellRect.height 		= absCellRect.width / imageAspect;			
		}
	
		float dynamicPulse = 0.0f;
		// Sin stays within -1 to 1, so the extra inset oscillates between 1 and 3 times
		// pulseWidth, 8 to 24 pixels at the default, shrinking the image on every side.
		if(pulse == true) dynamicPulse 	= (Mathf.Sin(Time.realtimeSinceStartup * 2) + 2.0f) * pulseWidth;
		
		// add margin
		absCellRect.xMin		+= margin + dynamicPulse;
		absCellRect.xMax		-= margin + dynamicPulse;
		absCellRect.yMin		+= margin + dynamicPulse;
		absCellRect.yMax		-= margin + dynamicPulse;

		
		GUI.color = new Color(1,1,1,alpha);
		if(type == Type.ImageSpriteSheet) 	GUI.DrawTextureWithTexCoords(absCellRect, texture, imageMapRect);
		if(type == Type.ImageMap) 			GUI.DrawTextureWithTexCoords(absCellRect, imageMap, imageMapRect);
		if(type == Type.Image) 				GUI.DrawTexture(absCellRect, texture);
		
		GUI.color 				= OrgColor;
	}
	
	public static Rect getSpriteMapCoords(int _cellID, int numX, int numY)
	{
		// Maps a row-major cell index to normalized texture coordinates with row 0 at the top:
		// cell 5 of a 4x16 sheet is column 1, row 1, giving x 0.25, y 1 - 1/16 - 1/16 = 0.875,
		// width 0.25, height 0.0625.
		return new Rect()
		{
			x 		= ((float)(_cellID % numX) / (float)numX) ,
			y 		= (1.0f - (float)Mathf.FloorToInt((float)(_cellID / numX)) / (float)numY) - 1.0f / (float)numY,
			width 	= (1.0f / (float)numX),
			height 	= (1.0f / (float)numY),
		};
	}

	
	public override void	onMouseOver()
	{
		if(state != State.over && state != State.release) {
			state =	State.over;			
		} 
	}
	
	public override void	onMouseOut()
	{
		if(state != State.leave) {
			state = State.leave;			
		} 
	}
	
	public override void	onMousePress()
	{
		if(state != State.press) {
			state = State.press;			
		} 
	}

	public override void	onMouseRelease()
	{
		if(state != State.release) {
			state = State.release;			
			NaviControl.OnNaviClick(btnID);
		} 
	}
	
	public void		init(Rect _grid, string _resource)
	{
		grid 		= _grid;
		texture 	= Resources.Load(_resource) as Texture2D;
		
		// calculate aspect
		imageAspect = (float)texture.width / (float)texture.height;
		
		// overwrite with real width / height
		w = texture.width;
		h = texture.height;
	
		type		= Type.Image;
	}
	
	public void		init(Rect _grid, Rect _imageMapRect)
	{
		grid 		= _grid;
		imageMapRect = _imageMapRect;
		
		// calculate aspect
		imageAspect = imageMapRect.width / imageMapRect.height;
		type		= Type.ImageMap;
	}
	
}
