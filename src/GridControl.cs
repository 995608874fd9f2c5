/*
 * Lays out a resolution-dependent grid of columns and rows and converts cell coordinates into
 * screen pixel rectangles for GUI code. Awake stores the instance in a static field that the
 * static helpers read, and Init picks a Device preset by exact screen size, copies its columns,
 * rows, gaps and margins into the public fields and calls RebuildGrid. RebuildGrid derives cell
 * height from screen height and cell width from aspect, recentres the grid horizontally and raises
 * OnGridChangeEvent. Update rebuilds whenever a sum of the layout inputs changes, tracks mouse
 * movement and toggles two debug overlays drawn in OnGUI.
 */
using System;
using UnityEngine;

public class GridControl : MonoBehaviour
{
	/// <summary>
	/// These defaults are replaced by the chosen Device in Init, and MarginLeft and MarginRight are
	/// rewritten again by RebuildGrid to centre the grid.
	/// </summary>
	public int NumColumns = 7;
	public int NumRows = 12;
	public int GapX = 8;
	public int GapY = 8;
	public int MarginLeft = 32;
	public int MarginRight = 32;
	public int MarginTop = 32;
	public int MarginBottom = 64;

	private int contentWidth = 0;
	private int contentHeight = 0;

	/// <summary>
	/// Cell size in fractional pixels, set only by RebuildGrid; the rectangle helpers floor the
	/// edges they derive from it.
	/// </summary>
	private float columnWidth;
	private float columnHeight;

	public string device = string.Empty;
	public bool isStandalone;
	/// <summary>
	/// Toggled with the G and V keys in Update; both overlays are drawn in OnGUI.
	/// </summary>
	public bool gridIsVisible = false;
	public bool draw9Screens = true;
	/// <summary>
	/// Built by RebuildGrid from the margins in effect before it recentres the grid, so its x can
	/// differ from the final MarginLeft.
	/// </summary>
	public Rect ContentRect = new Rect(0 , 0, 0, 0);

	/// <summary>
	/// Set in Awake; static helpers that read it without a null check throw until an instance has
	/// woken.
	/// </summary>
	private static GridControl me;
	/// <summary>
	/// Last layout sum seen by Update; starting at 0 makes the first frame rebuild once.
	/// </summary>
	private float checkSum = 0;
	private Device currentDevice;
	public string currentDeviceID;

	/// <summary>
	/// Device arguments are name, columns, rows, gapX, gapY, width, height, then left, right, top
	/// and bottom margins; width and height are only shown in the status text.
	/// </summary>
	private Device defaultDevice = new Device(
										"default",
										8,
										21,
										2,
										2,
										800,
										600,
										192,
										192,
										0,
										0
										);
	
	private Device iPhone3G = new Device(
										"iPhone3G",
										8,
										21,
										2,
										2,
										480,
										320,
										4,
										4,
										4,
										4
										);

	private Device iPhone3GS = new Device(
										"iPhone3GS",
										8,
										21,
										2,
										2,
										480,
										320,
										0,
										0,
										0,
										0
										
										);

	private Device iPhone4 = new Device(
									"iPhone4",	// devicename
									8,			// numColumns
									21,			// numRows
									2,			// gapX
									2,			// gapY
									960,		// width		// aspect total
									640,		// height		// aspect total	
									0,			// marginleft
									0,			// marginRight
									0,			// marginTop
									0			// marginBottom
									);

	private Device iPhone4S = new Device(
									"iPhone4S",	// devicename
									8,			// numColumns
									21,			// numRows
									2,			// gapX
									2,			// gapY
									960,		// width		// aspect total
									640,		// height		// aspect total	
									0,			// marginleft
									0,			// marginRight
									0,			// marginTop
									0			// marginBottom
									);
									
	private Device iPhoneUnknown = new Device(
									"iPhoneUnknown",	// devicename
									8,			// numColumns
									21,			// numRows
									2,			// gapX
									2,			// gapY
									960,		// width		// aspect total
									640,		// height		// aspect total	
									0,			// marginleft
									0,			// marginRight
									0,			// marginTop
									0			// marginBottom
									);

	private Device iPhone5 = new Device(
									"iPhone5",	// devicename
									8,			// numColumns
									21,			// numRows
									2,			// gapX
									2,			// gapY
									1136,		 // width		// aspect total
									640,		 // height		// aspect total	
									0,			// marginleft
									0,			// marginRight
									0,			// marginTop
									0			// marginBottom
								
									);

	private Device iPad1Gen = new Device(
									"iPad1Gen",
									8,
									33,
									2,
									2,
									1024,
									768,
									192,
									192,
									0,
									0
									);
	
	private Device iPad2Gen = new Device(
									"iPad2Gen",
									8,
									33,
									2,
									2,
									1024,
									768,
									192,
									192,
									0,
									0
									);
	
	private Device iPad3Gen = new Device(
									"iPad3Gen",
									8,
									33,
									2,
									2,
									2048,
									1536,
									384,
									384,
									0,
									0
									);
	
	private Device iPad4Gen = new Device(
									"iPad4Gen",
									8,
									33,
									2,
									2,
									2048,
									1536,
									384,
									384,
									0,
									0
									);

	private Device iPadMini1Gen = new Device(
								"iPadMini1Gen",
								8,
								33,
								2,
								2,
								2048,
								1536,
								384,
								384,
								0,
								0
								);

	private Device microSite = new Device(
									"webMicroSite",	// devicename
									8,			// numColumns
									21,			// numRows
									2,			// gapX
									2,			// gapY
									980,		// width		// aspect total
									552,		// height		// aspect total	
									128,			// marginleft
									128,			// marginRight
									0,			// marginTop
									0			// marginBottom
									);

	private Device faceBook = new Device(
									"webFacebook",	// devicename
									8,			// numColumns
									21,			// numRows
									2,			// gapX
									2,			// gapY
									851,		// width		// aspect total
									450,		// height		// aspect total	
									192,			// marginleft
									192,			// marginRight
									0,			// marginTop
									0			// marginBottom
									);

	private Device AndroidWVGA = new Device(
									"androidGalaxy",	// devicename ( GalaxyAc )
									8,			// numColumns
									21,			// numRows
									2,			// gapX
									2,			// gapY
									800,		// width		// aspect total
									480,		// height		// aspect total	
									82,			// marginleft	62 + 20 (statusBar left) = 82
									82,			// marginRight
									0,			// marginTop
									0			// marginBottom
									);

	private Device AndroidFWVGA = new Device(
									"androidFWVGA",	// devicename	( HTC One X )
									8,			// numColumns
									21,			// numRows
									2,			// gapX
									2,			// gapY
									854,		// width		// aspect total
									480,		// height		// aspect total	
									110,		// marginleft
									110,		// marginRight
									0,			// marginTop
									0			// marginBottom
									);

	private Device AndroidWXGA = new Device(
									"androidWXGA",	// devicename	( Nexus 7 / Galaxy Tab )
									8,			// numColumns
									24,			// numRows
									2,			// gapX
									2,			// gapY
									1280,		// width		// aspect total
									800,		// height		// aspect total	
									0,			// marginleft
									0,			// marginRight
									0,			// marginTop
									0			// marginBottom
									);

	private Device WinFullHD = new Device(
									"FullHD",	// devicename
									8,			// numColumns
									20,			// numRows
									2,			// gapX
									2,			// gapY
									1920,		// width		// aspect total
									1080,		// height		// aspect total	
									320,		// marginleft
									320,		// marginRight
									0,			// marginTop
									0			// marginBottom
									);

	private Device WinHalfHD = new Device(
									"HalfHD",	// devicename
									8,			// numColumns
									20,			// numRows
									2,			// gapX
									2,			// gapY
									960,		// width		// aspect total
									540,		// height		// aspect total	
									160,		// marginleft
									160,		// marginRight
									0,			// marginTop
									0			// marginBottom
									);

	public static bool isMobile = false;
	public static bool isTablet = false;
	public static bool isWebplayer = false;
	public static bool isAndroid = false;
	public static bool isIOS = false;
	/// <summary>
	/// Screen-space mouse position from the last Update and its change since the previous frame, in
	/// pixels.
	/// </summary>
	public static Vector3 mousePosition = Vector3.zero;
	public static Vector3 mouseDelta = Vector3.zero;

	/// <summary>
	/// Width-to-height ratio of one cell; RebuildGrid multiplies the cell height by it to get the
	/// cell width.
	/// </summary>
	public float aspect = 16/9f;
	private Texture2D uniTex;


	public static Vector2 GetCenter()
	{
		// Integer division, so an odd width such as 801 gives a centre x of 400.
		return new Vector2(Screen.width/2, Screen.height/2);
	}

	public string getDeviceName()
	{
		return currentDevice.deviceName;
	}

	void Awake()
	{
		// Sets the static instance before Init, so OnGridChangeEvent handlers run by the first
		// rebuild can already use the static helpers.
		GridControl.me = this;
		uniTex = Resources.Load("1x1_white") as Texture2D;
		Init();
	}

	public static GridControl GetInstance()
	{
		return me;
	}

	void Start()
	{
		// Runs Init a second time after Awake, resetting every layout field from the preset and
		// rebuilding again.
		Init();
	}

	public static Action OnGridChangeEvent;

	void Init()
	{
		// The default preset stays unless the screen exactly matches one of the three resolutions
		// checked below.
		currentDevice = defaultDevice;

		isAndroid = true;
		if(Screen.width == 800 && Screen.height == 480)
		{
			currentDevice = AndroidWVGA;
		}
		if(Screen.width == 854 && Screen.height == 480)
		{
			currentDevice = AndroidFWVGA;
		}
		if(Screen.width == 1280 && Screen.height == 800)
		{
			currentDevice = AndroidWXGA;
		}

		// Copies the preset's platform flags into statics so other code can read them without the
		// instance.
		isMobile = currentDevice.isMobile;
		isTablet = currentDevice.isTablet;
		isIOS = currentDevice.isIOS;
		isAndroid = currentDevice.isAndroid;
		NumColumns 		= currentDevice.NumColumns;
		NumRows 		= currentDevice.NumRows;
		MarginLeft 		= currentDevice.MarginLeft;
		MarginRight 	= currentDevice.MarginRight;
		MarginTop 		= currentDevice.MarginTop;
		MarginBottom 	= currentDevice.MarginBottom;
		GapX 			= currentDevice.GapX;
		GapY 			= currentDevice.GapY;

		StatusControl.SetText( currentDevice.deviceName + " : " + currentDevice.width + " / " + currentDevice.height);

		currentDeviceID = currentDevice.deviceName;

		RebuildGrid();
	}

	void Update()
	{
		// Delta is taken before the position is overwritten, so it holds this frame's movement;
		// moving from (100,50) to (110,45) gives (10,-5).
		mouseDelta = Input.mousePosition - mousePosition;
		mousePosition = Input.mousePosition;
		// RebuildGrid rewrites MarginLeft and MarginRight, so the sum changes once more and the
		// next frame rebuilds again; the margins then come out the same, so the sum settles.
		if(checkSum != GetCheckSum())
		{
			checkSum = GetCheckSum();
			RebuildGrid();
		}
		if(Input.GetKeyUp(KeyCode.G))
		{
			gridIsVisible = !gridIsVisible;
		}
		if(Input.GetKeyUp(KeyCode.V))
		{
			draw9Screens = !draw9Screens;
		}
	}

	void OnGUI() {
		if(gridIsVisible)
		{
			Color col = Color.red;
			// Cells are tinted red at 10% opacity and shrunk by half a gap on each side, so the
			// gaps between cells stay visible.
			col.a = 1 / 10f;
			GUI.color = col;
			for(int i = 0; i < NumRows; i++)
			{
				for(int j = 0; j < NumColumns; j++)
				{
					Rect cellRect = GetAbsCellRect(new Rect(j, i, 1, 1));
					cellRect.x += GapX / 2;
					cellRect.y += GapY / 2;
					cellRect.width -= GapX;
					cellRect.height -= GapY;
					GUI.DrawTexture(cellRect, uniTex);
				}
			}
		}

		if(draw9Screens)
		{
			Color col = Color.black;
			col.a = 1f;
			GUI.color = col;

			// Four crosses at the screen's thirds mark a 3 by 3 layout, each arm 1280 px long and
			// centred on its point; Screen.width / 3 is integer division, so 800 gives 266.
			float len = 1280;

			drawCross(new Vector3(Screen.width / 3 * 1, Screen.height / 3 * 1, 0), (int)len, col);
			drawCross(new Vector3(Screen.width / 3 * 2, Screen.height / 3 * 1, 0), (int)len, col);
			drawCross(new Vector3(Screen.width / 3 * 1, Screen.height / 3 * 2, 0), (int)len, col);
			drawCross(new Vector3(Screen.width / 3 * 2, Screen.height / 3 * 2, 0), (int)len, col);
		}

	}

	private void drawCross(Vector3 pos, int len, Color col)
	{
		int strength = 4;

		// Both bars are centred on pos: one len wide and 4 px tall, the other 4 px wide and len
		// tall; len / 2 and strength / 2 are integer divisions.
		GUI.DrawTexture(new Rect(pos.x - len / 2, pos.y - strength / 2, len, strength), uniTex);
		GUI.DrawTexture(new Rect(pos.x - strength / 2, pos.y - len / 2, strength, len), uniTex);
	}

	private void drawMemory(float f)
	{
		// Draws black bars f times the screen width long, one 1 px tall a third of the way down
		// and one 2 px tall along the top.
		GUI.color = Color.black;
		GUI.DrawTexture(new Rect( 0 ,Screen.height / 3, Screen.width * f ,1), uniTex);
		GUI.DrawTexture(new Rect( 0 ,0, Screen.width * f ,2), uniTex);
	}

	public static void GarbageBand()
	{
		// Forces a full collection of all generations, blocking the calling thread until it
		// finishes.
		GC.Collect();
	}

	public static int GetColumnWidth()
	{
		// Returns 0 before any instance exists; the fractional width is truncated, so 37.25
		// becomes 37.
		if(me == null)
			return 0;

		return (int)me.columnWidth;
	}

	public static int GetColumnHeight()
	{
		if(me == null)
			return 0;

		return (int)me.columnHeight;
	}

	/// <summary>
	/// Same edge arithmetic as GetAbsCellRect, but edges are floored to ints and the result is
	/// divided by the screen size to give fractions of the screen; negative x or y are not wrapped
	/// here.
	/// </summary>
	public static Rect GetUniCellRect(int x, int y, int w, int h)
	{
		int left = Mathf.FloorToInt(me.MarginLeft + x * (me.columnWidth + me.GapX));
		int right = Mathf.FloorToInt(left + me.columnWidth * w + me.GapX * (w - 1));
		int top = Mathf.FloorToInt(me.MarginBottom + y * (me.columnHeight + me.GapY));
		int bottom = Mathf.FloorToInt(top + me.columnHeight * h + me.GapY * (h - 1));
		return new Rect() {
			x = GetUX(left - me.GapX / 2),
			y = GetUY(top - me.GapY / 2),
			width = GetUX(right - left + me.GapX),
			height = GetUY(bottom - top + me.GapY)
		};
	}

	public static Rect GetFullGridRect()
	{
		return GetAbsCellRect(0,0, me.NumColumns, me.NumRows, false);
	}

	public static Rect GetGuiCellRect(Rect r)
	{
		// Flips the row axis so r.y counts from the other end: with 21 rows, r.y 0 and height 2
		// map to row 19, covering the last two rows.
		return GetAbsCellRect(r.x, me.NumRows - r.height - r.y, r.width, r.height, false);
	}
	public static Rect GetGuiCellRect(Rect r, bool _overshoot)
	{
		return GetAbsCellRect(r.x, me.NumRows - r.height - r.y, r.width, r.height, _overshoot);
	}
	
	public static Rect GetAbsCellRect(Rect r)
	{
		return GetAbsCellRect(r.x, r.y, r.width, r.height, false);
	}
	public static Rect GetAbsCellRect(Rect r, bool _overshoot)
	{
		return GetAbsCellRect(r.x, r.y, r.width, r.height, _overshoot);
	}
	
	public static Rect GetAbsCellRectOS(Rect r, bool _overshoot)
	{
		return GetAbsCellRect(r.x, r.y, r.width, r.height, _overshoot);
	}
	
	public static Rect GetAbsCellRect(float x, float y, float w, float h)
	{
		return GetAbsCellRect(x, y, w, h, false);
	}
	
	/// <summary>
	/// Builds a one-pixel strip between two pixel points, rounded to whole pixels: horizontal with
	/// width p2.x - p1.x when the x values differ, otherwise vertical with height p2.y - p1.y;
	/// points given right to left give a negative width.
	/// </summary>
	public static Rect GetAbsCellLineFromCoords(Vector2 p1, Vector2 p2)
	{
		if(p1.x != p2.x)
		{
			return new Rect(Mathf.Round(p1.x) , Mathf.Round(p1.y) , Mathf.Round(p2.x - p1.x) , 1);
		}
		return new Rect(Mathf.Round(p1.x) , Mathf.Round(p1.y) , 1 , Mathf.Round(p2.y - p1.y) );
	}
	
	/// <summary>
	/// Same horizontal-or-vertical choice but in cell units, so the strip is one cell thick rather
	/// than one pixel.
	/// </summary>
	public static Rect GetAbsCellLine(Vector2 p1, Vector2 p2)
	{
		if(p1.x != p2.x)
		{
			return GetAbsCellRect(p1.x , p1.y , p2.x - p1.x , 1);
		}
		return GetAbsCellRect(p1.x , p1.y , 1 , p2.y - p1.y);
	}
	
	/// <summary>
	/// Pixel step from one row to the next, measured between two neighbouring cells, so it is
	/// columnHeight plus GapY after flooring; Graphix scales relative offsets by this and the width
	/// version.
	/// </summary>
	public static int GetPatternColumnHeight()
	{
		if(me == null)
			return 0;

		return (int) (GetAbsCellRect(1,2,1,1).y - GetAbsCellRect(1,1,1,1).y);
	}
	
	public static int GetPatternColumnWidth()
	{
		if(me == null)
			return 0;
		
		return (int) (GetAbsCellRect(2,1,1,1).x - GetAbsCellRect(1,1,1,1).x);
	}
	
	/// <summary>
	/// Negative x or y count back from the end unless _overshoot is set: with 8 columns, x -1
	/// becomes 7. Edges are floored to whole pixels and the rect is widened by half a gap on every
	/// side, so neighbouring cells touch. Example with MarginLeft 100, columnWidth 50, GapX 2, x 1,
	/// w 2: left 152, right 254, giving x 151 and width 104. Rows are placed MarginBottom below the
	/// top of the screen.
	/// </summary>
	public static Rect GetAbsCellRect(float x, float y, float w, float h, bool _overshoot)
	{
		if(x < 0 && !_overshoot)
			x = GetNumColumns()+x;
		if(y < 0 && !_overshoot)
			y = GetNumRows()+y;
		float left = Mathf.FloorToInt(me.MarginLeft + x * (me.columnWidth + me.GapX));
		float right = Mathf.FloorToInt( left + ( me.columnWidth * w ) + ( me.GapX * (w -1 ) ) );
		float top = Mathf.FloorToInt(me.MarginBottom + y * (me.columnHeight + me.GapY));
		float bottom = Mathf.FloorToInt( top + ( me.columnHeight * h ) + ( me.GapY * (h - 1) ) );
		return new Rect() {
			x = ( left ) - me.GapX / 2,
			y = ( top ) - me.GapY / 2,
			width = right - left + me.GapX,
			height = bottom - top + me.GapY
		};
	}
	
	public static int GetNumRows()
	{
		return me.NumRows;
	}
	
	public static int GetNumColumns()
	{
		return me.NumColumns;
	}

	private float GetCheckSum()
	{
		// Adds every layout input into one number, with screen width counted twice, so Update can
		// detect a change with a single comparison.
		return NumColumns + NumRows + GapX + GapY + MarginLeft + MarginRight + MarginTop + MarginBottom + Screen.width * 2 + Screen.height + aspect;
	}

	private void RebuildGrid()
	{
		// Content area inside the current margins; on an 800x480 screen with zero vertical
		// margins, contentHeight is 480.
		contentWidth = Screen.width - MarginLeft - MarginRight;
		contentHeight = Screen.height - MarginTop - MarginBottom;

		ContentRect = new Rect(MarginLeft, MarginTop, contentWidth, contentHeight);
		// The height fills the content height minus the gaps between rows, and the last assignment
		// sets columnWidth to columnHeight * aspect. On 800x480 with 21 rows and GapY 2: (480 -
		// 40) / 21 ≈ 20.95, and with aspect 16/9 the width is ≈ 37.25.
		columnWidth = (float)(contentWidth - GapX * (NumColumns - 1)) / (float)NumColumns;
		columnHeight = (float)(contentHeight - GapY * (NumRows - 1)) / (float)NumRows;
		columnWidth = columnHeight * 3 + GapY * 2;
		columnWidth = columnHeight * aspect;
		// Recentres horizontally: 8 columns of 37.25 px plus 7 gaps of 2 floor to 311, so both
		// margins become (800 - 311) / 2 = 244 by integer division.
		MarginLeft = MarginRight = (int)(Screen.width - Mathf.FloorToInt(columnWidth * NumColumns + GapX * (NumColumns - 1))) / 2;

		// Subscribers run after every rebuild, including the two startup rebuilds from Awake and
		// Start.
		if(OnGridChangeEvent != null)
		{
			OnGridChangeEvent();
		}
	}

	/// <summary>
	/// Platform flags come from substrings of the name, which IndexOf matches case-sensitively;
	/// androidGalaxy sets isAndroid and so isMobile, and iPad3Gen sets isIOS, isTablet and
	/// isMobile.
	/// </summary>
	private struct Device
	{
		public int width;
		public int height;
		public string deviceName;
		public bool isMobile;
		public bool isTablet;
		public bool isWebplayer;
		public bool isAndroid;
		public bool isIOS;

		public int NumColumns;
		public int NumRows;
		public int MarginLeft;
		public int MarginRight;
		public int MarginTop;
		public int MarginBottom;
		public int GapX;
		public int GapY;
		public Device(string _deviceName,
									int _numColumns,
									int _numRows,
									int _gapX,
									int _gapY,
									int _width,
									int _height,
									int _marginLeft,
									int _marginRight,
									int _marginTop,
									int _marginBottom
									)
		{
			deviceName = _deviceName;
			isAndroid = (deviceName.IndexOf("android") != -1);
			isIOS = (deviceName.IndexOf("iPhone") != -1 || deviceName.IndexOf("iPad") != -1 || deviceName.IndexOf("iPod") != -1);
			isTablet = (deviceName.IndexOf("iPad") != -1);
			isMobile = (isAndroid || isIOS);
			isWebplayer = (deviceName.IndexOf("Web") != -1);
			NumColumns = _numColumns;
			NumRows = _numRows;
			MarginLeft = _marginLeft;
			MarginRight = _marginRight;
			MarginTop = _marginTop;
			MarginBottom = _marginBottom;
			GapX = _gapX;
			GapY = _gapY;
			width = _width;
			height = _height;
		}
	}
	
	private static float GetUX(int _x)
	{
		// Converts pixels to a fraction of the screen; 400 on an 800 px wide screen gives 0.5.
		return (float)_x / Screen.width;
	}
	
	private static float GetUY(int _y)
	{
		return (float)_y / Screen.height;
	}
}
