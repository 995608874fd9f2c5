/*
 * Draws a screen-space crosshair at the parent object's projected position while the view is in
 * CREATE mode. The cross tightens and thickens when the parent reports Kinect range and turns red
 * while recording. Arms are clamped so an off-screen target still leaves an edge stub. The last
 * projected point is shared through the static Get2DPos.
 */
using UnityEngine;

public class OscCursor : MonoBehaviour {
    float crossWidth = 16;
    float crossMargin = 16;
    public Texture2D lineTex;

    static OscCursor me;

    Vector3 pos2D = Vector3.zero;

    public bool isInKinectRange;
    public bool isRecording;

    void Awake() {
        me = this;
        // A 1×1 texture loaded from Resources is stretched to draw every arm and the centre dot.
        lineTex = Resources.Load("1x1_white") as Texture2D;
    }

    public static void SetRecordMode(bool _doSet) {
        me.isRecording = _doSet;
    }

    public static Vector2 Get2DPos() {
        return me.pos2D;
    }

    public void onGUICustomized() {
        if (View.viewMode != View.ViewMode.CREATE) return;
        int w = Screen.width;
        int h = Screen.height;

        // The parent is the OscControlNew object, which creates this cursor as its child.
        Vector3 p = transform.parent.position;
        pos2D = Camera.mainCamera.WorldToScreenPoint(p);

        // WorldToScreenPoint has its origin at the bottom left and GUI at the top left, so y is
        // flipped.
        pos2D.y = h - pos2D.y;


        Color c = Color.white;
        Color rC = Color.red;

        float targetWidth = isInKinectRange || isRecording ? 8 : 16;
        float targetMargin = isInKinectRange || isRecording ? 64 : 2048;

        // Moves 1/40 of the remaining gap per GUI call. Going from a margin of 2048 toward 64, the
        // first call moves by 49.6 to 1998.4.
        crossWidth += (targetWidth - crossWidth) / 40;
        crossMargin += (targetMargin - crossMargin) / 40;

        int crossSize = isInKinectRange ? 2 : 1;
        Rect leftArm = new Rect(pos2D.x - crossMargin - crossWidth, pos2D.y, crossWidth, crossSize);    //left
        Rect rightArm = new Rect(pos2D.x + crossMargin, pos2D.y, crossWidth, crossSize);    //right
        Rect topArm = new Rect(pos2D.x, pos2D.y - crossWidth - crossMargin, crossSize, crossWidth);     //top
        Rect bottomArm = new Rect(pos2D.x, pos2D.y + crossMargin, crossSize, crossWidth);     //bot
        float s = 8;

        //CLAMP LINES TO SCREEN
        leftArm.xMin = Mathf.Max(leftArm.xMin, 0);
        leftArm.xMax = Mathf.Max(leftArm.xMax, s);

        rightArm.xMin = Mathf.Min(rightArm.xMin, w - s);
        rightArm.xMax = Mathf.Min(rightArm.xMax, w);

        topArm.yMin = Mathf.Max(topArm.yMin, 0);
        topArm.yMax = Mathf.Max(topArm.yMax, s);

        bottomArm.yMin = Mathf.Min(bottomArm.yMin, h - s);
        bottomArm.yMax = Mathf.Min(bottomArm.yMax, h);

        Rect centerDot = new Rect(pos2D.x, pos2D.y, 1, 1);      //center dot

        Color oldC = GUI.color;
        GUI.color = isRecording ? rC : c;
        GUI.skin = DesignFactory.GetGUISkin();
        // The font size is written into the shared skin returned by DesignFactory, so other users
        // of that skin see it too.
        GUI.skin.textArea.fontSize = 8;

        if (isInKinectRange || isRecording) {
            GUI.TextArea(new Rect(pos2D.x + 16, pos2D.y - 16, 200, 40), pos2D.ToString());
        }
        GUI.DrawTexture(centerDot, lineTex);

        GUI.DrawTexture(leftArm, lineTex);
        GUI.DrawTexture(topArm, lineTex);
        GUI.DrawTexture(rightArm, lineTex);
        GUI.DrawTexture(bottomArm, lineTex);

        // The previous GUI colour is restored so the red or white tint does not leak into later
        // GUI drawing.
        GUI.color = oldC;
    }

    public static OscCursor GetInstance() {
        return me;
    }

}
