/*
 * Groups navigation buttons created through DesignFactory under one container and shows, hides or
 * draws them together. Buttons are laid out left to right on grid row 0 by a running xcursor, and
 * each one is three cells high. Drawing is skipped while the first button is hidden, or when
 * standalone rendering is off and NaviControl does not force it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NaviCluster
{ 
    Transform container;
    List<Button> buttonList = new List<Button>();

    public int naviID = -99;
    int z = 0;

    public bool renderInStandalone = true;

    public NaviCluster() {   }

    public NaviCluster(int _naviID, Transform _container)
    {
        this.naviID = _naviID;
        this.container = _container;
    }

	public void OnGUICustomized(float offset){

        // The first button's drawGUI flag stands for the whole cluster, so at least one button
        // must exist before drawing or indexing fails.
        if (!buttonList[0].drawGUI)
            return;

        if (!renderInStandalone && !NaviControl.GetInstance().forceGUIDraw)
            return;

        for (int i = 0; i < buttonList.Count; i++)
        {
            buttonList[i].OnGUICustomized(offset);
        }
	}
	
	public void open(){
        for (int i = 0; i < buttonList.Count; i++)
        {
            buttonList[i].show();
        }
	}

	public void close(){
        for (int i = 0; i < buttonList.Count; i++)
        {
            buttonList[i].hide();
        }
	}

    /// <summary>
    /// xcursor is the next free grid column; for example, widths 2 then 3 give gridX 0 and 2 and
    /// leave xcursor at 5.
    /// </summary>
    int xcursor = 0;
    public void simulateClick(int id)
    {
        // id is an index into buttonList, not a buttonID; indexes past the end are ignored.
        if (id < buttonList.Count)
            NaviControl.OnNaviClick(buttonList[id].buttonID);
    }

    /// <summary>
    /// Uses the grid position it is given and does not advance xcursor.
    /// </summary>
    public void AddTestButton(int _gridX, int _gridY, string iconID, int btnID)
    {
        int gridW = 1;
        int gridH = 3;
        NaviButton naviButton = DesignFactory.CreateNaviButton(container);
        naviButton.init(_gridX, _gridY, gridW, gridH, iconID, btnID, NaviButton.ButtonType.main);
        buttonList.Add(naviButton);
    }

    /// <summary>
    /// Leaves an empty gap of _gridW columns before the next added button.
    /// </summary>
    public void MoveXCursor(int _gridW)
    {
        xcursor += _gridW;
    }

    public void AddMainButton(int _gridW, string iconID, int btnID)
    {
        int gridX = xcursor;
        int gridY = 0;
        int gridW = _gridW;
        int gridH = 3;
        xcursor += _gridW;
        NaviButton naviButton = DesignFactory.CreateNaviButton(container);
        naviButton.init(gridX, gridY, gridW, gridH, iconID, btnID, NaviButton.ButtonType.main);
        buttonList.Add(naviButton);
    }

    public void AddSubButton(int _gridW, string iconID, int btnID){
        int gridX = xcursor;
        int gridY = 0;
        int gridW = _gridW;
        int gridH = 3;
        xcursor += _gridW;

        NaviButton naviButton = DesignFactory.CreateNaviButton(container);
        naviButton.init(gridX, gridY, gridW, gridH, iconID, btnID, NaviButton.ButtonType.sub);
        buttonList.Add(naviButton);
    }
}
