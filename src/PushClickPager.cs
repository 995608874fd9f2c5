/*
 * Row of page dots near the bottom of the screen, with whiteDot marking the selected page and
 * shadowDot the others. Init must run before Draw or click, since both rely on total and h. A
 * click maps the pointer's x to a page index and raises onPageSelected; dots appear only when an
 * owner calls Draw.
 */
using System;
using UnityEngine;

[AddComponentMenu("Scripts/PushClickPager")]
public class PushClickPager : PushComponent
{
    public event Action<int> onPageSelected;
    /// <summary>
    /// Static, so the textures load once and are shared by every pager.
    /// </summary>
    public static Texture2D whiteDot;
    public static Texture2D shadowDot;

    private int total;
    private Rect myframe;
    private float w;
    private float h;

    void Start()
    {
        enabled = true;
        if (whiteDot == null)
            whiteDot = Resources.Load("temp/whitedot") as Texture2D;
        if (shadowDot == null)
            shadowDot = Resources.Load("temp/shadowdot") as Texture2D;
    }

    public void Init(int _total) 
    {
        total = _total;
        h = GridControl.GetColumnHeight() * 0.4f;
        w = total * (h * 3);
        // Dots are h wide and 3h apart: h = 10 with 5 pages gives a 150-wide strip, centred and
        // placed at grid row GetNumRows() - 2.
        myframe = new Rect((Screen.width - w) / 2f, GridControl.GetAbsCellRect(0, GridControl.GetNumRows() - 2, 1f, 1f).y, w, h);
        // frame comes from Utils.clone with -20/40 arguments and is the area used for clicks.
        frame = Utils.clone(myframe, -20f, -20f, 40f, 40);
    }

    public override void click()
    {
        float inX = Input.mousePosition.x - frame.x;
        float dotSpacing = (h * 3);
        if (onPageSelected != null)
        {
            // With spacing 30, inX 65 gives page 2; the index is clamped to 0..total-1.
            int page = Math.Max(Math.Min(total - 1,(int)Mathf.Floor(inX / dotSpacing)), 0);
            onPageSelected(page);
        }
    }
    
    public void Draw(int selected)
    {
        GUI.BeginGroup(myframe);
        for (int i = 0; i < total; i++)
        {
            if (i == selected)
            {
                GUI.DrawTexture(new Rect(i * (h * 3), 0, h, h), whiteDot);
            }
            else
            {
                GUI.DrawTexture(new Rect(i * (h * 3), 0, h, h), shadowDot);
            }
            
        }
        
        GUI.EndGroup();
    }

    public override void OnGUICustomized()
    {

    }
}
