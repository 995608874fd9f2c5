/*
 * Lays out a headline, body text and an invite button, created on this GameObject as children, and
 * draws them unconditionally. The three are stacked under each other inside a GUI group that is
 * shifted down by an offset fixed on the first draw.
 */
using UnityEngine;

public class PushNoChallengesComponent : PushComponent
{

	FBInviteButton inviteButton;
	PushLabel headlineNoLogin;
	PushLabel copyNoLogin;
	
	string _hltxt;
	string _copytxt;
	
	int _hltxtID = -1;
	int _copytxtID = -1;

	float offsetY = 0f;
	
	void Start ()
	{
		headlineNoLogin = gameObject.AddComponent (typeof(PushLabel)) as PushLabel;
		Rect headRect = GridControl.GetAbsCellRectOS (new Rect (1, 0, GridControl.GetNumColumns () - 2, 6.5f), true);
		headlineNoLogin.SetFrame (headRect);
		AddSubComponent (headlineNoLogin);
		copyNoLogin = gameObject.AddComponent (typeof(PushLabel)) as PushLabel;
		copyNoLogin.SetFrame (GridControl.GetAbsCellRect (1, 0, GridControl.GetNumColumns () - 2, 6));
		AddSubComponent (copyNoLogin);
		
		
		inviteButton = gameObject.AddComponent (typeof(FBInviteButton)) as FBInviteButton;
		AddSubComponent (inviteButton);
	}
	
	
	public void Init (string _headline, string _copy)
	{
		_hltxt = _headline;
		_copytxt = _copy;
	}
	
	public void Init (int _headlineID, int _copyID)
	{
		_hltxtID = _headlineID;
		_copytxtID = _copyID;
	}
	
	public void draw ()
	{
			// A dictionary id above -1 overrides the string given to Init and is refetched on
			// every draw.
			if (_hltxtID > -1) {
				_hltxt = Dict.GetHead (_hltxtID);
			}
			
			if (_copytxtID > -1) {
				_copytxt = Dict.GetCopy (_copytxtID);
			}
			
			inviteButton.alpha = 1f;
			GUI.BeginGroup (new Rect (0, offsetY, Screen.width, Screen.height - offsetY));
			Rect headlineRect = headlineNoLogin.frame;
			
			
			// The headline is drawn first so that its height is measured before the text is placed.
			headlineNoLogin.DrawLabel (_hltxt, headlineRect, Constants.TEXTCOLOR_WHITE, FontSize.GameHudBig, true, 0, 0.55f, true, 0f, 1, TextAnchor.UpperCenter);
			Rect textRect = new Rect (copyNoLogin.frame.x, headlineNoLogin.frame.y + headlineNoLogin.GetHeight () + GridControl.GetPatternColumnHeight (), copyNoLogin.frame.width, copyNoLogin.frame.height);
			copyNoLogin.DrawLabel (_copytxt, textRect, Constants.TEXTCOLOR_WHITE, FontSize.Headline, false, 0f, 0f, false, 0f, 1, TextAnchor.UpperCenter);
	
			Vector2 center = new Vector2 (GridControl.GetCenter ().x, textRect.y + copyNoLogin.GetHeight () + GridControl.GetPatternColumnHeight () * 2);
			
			// offsetY is fixed on the first draw from the measured heights: a screen 1000 high,
			// center.y plus button height of 600 and rows 20 pixels high give 180.
			if (offsetY == 0f) {
				offsetY = ((Screen.height - (center.y + inviteButton.frame.height)) / 2f) - GridControl.GetPatternColumnHeight ();
			}
			center.y += offsetY;	
			inviteButton.center = center;
			GUI.EndGroup ();
		
	}
	
	public override void OnGUICustomized ()
	{
		draw ();
		
		// Children are pushed only while this panel's a is above 0, so they wait out its entry
		// delay and stop being kept active once it has fully faded.
		if (a > 0f) {
			headlineNoLogin.push ();
			copyNoLogin.push ();
			inviteButton.push ();
		}
	
	}
}
