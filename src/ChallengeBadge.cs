/*
 * Draws one challenge row for a list. Awake creates four child labels and an arrow image, and
 * registers the four labels as subcomponents. onStartEnter and onStartLeave stagger the label
 * delays around the cell's own delay. Build runs every draw with a Challenge. It slides in a dark
 * background plane, then picks either the challenger's or the local player's name, time and id. It
 * draws the name, a time caption and the formatted time, and for challenge rows a badge label and
 * an arrow. If the cache holds a profile picture, it draws it shrinking with the cell's alpha.
 */
using UnityEngine;

public class ChallengeBadge : FlexibleCell {

	public bool isChallenge = false;
	public bool isFaster = false;
	
	PushLabel				userName;
	PushLabel				yourTimeValue;
	PushLabel				yourTime;
	PushLabel				labelChallenge;
	PushImage				arrow;
		
	public void Awake() {
		this.userName = this.gameObject.AddComponent(typeof(PushLabel)) as PushLabel;
		this.yourTimeValue = this.gameObject.AddComponent(typeof(PushLabel)) as PushLabel;
		this.yourTime = this.gameObject.AddComponent(typeof(PushLabel)) as PushLabel;
		this.labelChallenge = this.gameObject.AddComponent(typeof(PushLabel)) as PushLabel;

		this.AddSubComponent(this.userName);
		this.AddSubComponent(this.yourTimeValue);
		this.AddSubComponent(this.yourTime);
		this.AddSubComponent(this.labelChallenge);
		
		// Each label gets mirrored horizontal offsets: +0.3 of a pattern column width in and -0.3
		// out.
		this.userName.offsetIn = new Vector2(0.3f * GridControl.GetPatternColumnWidth(), 0);
		this.userName.offsetOut = new Vector2(-0.3f * GridControl.GetPatternColumnWidth(), 0);
		this.userName.limit = 25;
		
		this.yourTimeValue.offsetIn = new Vector2(0.3f * GridControl.GetPatternColumnWidth(), 0);
		this.yourTimeValue.offsetOut = new Vector2(-0.3f * GridControl.GetPatternColumnWidth(), 0);
		
		this.yourTime.offsetIn = new Vector2(0.3f * GridControl.GetPatternColumnWidth(), 0);
		this.yourTime.offsetOut = new Vector2(-0.3f * GridControl.GetPatternColumnWidth(), 0);		

		this.arrow = this.gameObject.AddComponent(typeof(PushImage)) as PushImage;
		// The arrow uses smaller offsets than the labels, ±0.2 of a column width.
		this.arrow.offsetIn = new Vector2(0.2f * GridControl.GetPatternColumnWidth(), 0);
		this.arrow.offsetOut = new Vector2(-0.2f * GridControl.GetPatternColumnWidth(), 0);

	}
	
	/// <summary>
	/// Entering, the delays are staggered from the cell's delay. With a cell delay of 0.1, the name
	/// gets 0.3, the time value 0.6 and the caption 0.7. The badge label and the arrow get no delay
	/// here.
	/// </summary>
	public override void onStartEnter() {
		this.userName.delay = 0.2f + this.delay;
		this.yourTimeValue.delay = 0.5f + this.delay;
		this.yourTime.delay = 0.6f + this.delay;
	}
	
	/// <summary>
	/// Leaving uses tighter gaps (0.05, 0.15, 0.2), so the labels go out faster than they came in.
	/// </summary>
	public override void onStartLeave() {
		this.userName.delay = 0.05f + this.delay;
		this.yourTimeValue.delay = 0.15f + this.delay;
		this.yourTime.delay = 0.2f + this.delay;		
	}
	
	public override void Build(object _data, int _id) {
		// _data must be a Challenge; with the `as` cast, any other object gives null, and the
		// member reads below then throw.
		Challenge challengeData = _data as Challenge;
		
		float slideX = 0f;
		// At alpha 1 the tween is skipped and slideX stays 0. Below 1, the plane's x offset is
		// tweened from -frame.width, driven by alpha.
		if ( this.alpha != 1.0f ) {
			slideX = TweenCS.tween(Equations.QuartEaseOut, this.alpha, -this.frame.width, this.frame.width, 1.0f);
		}
		Graphix.DrawRect(Utils.clone(this.frame, slideX, 0f, 0f, -1f), Constants.PLANE_DARK_PLANE, this.alpha);
		
		string name;
		// Green marks a faster time, but it colours only the caption label; the time value is
		// always white.
		Color col = (this.isFaster == true) ? Constants.TEXTCOLOR_GREEN : Constants.TEXTCOLOR_WHITE;
		int timeInMs;
		int timeLabelId;
		string fbid;
		
		// A challenge row shows the challenger's data plus the badge label and the arrow.
		// Otherwise the row shows the local player from Storage and the stored own time.
		if ( isChallenge == true ) {
			name = challengeData.challengerName;
			timeInMs = challengeData.timems;
			timeLabelId = Def.LABEL_OPONENT_TIME;
			fbid = challengeData.fbid;

			this.labelChallenge.DrawLabel(Def.BADGE_CHALLENGE, Utils.rectInRect(this.frame, new Rect(1.3f, 0, 2, 3)), Constants.TEXTCOLOR_WHITE, FontSize.Headline, true, 0f, 1.2f, true, 1f, 1, TextAnchor.UpperLeft);
			
			Rect arrowRect = Utils.rectInRect(this.frame, new Rect(2.3f, 0, 1, 3));
			// The arrow frame is a square: the row height is used as both width and height.
			this.arrow.SetFrame(new Rect(arrowRect.x, arrowRect.y, arrowRect.height, arrowRect.height));
			this.arrow.Draw(0, Equations.BackEaseIn);
			
		} else {
			name = Storage.player.playerName;
			timeInMs = challengeData.myTimeInMs;
			timeLabelId = Def.LABEL_YOUR_TIME;
			fbid = Storage.player.facebookID;
		}
		
		this.userName.DrawLabel(
			name,
			Utils.rectInRect(this.frame, new Rect(4, 0, 3, 3)),
			Constants.TEXTCOLOR_WHITE,
			FontSize.Custom,
			false,
			0.5f,
			1.2f,
			true,
			1f,
			20,
			TextAnchor.UpperLeft
		);
		
		// The caption and the value share one rect covering the last two grid columns. With 12
		// columns, it starts at column 10 and is 2 wide.
		this.yourTime.DrawLabel(timeLabelId, Utils.rectInRect(this.frame, new Rect(GridControl.GetNumColumns() - 2, 0, 2, 3)), col, FontSize.Sup, false, 0.5f, 0.7f, true, 1f, 1, TextAnchor.UpperLeft);
		this.yourTimeValue.DrawLabel(Utils.formatMS(timeInMs), Utils.rectInRect(this.frame, new Rect(GridControl.GetNumColumns() - 2, 0, 2, 3)), Constants.TEXTCOLOR_WHITE, FontSize.Headline, true, 0.5f, 1.5f, true, 1f, 1, TextAnchor.UpperLeft);
	
		// Children are pushed only while the cell itself is not IDLE, so they follow its
		// transitions.
		if ( this.pushState != PushComponentState.IDLE ) {
			this.userName.push();
			this.yourTimeValue.push();
			this.yourTime.push();
			this.labelChallenge.push();
			this.arrow.push();
		}
		
		// A null cache result skips the picture for this frame.
		if ( challengeData.fbid != "-1" ) {
			FBImage fbImg = FBImageCache.GetImage(fbid);
			if ( fbImg != null ) {
				// GUI.color is global; it is saved here and restored after drawing, so the alpha
				// tint does not leak into later GUI calls.
				Color _myColor = GUI.color;
				
				// The alpha combines the cell's fade with the image's own fade.
				GUI.color = new Color(1.0f, 1.0f, 1.0f, this.alpha * fbImg.alpha);
				
				// The picture is 80% of a three-row height, and the 10% top offset centres it
				// vertically (0.1 + 0.8 + 0.1 = 1).
				float size = Utils.ch * 3f * 0.8f;
				
				float oldX = this.frame.x + Utils.cw * 3.5f;
				float oldY = this.frame.y + Utils.ch * 3f * 0.1f;
				
				// At alpha 1, the progress 1 - alpha is 0, giving full size at oldX/oldY. As alpha
				// falls, the size tweens toward 0 while x and y shift by up to half the size, so
				// the picture collapses toward its centre.
				float x = TweenCS.tween(Equations.QuartEaseIn, 1 - this.alpha, oldX, size * 0.5f, 1.0f);
				float y = TweenCS.tween(Equations.QuartEaseIn, 1 - this.alpha, oldY, size * 0.5f, 1.0f);
				float s = TweenCS.tween(Equations.QuartEaseIn, 1 - this.alpha, size, -size, 1.0f);
				
				
				GUI.DrawTexture(new Rect(x, y, s, s), fbImg.getTexture());
	
				GUI.color = _myColor;
			}
		}
	}
}
