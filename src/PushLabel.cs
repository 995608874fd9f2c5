/*
 * Draws a text label that can be truncated to limit characters. When scrollable, it clips the text
 * into its rect and scrolls it by drag, with momentum and an eased return from overscroll. Input
 * arrives through the mousedown, mousemove and mouseup overrides, and OnGUICustomized advances the
 * scroll position on each GUI pass.
 */
using UnityEngine;

public class PushLabel : PushComponent
{
	public int limit = -1;
	float myheight = 0;

	public bool scrollable = false;
	
	private float pos = 0f;
	private float scrollspeed = 0f;
	bool fittop = false;
	bool fitbottom = false;
	bool scrolling = false;
	float lastDif = 0f;
	float _copyHeight;
	
	private PushScroller scroller;
	
	private float targetPos = 0f;
	
	private void Start ()
	{
	
	}
	
	private void onScrollPosition (float _pos)
    {
        float contentHeight = myheight - frame.height;
        // Maps a position from 0 to 1 onto the overflow: text 500 high in a 200 frame at 0.5 gives
        // targetPos -150.
        targetPos = contentHeight * -_pos;
		
    }
	
	private string lasttext = string.Empty;
	
	public void DrawLabel (int dictId, Rect _rect, Color _color, FontSize fontSize, bool lightTypo = false, float offsetX = 0f, float offsetY = 0f, bool upperCase = false, float _fontSizePts = -1.0F, int scaleFactor = 1, TextAnchor _align = TextAnchor.UpperLeft)
	{
		DrawLabel (Dict.GetAny (dictId), _rect, _color, fontSize, lightTypo, offsetX, offsetY, upperCase, _fontSizePts, scaleFactor, _align);
	}

	public void DrawLabel(string txt, Rect _rect, Color _color, FontSize fontSize, bool lightTypo = false, float offsetX = 0f, float offsetY = 0f, bool upperCase = false, float _fontSizePts = -1.0F, int scaleFactor = 1, TextAnchor _align = TextAnchor.UpperLeft){
		performOffsets(Equations.QuartEaseOut);
        
		string limittxt = txt;
		// With limit 10, a text of 15 characters is cut to 10 characters plus an ellipsis.
		if (limit != -1 && txt.Length > limit) {
			limittxt = txt.Substring (0, limit) + "...";
		}
		
		string drawtxt = limit == -1 ? txt : limittxt;
		
		// The text height is measured only on the first call or when the text changes.
		if (myheight == 0f || lasttext != txt) {
			lasttext = txt;
			
			myheight = Graphix.GetExpectedTextHeight(limit == -1 ? txt :limittxt, lightTypo, scaleFactor, fontSize, upperCase, _fontSizePts, _rect.width);
		}

		

		if (scrollable) {
			// Scrolling needs the input path, which the base Update runs only when enabled is set.
			enabled = true;

			GUI.BeginGroup(Utils.clone(_rect, absOffset.x, 0, 0, 0));
			Graphix.DrawLabel (drawtxt, new Rect (0f, pos, frame.width - 10f, myheight), _color, a, fontSize, lightTypo, offsetX, offsetY, upperCase, _fontSizePts, scaleFactor, _align);
			GUI.EndGroup();
		}else {
			Graphix.DrawLabel (drawtxt, Utils.clone (_rect, absOffset.x, 0, 0, 0), _color, a, fontSize, lightTypo, offsetX, offsetY, upperCase, _fontSizePts, scaleFactor, _align);
		
		}
    }
	
    private float decay = 0.85f;
	
	
    void calcPositions ()
    {
        // targetPos starts at 0, so this eased path runs until a press sets targetPos to -1 and the
        // momentum code below is used.
        if (targetPos != -1f) {
			
			// Eased mode closes a tenth of the remaining distance on each call.
			pos += ( targetPos - pos) / 10f;
		} else {
			
			
	        if (Mathf.Abs (scrollspeed) > 0.2) {
	            scrollspeed *= decay;
	        } else {
	            scrollspeed = 0f;
	        }
	        // Once past the top or bottom edge and no longer pressed, the text is pulled back and
	        // its speed is cleared.
	        if (pos > 0 && !isDown) {
	            fittop = true;
	        }  else if (pos < -myheight + frame.height && !isDown) {
	            fitbottom = true;
	        }
	        	
	        if (fitbottom) {
	            scrollspeed = 0f;
	            float contdiff = (myheight - frame.height) + pos;
	            // The overshoot shrinks by 0.68 per call: text 500 high in a 200 frame at pos -320
	            // moves to -313.6.
	            pos = -myheight + frame.height + contdiff * (decay * 0.8f);
	        }
	        if (fittop) {
	            scrollspeed = 0f;
	            pos *= decay * 0.8f;
	        }
		}
    }
   
	public override void mousedown ()
    {
        lastDif = 0;
        // Setting -1 switches calcPositions to drag and momentum mode.
        targetPos = -1f;
        scrollspeed = 0f;
        fittop = fitbottom = false;
    }

    public override void mouseup ()
    {
        // The last drag step, scaled by 1.5, becomes the fling speed, which then decays by 0.85
        // per call.
        scrollspeed = lastDif * 1.5f;
    }
	
    public override void mousemove (float xdif, float ydif)
    {
        lastDif = ydif;
        pos += ydif;
    }
	
	public float GetHeight()
	{
		return myheight;
	}
    
	
	public override void  OnGUICustomized()
    {
		if (!enabled)
			return;
		
		pos += (scrollspeed);
        calcPositions ();
    }
	
	
}
