/*
 * Text button drawn around a center point, with its caption from Dict.GetButton(btnID) in upper
 * case; a click passes btnID to NaviControl.OnNaviClick.
 */
using System;
using UnityEngine;
 
[AddComponentMenu("Scripts/PushButton")]
public class PushButton : PushComponent
{
    public Vector2 center = new Vector2();
    public int btnID = -99;

    void Awake()
    {
        enabled = true;
    }

    public override void OnGUICustomized()
    {
        // A lower GUI.depth draws this over GUI from scripts with a higher depth.
        GUI.depth = -1;
        performOffsets(Equations.QuartEaseOut);
        string caption = Dict.GetButton(btnID).ToUpper();
        Vector2 textSize = Graphix.GetDimensions(caption, true, 1, FontSize.Custom, true, 25f);
        
        // The button is 1.2 times the caption width and two pattern column heights tall, centred
        // on center.
        float w = (textSize.x * 1.2f);

        float h = GridControl.GetPatternColumnHeight() * 2;
        Rect myFrame = new Rect(center.x-(w * 0.5f), center.y-(h * 0.5f), w, h);
        Graphix.DrawShadowedRect(myFrame, Constants.PLANE_DARKER_PLANE, new Color(-1, -1, -1, -1), new Color(-1, -1, -1, -1), Constants.PLANE_LIGHT_SHADOW, new Color(-1, -1, -1, -1), alpha);
        Graphix.DrawLabel(caption, myFrame, Constants.TEXTCOLOR_WHITE, alpha, FontSize.Custom, false, textSize.x * 0.08f, h * 0.08f, true, 25, 1, TextAnchor.MiddleLeft, true);
        // frame becomes the drawn rect on each pass, so the hit area follows the caption's size.
        frame = myFrame;

        // Red tint shows only while the button is pressed and the pointer is over it.
        if (isDown && isIn)
            Graphix.DrawRect(myFrame, Constants.TEXTCOLOR_RED, alpha * 0.3f);
    }

    public override void click()
    {
        NaviControl.OnNaviClick(btnID);
    }
}
