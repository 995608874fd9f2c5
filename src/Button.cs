/*
 * Base class for buttons placed on a layout grid: each frame Update hit-tests the mouse against
 * absCellRect and calls one of four virtual mouse hooks, which subclasses override along with
 * show, hide and drawing. setGridPos stores the grid cell and calls the onGridChange hook so
 * subclasses can recompute their rectangles. Update does nothing while drawGUI is false or the
 * state is locked.
 */
using System;
using UnityEngine;

public class Button : MonoBehaviour {

    public enum State { norm, over, leave, press, release, active, locked };

    public int buttonID;

    public int gridX;
    public int gridY;
    public int gridW;
    public int gridH;

    public int z = 16;
    
    public Vector3 orgPos = Vector3.zero;
    public Vector3 outPos = Vector3.zero;

    /// <summary>
    /// absCellRect uses screen coordinates with a bottom-left origin, because Update compares it
    /// directly with Input.mousePosition.
    /// </summary>
    public Rect uniCellRect;
    public Rect absCellRect;
    public Rect guiCellRect;
    public Rect icoCellRect;

    public State state = State.norm;

    public bool drawGUI = false;

    public virtual void show(){ }
    public virtual void hide(){ }
    public virtual void OnGUICustomized(float off){ }

    public virtual void onMouseOver(){}
    public virtual void onMouseOut(){}
    public virtual void onMousePress(){}
    public virtual void onMouseRelease(){}

    void Update()
    {
		if (!drawGUI)
			return;
        if (state == State.locked)
            return;
        bool isDown = Input.GetMouseButton(0);
        bool isUp = Input.GetMouseButtonUp(0);
        Vector2 mousePos = Input.mousePosition;

        // Press is tested first: GetMouseButton stays true while the button is held inside the
        // rect, so the release branch runs only on the frame the button comes up.
        if (isDown && absCellRect.Contains(mousePos))
        {
            onMousePress();
        }
        else if (isUp && absCellRect.Contains(mousePos))
        {
            onMouseRelease();
        }
        else if (absCellRect.Contains(mousePos))
        {
            onMouseOver();
        }
        else
        {
            onMouseOut();
        }
    }

    public void setGridPos(int _gridX, int _gridY, int _gridW, int _gridH)
    {
        gridX = _gridX;
        gridY = _gridY;
        gridW = _gridW;
        gridH = _gridH;

        onGridChange();
    }

    public virtual void onGridChange()
    {
    }
    public virtual void onLangChange() { }
    public virtual void setButtonID(int _buttonID) {
        buttonID = _buttonID;
    }
}
