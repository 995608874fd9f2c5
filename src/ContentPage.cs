/*
 * Draws one page of a horizontally scrolling set. Start creates the labels, images and a
 * UserScoreHowTo, and places them on the grid. Start must run before any Draw method, and those
 * methods must be called during GUI drawing. Each Draw variant first fades the page by its
 * distance from the scroll offset. The background variants also load their image once and size it
 * to cover the screen. Each variant then draws its content inside a GUI group shifted by offsetX +
 * pos * Screen.width. OnGUICustomized pushes the children only while the page is at least partly
 * visible.
 */
using UnityEngine;

public class ContentPage : PushComponent {
	
	PushLabel			headline;
	PushLabel			copy;
	PushImage			pageImage;
	
	PushLabel			page1head1;
	PushLabel			page1head2;
	PushLabel			page1copy1;
	PushImage			page1file1;
	
	PushImage			pageIcon;
	
	UserScoreHowTo		scoreHowTo;
	Texture2D				bgimage;
	Texture2D				iconTexture;
	
	public int pos = 0;
	public float offsetX = 0;
	
	private Rect bgpos;
	
	float offsetTop = 0;
	private float copyY;
	
	void Start () {
		
		// Width and height are tested separately, so any pair from {1024, 2048} × {768, 1536}
		// qualifies. offsetTop 3 then moves, for example, the headline from row 4 to row 7.
		if ( Screen.width == 1024 || Screen.width == 2048 ) {
			if ( Screen.height == 768 || Screen.height == 1536 ) {
				offsetTop = 3;
			}
		}

		int numRows = GridControl.GetNumRows();
		
		this.headline = this.gameObject.AddComponent(typeof(PushLabel)) as PushLabel;
		this.headline.SetFrame(GridControl.GetAbsCellRect(0.3f, 4 + offsetTop, GridControl.GetNumColumns() - 1.5f, 9f));
		this.AddSubComponent(this.headline);

		this.copy = this.gameObject.AddComponent(typeof(PushLabel)) as PushLabel;
		this.copy.SetFrame(GridControl.GetAbsCellRect(0.3f, 7 + offsetTop, GridControl.GetNumColumns() - 5f, 9f));
		this.AddSubComponent(this.copy);
		
		this.pageImage = this.gameObject.AddComponent(typeof(PushImage)) as PushImage;
		this.AddSubComponent(this.pageImage);
		
		this.pageIcon = this.gameObject.AddComponent(typeof(PushImage)) as PushImage;
		this.AddSubComponent(this.pageIcon);
		this.pageIcon.SetFrame(GridControl.GetAbsCellRect(new Rect(0.5f, GridControl.GetNumRows() - 9, 2, 4.5f), true));

		// This local shadows the offsetX field, so the page1 elements start 3.5 columns in without
		// touching the scroll offset.
		float offsetX = 3.5f;

		this.scoreHowTo = this.gameObject.AddComponent(typeof(UserScoreHowTo)) as UserScoreHowTo;
		// scoreHowTo is not registered as a subcomponent; DrawScoreHowTo runs and pushes it
		// itself.
		this.scoreHowTo.SetFrame(GridControl.GetAbsCellRect(0f, 4 + offsetTop, GridControl.GetNumColumns(), numRows - 5));

		this.page1head1 = this.gameObject.AddComponent(typeof(PushLabel)) as PushLabel;
		this.page1head1.SetFrame(GridControl.GetAbsCellRect(offsetX, (4 + offsetTop) * 1, GridControl.GetNumColumns() - 3.5f, 3 * 1));
		this.AddSubComponent(this.page1head1);
		
		this.page1head2 = this.gameObject.AddComponent(typeof(PushLabel)) as PushLabel;
		this.page1head2.SetFrame(GridControl.GetAbsCellRect(offsetX, (5.5f + offsetTop) * 1, GridControl.GetNumColumns() - 3.5f, 3 * 1));
		this.AddSubComponent(this.page1head2);

		this.page1copy1 = this.gameObject.AddComponent(typeof(PushLabel)) as PushLabel;
		this.page1copy1.SetFrame(GridControl.GetAbsCellRect(offsetX, (7 + offsetTop) * 1, GridControl.GetNumColumns() - 4.5f, numRows - 6));
		this.AddSubComponent(this.page1copy1);

		this.page1file1 = this.gameObject.AddComponent(typeof(PushImage)) as PushImage;
		this.AddSubComponent(this.page1file1);
	}
	
	/// <summary>
	/// Linear fade by distance: the page sits at pos * Screen.width, and alpha is 1 minus the
	/// distance divided by one screen width. With width 320 and pos 1, |offsetX| 160 gives alpha
	/// 0.5, 320 gives 1, and 700 gives 0. Because of the absolute value, the sign of the scroll
	/// offset is ignored.
	/// </summary>
	private void calcPosAlpha() {
		float offset = pos * Screen.width;
		float absPos = Mathf.Abs(offsetX);
		if ( absPos < offset - Screen.width || absPos > offset + Screen.width ) {
			this.alpha = 0f;
			return;
		}
		if ( absPos < offset ) {
			// 0 ... 320
			this.alpha = 1.0f / Screen.width * (Screen.width - (offset - absPos));
		} else {
			// 320 ... 960
			this.alpha = 1.0f / Screen.width * (Screen.width - (absPos - offset));
		}
	}
	
	/// <summary>
	/// The image loads only while bgimage is unset, so later paths are ignored until
	/// releaseResources. _imageSrc must name a Texture2D in Resources; otherwise bgimage is null
	/// and reading its width throws.
	/// </summary>
	private void parseImage(string _imageSrc) {
		if ( ! bgimage ) {
			Debug.Log("ContentPage.parseImage: loading resource: "+_imageSrc);
			bgimage = Resources.Load(_imageSrc) as Texture2D;
			
			// The image first fits the screen height, centred horizontally. If that leaves it
			// narrower than the screen, it fits the width instead, centred vertically. A 1024×768
			// image on a 480×320 screen gives width 426.7 at first, then 480×360 at y -20.
			float h = Screen.height;
			float w = bgimage.width * (h / bgimage.height);
			bgpos = new Rect((Screen.width - w) / 2, 0, w, h);
			if ( w < Screen.width ) {
				// seitenverhältnis
				w = Screen.width;
				h = bgimage.height * (w / bgimage.width);
				bgpos = new Rect(0, (Screen.height - h) / 2, w, h);
			}
		}
	}
	
	/// <summary>
	/// Clearing the reference makes the next Draw call load the background again, possibly from a
	/// different path.
	/// </summary>
	public void releaseResources() {

		if ( bgimage != null ) {
			bgimage = null;
		}
	}
	
	/// <summary>
	/// Draws only the background and the copy text. The copy is then moved to the headline's y, so
	/// from the next call on it draws at the headline position.
	/// </summary>
	public void DrawBgAndHeadlineCopy(string _headline, string _copytext, string _imageSrc) {
		// Draw bg pic
		parseImage(_imageSrc);
		
		calcPosAlpha();
		this.headline.alpha = this.alpha;
		this.copy.alpha = this.alpha;
		Color _myColor = GUI.color;
		
		// With width 320, pos 2 and offsetX -640, the group starts at x 0 and the page fills the
		// screen.
		GUI.BeginGroup(new Rect(offsetX + pos * Screen.width, 0, Screen.width, Screen.height));
		
		GUI.DrawTexture(bgpos, bgimage);
		this.copy.DrawLabel(_copytext, this.copy.frame, Constants.TEXTCOLOR_WHITE, FontSize.Copytext, false, 0f, 0f, false, 0f, 1, TextAnchor.UpperLeft);					
		this.copy.frame.y = this.headline.frame.y;

		GUI.EndGroup();
	}
	
	public void DrawBgAndHeadlineCopyIcon(string _headline, string _copytext, string _imageSrc, int _iconId) {
		// Draw bg pic
		parseImage(_imageSrc);
		
		calcPosAlpha();
		this.headline.alpha = this.alpha;
		this.copy.alpha = this.alpha;
		this.pageIcon.alpha = this.alpha;
		Color _myColor = GUI.color;
		
		GUI.BeginGroup(new Rect(offsetX + pos * Screen.width, 0, Screen.width, Screen.height));
		
		GUI.DrawTexture(bgpos, bgimage);
		this.copy.DrawLabel(_copytext, this.copy.frame, Constants.TEXTCOLOR_WHITE, FontSize.Copytext, false, 0f, 0f, false, 0f, 1, TextAnchor.UpperLeft);					
		
		this.copy.frame.y = this.headline.frame.y;
		// The icon goes below the copy's measured height, with one pattern row as a gap.
		this.pageIcon.frame.y = this.copy.frame.y + this.copy.GetHeight() + GridControl.GetPatternColumnHeight();
		
		this.pageIcon.DrawBig(_iconId, 3, 2, Equations.QuartEaseIn);
		
		GUI.EndGroup();
	}
	
	public void DrawBgAndHeadlineAndIcon(string _headline, string _imageSrc, string _iconSrc, float w, float h) {
		parseImage(_imageSrc);
		calcPosAlpha();
		this.headline.alpha = this.alpha;
		this.copy.alpha = this.alpha;
		this.pageIcon.alpha = this.alpha;
		Color _myColor = GUI.color;
		
		GUI.BeginGroup(new Rect(offsetX + pos * Screen.width, 0, Screen.width, Screen.height));
		
		GUI.DrawTexture(bgpos, bgimage);
		
		// The bool cast uses Unity's object truth test, which is true while the headline component
		// exists.
		this.headline.DrawLabel(_headline, this.headline.frame, Constants.TEXTCOLOR_LIGHTGRAY, FontSize.Custom, true, 0.0f, 0.0f, (bool)this.headline, 25f, 1, TextAnchor.UpperLeft);	
		
		// Half the headline's height, in grid rows, pushes the icon down.
		float hOffset = this.headline.GetHeight() * 0.5f / GridControl.GetPatternColumnHeight();
		int numRows = GridControl.GetNumRows();
		int numCols = GridControl.GetNumColumns();
	
		// w and h in pixels become grid cells, and the icon is centred on the grid with its origin
		// rounded to whole cells. With 12 columns and numW 4, x = round(4) = 4.
		float numW = w / GridControl.GetPatternColumnWidth();
		float numH = h / GridControl.GetPatternColumnHeight();
		
		// The icon texture is loaded once and kept. releaseResources does not clear it, so later
		// _iconSrc values have no effect.
		if ( iconTexture == null ) {
			iconTexture = Resources.Load(_iconSrc) as Texture2D;
		}
		this.pageIcon.SetFrame(GridControl.GetAbsCellRect(new Rect(Mathf.Round((numCols - numW) / 2),  Mathf.Round((numRows - numH) / 2) + hOffset, numW, numH), false));
		this.pageIcon.Draw(iconTexture, Equations.QuartEaseIn);
		
		GUI.EndGroup();	
	}

	public void DrawBgAndHeadline(string _headline, string _imageSrc) {
		// Draw bg pic
		parseImage(_imageSrc);
		calcPosAlpha();
		this.headline.alpha = this.alpha;
		this.copy.alpha = this.alpha;
		Color _myColor = GUI.color;
		
		GUI.BeginGroup(new Rect(offsetX + pos * Screen.width, 0, Screen.width, Screen.height));
		
		GUI.DrawTexture(bgpos, bgimage);
		this.headline.DrawLabel(_headline, this.headline.frame, Constants.TEXTCOLOR_LIGHTGRAY, FontSize.Custom, true, 0.0f, 0.0f, (bool)this.headline, 25f, 1, TextAnchor.UpperLeft);		

		GUI.EndGroup();
	}
	
	/// <summary>
	/// The copy text goes through the headline label with the headline style and frame.
	/// </summary>
	public void DrawBgAndCopy(string _copytext, string _imageSrc) {
		// Draw bg pic
		parseImage(_imageSrc);
		calcPosAlpha();
		this.headline.alpha = this.alpha;
		this.copy.alpha = this.alpha;
		Color _myColor = GUI.color;
		
		GUI.BeginGroup(new Rect(offsetX + pos * Screen.width, 0, Screen.width, Screen.height));
		
		GUI.DrawTexture(bgpos, bgimage);
		this.headline.DrawLabel(_copytext, this.headline.frame, Constants.TEXTCOLOR_LIGHTGRAY, FontSize.Custom, true, 0.0f, 0.0f, (bool)this.headline, 25f, 1, TextAnchor.UpperLeft);		

		GUI.EndGroup();
	}
	
	/// <summary>
	/// The how-to component is run and pushed inside the group, so it moves with the page.
	/// </summary>
	public void DrawScoreHowTo(string _imageSrc) {
		// Draw bg pic
		parseImage(_imageSrc);
		calcPosAlpha();
		this.headline.alpha = this.alpha;
		this.copy.alpha = this.alpha;
		Color _myColor = GUI.color;
		GUI.BeginGroup(new Rect(offsetX + pos * Screen.width, 0, Screen.width, Screen.height));
		
		// Background / Plane
		GUI.DrawTexture(bgpos, bgimage);
		
		this.scoreHowTo.run();
		this.scoreHowTo.push();

		GUI.EndGroup();
	}
	
	/// <summary>
	/// No background here; w and h are truncated to int for DrawBig.
	/// </summary>
	public void Draw(string _headline, string _copytext, int _iconId, float w, float h, bool isBackground = false) {

		calcPosAlpha();
		this.headline.alpha = this.alpha;
		this.copy.alpha = this.alpha;
		this.pageIcon.alpha = this.alpha;
		
		GUI.BeginGroup(new Rect(offsetX + pos * Screen.width, 0, Screen.width, Screen.height));
		
		this.headline.DrawLabel(_headline, this.headline.frame, Constants.TEXTCOLOR_WHITE, FontSize.GameHudBig, true, 0f, 0f, true, 0f, 1, TextAnchor.UpperLeft);					
		
		this.copy.DrawLabel(_copytext, this.copy.frame, Constants.TEXTCOLOR_WHITE, FontSize.Copytext, false, 0f, 0f, false, 0f, 1, TextAnchor.UpperLeft);					

		this.pageIcon.DrawBig(_iconId, (int)w, (int)h, Equations.QuartEaseIn);

		GUI.EndGroup();
	}
	
	public void Draw(string _headline, string subheadline, string _copytext, string imgPath) {
		calcPosAlpha();
		
		this.page1head1.alpha = this.alpha;
		this.page1head2.alpha = this.alpha;
		this.page1copy1.alpha = this.alpha;
		
		float offsetY = 0;
		
		
		// On iPad, h spans from the top of page1head1 to the bottom of the copy. f is half of the
		// leftover screen height, and the group moves so the copy's top lands at f. With screen
		// height 768, h 400 and copy y 250, f is 184 and offsetY is -66.
		if ( Utils.isIpad() == true ) {
			float h = this.page1copy1.frame.y + this.page1copy1.GetHeight() - this.page1head1.frame.y;
			float f = (Screen.height - h) / 2;
			offsetY = f - this.page1copy1.frame.y;
		}
		
		GUI.BeginGroup(new Rect(offsetX + pos * Screen.width, offsetY, Screen.width, Screen.height));
		
			this.page1head1.DrawLabel(_headline, this.page1head1.frame, Constants.TEXTCOLOR_WHITE, FontSize.GameHudBig, true, 0f, 0f, true, 0f, 1, TextAnchor.UpperLeft);					
			this.page1head2.DrawLabel(subheadline, this.page1head2.frame, Constants.TEXTCOLOR_WHITE, FontSize.SubHeadline, true, 0f, 0f, false, 0f, 1, TextAnchor.UpperLeft);					
			this.page1copy1.DrawLabel(_copytext, this.page1copy1.frame, Constants.TEXTCOLOR_WHITE, FontSize.Copytext, false, 0f, 0f, false, 0f, 1, TextAnchor.UpperLeft);					
			// The image frame is rebuilt on every call from the grid, including offsetTop.
			this.page1file1.SetFrame(Utils.toSquare(GridControl.GetAbsCellRect(new Rect(0.2f , 4 + offsetTop, 3, 10)), true));
			
			// The image takes the page alpha through GUI.color, which is restored afterwards.
			Color oldColor = GUI.color;
			GUI.color = new Color(1.0f, 1.0f, 1.0f, this.alpha);
			
			this.page1file1.DrawButLoad(imgPath, 1, 1, Equations.QuartEaseIn);
			
			GUI.color = oldColor;
		
		GUI.EndGroup();
	}
	
	/// <summary>
	/// All eight children are pushed only while the page is visible; scoreHowTo is pushed in
	/// DrawScoreHowTo instead.
	/// </summary>
	public override void OnGUICustomized() {
		if ( this.alpha > 0 ) {
			this.headline.push();
			this.copy.push();
			this.pageImage.push();
			this.pageIcon.push();
			this.page1head1.push();
			this.page1head2.push();
			this.page1copy1.push();
			this.page1file1.push();
		}
	}
}
