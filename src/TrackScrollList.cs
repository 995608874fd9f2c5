/*
 * Shows tracks as a vertically scrolling list of three-track rows. It reuses a fixed pool of
 * rowsInView + 1 TrackCell components. Each pass maps the scroll position to the first visible row
 * and feeds each pooled cell its three tracks. Mouse input from the base component drives pos,
 * fling speed and spring-back at the ends. A selection from a cell is forwarded as onEntrySelected
 * only if the pointer lies inside the list's frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TrackScrollList : PushComponent
{
	private FlexibleList datalist;

	private bool isActive;

	private float rowHeight;

	private float rowWidth;

	private int rowsInView;

	private int totalRows;

	private List<TrackCell> cells;

	private float slotAlpha;

	private float pos;

	private float scrollspeed;

	private bool fittop;

	private bool fitbottom;

	private bool scrolling;

	private float lastDif;

	private float lastlastDif;

	private float decay = 0.85f;

	private float targetPos;

	private bool cellsSetIn;

	private bool cellsSetOut;

	private bool ignoreTouch;

	public bool mineOnly;

	private Track empty;

	private PushScroller scroller;

	private double lastRefresh;

	public event Action<object> onEntrySelected;

	/// <summary>
	/// Reloads the track list when entering, but at most once a second.
	/// </summary>
	public override void onStartEnter()
	{
		if (Time.time - lastRefresh > 1.0)
		{
			MonoBehaviour.print("START ENTER TRACKLIST (mine only: " + mineOnly + ") (time since last refresh : " + (Time.time - lastRefresh) + ")");
			lastRefresh = Time.time;
			datalist = new FlexibleList();
			datalist.InitWithTrackList(mineOnly);
		}
	}

	public void forceRefresh()
	{
		if (Time.time - lastRefresh > 1.0)
		{
			MonoBehaviour.print("forceRefresh START ENTER TRACKLIST (mine only: " + mineOnly + ") (time since last refresh : " + (Time.time - lastRefresh) + ")");
			lastRefresh = Time.time;
			datalist = new FlexibleList();
			datalist.InitWithTrackList(mineOnly);
		}
	}

	/// <summary>
	/// Runs only once. rowsInView arrives in pattern rows and each list row is 5 of them. Example:
	/// 12 → ceil(2.4) = 3 rows, 4 pooled cells, transfer speed (3 + 1) × 0.3 = 1.2 s.
	/// </summary>
	public void Init(int _rowsInView)
	{
		if (!isActive)
		{
			rowHeight = GridControl.GetPatternColumnHeight() * 5;
			rowsInView = (int)Mathf.Ceil(_rowsInView / 5f);
			pushTransferSpeedInSeconds = (rowsInView + 1) * 0.3f;
			slotAlpha = 1f / rowsInView;
			createCells();
			enabled = true;
			isActive = true;
		}
	}

	/// <summary>
	/// Maps 0..1 to a pos from 0 down to −(content height − frame height), the same range the
	/// bounds checks use.
	/// </summary>
	private void onScrollPosition(float _pos)
	{
		float scrollRange = rowHeight * totalRows - frame.height;
		targetPos = scrollRange * -_pos;
	}

	/// <summary>
	/// Returns 0 until createCells has run, because datalist only exists after that.
	/// </summary>
	public int GetLength()
	{
		if (cells == null)
		{
			return 0;
		}
		return datalist.GetLength();
	}

	private void createCells()
	{
		empty = new Track();
		cells = new List<TrackCell>();
		int cellIndex = 0;
		// One extra cell covers the row that is partly visible while scrolling.
		while (cellIndex < rowsInView + 1)
		{
			cells.Add(gameObject.AddComponent(typeof(TrackCell)) as TrackCell);
			cells[cellIndex].frameOffset = new Vector2(frame.x, frame.y);
			cells[cellIndex].onTrackSelected += onTrackSelected;
			AddSubComponent(cells[cellIndex]);
			cellIndex++;
		}
		lastRefresh = Time.time;
		datalist = new FlexibleList();
		datalist.InitWithTrackList(mineOnly);
	}

	/// <summary>
	/// A touch during a fling faster than 1 px per frame only stops the scroll. ignoreTouch keeps
	/// that touch from selecting a track.
	/// </summary>
	public override void mousedown()
	{
		if (Mathf.Abs(scrollspeed) > 1f)
		{
			ignoreTouch = true;
		}
		lastDif = 0f;
		scrollspeed = 0f;
		fittop = fitbottom = false;
	}

	/// <summary>
	/// lastDif is cleared on every GUI pass. The fling therefore uses only the move recorded since
	/// the last pass, boosted 1.5× when over 10 px.
	/// </summary>
	public override void mouseup()
	{
		scrollspeed = (Mathf.Abs(lastDif) > 10f) ? (lastDif * 1.5f) : 0f;
		ignoreTouch = false;
	}

	/// <summary>
	/// pos is 0 at the top and grows more negative as the list scrolls down.
	/// </summary>
	public override void mousemove(float xdif, float ydif)
	{
		lastlastDif = lastDif;
		lastDif = ydif;
		pos += ydif;
	}

	/// <summary>
	/// Fling speed decays to 85% each pass and stops below 0.2. Once released past an end, the
	/// position springs back by factor 0.68 per pass. Example: pos 50 → 34 → 23.1 toward 0. At the
	/// bottom, the overshoot past −(content − frame) shrinks the same way. A new press clears both
	/// flags.
	/// </summary>
	private void calcPositions()
	{
		if (Mathf.Abs(scrollspeed) > 0.2)
		{
			scrollspeed *= decay;
		}
		else
		{
			scrollspeed = 0f;
		}
		if ((pos > 0f || rowHeight * totalRows < frame.height) && !isDown)
		{
			fittop = true;
		}
		else if (pos < -(rowHeight * totalRows) + frame.height && !isDown)
		{
			fitbottom = true;
		}
		if (fitbottom)
		{
			scrollspeed = 0f;
			float overshoot = rowHeight * totalRows - frame.height + pos;
			pos = -(rowHeight * totalRows) + frame.height + overshoot * (decay * 0.8f);
		}
		if (fittop)
		{
			scrollspeed = 0f;
			pos *= decay * 0.8f;
		}
	}

	/// <summary>
	/// Cells scrolled partly outside the frame can still report clicks. A selection passes only
	/// when the pointer is inside the list frame.
	/// </summary>
	public void onTrackSelected(Track data)
	{
		Vector2 pointer = Input.mousePosition;
		pointer = new Vector2(pointer.x - frameOffset.x, Screen.height - pointer.y - frameOffset.y);
		if (frame.Contains(pointer))
		{
			this.onEntrySelected(data);
		}
	}

	public override void OnGUICustomized()
	{
		// While hidden, the content is parked one frame height below, ready to slide in.
		if (animationState == PushComponentAnimationState.OUT)
		{
			pos = frame.height;
			scrollspeed = 0f;
		}
		else
		{
			if (!isActive)
			{
				return;
			}
			// Three tracks per row. Example: 7 tracks → 3 rows. With no rows, nothing is drawn.
			totalRows = (int)Mathf.Ceil(datalist.GetLength() / 3f);
			if (totalRows == 0)
			{
				return;
			}
			lastDif = 0f;
			// The entry and exit delays are set once per transition. Each flag clears the other,
			// so the next transition can set them again.
			if (animationState == PushComponentAnimationState.ENTER && !cellsSetIn)
			{
				cellsSetIn = true;
				cellsSetOut = false;
				for (int i = 0; i < rowsInView; i++)
				{
					cells[i].SetPushTransferSpeed(0.5f);
					cells[i].SetDelay(i * 0.15f);
				}
			}
			if (animationState == PushComponentAnimationState.LEAVE && !cellsSetOut)
			{
				cellsSetOut = true;
				cellsSetIn = false;
				for (int j = 0; j < rowsInView; j++)
				{
					cells[j].SetPushTransferSpeed(0.25f);
					cells[j].SetDelay(j * 0.05f);
				}
			}
			pos += scrollspeed;
			calcPositions();
			float rowOffset;
			int firstItem;
			// Example: rowHeight 100, pos −250 → rows 0 and 1 are skipped and firstItem = 6. Row 2
			// is drawn at y = −250 + 200 = −50, partly above the frame.
			if (pos < 0f)
			{
				rowOffset = pos % rowHeight;
				firstItem = (int)Mathf.Floor(-pos / rowHeight) * 3;
			}
			else
			{
				rowOffset = 0f;
				firstItem = 0;
			}
			GUI.BeginGroup(frame);
			GUI.color = new Color(0f, 1f, 1f, 0.5f);
			// Drawing stops after the pooled cells' worth of rows or at the last row, whichever
			// comes first. Slots at or past endItem get the shared empty Track.
			int endItem = Mathf.Min(firstItem + (rowsInView + 1) * 3, totalRows * 3);
			int cellIndex = 0;
			// All image lookups the cells make this pass fall between these two cache calls.
			TrackImageCache.BeginLifeCircle(gameObject);
			for (int k = firstItem; k < endItem; k += 3)
			{
				float rowY = pos + rowHeight * Mathf.Floor(k / 3);
				Track data = (Track)datalist.GetObjectAtId(k);
				Track data2 = (k + 1 < endItem) ? (Track)datalist.GetObjectAtId(k + 1) : empty;
				Track data3 = (k + 2 < endItem) ? (Track)datalist.GetObjectAtId(k + 2) : empty;
				cells[cellIndex].SetFrame(new Rect(0f, rowY, frame.width, rowHeight));
				// The cell counts as touched during a drag of more than 2 px or a fling-stopping
				// touch, which blocks selection.
				cells[cellIndex].Draw((isDown && Mathf.Abs(touchDelta.y) > 2f) || ignoreTouch, data, data2, data3);
				if (pushState != PushComponentState.IDLE)
				{
					cells[cellIndex].push();
				}
				cellIndex++;
			}
			TrackImageCache.CloseLifeCircle();
			GUI.EndGroup();
		}
	}
}
