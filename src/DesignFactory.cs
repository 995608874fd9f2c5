/*
 * Central style source for the legacy Unity GUI. A scene instance registers itself in Awake, and
 * every static member then reads through me. Font sizes are scaled from GridControl's column
 * width, so text grows with the layout grid. The colour getters hand out the inspector-editable
 * icon colours and the fixed link and rank colours. The Create methods build GUITexture,
 * NaviButton and GUIText objects and parent them under a caller's transform. Static calls that
 * touch me need an instance's Awake to have run first.
 */
using UnityEngine;

public class DesignFactory : MonoBehaviour
{
	public GUISkin guiSkin=null;

	private GUIText normFontRef=null;
	private GUIText mediFontRef=null;
	private GUIText slimFontRef=null;
	private GUIText boldFontRef=null;
	private GUIText italFontRef=null;
	
	private NaviButton naviButtonRef=null;
	private GUITexture UniImage=null;
	
	/// <summary>
	/// Set in Awake, and a later instance's Awake overwrites it. Static members that read it throw
	/// a NullReferenceException if no instance has awoken yet.
	/// </summary>
	private static DesignFactory me;

	private Color RankNormColor = Color.white;
	private Color LinkNormColor = Color.white;
	private Color LinkOverColor = Color.grey;
	private Color LinkPressColor = Color.red;
	private Color LinkReleaseColor = Color.cyan;

	/// <summary>
	/// These four are public, so they can be tuned in the inspector, unlike the private link and
	/// rank colours above.
	/// </summary>
	public Color IconNormColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	public Color IconOverColor = new Color(0.2f, 0.2f, 0.2f, 0.5f);
	public Color IconPressColor = new Color(0.5f, 0.0f, 0.0f, 0.5f);
	public Color IconReleaseColor = new Color(0.0f, 0.5f, 0.5f, 0.5f);

	void Awake()
	{
		me = this;
	}
	
	public static GUISkin GetGUISkin()
	{
		return me.guiSkin;
	}


	/// <summary>
	/// Takes a percentage of the grid column width, multiplies by _rows and floors to whole points.
	/// With a column width of 100, _size 23 and _rows 2 give floor(100 * 0.23 * 2) = 46. The named
	/// getters below use the same formula with a fixed fraction in place of _size * 0.01.
	/// </summary>
	public static int GetFontSize(float _size, float _rows = 1)
	{
		return Mathf.FloorToInt( GridControl.GetColumnWidth() * (_size* 0.01f) * _rows );
	}

	public static int GetHighscoreCellFontSize(float _rows = 1)
	{
		return Mathf.FloorToInt( GridControl.GetColumnWidth() * 0.37f * _rows );
	}
	
	public static int GetHeadlineFontSize(float _rows = 1)
	{
		return Mathf.FloorToInt( GridControl.GetColumnWidth() * 0.23f * _rows );
	}
	
	public static int GetSubHeadlineFontSize(int _rows = 1)
	{
		return Mathf.FloorToInt( GridControl.GetColumnWidth() * 0.18f * _rows );
	}
	
	public static int GetCopytextFontSize(int _rows = 1)
	{
		return Mathf.FloorToInt( GridControl.GetColumnWidth() * 0.18f * _rows );
	}
	
	public static int GetDebugtextFontSize(int _rows = 1)
	{
		return Mathf.FloorToInt( GridControl.GetColumnWidth() * 0.11f * _rows );
	}
	
	public static int GetGameHudFontSize(int _rows = 1)
	{
		return Mathf.FloorToInt( GridControl.GetColumnWidth() * 0.14f * _rows );
	}
	
	public static int GetGameHudBigFontSize(int _rows = 1)
	{
		return Mathf.FloorToInt( GridControl.GetColumnWidth() * 0.28f * _rows );
	}
	
	public static int GetCaptionFontSize(int _rows = 1)
	{
		return Mathf.FloorToInt( GridControl.GetColumnWidth() * 0.11f * _rows );
	}
	
	public static int GetSupFontSize(int _rows = 1)
	{
		return Mathf.FloorToInt( GridControl.GetColumnWidth() * 0.14f * _rows );
	}
	
	
	public static int GetMainButtonFontSize(int _rows = 1)
	{
		return Mathf.FloorToInt( GridControl.GetColumnWidth() * 0.14f * _rows );
	}
	
	public static int GetFormButtonFontSize(int _rows = 1)
	{
		return Mathf.FloorToInt( GridControl.GetColumnWidth() * 0.11f * _rows );
	}
	
	public static int GetSideButtonFontSize(int _rows = 1)
	{
		return Mathf.FloorToInt( GridControl.GetColumnWidth() * 0.14f * _rows );
	}

	public static int GetBadgeFontSize(int _rows = 1)
	{
		return Mathf.FloorToInt( GridControl.GetColumnWidth() * 0.14f * _rows );
	}
	
	/// <summary>
	/// Based on the column height rather than the width: 70 percent of it, floored, so a height of
	/// 50 gives 35.
	/// </summary>
	public static int GetNaviButtonTypeMargin(int _rows = 1)
	{
		return Mathf.FloorToInt( GridControl.GetColumnHeight() * 0.7f );
	}
	
	
	public static GUITexture CreateUniImage(Transform container)
	{
		return CreateUniImage(container, "1x1white");
	}
	
	/// <summary>
	/// Builds a hidden full-screen image. Zero local scale lets pixelInset alone set the size, and
	/// the inset is centred on the viewport middle at (0.5, 0.5). The inset spans the screen size
	/// measured at creation time. Alpha 0 together with enabled false keeps the image invisible
	/// until the caller enables it and raises the alpha.
	/// </summary>
	public static GUITexture CreateUniImage(Transform container, string resourcePath)
	{
		GameObject newGo = new GameObject(string.Empty);

		GUITexture availableUniImage = newGo.AddComponent(typeof(GUITexture)) as GUITexture;
		availableUniImage.transform.name = "ResourceImage";
		availableUniImage.transform.parent = container;
		availableUniImage.transform.localScale = new Vector3(0,0,1);
		// Resources.Load returns null when nothing exists at the path, and the as cast also yields
		// null for a non-texture asset; either way the image has no texture.
		availableUniImage.texture = Resources.Load(resourcePath) as Texture2D;
		availableUniImage.color = new Color32(128, 128, 128, 0); //NOTE: Initial alpha is 0
		availableUniImage.transform.position = new Vector3(0.5f, 0.5f, -10);
		availableUniImage.pixelInset = new Rect( -Screen.width/2, -Screen.height/2, Screen.width, Screen.height );
		availableUniImage.enabled = false;
		
		return availableUniImage;
	}
	
	
	
	/// <summary>
	/// Only creates and parents the component; any further setup of the button is left to the
	/// caller.
	/// </summary>
	public static NaviButton CreateNaviButton(Transform container)
	{
		GameObject navigGo = new GameObject("NaviButton");
		NaviButton navigation = navigGo.AddComponent(typeof(NaviButton)) as NaviButton;
		
		navigation.transform.parent = container;
		
		return navigation;
	}

	/// <summary>
	/// Clones the template GUIText so each line inherits its font and style settings, then parents
	/// the copy under container.
	/// </summary>
	public static GUIText CreateNormType(Transform container)
	{
		GUIText newLine = Instantiate(me.normFontRef) as GUIText;
		newLine.transform.parent = container;
		return newLine;
	}
	
	public static GUIText CreateBoldType(Transform container)
	{
		GUIText newLine = Instantiate(me.boldFontRef) as GUIText;
		newLine.transform.parent = container;
		return newLine;
	}
	
	public static GUIText CreateItalType(Transform container)
	{
		GUIText newLine = Instantiate(me.italFontRef) as GUIText;
		newLine.transform.parent = container;
		return newLine;
	}


	//==========================================================================

	public static Color GetIconNormColor()
	{
		return me.IconNormColor;
	}

	public static Color GetIconOverColor()
	{
		return me.IconOverColor;
	}

	public static Color GetIconPressColor()
	{
		return me.IconPressColor;
	}

	public static Color GetIconReleaseColor()
	{
		return me.IconReleaseColor;
	}


	public static Color GetLinkNormColor()
	{
		return me.LinkNormColor;
	}

	public static Color GetLinkOverColor()
	{
		return me.LinkOverColor;
	}

	public static Color GetLinkPressColor()
	{
		return me.LinkPressColor;
	}

	public static Color GetLinkReleaseColor()
	{
		return me.LinkReleaseColor;
	}

	public static Color GetRankNormColor()
	{
		return me.RankNormColor;
	}
}
