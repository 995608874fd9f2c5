/*
 * Shows an empty-state panel: a headline, a line of copy and a create button, stacked top to
 * bottom. Start builds the three children once. Each GUI pass then fetches the texts and lays each
 * element out below the one drawn before it. The first pass also computes a vertical offset that
 * centres the whole stack on screen.
 */
using UnityEngine;

public class PushNoTracksComponent : PushComponent
{
	private PushButton createButton;

	private PushLabel headlineNoLogin;

	private PushLabel copyNoLogin;

	private string _hltxt;

	private string _copytxt;

	private float offsetY;

	private int _hltxtID = -1;

	private int _copytxtID = -1;

	/// <summary>
	/// Adds the labels and button as components on the same GameObject and registers them as
	/// subcomponents. The labels get only a preliminary frame, since draw() repositions the copy
	/// and the button every pass.
	/// </summary>
	private void Start()
	{
		headlineNoLogin = gameObject.AddComponent(typeof(PushLabel)) as PushLabel;
		headlineNoLogin.SetFrame(GridControl.GetAbsCellRect(1f, 0.5f, GridControl.GetNumColumns() - 2, 6f));
		AddSubComponent(headlineNoLogin);
		copyNoLogin = gameObject.AddComponent(typeof(PushLabel)) as PushLabel;
		copyNoLogin.SetFrame(GridControl.GetAbsCellRect(1f, 0f, GridControl.GetNumColumns() - 2, 6f));
		AddSubComponent(copyNoLogin);
		createButton = gameObject.AddComponent(typeof(PushButton)) as PushButton;
		AddSubComponent(createButton);
		createButton.btnID = Def.BTN_2_CREATE;
	}

	public void draw()
	{
		// The texts are looked up on every pass, so changes in the dictionary show up without
		// rebuilding the component.
		_hltxt = Dict.GetHead(Def.HEAD_NO_OWN_TRACKS);
		_copytxt = Dict.GetCopy(Def.COPY_NO_OWN_TRACKS);
		createButton.alpha = a;
		// The group shifts the labels down by offsetY. Its height shrinks by the same amount, so
		// it still ends at the bottom of the screen.
		GUI.BeginGroup(new Rect(0f, offsetY, Screen.width, Screen.height - offsetY));
		headlineNoLogin.DrawLabel(_hltxt, headlineNoLogin.frame, Utils.col(Constants.TEXTCOLOR_WHITE, a), FontSize.GameHudBig, lightTypo: true, 0f, 0.05f, upperCase: true, 0f, 1, TextAnchor.UpperCenter);
		// The copy frame is placed one pattern row below the headline's measured height (the
		// headline is drawn first to measure it), so a headline that wraps pushes the copy down.
		Rect copyFrame = new Rect(copyNoLogin.frame.x, headlineNoLogin.frame.y + headlineNoLogin.GetHeight() + GridControl.GetPatternColumnHeight(), copyNoLogin.frame.width, copyNoLogin.frame.height);
		copyNoLogin.DrawLabel(_copytxt, copyFrame, Utils.col(Constants.TEXTCOLOR_WHITE, a), FontSize.Headline, lightTypo: false, 0f, 0f, upperCase: false, 0f, 1, TextAnchor.UpperCenter);
		// The button sits two pattern rows below the copy's measured bottom. The headline and copy
		// heights are only known after DrawLabel, so this step must come after both labels are
		// drawn.
		Vector2 center = new Vector2(GridControl.GetCenter().x, copyFrame.y + copyNoLogin.GetHeight() + GridControl.GetPatternColumnHeight() * 2);
		// The offset is worked out only while it is still 0, normally the first pass. It centres
		// the stack from the top to the button's bottom, then lifts it by one pattern row.
		// Example: screen 1000, center.y 400, button height 100, pattern row 20 gives (1000 − 500)
		// / 2 − 20 = 230.
		if (offsetY == 0f)
		{
			offsetY = (Screen.height - (center.y + createButton.frame.height)) / 2f - GridControl.GetPatternColumnHeight();
		}
		center.y += offsetY;
		createButton.center = center;
		GUI.EndGroup();
	}

	public override void OnGUICustomized()
	{
		draw();
		// Children are pushed only while the panel is at least partly visible.
		if (a > 0f)
		{
			headlineNoLogin.push();
			copyNoLogin.push();
			createButton.push();
		}
	}
}
