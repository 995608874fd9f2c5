/*
 * Base for GUI elements that fade in and out and nest children in subs. Visibility follows a
 * per-frame push protocol. Update turns PENDING into IDLE, so an element stays shown only if
 * push() is called again after Update, such as from OnGUICustomized, which restores ACTIVE. Input
 * is read only while ACTIVE, and afterwards the state is set back to PENDING. calcStatus advances
 * the fade and fires the enter and leave hooks, and pushGUI draws each element not yet OUT; both
 * recurse through subs, and run calls them in that order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PushComponent : MonoBehaviour
{
	public bool parentTouched = false;
	/// <summary>
	/// a is the product alpha * superAlpha * pushAlpha computed by calcAlpha; superAlpha changes
	/// only through parentAlpha.
	/// </summary>
	public float superAlpha = 1f, alpha = 1f, a;
	public float pushTransferSpeedInSeconds = 1;
	/// <summary>
	/// calcStatus moves pushAlpha toward targetPushAlpha, which setState sets to 1 for PUSHING and
	/// ACTIVE and to 0 for IDLE.
	/// </summary>
	public float pushAlpha, targetPushAlpha;
	public Rect frame;
	public Rect hitArea;
	public float delayTransferSpeed;
	public PushComponentState pushState = PushComponentState.IDLE;
	public PushComponentAnimationState animationState = PushComponentAnimationState.OUT;
	public bool enabled;
	public Vector2 offsetIn = new Vector2();
	public Vector2 offsetOut = new Vector2();
	public Vector2 absOffset = new Vector2(0f, 0f);
	public Vector2 frameOffset = new Vector2(0f, 0f);
	public Vector2 touchDelta = new Vector2();

	public bool isOver = false;
	public bool autopush = false;
	public List<PushComponent> subs;

	public event Action onClick;

	public virtual void ComeIn ()
	{
	}

	public virtual void GoOut ()
	{
	}

	public virtual void onStartEnter ()
	{
	}

	public virtual void onStartLeave ()
	{
	}

//**DELAY**//
	private float _delay = 0f;
	
	public float delay {
		get { return _delay; }
		set { _delay = value;
			  delaySet();
		  }
	}

	public PushComponent AddSubComponent (PushComponent comp)
	{
		if (subs == null) {
			subs = new List<PushComponent> ();	
		}

		subs.Add (comp);
		return comp;
	}

	public PushComponent AddSubComponent (PushComponent comp, Vector2 inv, Vector2 outv)
	{
		if (subs == null) {
			subs = new List<PushComponent> ();	
		}

		subs.Add (comp);

		comp.offsetIn = inv;
		comp.offsetOut = outv;
		return comp;
	}

	public void pushSubComponents ()
	{
		for (int i = 0; i < subs.Count; i++) {
			subs [i].push ();
		}
	}

	//DELAY
	public virtual void delaySet ()
	{
	}

	public void performOffsets (Equations easing)
	{
		Vector2 offset;
		double newX, newY;

		// Only ENTER and LEAVE shift the element; in any other state absOffset is zero. The
		// combined alpha a drives the tween, so the shift follows the fade rather than time.
		if (animationState == PushComponentAnimationState.ENTER) {
			offset = this.offsetIn;
		} else if (animationState == PushComponentAnimationState.LEAVE) {
			offset = this.offsetOut;
		} else {
			absOffset = new Vector2 (0f, 0f);
			return;
		}

		float x = offset.x;
		float y = offset.y;
		newX = TweenCS.tween (easing, this.a, x, -x, 1f);
		newY = TweenCS.tween (easing, this.a, y, -y, 1f);
		

		float nX = (float)newX;
		float nY = (float)newY;

		this.absOffset = new Vector2 (nX, nY);
	}

	public void SetFrame (Rect _f)
	{
		frame = _f;
	}

	public virtual void mouseout ()
	{
	}

	public virtual void mouseover ()
	{
	}

	public virtual void mousedown ()
	{
	}

	public virtual void mousemove (float deltaX, float deltaY)
	{
	}

	public virtual void mouseup ()
	{
	}

	public virtual void click ()
	{
	}

	public virtual void OnGUICustomized ()
	{
	}

	
	public void parentAlpha (float _a)
	{	
		superAlpha = _a;
	}

	public void calcAlpha ()
	{
		a = alpha * superAlpha * pushAlpha;
	}

	public void push ()
	{
		// PENDING means the element was active last frame, so it returns to ACTIVE without fading
		// again; IDLE, even mid fade-out, starts fading in.
		if (pushState == PushComponentState.PENDING) {
			setState (PushComponentState.ACTIVE);
		} else if (pushState == PushComponentState.IDLE) {
			setState (PushComponentState.PUSHING);
		}
	}

	public void setState (PushComponentState _state)
	{
		pushState = _state;
		switch (_state) {
		case PushComponentState.IDLE:
			targetPushAlpha = 0f;
			break;
		case PushComponentState.ACTIVE:
			targetPushAlpha = 1f;
			pushAlpha = 1f;
			animationState = PushComponentAnimationState.FULL;
			break;
		case PushComponentState.PUSHING:
			targetPushAlpha = 1f;
			break;
		
		} 
	}

	public void run ()
	{
		calcStatus ();
		pushGUI ();
	}

	public void calcStatus ()
	{
		// This equals deltaTime / pushTransferSpeedInSeconds: 0.02 s frames with a 1 s speed add
		// 0.02 per call, so a full fade takes 50 frames.
		float transferSpeed = (1.0f) / ((1.0f / Time.deltaTime) * pushTransferSpeedInSeconds);
		
		if (pushState == PushComponentState.PUSHING) {
			if (targetPushAlpha > pushAlpha) {
				if (animationState != PushComponentAnimationState.ENTER) {
					onStartEnter ();
					animationState = PushComponentAnimationState.ENTER;
				}
				// The delay runs out before pushAlpha moves, so the element waits invisibly in
				// ENTER; whatever time is left over is zeroed.
				if (_delay > 0) {
					_delay -= Time.deltaTime;
				} else {
					_delay = 0;
					pushAlpha += transferSpeed;
				}
				
				if (targetPushAlpha <= pushAlpha) {
					pushAlpha = targetPushAlpha;
					animationState = PushComponentAnimationState.FULL;
					setState (PushComponentState.ACTIVE);
				}
			} else {
				setState (PushComponentState.ACTIVE);
			}
		} else if (pushState == PushComponentState.IDLE) {
			// Fading out spends the same delay first, and onStartLeave fires only when LEAVE
			// begins.
			if (targetPushAlpha < pushAlpha) {
				if (_delay > 0) {
					_delay -= Time.deltaTime;
				} else {
					_delay = 0f;
					pushAlpha -= transferSpeed;
				}
				
				if (animationState != PushComponentAnimationState.LEAVE) {
					onStartLeave ();
				}
				
				animationState = PushComponentAnimationState.LEAVE;
				
				if (targetPushAlpha >= pushAlpha) {
					animationState = PushComponentAnimationState.OUT;
					pushAlpha = targetPushAlpha;
				}
			} else {
				animationState = PushComponentAnimationState.OUT;
			}
		}
		
		calcAlpha ();
		if (subs != null) {
			for (int i = 0; i < subs.Count; i++) {
				subs [i].calcStatus ();
			}
		}
	}

	public void SetDelay (float _del)
	{
		delay = _del;
		if (subs != null) {
			for (int i = 0; i < subs.Count; i++) {
				subs [i].SetDelay (_del);
			}
		}
	}

	public void SetPushTransferSpeed (float _speed)
	{
		pushTransferSpeedInSeconds = _speed;
		if (subs != null) {
			for (int i = 0; i < subs.Count; i++) {
				subs [i].SetPushTransferSpeed (_speed);
			}
		}
	}

	public void pushGUI ()
	{
		// Children are visited even when this element is OUT, so each one draws according to its
		// own state.
		if (animationState != PushComponentAnimationState.OUT) {
			OnGUICustomized ();
		}
		
		if (subs != null) {
			for (int i = 0; i < subs.Count; i++) {
				subs [i].pushGUI ();
			}
		}
	}

	//**Input
	public bool isDown = false;
	public bool isIn = false;
	public Vector2 lastMouse = new Vector2 ();
	public float touchstart = -1;
	public float touchend = -1;
	void Update ()
	{
		

		
		// Unity runs Update before OnGUI, so a PENDING element that was not pushed last frame
		// falls back to IDLE and fades out.
		if (pushState == PushComponentState.PENDING) {
			setState (PushComponentState.IDLE);
		}

		// Without ACTIVE no input is read, and a press that is still held is ended with mouseup.
		if (pushState != PushComponentState.ACTIVE) {
			if (isDown) {
				isDown = false;
				mouseup ();
			}
			
			return;

		}
		if (!enabled) {
			pushState = PushComponentState.PENDING;
			return;
		}

		bool touch = Input.GetMouseButton (0);
		Vector2 mouse;

		mouse = Input.mousePosition;
		// Input.mousePosition counts y up from the bottom while GUI rects count down from the top,
		// so y is flipped.
		mouse = new Vector2 (mouse.x - frameOffset.x, Screen.height - mouse.y - frameOffset.y);
	
		isIn = frame.Contains (mouse);
		if (!(this is PushToggleButton)) {
			hitArea = frame;
		}

		isOver = hitArea.Contains (mouse);

		if (touch && !isDown && hitArea.Contains (mouse)) {
			isDown = true;
			touchstart = Time.time;
			touchDelta = new Vector2 ();
			mousedown ();
		} 
		else if (!touch && isDown) {
			isDown = false;
			touchend = Time.time;
			// x deltas are last minus current and y deltas are current minus last, so moving down
			// from y 100 to 110 gives ydif 10.
			mousemove (lastMouse.x - mouse.x, mouse.y - lastMouse.y);
			mouseup ();
			// A click needs a press shorter than 2 seconds that is released inside hitArea;
			// onClick handlers run before the click override.
			if (touchend - touchstart < 2f) {
				if (hitArea.Contains (mouse)) {
					if (onClick != null) {
						onClick ();	
					}
					
					click ();
				}
			}
		} 
		else if (isDown) {
			touchDelta.y += (mouse.y - lastMouse.y);
			touchDelta.x += (mouse.x - lastMouse.x);
			mousemove (lastMouse.x - mouse.x, mouse.y - lastMouse.y);
		}
		lastMouse = mouse;

		// Left PENDING so that the next Update drops to IDLE unless push() runs in between.
		pushState = PushComponentState.PENDING;
	}
}
