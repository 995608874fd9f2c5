using UnityEngine;

/// <summary>
/// Draws the crosshair for the parent pointer in screen space; it draws only in CREATE view.
/// </summary>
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

        Vector3 p = transform.parent.position;
        pos2D = Camera.mainCamera.WorldToScreenPoint(p);

        // WorldToScreenPoint has y going up from the bottom, while GUI rects have y going down
        // from the top.
        pos2D.y = h - pos2D.y;


        Color c = Color.white;
        Color rC = Color.red;

        // The arms shrink and close in while tracking or recording; wide margins push them off
        // screen otherwise.
        float targetWidth = isInKinectRange || isRecording ? 8 : 16;
        float targetMargin = isInKinectRange || isRecording ? 64 : 2048;

        // Each GUI call moves 1/40 of the remaining gap, so the speed depends on how often OnGUI
        // runs.
        crossWidth += (targetWidth - crossWidth) / 40;
        crossMargin += (targetMargin - crossMargin) / 40;

        int crossSize = isInKinectRange ? 2 : 1;
        Rect a = new Rect(pos2D.x - crossMargin - crossWidth, pos2D.y, crossWidth, crossSize);    //left
        Rect b = new Rect(pos2D.x + crossMargin, pos2D.y, crossWidth, crossSize);    //right
        Rect d = new Rect(pos2D.x, pos2D.y - crossWidth - crossMargin, crossSize, crossWidth);     //top
        Rect f = new Rect(pos2D.x, pos2D.y + crossMargin, crossSize, crossWidth);     //bot
        float s = 8;

        //CLAMP LINES TO SCREEN
        a.xMin = Mathf.Max(a.xMin, 0);
        // Keeps at least s pixels of each arm visible at the screen edge, so a pointer off screen
        // still shows where it is.
        a.xMax = Mathf.Max(a.xMax, s);

        b.xMin = Mathf.Min(b.xMin, w - s);
        b.xMax = Mathf.Min(b.xMax, w);

        d.yMin = Mathf.Max(d.yMin, 0);
        d.yMax = Mathf.Max(d.yMax, s);

        f.yMin = Mathf.Min(f.yMin, h - s);
        f.yMax = Mathf.Min(f.yMax, h);

        Rect g = new Rect(pos2D.x, pos2D.y, 1, 1);      //center dot

        Color oldC = GUI.color;
        GUI.color = isRecording ? rC : c;
        GUI.skin = DesignFactory.GetGUISkin();
        GUI.skin.textArea.fontSize = 8;

        if (isInKinectRange || isRecording) {
            GUI.TextArea(new Rect(pos2D.x + 16, pos2D.y - 16, 200, 40), pos2D.ToString());
        }
        GUI.DrawTexture(g, lineTex);

        GUI.DrawTexture(a, lineTex);
        GUI.DrawTexture(d, lineTex);
        GUI.DrawTexture(b, lineTex);
        GUI.DrawTexture(f, lineTex);

        GUI.color = oldC;
    }

    public static OscCursor GetInstance() {
        return me;
    }

}
