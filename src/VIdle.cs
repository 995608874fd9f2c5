/*
 * Minimal idle view that fades a plain background in and out, reports opening and closing to
 * ViewControl, and while active sets only the Home button on each GUI pass.
 */
using UnityEngine;

public class VIdle : View {
	static VIdle me;
	
	void Awake() {
		me = this;
		
		viewID = Def.VIEW_11_IDLE;
		uniImage = DesignFactory.CreateUniImage(transform, "views/1x1white");
		GridControl.OnGridChangeEvent += onGridChange;
		NaviControl.OnClickEvent += onNaviClick;
	}
	void Start() {
		ViewControl.RegisterView(me);
	}
	
	public override void open() {
		if (isActive) return;
		isActive = true;
		isActive = true;
		// A fade-out from an earlier close must not finish and report this open view closed.
		iTween.Stop(uniImage.gameObject);
		iTween.FadeTo(uniImage.gameObject, iTween.Hash("delay", Settings.ViewBGDelayIn, "time", Settings.ViewBGTimeIn, "alpha", Settings.ViewBGAlphaIn, "oncompletetarget", gameObject, "oncomplete", "onOpenComplete"));
	}
	public override void close() {
		if (!isActive) return;
		// Cleared before the fade-out starts, so a pending onOpenComplete from a recent open
		// returns early.
		isActive = false;
		iTween.FadeTo(uniImage.gameObject, iTween.Hash("delay", Settings.ViewBGDelayIn, "time", Settings.ViewBGTimeOut, "alpha", Settings.ViewBGAlphaOut, "oncompletetarget", gameObject, "oncomplete", "onCloseComplete"));
	}
	
	void onOpenComplete() {
		if (!isActive) return;
		ViewControl.OnViewOpened(viewID);
		
		CameraControl.KillEvents();
		
		CameraControl.GetInstance().blendUp();
		CameraControl.GetInstance().setContentCam();
		
		Engine.FadeOutAndCleanUp();
	}

	void OnGUI() {
		if (!isActive) return;

		CEngineHUD.SetButtonBG();
		CEngineHUD.SetButton21(Def.BTN_0_HOME);
	}
	
	/// <summary>
	/// Reports closed without a check, since close already cleared isActive.
	/// </summary>
	void onCloseComplete() {
		ViewControl.OnViewClosed(viewID);
	}
	
	private void onNaviClick(int btnID) {
		if (!isActive) {
			return;
		}
		
		switch (btnID) {
			case Def.BTN_0_HOME: 
				// Home is accepted but does nothing in this view.
				break;
		}
	}
	
	void onGridChange() {
		if (uniImage != null) {
			uniImage.pixelInset = new Rect(-Screen.width/2, -Screen.height/2, Screen.width, Screen.height);
		}
	}
	
	/// <summary>
	/// Returns the instance set by the most recent Awake.
	/// </summary>
	public static View GetInstance() {
		return me;
	}
	
}
