/*
 * A checkbox with a clickable label beside it. Clicking the box toggles isChecked. Clicking the
 * label raises onDeeplinkClicked with deepLink when that string is set. validate() can put the box
 * into an error tint that stays until the box is checked. Draw lays out the square, the label and
 * the checkmark on each pass.
 */
using System;
using UnityEngine;

public class PushToggleButton : PushComponent
{
	private bool focused;

	public bool isChecked;

	public string inputText = string.Empty;

	public string defaultText = string.Empty;

	public string controlId = string.Empty;

	public int limit = -1;

	public string deepLink = string.Empty;

	private PushLabel _guilabel;

	private bool error;

	public event Action<string> onDeeplinkClicked;

	public override void click()
	{
		isChecked = !isChecked;
	}

	/// <summary>
	/// Raises the event only when deepLink is non-empty and something has subscribed.
	/// </summary>
	public void onDeeplink()
	{
		MonoBehaviour.print("DEEPLINK CLICKED " + deepLink);
		if (deepLink != string.Empty && this.onDeeplinkClicked != null)
		{
			this.onDeeplinkClicked(deepLink);
		}
	}

	/// <summary>
	/// The label is its own subcomponent. Its clicks go to onDeeplink, not to the toggle.
	/// </summary>
	private void Start()
	{
		_guilabel = gameObject.AddComponent(typeof(PushLabel)) as PushLabel;
		AddSubComponent(_guilabel);
		_guilabel.enabled = true;
		_guilabel.onClick += onDeeplink;
	}

	/// <summary>
	/// Returns the checked state. With highlight set, an unchecked box also gets the red error tint
	/// until Draw sees it checked.
	/// </summary>
	public bool validate(bool highlight)
	{
		if (!isChecked && highlight)
		{
			error = true;
		}
		return isChecked;
	}

	public void Draw(Rect _rect, string _label, Color _color, FontSize fontSize, bool lightTypo = false, float offsetX = 0f, float offsetY = 0f, bool upperCase = false, float _fontSizePts = -1f, int scaleFactor = 1, TextAnchor _align = TextAnchor.UpperLeft)
	{
		performOffsets(Equations.QuartEaseOut);
		enabled = true;
		GUI.SetNextControlName(controlId);
		// When the on-screen keyboard has closed while this control held focus, the focus name is
		// cleared so the control gives up focus.
		if (!TouchScreenKeyboard.visible && focused)
		{
			GUI.SetNextControlName(string.Empty);
			focused = false;
		}
		if (GUI.GetNameOfFocusedControl() == controlId)
		{
			if (!focused)
			{
				focused = true;
			}
		}
		else
		{
			focused = false;
		}
		if (error && isChecked)
		{
			error = false;
		}
		// The box is the square taken from frame. Its hit area extends 10 px beyond the square on
		// every side, for easier tapping.
		hitArea = Utils.clone(Utils.toSquare(frame), -10f, -10f, 20f, 20f);
		if (error)
		{
			Graphix.DrawRect(Utils.toSquare(frame), new Color(1f, 0f, 0f, 0.2f), a);
		}
		else
		{
			Graphix.DrawRect(Utils.toSquare(frame), new Color(0f, 0f, 0f, 0.5f), a);
		}
		// The label starts after the square plus a gap of 20% of the rect height, shifted by
		// absOffset.x.
		_guilabel.frame = Utils.clone(_rect, absOffset.x + _rect.height * 0.2f + Utils.toSquare(frame).width, _rect.height * 0.1f);
		_guilabel.DrawLabel(_label, _guilabel.frame, _color, fontSize, lightTypo, offsetX, offsetY, upperCase, _fontSizePts, scaleFactor, _align);
		// The label is clickable and pushed only when fully visible (a == 1), so a fading checkbox
		// cannot trigger its deep link.
		_guilabel.enabled = a == 1f;
		if (a == 1f)
		{
			_guilabel.push();
		}
		if (isChecked)
		{
			// The shared icon atlas is loaded on first use. GUI.color is saved and restored so the
			// checkmark's alpha does not tint later GUI drawing.
			Color color = GUI.color;
			if (Constants.ImageMap == null)
			{
				Constants.ImageMap = (Resources.Load("icons/icons_anim") as Texture2D);
			}
			GUI.color = new Color(1f, 1f, 1f, a);
			Rect imageMapCoords = ARComponent.getImageMapCoords(14, 1, 1);
			Rect position = Utils.centerInRect(Utils.toSquare(frame), 2f, default(Vector2));
			GUI.DrawTextureWithTexCoords(position, Constants.ImageMap, imageMapCoords);
			GUI.color = color;
		}
	}
}
