/*
 * Immediate-mode GUI drawing helpers for filled rectangles, edge lines and text, to be called from
 * OnGUI. Fills and lines draw one white texture, loaded once into Constants.FILL_TEXTURE by Init
 * and tinted through GUI.color, which each draw method restores afterwards. Text methods resolve a
 * pixel size through GetFontSize and DesignFactory, write it into the shared GUI skin's label
 * style and first custom style, and then measure or draw with those styles. Relative offsets and
 * line rectangles come from GridControl, so relative offsets stay zero until a GridControl
 * instance exists.
 */
using UnityEngine;

public class Graphix : MonoBehaviour
{
	/// <summary>
	/// Static guard, shared by every caller, so the texture is loaded on the first Init call only.
	/// </summary>
	private static bool _init = false;
	
	public static void Init()
	{
		if(_init)
		{
			return;
		}
		
		_init = true;

		// Resources.Load gives null when no asset of that name exists, and the as-cast also yields
		// null for an asset that is not a Texture2D.
		Constants.FILL_TEXTURE = Resources.Load("1x1_white") as Texture2D;
	}
	
	// ##### FILL RECT ##### //
	public static void DrawShadowedRect(Rect _rect , Color _color, Color shadowRight, Color shadowBottom, Color shadowLeft, Color shadowTop, float superAlpha)
	{
		// Zero offsets keep every shadow line flush against the rectangle's edges.
		DrawShadowedRect(_rect , _color, shadowRight, shadowBottom, shadowLeft, shadowTop, superAlpha, new Rect(0,0,0,0));
	}
	public static void DrawShadowedRect(Rect _rect , Color _color, Color shadowRight, Color shadowBottom, Color shadowLeft, Color shadowTop, float superAlpha, Rect shadowOffsets)
	{
		Init();
		
		Color oldColor = GUI.color;
		// Only alpha is scaled: superAlpha 0.5 on a color with alpha 0.8 draws at 0.4 while RGB
		// stays as given.
		GUI.color = new Color(_color.r, _color.g, _color.b, _color.a * superAlpha);
		GUI.DrawTexture(_rect , Constants.FILL_TEXTURE);
		GUI.color = oldColor;
		
		// A red component of exactly -1 marks a side as having no shadow; each side takes its
		// offset from a different field of shadowOffsets: right uses width, bottom height, left x
		// and top y.
		if(shadowRight.r != -1)
		{
			DrawLine(_rect, shadowRight, superAlpha, LinePosition.RIGHT, shadowOffsets.width);
		}
		if(shadowBottom.r != -1)
		{
			DrawLine(_rect, shadowBottom, superAlpha, LinePosition.BOTTOM, shadowOffsets.height);
		}
		if(shadowLeft.r != -1)
		{
			DrawLine(_rect, shadowLeft, superAlpha, LinePosition.LEFT, shadowOffsets.x);
		}
		if(shadowTop.r != -1)
		{
			DrawLine(_rect, shadowTop, superAlpha, LinePosition.TOP, shadowOffsets.y);
		}
	}
	
	public static void DrawRect(Rect _rect , Color _color, float superAlpha)
	{
		Init();
		
		Color oldColor = GUI.color;
		GUI.color = new Color(_color.r, _color.g, _color.b, _color.a * superAlpha);
		GUI.DrawTexture(_rect , Constants.FILL_TEXTURE);
		GUI.color = oldColor;
	}
	// ##### FILL RECT END ##### //

	// ##### TEXT ##### //
	public static void DrawLabel(int dictId , Rect _rect , Color _color , float superAlpha, FontSize fontSize, bool lightTypo = false, float offsetX = 0, float offsetY = 0, bool upperCase = false, float _fontSizePts = -1, int scaleFactor = 1, TextAnchor _align = TextAnchor.UpperLeft, bool offsetsAbsolute = false)
	{
		// Resolves the dictionary id to text through Dict.GetAny, then forwards every other
		// argument unchanged.
		DrawLabel(Dict.GetAny(dictId), _rect, _color , superAlpha, fontSize, lightTypo, offsetX, offsetY, upperCase, _fontSizePts, scaleFactor , _align, offsetsAbsolute);
	}
	
	public static Vector2 GetDimensions(string txt, bool light, int scale, FontSize fontSize, bool upperCase, float fontSizeNum)
	{
		if (upperCase)
		{
			txt = txt.ToUpper();
		}
		
		// Assigns the skin and then overwrites a style's fontSize on it, so the new size stays in
		// effect for later GUI calls that use that style.
		GUI.skin = DesignFactory.GetGUISkin();
		
		int _fontSize = GetFontSize(fontSize, scale , fontSizeNum);
		
		// Light typography measures with the first custom style, otherwise with the label style,
		// the same two styles DrawTextInput draws with.
		if(light)
		{
			GUI.skin.customStyles[0].fontSize = _fontSize;
			return GUI.skin.customStyles[0].CalcSize(new GUIContent(txt));
		}
		else
		{
			GUI.skin.label.fontSize = _fontSize;
			return GUI.skin.label.CalcSize(new GUIContent(txt));
		}
	}
	
	public static float GetExpectedTextHeight(string txt, bool light, int scale, FontSize fontSize, bool upperCase, float fontSizeNum, float width)
	{
		if (upperCase)
		{
			txt = txt.ToUpper();
		}
		
		GUI.skin = DesignFactory.GetGUISkin();
		
		int _fontSize = GetFontSize(fontSize, scale , fontSizeNum);
		
		if(light)
		{
			GUI.skin.customStyles[0].fontSize = _fontSize;
			return GUI.skin.customStyles[0].CalcHeight(new GUIContent(txt) , width);
		}
		else
		{
			GUI.skin.label.fontSize = _fontSize;
			return GUI.skin.label.CalcHeight(new GUIContent(txt) , width);
		}
	}
	
	public static int GetFontSize(FontSize fontSize, int scaleFactor = 1, float _fontSizePts = 0)
	{
		// Stays 0 for any FontSize value not listed below; a GUIStyle fontSize of 0 means the
		// font's default size.
		int _fontSize = 0;
		switch (fontSize)
		{			
			case FontSize.Custom:
				// Only Custom reads _fontSizePts; every other case passes just scaleFactor.
				_fontSize = DesignFactory.GetFontSize(_fontSizePts, scaleFactor);
				break;
			case FontSize.HighscoreCell:
				_fontSize = DesignFactory.GetHighscoreCellFontSize(scaleFactor);
				break;
			case FontSize.Headline:
				_fontSize = DesignFactory.GetHeadlineFontSize(scaleFactor);
				break;
			case FontSize.SubHeadline:
				_fontSize = DesignFactory.GetSubHeadlineFontSize(scaleFactor);
				break;
			case FontSize.Copytext:
				_fontSize = DesignFactory.GetCopytextFontSize(scaleFactor);
				break;
			case FontSize.GameHud:
				_fontSize = DesignFactory.GetGameHudFontSize(scaleFactor);
				break;
			case FontSize.GameHudBig:
				_fontSize = DesignFactory.GetGameHudBigFontSize(scaleFactor);
				break;
			case FontSize.Caption:
				_fontSize = DesignFactory.GetCaptionFontSize(scaleFactor);
				break;
			case FontSize.Sup:
				_fontSize = DesignFactory.GetSupFontSize(scaleFactor);
				break;
			case FontSize.MainButton:
				_fontSize = DesignFactory.GetMainButtonFontSize(scaleFactor);
				break;
			case FontSize.FormButton:
				_fontSize = DesignFactory.GetFormButtonFontSize(scaleFactor);
				break;
			case FontSize.SideButton:
				_fontSize = DesignFactory.GetSideButtonFontSize(scaleFactor);
				break;
		}
		
		return _fontSize;
	}
	
	public static void DrawLabel(string txt , Rect _rect , Color _color , float superAlpha, FontSize fontSize, bool lightTypo = false, float offsetX = 0, float offsetY = 0, bool upperCase = false, float _fontSizePts = -1, int scaleFactor = 1, TextAnchor _align = TextAnchor.UpperLeft, bool offsetsAbsolute = false)
	{
		Init();
		
		// A null text is replaced by the word Null, so a missing string shows up on screen as that
		// word.
		if(txt == null)
		{
			txt = "Null";
		}
		
		if (upperCase)
		{
			txt = txt.ToUpper();
		}
		
		int _fontSize = GetFontSize(fontSize, scaleFactor , _fontSizePts);

		GUI.skin = DesignFactory.GetGUISkin();
		
		// Relative offsets count in grid pattern steps: with a pattern width of 52 px, offsetX 0.5
		// shifts the label 26 px; with offsetsAbsolute the values are taken as pixels.
		float _offsetX = offsetsAbsolute ? offsetX : GridControl.GetPatternColumnWidth() * offsetX;
		float _offsetY = offsetsAbsolute ? offsetY : GridControl.GetPatternColumnHeight() * offsetY;
		Color oldColor = GUI.color;

		// The label style is set on every call and the light style only for light text; both
		// changes remain in the shared skin after the call.
		if(lightTypo)
		{
			GUI.skin.customStyles[0].fontSize = _fontSize;
			GUI.skin.customStyles[0].alignment = _align;
		}
		
		GUI.skin.label.fontSize = _fontSize;
		GUI.skin.label.alignment = _align;

		GUI.color = new Color(_color.r, _color.g, _color.b, _color.a * superAlpha);
		if(lightTypo)
		{
			// Draws with the skin style named GameTime, looked up by that name in the current
			// skin.
			GUI.Label(Utils.clone(_rect, _offsetX, _offsetY , 0 , 0) , txt, "GameTime");
		}
		else
		{
			GUI.Label(Utils.clone(_rect, _offsetX, _offsetY , 0 , 0) , txt);
		}
		GUI.color = oldColor;
	}
	
	/// <summary>
	/// Unlike DrawLabel, offsets here are always relative grid steps, and the edited string is
	/// returned, so the caller must store the result each frame to keep what the user typed.
	/// </summary>
	public static string DrawTextInput(string txt , Rect _rect , Color _color , float superAlpha, FontSize fontSize, bool lightTypo = false, float offsetX = 0, float offsetY = 0, bool upperCase = false, float _fontSizePts = -1, int scaleFactor = 1, TextAnchor _align = TextAnchor.UpperLeft)
	{
		Init();
		
		// A null input comes back as the string Null, which then becomes the field's content.
		if(txt == null)
		{
			txt = "Null";
		}
		
		if (upperCase)
		{
			txt = txt.ToUpper();
		}
		
		int _fontSize = GetFontSize(fontSize, scaleFactor , _fontSizePts);
		
		GUI.skin = DesignFactory.GetGUISkin();
		
		float _offsetX = GridControl.GetPatternColumnWidth() * offsetX;
		float _offsetY = GridControl.GetPatternColumnHeight() * offsetY;
		Color oldColor = GUI.color;
		
		if(lightTypo)
		{
			GUI.skin.customStyles[0].fontSize = _fontSize;
			GUI.skin.customStyles[0].alignment = _align;
		}
		
		GUI.skin.label.fontSize = _fontSize;
		GUI.skin.label.alignment = _align;
		
		GUI.color = new Color(_color.r, _color.g, _color.b, _color.a * superAlpha);
		txt = GUI.TextField(Utils.clone(_rect, _offsetX, _offsetY , 0 , 0) , txt, lightTypo ? GUI.skin.customStyles[0] : GUI.skin.label);
		GUI.color = oldColor;
		return txt;
	}
	// ##### TEXT END ##### //
	
	// ##### LINES ##### //
	public static void DrawLine(Rect rect, Color _color , float superAlpha, LinePosition pos, float offset = 0)
	{
		Rect overridingRect;
		
		// Each case builds a one-pixel strip along one edge: TOP and LEFT sit one pixel outside
		// the rectangle and BOTTOM and RIGHT start just past it, so the line never covers the
		// fill. Example: rect (10,20,100,50) with BOTTOM and offset 0 gives Rect(10,70,100,1); a
		// nonzero offset moves the strip perpendicular to its edge.
		switch(pos)
		{
			case LinePosition.BOTTOM:
				overridingRect = GridControl.GetAbsCellLineFromCoords(new Vector2(rect.x, rect.y + rect.height + offset), new Vector2(rect.x + rect.width , rect.y + rect.height + offset));
				break;
			case LinePosition.TOP:
				overridingRect = GridControl.GetAbsCellLineFromCoords(new Vector2(rect.x, rect.y -1  + offset), new Vector2(rect.x + rect.width , rect.y -1  + offset));
				break;
			case LinePosition.LEFT:
				overridingRect = GridControl.GetAbsCellLineFromCoords(new Vector2(rect.x -1 + offset, rect.y), new Vector2(rect.x -1 + offset, rect.y + rect.height));
				break;
			case LinePosition.RIGHT:
				overridingRect = GridControl.GetAbsCellLineFromCoords(new Vector2(rect.x + rect.width + offset, rect.y), new Vector2(rect.x + rect.width + offset, rect.y + rect.height));
				break;
			default:
				// An unknown position yields an empty rectangle, so DrawRect paints nothing
				// visible.
				overridingRect = new Rect(0 , 0, 0, 0);
				break;
		}

		DrawRect( overridingRect, _color, superAlpha);
		return;
	}
	// ##### LINES END ##### //
}
