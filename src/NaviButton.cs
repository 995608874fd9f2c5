/*
 * Navigation button that draws its icon and localized label with immediate-mode GUI and slides in
 * and out through a child "animator" transform moved by iTween. init loads the icon and text,
 * computes rectangles through onGridChange, and starts hidden. show and hide tween the animator,
 * and the iTween completion callbacks, invoked by method name, unlock the button or stop its
 * drawing. The mouse hooks form a small state machine that reports a click to NaviControl once per
 * release.
 */
using System;
using UnityEngine;

public class NaviButton : Button {

    public enum ButtonType { main, sub };
    /// <summary>
    /// Tween timings in seconds: showing waits 0.5 and runs 1.75, hiding starts at once and runs
    /// 0.75.
    /// </summary>
    float delayIN = .5f;
    float delayOUT = 0.0f;
    float easeTimeIn = 1.75f;
    float easeTimeOut = 0.75f;
    iTween.EaseType easeTypeIn = iTween.EaseType.easeOutExpo;
    iTween.EaseType easeTypeOut = iTween.EaseType.easeOutExpo;
    String iconResID;
    Texture2D iconTex;
    String buttonText;

    Transform animator;

    ButtonType buttonType;

    void Awake()
    {
        animator = new GameObject("animator").transform;
        animator.parent = this.transform;
    }

    void Start()
    {
        // These handlers are subscribed here and unsubscribed in OnDestroy.
        GridControl.OnGridChangeEvent += this.onGridChange;
        NaviControl.OnLangChangeEvent += this.onLangChange;
    }

    void OnDestroy()
    {
        GridControl.OnGridChangeEvent -= this.onGridChange;
        NaviControl.OnLangChangeEvent -= this.onLangChange;
    }

    /// <summary>
    /// This stays false until init finishes, so onGridChange snaps the animator to outPos only
    /// during first setup.
    /// </summary>
    bool initialized = false;
    public override void OnGUICustomized(float off)
    {
        if (!drawGUI)
            return;

        GUI.skin = DesignFactory.GetGUISkin();
        GUI.skin.button.fontSize = DesignFactory.GetMainButtonFontSize(1);
        GUI.skin.textField.fontSize = DesignFactory.GetMainButtonFontSize(1);
        GUI.skin.button.padding.bottom = DesignFactory.GetNaviButtonTypeMargin(1);

        GUI.skin.button.contentOffset = Vector2.zero;
        GUI.skin.button.alignment = TextAnchor.LowerLeft;

        GUI.skin.button.margin = new RectOffset(4, 4, 0, 0);
        GUI.skin.button.padding = new RectOffset(2, 2, 4, 19);

        // Flips absCellRect into GUI coordinates with a top-left origin, then adds the animator's
        // tweened offset and the caller's offset; for example, with Screen.height 768, y 100 and
        // height 50, y becomes 618.
        guiCellRect = absCellRect;
        guiCellRect.y = Screen.height - guiCellRect.y - guiCellRect.height;
        guiCellRect.x += animator.position.x;
        guiCellRect.y += animator.position.y + off;

        // The icon is a square as tall as the cell and centred horizontally; for example, with
        // width 200 and height 60, x moves right by 70.
        icoCellRect = guiCellRect;
        icoCellRect.width = icoCellRect.height;
        icoCellRect.x += (guiCellRect.width - icoCellRect.width) / 2;

        if (this.iconTex != null)
            GUI.DrawTexture(icoCellRect, this.iconTex);


        if (buttonText != null)
            GUI.Button(guiCellRect, buttonText.ToUpper());
    }
    
    /// <summary>
    /// Drawing starts at once, but the state stays as hide left it until onFadeInComplete, so
    /// Update ignores the mouse while the button slides in.
    /// </summary>
    public override void show(){
        drawGUI = true;
        iTween.MoveTo(animator.gameObject, iTween.Hash("delay", delayIN, "time", easeTimeIn, "position", orgPos, "easetype", easeTypeIn, "oncompletetarget", this.gameObject, "oncomplete", "onFadeInComplete"));
    }
    
    /// <summary>
    /// Locking first stops Update from calling the mouse hooks during the slide out; drawing stops
    /// only in onFadeOutComplete.
    /// </summary>
    public override void hide(){        
        state = State.locked;
        iTween.MoveTo(animator.gameObject, iTween.Hash("delay", delayOUT, "time", easeTimeOut, "position", outPos, "easetype", easeTypeOut, "oncompletetarget", this.gameObject, "oncomplete", "onFadeOutComplete"));
    }
    
    /// <summary>
    /// iTween calls onFadeInComplete and onFadeOutComplete by their string names, so renaming
    /// either method breaks the callbacks.
    /// </summary>
    void onFadeInComplete(){
        state = State.norm;
    }
    
    void onFadeOutComplete(){
        drawGUI = false;
    }

    /// <summary>
    /// Over does not overwrite release, so after a click the button stays in release until the
    /// mouse leaves or is pressed again.
    /// </summary>
    public override void onMouseOver()
    {
        if (state != State.over && state != State.release)
        {
            state = State.over;
        }
    }
    public override void onMouseOut()
    {

        if (state != State.leave)
        {
            state = State.leave;
        }
    }

    public override void onMousePress()
    {
        if (state != State.press)
        {
            state = State.press;
        }
    }

    /// <summary>
    /// The state guard makes NaviControl.OnNaviClick fire once per release, even though Update may
    /// reach this hook on more than one frame.
    /// </summary>
    public override void onMouseRelease()
    {
        if (state != State.release)
        {
            state = State.release;
            NaviControl.OnNaviClick(buttonID);
        }
    }

    /// <summary>
    /// onGridChange runs before initialized is set, which places the animator at outPos; hide then
    /// locks the button until a later show finishes.
    /// </summary>
    public void init(int _gridX, int _gridY, int _gridW, int _gridH, string _iconResID, int _buttonID, ButtonType _buttonType){
        this.gridX = _gridX;
        this.gridY = _gridY;
        this.gridW = _gridW;
        this.gridH = _gridH;
        buttonType = _buttonType;

        this.iconResID = _iconResID;
        this.iconTex = Resources.Load("icons/" + iconResID) as Texture2D;
        this.buttonID = _buttonID;
        this.buttonText = Dict.GetButton(_buttonID);

        transform.name = "btn_" + _buttonID;

        onGridChange();
        hide();

        initialized = true;

    }

    public override void onLangChange()
    {
        buttonText = Dict.GetButton(buttonID);
    }

    public override void onGridChange()
    {
        uniCellRect = GridControl.GetUniCellRect(gridX, gridY, gridW, gridH);
        absCellRect = GridControl.GetAbsCellRect(gridX, gridY, gridW, gridH);
        orgPos = Vector3.zero;
        // outPos sits four column heights above the resting place; both orgPos branches come out
        // as zero because the margin is multiplied by 0.
        outPos = new Vector3(0, GridControl.GetColumnHeight() * 4, 0);

        if (buttonType == ButtonType.main)
        {
            orgPos = Vector3.zero + Vector3.up * GridControl.GetInstance().MarginBottom * 0.0f;
        }
        if (buttonType == ButtonType.sub)
            orgPos = Vector3.zero + Vector3.up * GridControl.GetInstance().MarginBottom * 0.0f;

        if (!initialized)
            animator.position = outPos;
    }
}
