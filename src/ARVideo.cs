/*
 * Fades a full-screen black overlay in and out by tweening a hidden child transform: iTween moves
 * its position between outPos and orgPos, and each draw reads x and y as a pixel offset and z as
 * the overlay alpha. show tweens toward orgPos, where z is 1, and sets the state to norm when
 * done; hide and closeAndCleanUp tween back to outPos, where z is 0, and stop drawing on
 * completion.
 */
using UnityEngine;

public class ARVideo : ARComponent 
{		
	float 	delayIN			= 0.5f; 	
	float 	delayOUT		= 0.0f;  
	float   easeTimeIn		= 1.75f; 
	float   easeTimeOut		= 0.75f; 
	iTween.EaseType easeTypeIn		= iTween.EaseType.easeOutExpo;
	iTween.EaseType easeTypeOut 	= iTween.EaseType.easeOutExpo;
	
	public 	bool	useKenBurns	= true;
	
	Rect 		grid 		= new Rect(0, 0, 0, 0);
	Texture2D 	texture;
	float		alpha		= 1.0f;
	
	float kenburns;
	int playTimeout;

	int w, h;
	
	Transform animator;
	
	Texture2D blackBG;
	
	public bool isReadyToPlay;
	
	public ARVideo()
	{
	}
	
	void Awake()
	{
		// A white 1x1 texture tinted by GUI.color gives a solid overlay of any color; it is drawn
		// black below.
		blackBG = Resources.Load("1x1_white") as Texture2D;
		
		animator = new GameObject("animator").transform;
		animator.parent = transform;
		
		orgPos = UnityEngine.Vector3.zero; 
		outPos = UnityEngine.Vector3.right * GridControl.GetColumnWidth() * 0; 

		orgPos.z = 1.0f;
		outPos.z = 0.0f;
		
		// Starting at outPos leaves z, and with it the overlay alpha, at 0 until show runs.
		animator.position = outPos;
	}
	
	public override void OnGUICustomized() 
	{		
		if(drawGUI == false) return;
		
		Color OrgColor 		= GUI.color;

		// retrieve rect and margin
		absCellRect				= GridControl.GetAbsCellRect(grid);
		guiCellRect				= GridControl.GetGuiCellRect(grid);

		absCellRect.x 			+= animator.position.x;
		absCellRect.y 			+= animator.position.y;
		absCellRect.height = absCellRect.width;
		
		// use ken burns
		absCellRect.yMin -= kenburns;
		absCellRect.yMax += kenburns;
		absCellRect.xMin -= kenburns;
		absCellRect.xMax += kenburns;
		
		alpha 					= animator.position.z;
		
		GUI.color = new Color(0, 0, 0, alpha);
		if(blackBG != null) GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), blackBG);
		GUI.color 				= OrgColor;
	}
	
	public void	startVideo()
	{		
	}
	
	public void	stopVideo()
	{		
	}
	
	public override void show() 
	{ 
		drawGUI 	= true;

		state = State.norm;
		
		iTween.MoveTo(animator.gameObject, iTween.Hash("delay", delayIN, "time", easeTimeIn, "position", orgPos, "easetype", easeTypeIn, "oncompletetarget", this.gameObject, "oncomplete", "onFadeInComplete"));		
	}
	
	public override void hide() 
	{ 
		state = State.locked;

		iTween.MoveTo(animator.gameObject, iTween.Hash("delay", delayOUT, "time", easeTimeOut, "position", outPos, "easetype", easeTypeOut, "oncompletetarget", this.gameObject, "oncomplete", "onFadeOutComplete"));
	}
	
	public override void closeAndCleanUp() 
	{ 
		state = State.locked;

		iTween.MoveTo(animator.gameObject, iTween.Hash("delay", delayOUT, "time", easeTimeOut, "position", outPos, "easetype", easeTypeOut, "oncompletetarget", this.gameObject, "oncomplete", "onFadeOutComplete"));
	}
	
	void onFadeInComplete()
	{
		state = State.norm;			
	}
	
	void onFadeOutComplete()
	{
		drawGUI = false;			
	}
	
	public void init(Rect _grid, string _resource)
	{
		grid 		= _grid;
	}
	
}
