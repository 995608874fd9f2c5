/*
 * Section header that shows a track name beside two figures, each as a small caption PushLabel
 * above a headline value PushLabel. Start creates the six labels and registers them as
 * subcomponents, so it must run before Draw or DrawTrackInfo. Draw fills the third column with
 * best time and DrawTrackInfo with popularity, both reusing the labelBestTime and valueBestTime
 * pair. OnGUICustomized draws only the basics, so the text shows only while an owner calls a draw
 * method, and everything is skipped while IO.isTakingScreenshot is set.
 */
using UnityEngine;
 
[AddComponentMenu("Scripts/PreviewHeader")]
public class PreviewHeader : SectionHeader
{
    private PushLabel labelTrackName, labelBestTime, labelPlays, valueTrackName, valueBestTime, valuePlays;

    void Start()
    {
        createBB();
        labelTrackName = gameObject.AddComponent(typeof(PushLabel)) as PushLabel;
        labelBestTime = gameObject.AddComponent(typeof(PushLabel)) as PushLabel;
        labelPlays = gameObject.AddComponent(typeof(PushLabel)) as PushLabel;
        valueTrackName = gameObject.AddComponent(typeof(PushLabel)) as PushLabel;
        valueBestTime = gameObject.AddComponent(typeof(PushLabel)) as PushLabel;
        valuePlays = gameObject.AddComponent(typeof(PushLabel)) as PushLabel;
        
        AddSubComponent(labelTrackName);
        AddSubComponent(labelBestTime);
        AddSubComponent(labelPlays);
        AddSubComponent(valueTrackName);
        AddSubComponent(valueBestTime);
        AddSubComponent(valuePlays);
    }

    /// <summary>
    /// Plays and best time sit four and two columns from the grid's right edge, e.g. columns 8 and
    /// 10 on a 12-column grid.
    /// </summary>
    public void Draw(string trackname, int plays, string besttime, bool _push = true)
    {
        if (IO.isTakingScreenshot) return;
        labelTrackName.DrawLabel(Term.RACE_TRACK_SELECTED, Utils.rectInRect(frame, new Rect(1, 0, 3f, 3)), Constants.TEXTCOLOR_WHITE, FontSize.Sup, false, 0.3f, 0.7f, true, 1, 1, TextAnchor.UpperLeft);
        valueTrackName.DrawLabel(trackname, Utils.rectInRect(frame, new Rect(1, 0f, 3f, 3f)), Constants.TEXTCOLOR_WHITE, FontSize.Headline, true, 0.3f, 1.5f, true, 1, 1, TextAnchor.UpperLeft);
        labelPlays.DrawLabel(Term.RACE_PLAYS, Utils.rectInRect(frame, new Rect(GridControl.GetNumColumns() - 4, 0f, 2f, 3)), Constants.TEXTCOLOR_WHITE, FontSize.Sup, false, 0.5f, 0.7f, true, 1, 1, TextAnchor.UpperLeft);
        valuePlays.DrawLabel(plays + "", Utils.rectInRect(frame, new Rect(GridControl.GetNumColumns() - 4, 0f, 2f, 3)), Constants.TEXTCOLOR_WHITE, FontSize.Headline, true, 0.5f, 1.5f, true, 1, 1, TextAnchor.UpperLeft);
        labelBestTime.DrawLabel(Term.RACE_BESTTIME, Utils.rectInRect(frame, new Rect(GridControl.GetNumColumns() - 2, 0f, 2f, 3)), Constants.TEXTCOLOR_WHITE, FontSize.Sup, false, 0.5f, 0.7f, true, 1, 1, TextAnchor.UpperLeft);
        valueBestTime.DrawLabel(besttime, Utils.rectInRect(frame, new Rect(GridControl.GetNumColumns() - 2, 0f, 2f, 3)), Constants.TEXTCOLOR_WHITE, FontSize.Headline, true, 0.5f, 1.5f, true, 1, 1, TextAnchor.UpperLeft);

        // Pushing needs visible alpha, a state other than LEAVE and _push, so a caller can draw
        // the labels without pushing them.
        if (alpha > 0 && animationState != PushComponentAnimationState.LEAVE && _push)
        {
            labelTrackName.push();
            labelBestTime.push();
            labelPlays.push();
            valueTrackName.push();
            valueBestTime.push();
            valuePlays.push();
        }
    }
	
	/// <summary>
	/// Same layout as Draw moved one column left, e.g. columns 7 and 9 on 12 columns, with
	/// popularity shown as a plain integer in the third column.
	/// </summary>
	public void DrawTrackInfo(string trackname, int plays, int popularity, bool _push = true)
	{
	    if (IO.isTakingScreenshot) return;
        labelTrackName.DrawLabel(Term.RACE_TRACK_SELECTED, Utils.rectInRect(frame, new Rect(1, 0, 3f, 3)), Constants.TEXTCOLOR_WHITE, FontSize.Sup, false, 0.3f, 0.7f, true, 1, 1, TextAnchor.UpperLeft);
        valueTrackName.DrawLabel(trackname, Utils.rectInRect(frame, new Rect(1, 0f, 3f, 3f)), Constants.TEXTCOLOR_WHITE, FontSize.Headline, true, 0.3f, 1.5f, true, 1, 1, TextAnchor.UpperLeft);
        labelPlays.DrawLabel(Term.RACE_PLAYS, Utils.rectInRect(frame, new Rect(GridControl.GetNumColumns() - 5, 0f, 2f, 3)), Constants.TEXTCOLOR_WHITE, FontSize.Sup, false, 0.5f, 0.7f, true, 1, 1, TextAnchor.UpperLeft);
        valuePlays.DrawLabel(plays + "", Utils.rectInRect(frame, new Rect(GridControl.GetNumColumns() - 5, 0f, 2f, 3)), Constants.TEXTCOLOR_WHITE, FontSize.Headline, true, 0.5f, 1.5f, true, 1, 1, TextAnchor.UpperLeft);
        labelBestTime.DrawLabel(Term.RACE_POPULARITY, Utils.rectInRect(frame, new Rect(GridControl.GetNumColumns() - 3, 0f, 2f, 3)), Constants.TEXTCOLOR_WHITE, FontSize.Sup, false, 0.5f, 0.7f, true, 1, 1, TextAnchor.UpperLeft);
        valueBestTime.DrawLabel(popularity+ "", Utils.rectInRect(frame, new Rect(GridControl.GetNumColumns() - 3, 0f, 2f, 3)), Constants.TEXTCOLOR_WHITE, FontSize.Headline, true, 0.5f, 1.5f, true, 1, 1, TextAnchor.UpperLeft);

        if (alpha > 0 && animationState != PushComponentAnimationState.LEAVE && _push)
        {
            labelTrackName.push();
            labelBestTime.push();
            labelPlays.push();
            valueTrackName.push();
            valueBestTime.push();
            valuePlays.push();
        }
	}

    public override void OnGUICustomized()
    {
        if (IO.isTakingScreenshot) return;
        drawBasics();
    }
}
