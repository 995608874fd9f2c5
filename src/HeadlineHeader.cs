/*
 * Section header that draws a single headline string in a grid-aligned rect and pushes its
 * PushLabel while visible.
 */
using UnityEngine;
 
[AddComponentMenu("Scripts/HeadlineHeader")]
public class HeadlineHeader : SectionHeader
{
    private PushLabel label;

    void Start()
    {
        createBB();
        label = gameObject.AddComponent(typeof(PushLabel)) as PushLabel;
        AddSubComponent(label);
    }

    public void Draw(string _label)
    {
        // Starts 1.3 columns in plus absOffset.x and spans all but two columns; OnGUICustomized
        // draws only the basics, so text appears only when an owner calls Draw.
        Graphix.DrawLabel(_label, GridControl.GetAbsCellRect(1.3f + absOffset.x, 0.2f, GridControl.GetNumColumns() - 2, 3f), Constants.TEXTCOLOR_WHITE, alpha, FontSize.GameHudBig, true, 0, 0, true, -1, 1, TextAnchor.MiddleLeft, false);

        if(alpha > 0 && animationState != PushComponentAnimationState.LEAVE)
            label.push();
    }

    public override void OnGUICustomized()
    {
        drawBasics();
    }
}
