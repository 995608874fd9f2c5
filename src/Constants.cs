using UnityEngine;

/// <summary>
/// Shared colours and textures of the GUI. The planes are translucent dark fills under white
/// text; GREEN marks the player's own row and a pressed control. FILL_TEXTURE (Graphix.Init) and
/// ImageMap (PushImage, PushToggleButton) are loaded by their users on first need.
/// </summary>
public class Constants
{
	public static Color TEXTCOLOR_WHITE			= new Color(1f, 1f, 1f, 1f);
	public static Color TEXTCOLOR_GREEN			= new Color(0.55f, 0.85f, 0.1f, 1f);
	public static Color TEXTCOLOR_LIGHTGRAY		= new Color(0.75f, 0.75f, 0.75f, 1f);
	public static Color TEXTCOLOR_RED			= new Color(0.9f, 0.15f, 0.1f, 1f);

	public static Color PLANE_LIGHTER_PLANE		= new Color(0f, 0f, 0f, 0.4f);
	public static Color PLANE_DARK_PLANE		= new Color(0f, 0f, 0f, 0.6f);
	public static Color PLANE_DARKER_PLANE		= new Color(0f, 0f, 0f, 0.8f);

	public static Color PLANE_LIGHT_SHADOW		= new Color(0.4f, 0.4f, 0.4f, 0.5f);
	public static Color PLANE_DARKLIGHT_SHADOW	= new Color(0.25f, 0.25f, 0.25f, 0.5f);
	public static Color PLANE_DARK_SHADOW		= new Color(0f, 0f, 0f, 0.5f);
	public static Color PLANE_DARKER_SHADOW		= new Color(0f, 0f, 0f, 0.7f);

	public static Texture2D FILL_TEXTURE;
	public static Texture2D ImageMap;
}
