/*
 * Shows a full-screen white background with a headline and body text, drawn through immediate-mode
 * GUI on every pass. Awake hooks grid and navigation events, and Start registers the view and lays
 * out two labels on the grid. open fades the background in, and onOpenComplete reports the view as
 * opened and switches the camera. close fades it out, and onCloseComplete clears isActive and
 * reports the view closed. The State value decides whether the labels are still pushed while they
 * are drawn.
 */
using UnityEngine;

public class VCarinfo : View {
	
	private static VCarinfo me;
	
	private enum State {Page1,Leaving};
	
	private PushLabel headline1;
	private PushLabel copy1;
	
	
	private State state;
	
	private void Awake(){
		me = this;
		viewID = View.VIEWID_ABOUT;
		uniImage = DesignFactory.CreateUniImage(transform,"views/1x1white");
		GridControl.OnGridChangeEvent += onGridChange;
		NaviControl.OnClickEvent += onNaviClick;
	}
	
	// Use this for initialization
	private void Start () {
		ViewControl.RegisterView(me);
		
		int rows = GridControl.GetNumRows();
		// On iPad both labels move three grid rows down: the headline starts at row 5 instead of 2
		// and the body at row 7 instead of 4.
		float addOffset = Utils.isIpad() ? 3 : 0;

		headline1 = gameObject.AddComponent(typeof(PushLabel)) as PushLabel;
		headline1.SetFrame(GridControl.GetAbsCellRect(1,2+addOffset,GridControl.GetNumColumns()-1,2));
		copy1 = gameObject.AddComponent(typeof(PushLabel)) as PushLabel;
		copy1.SetFrame(GridControl.GetAbsCellRect(1,4+addOffset,GridControl.GetNumColumns()-2,rows-6));

		AddSubComponent(headline1);
		AddSubComponent(copy1);
	}
	
	public override void open () {
		
		// The state is reset before the guard, so a call while already active only returns the
		// labels to Page1 and starts no second fade.
		state = State.Page1;
		if(isActive) return;
        isActive = true;
        isOut = false;
		isActive = true;
		float d = Settings.ViewBGDelayIn;
		float t = Settings.ViewBGTimeIn;

		iTween.FadeTo(uniImage.gameObject, iTween.Hash("delay", d,   "time", t,    "alpha", Settings.ViewBGAlphaIn,  "oncompletetarget", gameObject, "oncomplete", "onOpenComplete"));
	}
	
	public override void close () {
		if(!isActive) return;
		
		state = State.Leaving;
		
		float d = Settings.ViewBGDelayIn;
		float t = Settings.ViewBGTimeOut;
		
		iTween.FadeTo(uniImage.gameObject, iTween.Hash("delay", d, "time", t,    "alpha", Settings.ViewBGAlphaOut,  "oncompletetarget", gameObject, "oncomplete", "onCloseComplete"));
	}
	
	private void onOpenComplete(){
		// An open fade can still finish after close has begun (isActive stays true until the close
		// fade ends); this guard keeps it from reporting the view as opened.
		if(!isActive || state == State.Leaving) return;
		
		ViewControl.OnViewOpened(viewID);
		CameraControl.KillEvents();
		CameraControl.GetInstance().blendUp();
		CameraControl.GetInstance().setContentCam();
		Engine.FadeOutAndCleanUp();
	}
	
	private void OnGUI(){
		
		// push keeps running until onCloseComplete sets isOut; everything below stops as soon as
		// isActive is cleared.
		if(!isOut)push();
		
		calcStatus();
		
		if(!isActive) return;

		pushGUI();
		
		CEngineHUD.SetCarInfoImage();
		CEngineHUD.SetButtonBG();
		CEngineHUD.SetButton21(NaviControl.BTN_BACK);
		CEngineHUD.SetButton33(NaviControl.BTN_CAR_INFO_APP_STORE);
		
		// Both states draw the same labels, but only Page1 calls push on them, so after Back or
		// close they stay drawn without being pushed.
		switch(state){
			case State.Page1:
				GUI.depth = HUD_DEPTH;

				headline1.DrawLabel(Dict.GetHead(Dict.H_CAR_INFO), headline1.frame,
				                    Constants.TEXTCOLOR_WHITE, FontSize.GameHudBig);

				copy1.DrawLabel(Dict.L_CAR_INFO, copy1.frame, 
				                Constants.TEXTCOLOR_WHITE, FontSize.Copytext);
				GUI.depth = 0;
			
			
				headline1.push();
				copy1.push();
				break;
			case State.Leaving:
				GUI.depth = HUD_DEPTH;
				
				headline1.DrawLabel(Dict.GetHead(Dict.H_CAR_INFO), headline1.frame,
				                    Constants.TEXTCOLOR_WHITE, FontSize.GameHudBig);
				
				copy1.DrawLabel(Dict.L_CAR_INFO, copy1.frame, 
				                Constants.TEXTCOLOR_WHITE, FontSize.Copytext);
				GUI.depth = 0;
				
				break;
				
		}
		
	}

	private void onCloseComplete(){
		isOut = true;
        isActive = false;
		ViewControl.OnViewClosed(viewID);
		
	}
	
	private void onNaviClick(int btnID){
		if(!isActive) return;

		switch(btnID){
			
			case NaviControl.BTN_BACK:
				// Back only switches the state here; the background fade and the closed report
				// come from close and its completion callback.
				state = State.Leaving;
				break;
			case NaviControl.BTN_CAR_INFO_APP_STORE:
                string url = Dict.GetURL(Dict.URL_APP_STORE);
				Application.OpenURL(url);

				break;
				
		}
	}
	
	private void onGridChange(){
		if(uniImage != null){ 
			// Centres a full-screen rect on the image; at 1024x768 this gives
			// (-512,-384,1024,768), using integer division for odd sizes.
			uniImage.pixelInset = new Rect(-Screen.width/2,-Screen.height/2,Screen.width,Screen.height);
		}

	}

	public static View GetInstance(){
		return me;
	}
	
}
