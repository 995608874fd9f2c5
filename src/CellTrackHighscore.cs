/*
 * Draws one row of a per-track leaderboard: rank, player name, best time and an optional avatar,
 * using five push-animated labels. Start creates and registers the labels and sets their slide
 * offsets. onStartEnter and onStartLeave stagger their delays, and Build lays them out from a
 * Score and the row index on each call. Every row uses the same dark plane and white text, and the
 * name and time columns are placed back from the right via the column count.
 */
using UnityEngine;
using System;

public class CellTrackHighscore : FlexibleCell
{

	int waitBeforeLoad = 0;
	
	PushLabel supScore;
	PushLabel mainScore;
	PushLabel userName;
	PushLabel supRank;
	PushLabel mainRank;
	
	string lastFBId = String.Empty;
	
	public void Start ()
	{
		supScore = (PushLabel)gameObject.AddComponent(typeof(PushLabel));
		mainScore = (PushLabel)gameObject.AddComponent(typeof(PushLabel));
		userName = (PushLabel)gameObject.AddComponent(typeof(PushLabel));
		supRank = (PushLabel)gameObject.AddComponent(typeof(PushLabel));
		mainRank = (PushLabel)gameObject.AddComponent(typeof(PushLabel));
		
		AddSubComponent(supScore);
		AddSubComponent(mainScore);
		AddSubComponent(userName);
		AddSubComponent(supRank);
		AddSubComponent(mainRank);
		
		// Labels slide in from the right and out to the left by the same distance: supRank,
		// userName and supScore use 0.3 of a pattern column width, mainRank and mainScore 0.2.
		supRank.offsetIn = 0.3f * GridControl.GetPatternColumnWidth() * Vector2.right;
		supRank.offsetOut = -0.3f * GridControl.GetPatternColumnWidth() * Vector2.right;
		
		mainRank.offsetIn = 0.2f * GridControl.GetPatternColumnWidth() * Vector2.right;
		mainRank.offsetOut = -0.2f * GridControl.GetPatternColumnWidth() * Vector2.right;
		
		userName.offsetIn = 0.3f * GridControl.GetPatternColumnWidth() * Vector2.right;
		userName.offsetOut = -0.3f * GridControl.GetPatternColumnWidth() * Vector2.right;
		userName.limit = 18;
		
		supScore.offsetIn = 0.3f * GridControl.GetPatternColumnWidth() * Vector2.right;
		supScore.offsetOut = -0.3f * GridControl.GetPatternColumnWidth() * Vector2.right;
		
		mainScore.offsetIn = 0.2f * GridControl.GetPatternColumnWidth() * Vector2.right;
		mainScore.offsetOut = -0.2f * GridControl.GetPatternColumnWidth() * Vector2.right;
	}

	/// <summary>
	/// Entry staggers 0.2 apart from the rank caption to the time caption; leaving reverses the
	/// order with 0.05 steps.
	/// </summary>
	public override void onStartEnter() {
		supRank.delay = 0.2f + delay;
		mainRank.delay = 0.4f + delay;
		userName.delay = 0.6f + delay;
		supScore.delay = 0.8f + delay;
		mainScore.delay = 1.0f + delay;
	}
	
	public override void onStartLeave() {
		mainScore.delay = 0.05f + delay;
		supScore.delay = 0.1f + delay;
		userName.delay = 0.15f + delay;
		mainRank.delay = 0.2f + delay;
		supRank.delay = 0.25f + delay;
	}

	public override void Build (System.Object _data, int _id)
	{
		Score data = (Score)_data;		
		float eased = a;
		
		float dx = 0;
		
		// At eased exactly 1 the plane is drawn unshifted; otherwise a QuartEaseOut tween over the
		// frame width offsets it.
		if (eased != 1f){
			dx = TweenCS.tween(Equations.QuartEaseOut, eased, -frame.width, frame.width, 1f);
		}
		
		Graphix.DrawRect(frame.clone(dx, 0, 0, -1), Constants.PLANE_DARK_PLANE, eased);
		
		supRank.DrawLabel(	Def.HIGHSCORE_COPY_RANK, 
							Utils.rectInRect(frame, new Rect(1.3f, 0.0f, 1.0f, 3.0f)),
							Constants.TEXTCOLOR_WHITE,
							FontSize.Sup, false, 0.01f, 0.4f);
		
		// The 1-based rank is formatted with Dict.NumberSep as its numeric format string rather
		// than fixed zero-padding.
		mainRank.DrawLabel(	(_id+1).ToString(Dict.NumberSep),
					 		Utils.rectInRect(frame, new Rect(1.3f, 0.0f, 1.0f, 3.0f)),
							Constants.TEXTCOLOR_WHITE,
							FontSize.HighscoreCell, true, 0f, 1.1f);
		
		// With 12 columns the name starts at column 7.5 and the time at 9.5, both measured back
		// from the right edge so the layout follows the grid width.
		userName.DrawLabel(	data.playerName,
							Utils.rectInRect(frame, new Rect(GridControl.GetNumColumns() - 4.5f, 0.0f, 3.0f, 3.0f)),
							Constants.TEXTCOLOR_WHITE,
							FontSize.Custom, false, 0f, 1.2f, true, 1f, 23);
		
		// The value shown is data.timems through Utils.formatMS; the time caption shares its
		// sub-rect.
		supScore.DrawLabel(	Utils.formatMS(data.timems),
							Utils.rectInRect(frame, new Rect(GridControl.GetNumColumns() - 2.5f, 0.0f, 2.0f, 3.0f)),
							Constants.TEXTCOLOR_WHITE,
							FontSize.HighscoreCell, true, 0f, 1.1f);
		
		mainScore.DrawLabel(Def.LABEL_TIME,
							Utils.rectInRect(frame, new Rect(GridControl.GetNumColumns() - 2.5f, 0.0f, 2.0f, 3.0f)),
							Constants.TEXTCOLOR_WHITE,
							FontSize.Sup, false, 0.01f, 0.4f);			
		
		// While the cell is not idle, its push is forwarded to every label on each Build.
		if (pushState != PushComponentState.IDLE) {
			supRank.push();
			mainRank.push();
			userName.push();
			supScore.push();
			mainScore.push();
		}
		
		// Rows with fbid "-1" skip the lookup; a null from the cache draws nothing on this call.
		if (data.fbid != "-1") {
			
			FBImage fbimage = FBImageCache.GetImage(data.fbid);

			if (fbimage != null) {
			
				// GUI.color is saved and restored because it tints every later immediate-mode
				// draw.
				Color c = GUI.color;
				GUI.color = new Color(1f, 1f, 1f, eased * fbimage.alpha);
				
				float side = (Utils.ch * 3f) * 0.8f;
				
				float dfx = frame.x + Utils.cw * 2;
				float dfy = frame.y + Utils.ch * 3f * 0.1f;
				
				// All three tweens use the input 1 - eased; x and y gain side/2 while the size
				// loses side, so the avatar keeps its centre at dfx + side/2 as it shrinks.
				float newx = TweenCS.tween(Equations.QuartEaseIn, 1f-eased, dfx, side * 0.5f, 1);
				float newy = TweenCS.tween(Equations.QuartEaseIn, 1f-eased, dfy, side * 0.5f, 1);
				float news = TweenCS.tween(Equations.QuartEaseIn, 1f-eased, side, -side, 1);

				GUI.DrawTexture(new Rect(newx + 0, newy + 0, news, news), fbimage.getTexture());
				GUI.color = c;
			}
		}
	}
}
