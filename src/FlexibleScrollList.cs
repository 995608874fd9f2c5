/*
 * Shows a vertically scrolling list of recycled cells backed by a FlexibleList, with the cell
 * component and the data query chosen by CellType. Init sizes the rows from the grid and creates
 * rowsInView+1 cells, then refresh loads the data. onStartEnter and checkRefresh reload it once
 * more than two seconds have passed since lastRefresh. Drags move pos directly, a release may
 * start a decaying fling, and calcPositions eases pos back past either end. Each OnGUICustomized
 * pass finds the rows inside the frame, hands their data to the cells in order, and passes cell
 * selections on through onEntrySelected.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
 
[AddComponentMenu("Scripts/FlexibleScrollList")]
public class FlexibleScrollList : PushComponent
{
    private FlexibleList datalist;
    private PushScroller scroller;
    /// <summary>
    /// Set by Init, which returns early when it is already true; OnGUICustomized draws nothing
    /// until it is set.
    /// </summary>
    private bool isActive = false;
    /// <summary>
    /// Fling speed is multiplied by this on each pass; edge snapping uses decay * 0.8 = 0.68.
    /// </summary>
    private float decay = 0.85f;
    private float rowHeight;
    private float rowWidth;
    private int rowsInView;
    private int totalRows;
    /// <summary>
    /// Track whose highscores refresh loads for TRACK_HIGHSCORE; refreshWithTrackId sets it.
    /// </summary>
    public int myTrackId = -99;
    private CellType celltype;
    /// <summary>
    /// Cell 0 always shows the first visible row, whichever data row that is, so cells are reused
    /// as the list scrolls.
    /// </summary>
    private List<FlexibleCell> cells;
    /// <summary>
    /// -1 means no target; any other value makes calcPositions ease toward it and skip fling and
    /// edge checks.
    /// </summary>
    private float targetPos = -1;
    private float slotAlpha;
    /// <summary>
    /// Y of row 0's top relative to the frame top: 0 is the top position and negative values scroll
    /// further down.
    /// </summary>
    private float pos;
    private float scrollspeed;
    /// <summary>
    /// Once set, these keep pulling pos back on every pass until mousedown clears them.
    /// </summary>
    private bool fittop = false;
    private bool fitbottom = false;
    private bool scrolling = false;
    /// <summary>
    /// OnGUICustomized zeroes this on each pass, so mouseup only sees a drag step from the latest
    /// frame.
    /// </summary>
    private float lastDif;
    private float lastlastDif;
    /// <summary>
    /// Latches that make each ENTER or LEAVE set up the cells once instead of every frame.
    /// </summary>
    private bool cellsSetIn;
    private bool cellsSetOut;
    private double lastRefresh;
    public bool isInternational;
    public bool isScrolling;
    public event Action<object> onEntrySelected;


    
    public override void onStartEnter()
    {
        print("START ENTER " + celltype + " (time since last refresh : " + (Time.time - lastRefresh) + ") " + celltype);
        //refresh after 2 seconds deactivation
        if((Time.time - lastRefresh) > 2.0)
        {
            refresh();
        }
        
    }
    
	public void checkRefresh()
	{
		//refresh after 2 seconds deactivation
        print("checkRefresh START ENTER " + celltype + " (time since last refresh : " + (Time.time - lastRefresh) + ") " + celltype);
	    // Unlike onStartEnter this checks datalist, so calling it before Init has created the list
	    // does nothing.
	    if(datalist != null && (Time.time - lastRefresh) > 2.0)
	    {
	        refresh();
	    }
	}
 
    public void Init(int _rowsInView, CellType _celltype)
    {
        if (isActive)
            return;

        // Each row is three pattern column heights, so _rowsInView is in grid units: 10 gives
        // rowsInView = ceil(3.33) = 4, pushTransferSpeedInSeconds = (4+1)*0.3 = 1.5 and slotAlpha
        // 0.25.
        rowHeight = GridControl.GetPatternColumnHeight() * 3;
        rowsInView = (int)Mathf.Ceil(_rowsInView / 3f);
        pushTransferSpeedInSeconds = (rowsInView + 1) * (0.3f);
        slotAlpha = 1f / rowsInView;
        
        celltype = _celltype;
        createCells();
 
        enabled = true;
        isActive = true;
    }
 
    private void onScrollPosition(float _pos)
    {
        // Maps a 0..1 position to a negative offset: rowHeight 60, 10 rows and frame height 240
        // give a range of 360, so 0.5 targets -180.
        float scrollRange = rowHeight * totalRows - frame.height;
        targetPos = scrollRange * -_pos;
    }

    public int GetLength()
    {
        if (datalist == null) return 0;
        return datalist.GetLength();
    }
 
    /// <summary>
    /// Builds one cell more than rowsInView because a partly scrolled view shows pieces of
    /// rowsInView+1 rows. Each branch differs only in the cell type; every cell is added to this
    /// GameObject, offset by the frame's position and wired to onCellSelected.
    /// </summary>
    private void createCells()
    {
        cells = new List<FlexibleCell>();

        switch (celltype)
        {
            case CellType.HIGHSCORE:
                for (int i = 0; i < rowsInView + 1; i++)
                {
                    cells.Add(gameObject.AddComponent(typeof(CellHighscore)) as CellHighscore);
                    cells[i].frameOffset = new Vector2(frame.x, frame.y);
                    cells[i].onCellSelected += this.onCellSelected;
                }
                datalist = new FlexibleList();
                break;
            case CellType.TRACK_HIGHSCORE:
                for (int i = 0; i < rowsInView + 1; i++)
                {
                    cells.Add(gameObject.AddComponent(typeof(CellTrackHighscore)) as CellTrackHighscore);
                    cells[i].frameOffset = new Vector2(frame.x, frame.y);
                    cells[i].onCellSelected += this.onCellSelected;
                }
                datalist = new FlexibleList();
                break;
			case CellType.OPEN_CHALLENGE:
                for (int i = 0; i < rowsInView + 1; i++)
                {
                    cells.Add(gameObject.AddComponent(typeof(CellOpenChallenge)) as CellOpenChallenge);
                    cells[i].frameOffset = new Vector2(frame.x, frame.y);
                    cells[i].onCellSelected += this.onCellSelected;
                }
                datalist = new FlexibleList();
                break;
			case CellType.PAST_CHALLENGE:
                for (int i = 0; i < rowsInView + 1; i++)
                {
                    cells.Add(gameObject.AddComponent(typeof(CellPastChallenge)) as CellPastChallenge);
                    cells[i].frameOffset = new Vector2(frame.x, frame.y);
                    cells[i].onCellSelected += this.onCellSelected;
                }
                datalist = new FlexibleList();
                break;
        }

        for (int i = 0; i < cells.Count; i++)
        {
            AddSubComponent(cells[i]);
        }

        // Loads the data straight away, so the list has rows on its first draw.
        refresh();
    }
	
	/// <summary>
	/// Swaps in a list loaded for this track and keeps the id for later refresh calls; lastRefresh
	/// is left unchanged.
	/// </summary>
	public void refreshWithTrackId(int _trackId)
    {
	    myTrackId = _trackId;
	    datalist = new FlexibleList();
	    datalist.InitWithTrackHighscore(myTrackId);
        print("REFRESH LIST WITH TRACK ID " + myTrackId);
    }
	
    public void refresh()
    {
        // Time stamp read by the two-second checks in onStartEnter and checkRefresh.
        lastRefresh = Time.time;
        print("FlexibleScrollList.refresh " + celltype);
        switch (celltype)
        {
            case CellType.HIGHSCORE:
                print("INIT WITH SCORE LIST!");
                datalist.InitWithScoreList(isInternational);
                break;
            case CellType.TRACK_HIGHSCORE:
                datalist.InitWithTrackHighscore(myTrackId);
                break;
            case CellType.OPEN_CHALLENGE:
                print("REFRESH OPEN CHALLENGES " + datalist);
                datalist.InitWithOpenChallengeList();
                break;
            case CellType.PAST_CHALLENGE:
                print("REFRESH PAST CHALLENGES " + datalist);
                datalist.InitWithPastChallengeList();
                break;
        }
    }
 
    /// <summary>
    /// Stops any fling and edge snapping so the list stays under the pointer while held.
    /// </summary>
    public override void mousedown()
    {
        lastDif = 0;
        scrollspeed = 0f;
        fittop = fitbottom = false;
    }
 
    public override void mouseup()
    {
        // A last step over 10 becomes a fling: a step of 14 gives speed 21, a step of 8 gives
        // none.
        scrollspeed = Mathf.Abs(lastDif) > 10f ? lastDif * 1.5f : 0;
    }
 
    public override void mousemove(float xdif, float ydif)
    {
        lastlastDif = lastDif;
        lastDif = ydif;
 
        // Drags move the list one to one with the pointer, past the ends too; calcPositions pulls
        // it back on release.
        pos += ydif;
    }
 
    private void calcPositions()
    {

        if (targetPos != -1)
        {
            // Closes a tenth of the gap per pass: from 0 toward -180 it goes to -18, then -34.2.
            pos += (targetPos - pos) / 10f;
        }
        else
        {
 
            // A speed of 21 drops to 17.85, then 15.17, and is zeroed once at or below 0.2.
            if (Mathf.Abs(scrollspeed) > 0.2)
            {
                scrollspeed *= decay;
            }
            else
            {
                scrollspeed = 0f;
            }
 
            // Snaps to the top when pulled above it, or always when all rows fit in the frame, but
            // only once the pointer is released.
            if (pos > 0 || rowHeight * totalRows < frame.height)
            {
                if (!isDown)
                {
                    fittop = true;
                }
            }
            else if (pos < -(rowHeight * totalRows) + frame.height && !isDown)
            {
                fitbottom = true;
            }
        }
 
        if (fitbottom)
        {
            scrollspeed = 0f;
            // Content 600 and frame 240 put the bottom limit at -360; pos -400 gives overshoot -40
            // and new pos -387.2.
            float overshoot = rowHeight * totalRows - frame.height + pos;
            pos = -(rowHeight * totalRows) + frame.height + (overshoot * (decay * 0.8f));
        }
 
        if (fittop)
        {
            scrollspeed = 0f;
            // Shrinks pos toward 0 by 0.68 per pass: 50, 34, 23.1.
            pos *= (decay * 0.8f);
        }
    }
 
    public void onCellSelected(object data)
    {
        Challenge challenge = (Challenge)data;
        print("cell selected " + challenge.fbid);
        
        Vector2 pointer = Input.mousePosition;
        // Converts the mouse from screen space, whose y origin is at the bottom, to GUI space,
        // whose origin is at the top, relative to frameOffset.
        pointer = new Vector2(pointer.x - frameOffset.x, Screen.height - pointer.y - frameOffset.y);

        // Selections only pass on while the pointer is inside the list's frame.
        if (frame.Contains(pointer)) onEntrySelected(data);
    }
 
    public override void OnGUICustomized()
    {
        if (!isActive)
            return;
 
        totalRows = GetLength();
        if (totalRows == 0)
            return;

        lastDif = 0;
        // While OUT the rows are parked one frame height down; on the next visible pass pos > 0
        // sets fittop, which eases them up into place.
        if (animationState == PushComponentAnimationState.OUT)
        {
            pos = frame.height;
            scrollspeed = 0f;
            return;
        }
 
		if (totalRows == 0) return;

        // Staggers the first rowsInView cells 0.15 apart on entry; leaving uses a faster 0.05
        // stagger.
        if (animationState == PushComponentAnimationState.ENTER && cellsSetIn == false)
        {
            cellsSetIn = true;
            cellsSetOut = false;
            for (int i = 0; i < rowsInView; i++)
            {
                cells[i].SetPushTransferSpeed(0.5f);
                cells[i].delay = i * 0.15f;
            }
        }

        if (animationState == PushComponentAnimationState.LEAVE && cellsSetOut == false)
        {
            cellsSetOut = true;
            cellsSetIn = false;
            for (int i = 0; i < rowsInView; i++)
            {
                cells[i].SetPushTransferSpeed(0.25f);
                cells[i].delay = i * 0.05f;
            }
        }

        // Applies the fling first so calcPositions can snap the new position in the same pass.
        pos += scrollspeed;
        calcPositions();

        float posInterval;
        int posID;
        if (pos < 0)
        {
            posInterval = (pos % rowHeight);
            // pos -130 with rowHeight 60 gives posID 2, the first row at least partly in view.
            posID = (int)Mathf.Floor((-pos / rowHeight));
        }
        else
        {
            posInterval = 0;
            posID = 0;
        }

        GUI.BeginGroup(frame);
        GUI.color = new Color(0, 1, 1, 0.5f);

        // End is exclusive, so at most rowsInView+1 rows are drawn, which matches the number of
        // cells.
        int end = Mathf.Min(posID + rowsInView + 1, totalRows);
        int cellIndex = 0;
		FBImageCache.BeginLifeCircle(this.gameObject);
        for (int i = posID; i < end; i++)
        {
            // For row 2 at pos -130 this is -10, so its top 10 units are clipped by the group.
            float rowY = pos + (rowHeight * i);
            object rowData = datalist.GetObjectAtId(i);
            cells[cellIndex].SetFrame(new Rect(0, rowY, frame.width, rowHeight));
            // The first argument is true only while the pointer is held and has moved more than 20
            // units vertically.
            cells[cellIndex].Draw(isDown && Mathf.Abs(touchDelta.y) > 20f, i, rowData);
            if(pushState != PushComponentState.IDLE)
            {
                cells[cellIndex].push();
            }
            cellIndex++;
        }
        FBImageCache.CloseLifeCircle();
        GUI.EndGroup();
    }
}
