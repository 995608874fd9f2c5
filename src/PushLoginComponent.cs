/*
 * Shows a headline, body text and a login button, all created on this GameObject as children. They
 * appear only while active is set, IOc's state is not connect and the stored player is not logged
 * in. The three are stacked top to bottom inside a GUI group that is shifted down by an offset
 * computed once.
 */
using UnityEngine;

public class PushLoginComponent : PushComponent
{

	FBLoginButton loginButton;
	PushLabel headlineNoLogin;
	PushLabel copyNoLogin;
	
	string _hltxt;
	string _copytxt;
 
	int _hltxtID = -1;
	int _copytxtID = -1;
	

	public bool active = true;
	
	float offsetY = 0f;
	
	void Start ()
	{
		headlineNoLogin = gameObject.AddComponent (typeof(PushLabel)) as PushLabel;
		// Both labels start with the same frame; draw places the copy below the headline's
		// measured height.
		headlineNoLogin.SetFrame(GridControl.GetAbsCellRect (1, 0, GridControl.GetNumColumns () - 2, 6));
		AddSubComponent(headlineNoLogin);
		copyNoLogin = gameObject.AddComponent (typeof(PushLabel)) as PushLabel;
		copyNoLogin.SetFrame(GridControl.GetAbsCellRect (1, 0, GridControl.GetNumColumns () - 2, 6));
		AddSubComponent(copyNoLogin);
		
		
		loginButton = gameObject.AddComponent (typeof(FBLoginButton)) as FBLoginButton;
		AddSubComponent(loginButton);
	}
	
	
	public void Init (string _headline, string _copy)
	{
		_hltxt = _headline;
		_copytxt = _copy;
	}
	
	/// <summary>
	/// Ids take precedence: while an id is above -1, draw refetches its text from Dict on every
	/// pass.
	/// </summary>
	public void Init (int _headlineID, int _copyID)
	{
		_hltxtID = _headlineID;
		_copytxtID = _copyID;
	}
	
	public void draw ()
	{
		if (active && IOc.getState () != IOc.State.connect && !Storage.player.isLoggedIn) {
			if(_hltxtID > -1){
				_hltxt = Dict.GetHead(_hltxtID);
			}
			
			if(_copytxtID > -1){
				_copytxt= Dict.GetCopy(_copytxtID);
			}
			
			loginButton.alpha = 1f;
			// Everything drawn inside the group is offset by offsetY.
			GUI.BeginGroup(new Rect(0,this.offsetY,Screen.width, Screen.height-this.offsetY));
			Rect headlineRect = headlineNoLogin.frame;
			
			
			headlineNoLogin.DrawLabel (_hltxt, headlineRect, Constants.TEXTCOLOR_WHITE, FontSize.GameHudBig, true,0, 0.5f, true, 0f, 1, TextAnchor.UpperCenter);
			// The body text sits under the headline's measured height plus one pattern row; the
			// headline is drawn first so that its height is measured, also on the first draw.
			Rect textRect = new Rect(copyNoLogin.frame.x, headlineNoLogin.frame.y + headlineNoLogin.GetHeight() + GridControl.GetPatternColumnHeight(), copyNoLogin.frame.width , copyNoLogin.frame.height);
			copyNoLogin.DrawLabel (_copytxt, textRect, Constants.TEXTCOLOR_WHITE, FontSize.Headline, false, 0f, 0f, false, 0f, 1, TextAnchor.UpperCenter);
	
			Vector2 center = new Vector2 (GridControl.GetCenter ().x, textRect.y + copyNoLogin.GetHeight () + GridControl.GetPatternColumnHeight () * 2);
			
			if (offsetY == 0f) {
				// Computed once, on the first draw: a screen 1000 high, center.y plus button
				// height of 600 and rows 20 pixels high give offsetY 180.
				offsetY = ((Screen.height  - (center.y + loginButton.frame.height)) / 2f) - GridControl.GetPatternColumnHeight();
			}
			center.y += offsetY;	
			loginButton.center =center;
			GUI.EndGroup();
			
		} else {
			
			// Only the button's alpha is cleared here; the labels are simply not drawn.
			loginButton.alpha = 0f;
		}
	}
	
	public override void OnGUICustomized()
	{
		draw();
		// Pushing the children on each GUI pass keeps them ACTIVE; without it, the base Update
		// would fade them out.
		headlineNoLogin.push();
		copyNoLogin.push();
		loginButton.push();
		
		
	}
	
	

}
