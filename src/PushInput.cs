/*
 * A text field for the immediate-mode GUI that fades with its PushComponent state. It shows
 * defaultText as a placeholder while empty and unfocused, and uses error, set by validate, to tint
 * its background red until text is entered.
 */
using UnityEngine;

public class PushInput : PushComponent
{
	public string inputText = string.Empty;
	public string defaultText = string.Empty;
	public string controlId = string.Empty;
	public int limit = -1;
	private bool focused;
	private bool error;

	public void Draw (Rect _rect, Color _color, FontSize fontSize, bool lightTypo = false, float offsetX = 0f, float offsetY = 0, bool upperCase = false,
                           float _fontSizePts = -1f, int scaleFactor = 1, TextAnchor _align = TextAnchor.UpperLeft)
	{
		performOffsets (Equations.QuartEaseOut);
		// Naming the next control lets focus be detected by comparing GUI.GetNameOfFocusedControl
		// with controlId.
		GUI.SetNextControlName (controlId);
		
		if (!TouchScreenKeyboard.visible && focused) {
			GUI.SetNextControlName (string.Empty);
			focused = false;
		}
		
		if (GUI.GetNameOfFocusedControl () == controlId) {	
			if (!focused) {
				focused = true;
				
			}
		} else {
			focused = false;
		}
		
		if (error && inputText != string.Empty) {
			error = false;
		}

		if (error) {
			Graphix.DrawRect (frame, new Color (1f, 0f, 0f, 0.2f), a);
		} else {
			Graphix.DrawRect (frame, new Color (0f, 0f, 0f, 0.5f), a);
		}
			
		if (!focused && inputText == string.Empty) {
			Graphix.DrawLabel (defaultText, Utils.clone (_rect, absOffset.x + _rect.height * 0.1f, _rect.height * 0.2f, 0f, 0f), _color, a, fontSize,
                                            lightTypo, offsetX, offsetY, upperCase, _fontSizePts, scaleFactor, _align);
		}
		if (a > 0) {
			// The field is drawn only while a is above 0; the offsets passed with its rect scale
			// with the rect height, so a rect 40 high passes 4 and 8.
			inputText = Graphix.DrawTextInput (inputText, Utils.clone (_rect, absOffset.x + _rect.height * 0.1f, _rect.height * 0.2f, 0f, 0f), _color, a, fontSize, 
                                               lightTypo, offsetX, offsetY, upperCase, _fontSizePts, scaleFactor, _align);
			
		}
	}
	
	public bool validate (bool highlight)
	{
		// Empty text is invalid; with highlight set it also raises error, which Draw clears as
		// soon as text appears.
		if (inputText == string.Empty && highlight) {
			error = true;
		}
		return inputText != string.Empty;
	}
	
	public string GetText ()
	{
		return inputText;
	}
}
