/*
 * Draws one leaderboard row (rank, player name, score and an optional avatar) as an immediate-mode
 * GUI cell built from five push-animated labels. Start creates the labels and registers them with
 * AddSubComponent. onStartEnter and onStartLeave stagger their animation delays, and Build lays
 * them out on each call from a Score and the row index. The row whose fbid matches the local
 * player's Facebook id gets a darker plane and green text. The background slide, its alpha and the
 * avatar all follow the inherited value a.
 */
using UnityEngine;
using System;

public class CellHighscore : FlexibleCell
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
		// All five labels are added to this cell's GameObject; onStartEnter, onStartLeave and
		// Build dereference them, so those must not run before Start.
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
		
		// Each label slides in from the right and out to the left by the same distance: supRank,
		// userName and supScore use 0.3 of a pattern column width, mainRank and mainScore 0.2.
		supRank.offsetIn = 0.3f * GridControl.GetPatternColumnWidth() * Vector2.right;
		supRank.offsetOut = -0.3f * GridControl.GetPatternColumnWidth() * Vector2.right;
		
		mainRank.offsetIn = 0.2f * GridControl.GetPatternColumnWidth() * Vector2.right;
		mainRank.offsetOut = -0.2f * GridControl.GetPatternColumnWidth() * Vector2.right;
		
		userName.offsetIn = 0.3f * GridControl.GetPatternColumnWidth() * Vector2.right;
		userName.offsetOut = -0.3f * GridControl.GetPatternColumnWidth() * Vector2.right;
		userName.limit = 17;
		
		supScore.offsetIn = 0.3f * GridControl.GetPatternColumnWidth() * Vector2.right;
		supScore.offsetOut = -0.3f * GridControl.GetPatternColumnWidth() * Vector2.right;
		
		mainScore.offsetIn = 0.2f * GridControl.GetPatternColumnWidth() * Vector2.right;
		mainScore.offsetOut = -0.2f * GridControl.GetPatternColumnWidth() * Vector2.right;
	}

	public override void onStartEnter() {
		// Entry staggers left to right, 0.2 apart, on top of the cell's own delay: with delay 0.5
		// the rank caption starts at 0.7 and the points caption at 1.5.
		supRank.delay = 0.2f + delay;
		mainRank.delay = 0.4f + delay;
		userName.delay = 0.6f + delay;
		supScore.delay = 0.8f + delay;
		mainScore.delay = 1.0f + delay;
	}
	
	public override void onStartLeave() {
		// Leaving runs in reverse order with a tighter 0.05 step, so the points caption goes first
		// and the rank caption last, 0.25 after the cell delay.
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
		
		// At eased exactly 1 the tween is skipped and the plane is drawn unshifted; otherwise it
		// is offset horizontally by a QuartEaseOut tween over the frame width.
		if (eased != 1f){
			dx = TweenCS.tween(Equations.QuartEaseOut, eased, -frame.width, frame.width, 1f);
		}
		
		// Every label colour below repeats this choice, so a matching row is green throughout and
		// all other rows are white.
		bool isMe = Storage.player.facebookID == data.fbid;
		
		Graphix.DrawRect(frame.clone(dx, 0, 0, -1), (isMe) ? Constants.PLANE_DARKER_PLANE : Constants.PLANE_DARK_PLANE, eased);
		
		// The rank caption and rank number share one sub-rect and differ in text, font size and
		// trailing layout arguments; the score value and points caption pair up the same way.
		supRank.DrawLabel(	Def.HIGHSCORE_COPY_RANK, 
							Utils.rectInRect(frame, new Rect(1.0f, 0.0f, 1.0f, 3.0f)),
							(isMe) ? Constants.TEXTCOLOR_GREEN : Constants.TEXTCOLOR_WHITE,
							FontSize.Sup, false, 0.01f, 0.4f);
		
		// D3 zero-pads the 1-based rank: index 0 shows 001, index 41 shows 042, and ranks above
		// 999 just get more digits.
		mainRank.DrawLabel(	(_id+1).ToString("D3"),
					 		Utils.rectInRect(frame, new Rect(1.0f, 0.0f, 1.0f, 3.0f)),
							(isMe) ? Constants.TEXTCOLOR_GREEN : Constants.TEXTCOLOR_WHITE,
							FontSize.HighscoreCell, true, 0f, 1.1f);
		
		userName.DrawLabel(	data.playerName,
							Utils.rectInRect(frame, new Rect(3.0f, 0.0f, 3.0f, 3.0f)),
							(isMe) ? Constants.TEXTCOLOR_GREEN : Constants.TEXTCOLOR_WHITE,
							FontSize.Custom, false, 0f, 1.2f, true, 1f, 25);
		
		supScore.DrawLabel(	Utils.formatScore(data.score),
							Utils.rectInRect(frame, new Rect(6.0f, 0.0f, 2.0f, 3.0f)),
							(isMe) ? Constants.TEXTCOLOR_GREEN : Constants.TEXTCOLOR_WHITE,
							FontSize.HighscoreCell, true, 0f, 1.1f);
		
		mainScore.DrawLabel(Def.HIGHSCORE_COPY_POINTS,
							Utils.rectInRect(frame, new Rect(6.0f, 0.0f, 2.0f, 3.0f)),
							(isMe) ? Constants.TEXTCOLOR_GREEN : Constants.TEXTCOLOR_WHITE,
							FontSize.Sup, false, 0.01f, 0.4f);
		
		// Whenever the cell is not idle, its push is forwarded to every label on each Build so the
		// labels follow the cell's own enter or leave.
		if (pushState != PushComponentState.IDLE) {
			supRank.push();
			mainRank.push();
			userName.push();
			supScore.push();
			mainScore.push();
		}
		
		// Rows with fbid "-1" skip the lookup; a null from the cache just means nothing is drawn
		// on this call.
		if (data.fbid != "-1") {
			
			FBImage fbimage = FBImageCache.GetImage(data.fbid);

			if (fbimage != null) {
			
				// GUI.color tints every later immediate-mode draw, so it is saved here and
				// restored after the texture to leave other cells unaffected.
				Color c = GUI.color;
				GUI.color = new Color(1f, 1f, 1f, eased * fbimage.alpha);
				
				float side = (Utils.ch * 3f) * 0.8f;
				
				float dfx = frame.x + Utils.cw * 2;
				float dfy = frame.y + Utils.ch * 3f * 0.1f;
				
				// All three tweens share one equation and the input 1 - eased. x and y gain side/2
				// while the size loses side, so the avatar's centre stays at dfx + side/2, dfy +
				// side/2 as it shrinks.
				float newx = TweenCS.tween(Equations.QuartEaseIn, 1f-eased, dfx, side * 0.5f, 1);
				float newy = TweenCS.tween(Equations.QuartEaseIn, 1f-eased, dfy, side * 0.5f, 1);
				float news = TweenCS.tween(Equations.QuartEaseIn, 1f-eased, side, -side, 1);

				GUI.DrawTexture(new Rect(newx + 0, newy + 0, news, news), fbimage.getTexture());
				GUI.color = c;
			}
		}
	}
}
