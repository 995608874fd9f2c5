using UnityEngine;

/// <summary>
/// The view header component.
/// </summary>
public class ViewHeader : PushComponent {

	/// <summary>
	/// The label of the header.
	/// </summary>
	private string _label = null;
	
	/// <summary>
	/// If true, the lighter shadow line is drawn below the header.
	/// </summary>
	public bool lightShadow = false;
	/// <summary>
	/// The label defID of the header.
	/// </summary>
	public int _labelDefID = -1;

    /// <summary>
    /// Mandatory start method to provide default offsetIn and offsetOut
    /// values for the component transitions.
    /// </summary>
    private void Start()
    {
		// The header slides in from 0.3 to the right and leaves 0.3 to the left. The label rect
		// adds absOffset.x, so the text follows this slide.
		this.offsetIn = new Vector2(0.3f, 0);
		this.offsetOut = new Vector2(-0.3f, 0);
    }			
	
	/// <summary>
	/// The GUI drawing method.
	/// </summary>
	public override void OnGUICustomized()
	{
		// The lower depth draws the header above components at the default depth. The value is
		// reset to 0 at the end of the method so later GUI calls are not affected.
		GUI.depth = -10;

		// Nothing is drawn while a screenshot is being taken, so the header stays out of the
		// captured image.
		if (IO.isTakingScreenshot) return;

		performOffsets(Equations.QuartEaseOut);

		// We need to localize!
		if (_labelDefID > -1)
			_label = Dict.GetAny(_labelDefID);

		// Uses the full screen width instead of frame.width, so the bar spans the screen even when
		// the frame is narrower.
		Rect wholeSrc = new Rect(0, 0, Screen.width, frame.height);
		Graphix.DrawRect(wholeSrc, Constants.PLANE_DARK_PLANE, a);
		Graphix.DrawLine(wholeSrc, lightShadow ? Constants.PLANE_DARKLIGHT_SHADOW : Constants.PLANE_DARK_SHADOW, a, LinePosition.BOTTOM, -2);

		// Currently every page has the same header system, thus we are not implementing
		// any transition values here.
		Graphix.DrawLabel(_label, Utils.rectInRect(frame, new Rect(.3f+this.absOffset.x, 0.2f, GridControl.GetNumColumns()-1, 3)), Constants.TEXTCOLOR_WHITE, this.a, FontSize.GameHudBig, true, 0.0f, 0.0f, true, -1, 1, TextAnchor.MiddleLeft, false);
		
		GUI.depth = 0;
	}
	
	/// <summary>
    /// Initializes the module will _txt.
    /// </summary>
    public void Init(string _txt)
	{		
		_label = _txt;
	}

	/// <summary>
	/// A non-negative ID overrides any text set with Init(string), because the label is looked up
	/// again on every GUI pass.
	/// </summary>
	public void Init(int _defID)
	{
		_labelDefID = _defID;
	}
}
