/*
 * Shows one track thumbnail in a grid cell: a tinted placeholder until a track is available, then
 * an image fetched with WWW from the path Storage gives and faded in through imgAlpha. The track
 * name, or "loading", is drawn as a label in the bottom-right cell of the grid. A release while
 * drawn opens the track through NaviControl. init derives the text and name cells and the in and
 * out delays from the grid position.
 */
using UnityEngine;

public class ARGalleryImage : ARComponent 
{		
	public enum Type {Image, ImageFull}
	
	float 	delayIN			= 0.5f; 	
	float 	delayOUT		= 0.0f;  
	float   easeTimeIn		= 1.75f; 
	float   easeTimeOut		= 0.75f; 
	iTween.EaseType easeTypeIn		= iTween.EaseType.easeOutExpo;
	iTween.EaseType easeTypeOut 	= iTween.EaseType.easeOutExpo;
	
	public 	float	imageAspect		= 1.0f;
	public 	bool	useActualSize;
	
	public 	bool	fullscreen;
	public	int		fullscreenMode;
			
	public 	Type	type;
		
	public 	string 	o_	= "________________";
	public 	string 	o__	= "________________";
	
	Rect 		grid 		= new Rect(0, 0, 0, 0);
	Rect 		textGrid 	= new Rect(0, 0, 0, 0);
	Rect 		nameGrid 	= new Rect(0, 0, 0, 0);
	Texture2D 	texture;
	Texture2D 	trackImageTX;
	float		alpha		= 1.0f;
	
	WWW			textureLoader;
	public	bool initialized;
	float imgAlpha;
	bool readyToLoad;
	
	int pos;
	Track track;
	Track nextTrack;
	
	int w, h;
	
	public ARGalleryImage()
	{
	}
	
	void Awake()
	{
		orgPos = UnityEngine.Vector3.zero; 
		outPos = UnityEngine.Vector3.right * GridControl.GetColumnWidth() * 0; 

		orgPos.z = 1.0f;
		outPos.z = 0.0f;
	}
	
	public override void OnGUICustomized() 
	{		
		string debugline = string.Empty;
		
		// Placeholder path: imgAlpha climbs 0.05 per call and is clamped at 1, so it is fully
		// opaque after 20 calls; hover tints it red instead of black.
		if( readyToLoad == false || initialized == false || track == null) {
			
			imgAlpha += 0.05f;
			if(imgAlpha > 1.0f) imgAlpha = 1.0f;
			
		// retrieve rect and margin
		Rect imageCellRect	= GridControl.GetAbsCellRect(grid, true);
		
		Color DefaultColor 		= GUI.color;
		Color imgColor = state == State.over ? Color.red : Color.black;
		imgColor.a = imgAlpha;
		GUI.color = imgColor; 
		if(ARComponent.uniImage != null) GUI.DrawTexture(imageCellRect, ARComponent.uniImage);
		GUI.color 				= DefaultColor;
		
		} else {
			
			// The download starts only once; when it finishes the bytes go into a new texture
			// (LoadImageIntoTexture resizes the 64x64 texture to the image) and imgAlpha is reset
			// to 0 so the real image fades in from transparent.
			if(textureLoader == null) { 
				textureLoader = new WWW(Storage.GetTrackImagePath(track.trackID));
				imgAlpha = 0.0f; 
			}	
			else if(textureLoader.isDone && trackImageTX == null) 
			{
				trackImageTX = new Texture2D(64, 64);
				textureLoader.LoadImageIntoTexture(trackImageTX);
				imgAlpha = 0.0f; 
			}
		}
			
		if(trackImageTX != null) {
			
			// While closing the image fades out at the same 0.05 per call, reaching 0 after 20
			// calls from full opacity.
			if(state == State.closing) {
				imgAlpha -= 0.05f;
				if(imgAlpha < 0.0f) imgAlpha = 0.0f;
			} else {				
				imgAlpha += 0.05f;
				if(imgAlpha > 1.0f) imgAlpha = 1.0f;
			}
				
			Rect imageCellRect	= GridControl.GetAbsCellRect(grid, true);
			Color DefaultColor 	= GUI.color;

			Color imgColor = state == State.over ? Color.red : Color.white;
			imgColor.a = imgAlpha;
			GUI.color = imgColor; 			
			GUI.DrawTexture(imageCellRect, trackImageTX);
			GUI.color 			= DefaultColor;
		}
		
		// retrieve rect and margin
		guiCellRect				= GridControl.GetGuiCellRect(grid, true);
		absCellRect				= GridControl.GetAbsCellRect(grid, true);
		Rect textAbsCellRect	= GridControl.GetAbsCellRect(textGrid, true);
		Rect nameAbsCellRect	= GridControl.GetAbsCellRect(nameGrid, true);
		GUI.skin.label.fontSize = DesignFactory.GetCaptionFontSize(1);
		GUI.skin.label.margin   = new RectOffset(4,4,4,4);
		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
		
		// The label uses imgAlpha as well, so the caption fades together with the image.
		GUI.color = new Color(1,1,1,imgAlpha);
		if(track == null) GUI.Label(textAbsCellRect, "loading");
		else GUI.Label(textAbsCellRect, (string)("" + track.trackName));
									
		GUI.color 				= Color.white;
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
			
			if(drawGUI && track != null) NaviControl.OnTrackClick(track.trackID);
		} 
	}
	
	public override void		kill()
	{
	}
	
	public void		init(Rect _grid)
	{
		grid 		= _grid;
		
		textGrid	= _grid;
		// Moving xMin and yMin by width-1 and height-1 leaves a one-cell rect at the bottom-right
		// corner, e.g. grid (2,3,3,2) gives textGrid (4,4,1,1).
		textGrid.xMin+= grid.width - 1.0f;
		textGrid.yMin+= grid.height - 1.0f;
		
		nameGrid	= _grid;
		nameGrid.height = 1.0f;
		
		// Both delays grow with the cell's position along the diagonal, e.g. x 2 and y 3 give (2 +
		// 3) / 40 = 0.125 seconds.
		delayIN 	= (grid.x + grid.y) / 40.0f;
		delayOUT	= (grid.x + grid.y) / 40.0f;	
	}
}
