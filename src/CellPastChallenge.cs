/*
 * Draws one finished-challenge row comparing the player's time with the opponent's: track and
 * challenger names, both times, and, when the player was not faster, a race-again prompt with an
 * arrow. Awake creates six push labels and one push image and registers them with AddSubComponent.
 * onStartEnter and onStartLeave stagger their delays, and Build lays them out from a Challenge on
 * each call. Build also sets the component's enabled flag from the comparison. A pressed row gets
 * a green highlight beneath everything else, and an avatar is drawn when one is cached.
 */
using UnityEngine;
using System;
using LitJson;

public class CellPastChallenge : FlexibleCell
{
    int waitBeforeLoad = 0;
    
    PushLabel trackName;
    PushLabel trackCreator;
    
    PushLabel yourTimeValue;
    PushLabel yourTime;
    
    PushLabel timeToBeatValue;
    PushLabel timeToBeat;
    
    PushLabel raceNow;
    
    PushImage arrow;
    
    string lastFBId = String.Empty;

    public void Awake ()
    {
        enabled = true;
        
        // All labels are created before any is registered; the arrow is created and registered
        // last, after the label offsets are set.
        trackName = (PushLabel)gameObject.AddComponent(typeof(PushLabel));
        trackCreator = (PushLabel)gameObject.AddComponent(typeof(PushLabel));
        
        yourTimeValue = (PushLabel)gameObject.AddComponent(typeof(PushLabel));
        yourTime = (PushLabel)gameObject.AddComponent(typeof(PushLabel));
        
        timeToBeatValue = (PushLabel)gameObject.AddComponent(typeof(PushLabel));
        timeToBeat = (PushLabel)gameObject.AddComponent(typeof(PushLabel));
        
        raceNow = (PushLabel)gameObject.AddComponent(typeof(PushLabel));
        
        AddSubComponent(trackName);
        AddSubComponent(trackCreator);
        
        AddSubComponent(yourTimeValue);
        AddSubComponent(yourTime);
        
        AddSubComponent(timeToBeatValue);
        AddSubComponent(timeToBeat);
        
        AddSubComponent(raceNow);
        
        // Every label slides 0.3 of a pattern column width, except the challenger name and the
        // race-again label, which use 0.2 like the arrow.
        trackName.offsetIn = 0.3f * GridControl.GetPatternColumnWidth() * Vector2.right;
        trackName.offsetOut = -0.3f * GridControl.GetPatternColumnWidth() * Vector2.right;
        trackName.limit = 25;
        
        trackCreator.offsetIn = 0.2f * GridControl.GetPatternColumnWidth() * Vector2.right;
        trackCreator.offsetOut = -0.2f * GridControl.GetPatternColumnWidth() * Vector2.right;
        trackCreator.limit = 25;
        
        timeToBeatValue.offsetIn = 0.3f * GridControl.GetPatternColumnWidth() * Vector2.right;
        timeToBeatValue.offsetOut = -0.3f * GridControl.GetPatternColumnWidth() * Vector2.right;
        
        timeToBeat.offsetIn = 0.3f * GridControl.GetPatternColumnWidth() * Vector2.right;
        timeToBeat.offsetOut = -0.3f * GridControl.GetPatternColumnWidth() * Vector2.right;
        
        yourTimeValue.offsetIn = 0.3f * GridControl.GetPatternColumnWidth() * Vector2.right;
        yourTimeValue.offsetOut = -0.3f * GridControl.GetPatternColumnWidth() * Vector2.right;
        
        yourTime.offsetIn = 0.3f * GridControl.GetPatternColumnWidth() * Vector2.right;
        yourTime.offsetOut = -0.3f * GridControl.GetPatternColumnWidth() * Vector2.right;
        
        raceNow.offsetIn = 0.2f * GridControl.GetPatternColumnWidth() * Vector2.right;
        raceNow.offsetOut = -0.2f * GridControl.GetPatternColumnWidth() * Vector2.right;
        
        arrow = (PushImage) gameObject.AddComponent(typeof(PushImage));
        arrow.offsetIn = 0.2f * GridControl.GetPatternColumnWidth() * Vector2.right;
        arrow.offsetOut = -0.2f * GridControl.GetPatternColumnWidth() * Vector2.right;
        AddSubComponent(arrow);
    }
    
    public override void onStartEnter() {
        // After the names at 0.2 and 0.4, entry steps 0.1 apart through the two time columns (0.5
        // to 0.8); the prompt and arrow share 1.0.
        trackName.delay = 0.2f + delay;
        trackCreator.delay = 0.4f + delay;
        yourTimeValue.delay = 0.5f + delay;
        yourTime.delay = 0.6f + delay;
        timeToBeatValue.delay = 0.7f + delay;
        timeToBeat.delay = 0.8f + delay;
        raceNow.delay = 1.0f + delay;
        arrow.delay = 1.0f + delay;
    }
    
    public override void onStartLeave() {
        // On leave both value labels share 0.15 and both captions share 0.2, so the two time
        // columns go out together.
        trackName.delay = 0.05f + delay;
        trackCreator.delay = 0.1f + delay;
        yourTimeValue.delay = 0.15f + delay;
        yourTime.delay = 0.2f + delay;
        timeToBeatValue.delay = 0.15f + delay;
        timeToBeat.delay = 0.2f + delay;
        raceNow.delay = 0.25f + delay;
        arrow.delay = 0.1f + delay;
    }
    
    public override void Build (System.Object _data, int _id)
    {   
    	// Drawn first, so the plane and labels are painted over this press highlight.
    	if (isDown && isIn && !parentTouched) {
			Graphix.DrawRect(frame, Constants.TEXTCOLOR_GREEN, 0.5f);
        }
		
    	Challenge data = (Challenge)_data;
		
		float eased = a;
		
		float dx = 0;
		
		// At eased 1 the plane is unshifted; otherwise a QuartEaseOut tween over the frame width
		// offsets it.
		if (eased != 1f){
			dx = TweenCS.tween(Equations.QuartEaseOut, eased, -frame.width, frame.width, 1f);
		}
		
        Graphix.DrawRect(frame.clone(dx, 0, 0, -1), Constants.PLANE_DARK_PLANE, eased);
        
        // The comparison is strict, so equal times count as not faster and a tie shows red with
        // the race-again prompt. With 41000 against 42000 the player is faster: the own time turns
        // green and no prompt or arrow is drawn.
        bool isMeFaster = data.myTimeInMs < data.timems;
        
        trackName.DrawLabel(data.trackName, 
                              Utils.rectInRect(frame, new Rect(1.0f, 0.0f, 3.0f, 3.0f)),
                              Constants.TEXTCOLOR_WHITE,
                              FontSize.Custom, false, 0f, 0.8f, true, 1f, 20);
        
        trackCreator.DrawLabel(data.challengerName,
                                  Utils.rectInRect(frame, new Rect(1.0f, 0.0f, 3.0f, 3.0f)),
                                  Constants.TEXTCOLOR_LIGHTGRAY,
                                  FontSize.Custom, false, 0f, 1.8f, true, 1f, 15);
        
        // cell2 holds the opponent's time at column 3, and cell3 the player's own time three
        // columns back from the right edge, for example column 9 of 12.
        Rect cell2 = new Rect(3.0f, 0.0f, 2.0f, 3.0f);
        Rect cell3 = new Rect(GridControl.GetNumColumns() - 3, 0.0f, 2.0f, 3.0f);
        
        // Only the player's own time is coloured by the result; every other label stays white or
        // light grey.
        yourTimeValue.DrawLabel(data.myTimeInMs.formatMS(),
                                   Utils.rectInRect(frame, cell3),
                                   (isMeFaster)? Constants.TEXTCOLOR_GREEN : Constants.TEXTCOLOR_RED, 
                                   FontSize.HighscoreCell, true, 0f, 1.2f);
        
        yourTime.DrawLabel(Def.LABEL_YOUR_TIME,
                                Utils.rectInRect(frame, cell3),
                                Constants.TEXTCOLOR_WHITE,
                                FontSize.Sup, false, 0.01f, 0.4f);
        
        timeToBeatValue.DrawLabel(data.timems.formatMS(),
                                     Utils.rectInRect(frame, cell2),
                                     Constants.TEXTCOLOR_WHITE,
                                     FontSize.HighscoreCell, true, 0f, 1.2f);
        
        timeToBeat.DrawLabel(Def.LABEL_OPONENT_TIME, 
                                Utils.rectInRect(frame, cell2),
                                Constants.TEXTCOLOR_WHITE,
                                FontSize.Sup, false, 0.01f, 0.4f);   
                                    
        // The race-again label sits 1.8 columns back from the right edge and is drawn only when
        // the player was not faster.
        if (!isMeFaster) {
        	Rect cell5 = new Rect(GridControl.GetNumColumns() - 1.8f, 0.0f, 2.0f, 3.0f);
	        raceNow.DrawLabel(Def.LABEL_RACE_AGAIN,
	                                Utils.rectInRect(frame, cell5),
	                                (isMeFaster)? Constants.TEXTCOLOR_GREEN : Constants.TEXTCOLOR_WHITE,
	                                FontSize.Sup, false, 0.01f, 0.4f, true, 1f, 1, UnityEngine.TextAnchor.UpperCenter);
		}
		
		// cell4 is computed on every call but used only for the arrow, which gets a square frame
		// of the sub-rect's height.
		Rect cell4 = Utils.rectInRect(frame, new Rect(GridControl.GetNumColumns() - 1.1f, 0.8f, 1.0f, 2.0f));

		if (!isMeFaster) {
        	Rect cell4b = new Rect(cell4.x, cell4.y, cell4.height, cell4.height);
        	arrow.SetFrame(cell4b);
            arrow.Draw(23, Equations.BackEaseIn);
			// enabled is recomputed on every Build: true while the arrow is shown, false once the
			// player's time beats the opponent's.
			enabled = true;
		} else {
			enabled = false;
		}
        
        //======================================
        // PUSHES
        //======================================
        
        if (pushState != PushComponentState.IDLE) {
            // Pushes reach all eight sub-components whenever the cell is not idle, whether or not
            // the race-again label and arrow were drawn on this call.
            trackName.push();
            trackCreator.push();
            timeToBeatValue.push();
            timeToBeat.push();
            yourTimeValue.push();
            yourTime.push();
            raceNow.push();
            arrow.push();
        }
        
        //======================================
        // IMAGES
        //======================================
        
        if (data.fbid != "-1") {
            // Rows with fbid "-1" skip the lookup; a null from the cache draws nothing on this
            // call.
            FBImage fbimage = FBImageCache.GetImage(data.fbid);
            if (fbimage != null) {
                // GUI.color is saved and restored because it tints every later immediate-mode
                // draw.
                Color c = GUI.color;   
                GUI.color = new Color(1,1,1, eased * fbimage.alpha);			
                float side = (Utils.ch * 3f) * 0.8f;
                // The avatar sits 0.3 of Utils.cw in from the left edge and keeps its centre as it
                // shrinks, because x and y gain side/2 while the size loses side.
                float dfx = frame.x + Utils.cw * 0.3f;
                float dfy = frame.y + Utils.ch * 3f * 0.1f;
                float newx = TweenCS.tween(Equations.QuartEaseIn, 1f-eased, dfx, side * 0.5f, 1);
                float newy = TweenCS.tween(Equations.QuartEaseIn, 1f-eased, dfy, side * 0.5f, 1);
                float news = TweenCS.tween(Equations.QuartEaseIn, 1f-eased, side, -side, 1);
                GUI.DrawTexture(new Rect(newx + 0, newy + 0, news, news), fbimage.getTexture());
                GUI.color = c;
            }
        }
    }
}
