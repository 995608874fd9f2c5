/*
 * Draws one open-challenge row: track name, challenger name, the time to beat, a right-aligned
 * race-now prompt with an arrow, and an optional avatar. Awake creates five push labels and one
 * push image, registers each with AddSubComponent and sets their slide offsets. onStartEnter and
 * onStartLeave stagger their delays, and Build lays everything out from a Challenge on each call.
 * While the row is pressed inside and its parent is not being touched, a green highlight is drawn
 * first. The prompt and arrow are placed from the column count, so they follow the grid width.
 */
using UnityEngine;
using System;
using LitJson;

public class CellOpenChallenge : FlexibleCell
{
    int waitBeforeLoad = 0;
    
    PushLabel trackName;
    PushLabel trackCreator;
    
    PushLabel timeToBeatValue;
    PushLabel timeToBeat;
    
    PushLabel raceNow;
    
    PushImage arrow;
    
    string lastFBId = String.Empty;

    public void Awake ()
    {
        enabled = true;
        
        trackName = (PushLabel)gameObject.AddComponent(typeof(PushLabel));
        AddSubComponent(trackName);
        
        trackCreator = (PushLabel)gameObject.AddComponent(typeof(PushLabel));
        AddSubComponent(trackCreator);
        
        timeToBeatValue = (PushLabel)gameObject.AddComponent(typeof(PushLabel));
        AddSubComponent(timeToBeatValue);
        
        timeToBeat = (PushLabel)gameObject.AddComponent(typeof(PushLabel));
        AddSubComponent(timeToBeat);
        
        raceNow = (PushLabel)gameObject.AddComponent(typeof(PushLabel));
        AddSubComponent(raceNow);
        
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
        
        raceNow.offsetIn = 0.2f * GridControl.GetPatternColumnWidth() * Vector2.right;
        raceNow.offsetOut = -0.2f * GridControl.GetPatternColumnWidth() * Vector2.right;
        
        // The arrow is created after the labels but registered the same way, so the push
        // forwarding in Build reaches it as well.
        arrow = (PushImage) gameObject.AddComponent(typeof(PushImage));
        arrow.offsetIn = 0.2f * GridControl.GetPatternColumnWidth() * Vector2.right;
        arrow.offsetOut = -0.2f * GridControl.GetPatternColumnWidth() * Vector2.right;
        AddSubComponent(arrow);
    }
    
    public override void onStartEnter() {
        // Entry staggers 0.2 apart from the track name down to the prompt; the arrow starts
        // together with the prompt at 1.0 past the cell delay.
        trackName.delay = 0.2f + delay;
        trackCreator.delay = 0.4f + delay;
        timeToBeatValue.delay = 0.6f + delay;
        timeToBeat.delay = 0.8f + delay;
        raceNow.delay = 1.0f + delay;
        arrow.delay = 1.0f + delay;
    }
    
    public override void onStartLeave() {
        // Leaving keeps the same order with 0.05 steps, except the arrow, which leaves at 0.1
        // alongside the challenger name.
        trackName.delay = 0.05f + delay;
        trackCreator.delay = 0.1f + delay;
        timeToBeatValue.delay = 0.15f + delay;
        timeToBeat.delay = 0.2f + delay;
        raceNow.delay = 0.25f + delay;
        arrow.delay = 0.1f + delay;
    }
    
    public override void Build (System.Object _data, int _id)
    {   
    	// The press highlight is drawn before anything else, so the plane and labels are painted
    	// over it.
    	if (isDown && isIn && !parentTouched) {
			Graphix.DrawRect(frame, Constants.TEXTCOLOR_GREEN, 0.5f);
        }
		
    	Challenge data = (Challenge)_data;
		
		float eased = a;
		
		float dx = 0;
		
		// At eased 1 the plane is drawn unshifted; below that it is offset by a QuartEaseOut tween
		// over the frame width.
		if (eased != 1f){
			dx = TweenCS.tween(Equations.QuartEaseOut, eased, -frame.width, frame.width, 1f);
		}
		
        Graphix.DrawRect(frame.clone(dx, 0, 0, -1), Constants.PLANE_DARK_PLANE, eased);
        
        // Track and challenger names share one sub-rect and are separated by the trailing layout
        // arguments: 0.8 for the track, 1.8 for the challenger.
        trackName.DrawLabel(data.trackName, 
                              Utils.rectInRect(frame, new Rect(1.0f, 0.0f, 3.0f, 3.0f)),
                              Constants.TEXTCOLOR_WHITE,
                              FontSize.Custom, false, 0f, 0.8f, true, 1f, 20);
        
        trackCreator.DrawLabel(data.challengerName,
                                  Utils.rectInRect(frame, new Rect(1.0f, 0.0f, 3.0f, 3.0f)),
                                  Constants.TEXTCOLOR_LIGHTGRAY,
                                  FontSize.Custom, false, 0f, 1.8f, true, 1f, 15);

        // The time value and its caption share the two-column slot starting at column 3; timems is
        // rendered through formatMS.
        timeToBeatValue.DrawLabel(data.timems.formatMS(),
                                   Utils.rectInRect(frame, new Rect(3.0f, 0.0f, 2.0f, 3.0f)),
                                   Constants.TEXTCOLOR_WHITE,
                                   FontSize.HighscoreCell, true, 0f, 1.2f);
                                      
        timeToBeat.DrawLabel(Def.LABEL_TIME_TO_BEAT,
                                Utils.rectInRect(frame, new Rect(3.0f, 0.0f, 2.0f, 3.0f)),
                                Constants.TEXTCOLOR_WHITE,
                                FontSize.Sup, false, 0.01f, 0.4f);
        
        // The prompt is measured with the same font settings it is drawn with. Its rect is then
        // shifted left by that width and anchored upper-right, so the text ends at the same place
        // whatever the copy's length.
        Vector2 raceNowSize = Graphix.GetDimensions(Dict.GetCopy(Def.LABEL_RACE_NOW), true, 1, FontSize.HighscoreCell, true, 1f);
        // Columns are counted back from the right: with 12 columns the prompt slot starts at 8.7
        // and the arrow at 11.2.
        Rect raceNowRect = Utils.rectInRect(frame, new Rect(GridControl.GetNumColumns() - 3.3f, 0.5f, 4f, 2f));
        raceNow.DrawLabel(	Def.LABEL_RACE_NOW,
                                raceNowRect.clone(-raceNowSize.x, 0, 0, 0),
                                Constants.TEXTCOLOR_WHITE,
                                FontSize.HighscoreCell, true, 0f, 0.5f, true, 1f, 1, UnityEngine.TextAnchor.UpperRight);
                                
        Rect arrowframe = Utils.rectInRect(frame, new Rect(GridControl.GetNumColumns() - 0.8f, 0.55f, 1.0f, 2.0f));
        // The arrow frame is made square by using the sub-rect's height for both sides, keeping
        // its top-left corner.
        arrow.SetFrame(new Rect(arrowframe.x, arrowframe.y, arrowframe.height, arrowframe.height));
        arrow.Draw(23, Equations.BackEaseIn);
             
        //======================================
        // PUSHES
        //======================================
        
        if (pushState != PushComponentState.IDLE) {
            // Pushes go to all six sub-components, the arrow included, whenever the cell is not
            // idle.
            trackName.push();
            trackCreator.push();
            timeToBeatValue.push();
            timeToBeat.push();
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
                // GUI.color is saved and restored around the draw because it tints every later
                // immediate-mode draw.
                Color c = GUI.color;   
                GUI.color = new Color(1,1,1, eased * fbimage.alpha);			
                float side = (Utils.ch * 3f) * 0.8f;
                // The avatar sits 0.3 of Utils.cw in from the left edge. It collapses onto its
                // centre as eased falls, because x and y gain side/2 while the size loses side.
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
