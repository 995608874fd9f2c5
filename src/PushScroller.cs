/*
 * Implements a vertical scrollbar that reports a position from 0 (top) to 1 (bottom) through
 * onScrollPosition. Init must follow Start, which sets the knob height. Update runs its own
 * press/release tracking. A press only counts inside overframe, the strip built from the scroll
 * area's right edge. OnGUICustomized fades the bar in on hover, applies wheel and drag input, and
 * draws the track and knob.
 */
using System;
using UnityEngine;

public class PushScroller : PushComponent
{
	private Rect scrollArea;

	private Rect scrollerRect;

	private float knobHeight;

	private float knobWidth = 4f;

	private float perc;

	private bool noFill;

	public bool scrolling;

	private Rect overframe;

	public event Action<float> onScrollPosition;

	private void Start()
	{
		enabled = true;
		alpha = 0f;
		knobHeight = GridControl.GetPatternColumnHeight() * 3;
	}

	/// <summary>
	/// scrollerRect is the track, 4 px wide and 1 px in from the right edge, in coordinates local
	/// to scrollArea. overframe is a clone of scrollArea with x offset width − 20 and width change
	/// −width + 20, which makes it the strip where presses begin.
	/// </summary>
	public void Init(Rect _scrollArea, bool _noFill = false)
	{
		noFill = _noFill;
		scrollArea = _scrollArea;
		scrollerRect = new Rect(scrollArea.width - knobWidth - 1f, 0f, knobWidth, scrollArea.height);
		frame = Utils.clone(scrollArea, 0f, 0f, 10f, 0f);
		overframe = Utils.clone(scrollArea, scrollArea.width - 20f, 0f, -scrollArea.width + 20f, 0f);
	}

	/// <summary>
	/// Input.mousePosition counts y up from the screen bottom. Screen.height − (y + height) is
	/// therefore the area's bottom edge in the same space. Example: screen 1000, area y 100, height
	/// 500 puts the bottom edge at 400. A mouse y of 650 gives (650 − 400) / 500 = 0.5, so perc =
	/// 0.5. Values beyond the track clamp to 0 or 1.
	/// </summary>
	private void calcPerc()
	{
		perc = 1f - 1f / scrollerRect.height * (Input.mousePosition.y - (Screen.height - (scrollArea.y + scrollArea.height)));
		if (perc < 0f)
		{
			perc = 0f;
		}
		if (perc > 1f)
		{
			perc = 1f;
		}
		scrolling = true;
		if (this.onScrollPosition != null)
		{
			this.onScrollPosition(perc);
		}
	}

	public override void click()
	{
		Vector2 mouse = Input.mousePosition;
		// Flips y into GUI (top-down) space and removes the parent's offset, matching how
		// overframe is expressed.
		mouse = new Vector2(mouse.x - frameOffset.x, Screen.height - mouse.y - frameOffset.y);
		if (overframe.Contains(mouse))
		{
			calcPerc();
		}
	}

	private void Update()
	{
		// Each handled frame ends by setting PENDING, and the next Update turns it back to IDLE.
		// Any other state releases a held press and skips input.
		if (pushState == PushComponentState.PENDING)
		{
			setState(PushComponentState.IDLE);
		}
		if (pushState != PushComponentState.IDLE)
		{
			if (isDown)
			{
				isDown = false;
				mouseup();
			}
			return;
		}
		if (!enabled)
		{
			pushState = PushComponentState.PENDING;
			return;
		}
		bool mouseButton = Input.GetMouseButton(0);
		Vector2 mouse = Input.mousePosition;
		mouse = new Vector2(mouse.x - frameOffset.x, Screen.height - mouse.y - frameOffset.y);
		isIn = frame.Contains(mouse);
		hitArea = frame;
		isOver = hitArea.Contains(mouse);
		if (mouseButton && !isDown && overframe.Contains(mouse))
		{
			isDown = true;
			touchstart = Time.time;
			touchDelta = default(Vector2);
			mousedown();
		}
		else if (!mouseButton && isDown)
		{
			isDown = false;
			touchend = Time.time;
			mousemove(lastMouse.x - mouse.x, mouse.y - lastMouse.y);
			mouseup();
			// A release counts as a click only if it comes within 2 seconds of the press and lands
			// inside hitArea. That click then jumps the knob.
			if (touchend - touchstart < 2f && hitArea.Contains(mouse))
			{
				click();
			}
		}
		else if (isDown)
		{
			touchDelta.y += mouse.y - lastMouse.y;
			touchDelta.x += mouse.x - lastMouse.x;
			mousemove(lastMouse.x - mouse.x, mouse.y - lastMouse.y);
		}
		lastMouse = mouse;
		pushState = PushComponentState.PENDING;
	}

	public override void OnGUICustomized()
	{
		// The alpha steps by 0.05 per GUI pass, so a full fade takes 20 passes.
		if (isOver && alpha < 1f)
		{
			alpha += 0.05f;
		}
		else if (!isOver && alpha > 0f)
		{
			alpha -= 0.05f;
		}
		calcAlpha();
		// Reset on every pass. It stays true only if calcPerc runs later in this same pass.
		scrolling = false;
		if (isOver)
		{
			float axis = Input.GetAxis("Mouse ScrollWheel");
			if (axis != 0f)
			{
				// Example: a wheel axis of 0.1 moves perc by 0.01. Scrolling up (positive axis)
				// lowers perc, toward the top.
				perc -= axis * 0.1f;
				if (perc < 0f)
				{
					perc = 0f;
				}
				if (perc > 1f)
				{
					perc = 1f;
				}
				if (this.onScrollPosition != null)
				{
					this.onScrollPosition(perc);
				}
			}
			else if (isDown)
			{
				if (noFill)
				{
					// With noFill, dragging moves the knob only when the raw mouse x lies within
					// 10 px of the track's left side or to its right.
					if (Input.mousePosition.x - frame.x > scrollerRect.x - 10f)
					{
						calcPerc();
					}
				}
				else
				{
					calcPerc();
				}
			}
		}
		GUI.BeginGroup(scrollArea);
		Graphix.DrawRect(scrollerRect, new Color(0f, 0f, 0f, 0.3f), a);
		// The knob travels the track height minus its own height, so at perc 1 its bottom meets
		// the track bottom. Example: track 500, knob 60, perc 0.5 → knobY 220.
		float knobY = perc * (scrollerRect.height - knobHeight);
		Rect knobRect = new Rect(scrollerRect.x, knobY, 4f, knobHeight);
		Graphix.DrawRect(knobRect, new Color(0f, 0f, 0f, 0.6f), a);
		GUI.EndGroup();
	}
}
