/*
 * Shows how-to pages laid side by side one screen width apart, scrolled by dragging, flicking, the
 * arrow buttons or the pager. Dragging moves posX directly, and on release mouseup picks a
 * currentPage. While not dragging, OnGUI eases posX toward that page on each GUI pass and copies
 * it to every page's offsetX. The header label and the page content follow currentPage and
 * isWebplayer, which also decides whether a fifth page exists. open fades the background in, and
 * onOpenComplete reports the view opened and switches the camera; close fades it out, and
 * onCloseComplete reports it closed and releases page resources.
 */
using UnityEngine;

public class VHowTo : View {
	private enum State { PageView, Leaving };
	static VHowTo me;
	
	/// <summary>
	/// Highest valid page index; mouseup, previousPage and nextPage keep currentPage within 0 to
	/// _limit.
	/// </summary>
	int _limit = 4; //ie 5 pages

	ContentPage page1;
	ContentPage page2;
	ContentPage page3;
	ContentPage page4;
	ContentPage page5;

	PushImage leftBtn;
	PushImage rightBtn;
	PushPager pager;
	
	private bool isWebplayer;
	
	/// <summary>
	/// Horizontal scroll offset in pixels; the easing in OnGUI settles it at -currentPage *
	/// Screen.width, so it rests at zero or below.
	/// </summary>
	private float posX = 0.0f;
	private float lastX = 0.0f;
	
	int currentPage = 0;

	bool dragging = false;
	
	float alpha1;
	float alpha2;
	float alpha3;
	float alpha4;
	float alpha5;
	
	/// <summary>
	/// Last horizontal drag step; OnGUI divides it by 20 on each call, so a drag held still before
	/// release stops counting as a swipe in mouseup.
	/// </summary>
	float lastDelta;
	
	/// <summary>
	/// Scroll position and time at mousedown, compared in mouseup to detect flicks.
	/// </summary>
	float initX;
	float initTime;
	
	State state;
	
	void Awake() {
		me = this;
		
		viewID = Def.VIEW_5_HOWTO;
		
		uniImage = DesignFactory.CreateUniImage(transform, "views/Nebula");
		
		GridControl.OnGridChangeEvent += onGridChange;
		NaviControl.OnClickEvent += onNaviClick;
	}
	void Start() {
		ViewControl.RegisterView(me);
		
		int numRows = GridControl.GetNumRows();

		page1 = gameObject.AddComponent(typeof(ContentPage)) as ContentPage;
		AddSubComponent(page1);

		page2 = gameObject.AddComponent(typeof(ContentPage)) as ContentPage;
		page2.pos = 1;
		AddSubComponent(page2);

		page3 = gameObject.AddComponent(typeof(ContentPage)) as ContentPage;
		page3.pos = 2;
		AddSubComponent(page3);

		page4 = gameObject.AddComponent(typeof(ContentPage)) as ContentPage;
		page4.pos = 3;
		AddSubComponent(page4);

		if (!isWebplayer) {
			page5 = gameObject.AddComponent(typeof(ContentPage)) as ContentPage;
			page5.pos = 4;
			AddSubComponent(page5);
		}

		leftBtn = gameObject.AddComponent(typeof(PushImage)) as PushImage;
		leftBtn.SetFrame(GridControl.GetAbsCellRect(0, numRows/2 - 2, 1 , 4));
		leftBtn.onClick += previousPage;
		leftBtn.enabled = true;
		AddSubComponent(leftBtn);

		rightBtn = gameObject.AddComponent(typeof(PushImage)) as PushImage;
		rightBtn.SetFrame(GridControl.GetAbsCellRect(GridControl.GetNumColumns()-1, numRows/2 - 2, 1 , 4));

		rightBtn.onClick += nextPage;
		rightBtn.enabled = true;
		AddSubComponent(rightBtn);
		
		SetHeader(Def.HEAD_HOWTO_MOB);
		viewHeader.lightShadow = true;
		
		enabled = true;
		
		frame = GridControl.GetAbsCellRect(0, 3, GridControl.GetNumColumns(), numRows-6);
		
		pager = gameObject.AddComponent(typeof(PushPager)) as PushPager;
		
		pager.Init(5);
		
		pager.onClick += nextPage;
		AddSubComponent(pager);
	}
	

	void onPageSelected(int pageNo) {
		currentPage = pageNo;
	}
	
	/// <summary>
	/// Subtracting deltaX means a positive step scrolls toward later pages, which is why mouseup
	/// reads lastDelta above 1 as forward.
	/// </summary>
	public override void mousemove(float deltaX, float deltaY) {
		lastDelta = deltaX;
		posX -= deltaX;
		updatePosX();
		
	}
	
	void updatePosX() {
		page1.offsetX = posX;
		page2.offsetX = posX;
		page3.offsetX = posX;
		page4.offsetX = posX;
		if (!isWebplayer) {
			page5.offsetX = posX;
		}
	}
	
	public override void mousedown() {
		initX = posX;
		initTime = Time.time;
		dragging = true;
	}
	
	public override void mouseup() {
		dragging = false;
		
		//snap to currentpage
		float m = posX % Screen.width;
		
		//handle flicks
		bool flickBack = Time.time-initTime < 1.0f && posX - initX > 30.0f;
		// A flick is a release within one second of mousedown: posX rising by more than 30 pixels
		// goes back a page, falling by more than 30 goes forward.
		bool flickForward = Time.time-initTime < 1.0f && posX - initX < -30.0f;
		
		//handle drags/swipes and flicks
		if (lastDelta < -1.0f || flickBack) {
			// A recent drag step or a flick wins over position, so a short fast swipe still turns
			// exactly one page.
			currentPage -- ;
		} else if (lastDelta > 1.0f || flickForward) {
			currentPage ++ ;
		
		//handle skipped touch
		} else if (posX > 0) {
			// Dragged past the first page, posX is positive, so snap back to page 0.
			currentPage = 0; //no holes on the left
		} else if (Mathf.Abs(m) < Screen.width/2) {
			// Otherwise snap to the nearest page; m keeps the sign of posX. With Screen.width
			// 1000, posX -1400 gives m -400 and page floor(1.4) = 1, while posX -1600 gives m -600
			// and page ceil(1.6) = 2.
			currentPage = (int)Mathf.Floor(Mathf.Abs(posX)/Screen.width); //base drag
		} else {
			currentPage = (int)Mathf.Ceil(Mathf.Abs(posX)/Screen.width); //top drag
		}
		
		//no holes
		if (currentPage < 0) {
			currentPage = 0;
		}
		if (currentPage > _limit) {
			currentPage = _limit;
		}
	}
	
	/// <summary>
	/// state is reset on every call, even when the view is already active, so a Leaving set by Home
	/// is undone and pages are pushed again.
	/// </summary>
	public override void open() {
		state = State.PageView;
		
		if (isActive) return;
		
		isActive = true;
			
		uniImage.enabled = false;
		isOut = false;
			
		isActive = true;
		iTween.FadeTo(uniImage.gameObject, iTween.Hash("delay", Settings.ViewBGDelayIn, "time", Settings.ViewBGTimeIn, "alpha", Settings.ViewBGAlphaIn, "oncompletetarget", gameObject, "oncomplete", "onOpenComplete"));
	}
	/// <summary>
	/// isActive stays true during the fade-out and is cleared only in onCloseComplete.
	/// </summary>
	public override void close() {
		if (!isActive) return;
		
		iTween.FadeTo(uniImage.gameObject, iTween.Hash("delay", Settings.ViewBGDelayIn, "time", Settings.ViewBGTimeOut, "alpha", Settings.ViewBGAlphaOut, "oncompletetarget", gameObject, "oncomplete", "onCloseComplete"));
	}
	
	/// <summary>
	/// Skipped if the view went inactive before the fade-in finished.
	/// </summary>
	void onOpenComplete() {
		if (!isActive) return;
		
		ViewControl.OnViewOpened(viewID);
		
		CameraControl.KillEvents();
		
		CameraControl.GetInstance().blendUp();
		CameraControl.GetInstance().setContentCam();
		
		Engine.FadeOutAndCleanUp();
	}
	
	void previousPage () {
		currentPage --;
		if (currentPage == -1) {
			currentPage = 0;
		}
	}
	
	void nextPage () {
		currentPage ++;
		if (currentPage > _limit) { //max
			currentPage = _limit;
		}
	}
		
	void OnGUI() {
		
		if (!isOut) push ();
		
		calcStatus();
		
		lastDelta /= 20.0f;
		if (!isActive) return;
		
		
		
		if (!dragging) {
			// Moves one tenth of the remaining gap to -currentPage * Screen.width per call: with
			// width 1000 and currentPage 1, posX goes 0, -100, -190, -271 and approaches -1000.
			posX -= (currentPage * Screen.width + posX) / 10.0f;
			updatePosX();
		}
		
		float xn = Mathf.Abs(posX);
		
		push ();
				
		CEngineHUD.ForceButtonBG();
		CEngineHUD.SetButton21(Def.BTN_0_HOME);
			
		//Draw the Content:
				if (!isWebplayer) {
					page1.DrawBgAndHeadline(Dict.GetCopy(5012), "temp/01bgCreate");
					page2.DrawBgAndHeadline(Dict.GetCopy(5022), "temp/02bgCreate");
					page3.DrawBgAndHeadlineCopyIcon(Dict.GetHead(5033), Dict.GetCopy(5032), "temp/raceAgainstYourFriends", 29);
					page4.DrawBgAndHeadlineCopy(Dict.GetHead(5043), Dict.GetCopy(5042), "temp/04bgChallenge");
					page5.DrawScoreHowTo("temp/03bgEarn");
				} else {
					page1.DrawBgAndHeadlineAndIcon(Dict.GetCopy(5112), "temp/03bgEarn", "gui/illu",473, 258);
					page2.DrawBgAndHeadlineCopyIcon(Dict.GetHead(5133), Dict.GetCopy(5132), "temp/raceAgainstYourFriends", 45);
					page3.DrawBgAndHeadlineCopy(Dict.GetHead(5143), Dict.GetCopy(5142), "temp/04bgChallenge");
					page4.DrawScoreHowTo("temp/03bgEarn");
				}

		leftBtn.Draw(22, Equations.BackEaseIn);
		rightBtn.Draw(23, Equations.BackEaseIn);
		// The pager shows currentPage, and clicking it advances like the right button.
		pager.Draw(currentPage);
		pager.push();
		leftBtn.push();
		rightBtn.push();
		
		
		switch (state) {
			case State.PageView:
				
								// Header label follows currentPage; webplayer builds create only
								// four pages, so only cases 0 to 3 exist there.
								if (!isWebplayer) {
									switch (currentPage) {
							case 0:
								viewHeader._labelDefID = 5011;
								break;
							case 1:
								viewHeader._labelDefID = 5021;
								break;
							case 2:
								viewHeader._labelDefID = 5031;
								break;
							case 3:
								viewHeader._labelDefID = 5041;
								break;
							case 4:
								viewHeader._labelDefID = 5051;
								break;
						}
								} else {
									switch (currentPage) {
							case 0:
								viewHeader._labelDefID = 5111;
								break;
							case 1:
								viewHeader._labelDefID = 5131;
								break;
							case 2:
								viewHeader._labelDefID = 5141;
								break;
							case 3:
								viewHeader._labelDefID = 5151;
								break;
						}
								}
					
				// Pages are pushed only in PageView; after Home sets Leaving, the Draw calls above
				// still run but the pages are no longer pushed.
				if (!isWebplayer) {
					page1.push();
					page2.push();
					page3.push();
					page4.push();
					page5.push();
				} else {
					page1.push();
					page2.push();
					page3.push();
					page4.push();
				}
				
				
				break;
			case State.Leaving:
			
				break;
		}
		
		pushGUI();
		
				
		CEngineHUD.ForceButtonBG();
		CEngineHUD.ForceButton21(Def.BTN_0_HOME);
		viewHeader.push();
	}
	
	void onCloseComplete() {
		isOut = true;
		
		uniImage.enabled = false;
		
		isActive = false;
		ViewControl.OnViewClosed(viewID);
		
				// page5 is created only when isWebplayer is false, so it is released only then.
				page1.releaseResources();
				page2.releaseResources();
				page3.releaseResources();
				page4.releaseResources();
		if (!isWebplayer) {
				page5.releaseResources();
		}
	}
	
	private void onNaviClick(int btnID) {
		
		if (!isActive) {
			return;
		}
		
		switch (btnID) {
			case Def.BTN_0_HOME: 
				// Home only switches state to Leaving here; this method does not close the view.
				state = State.Leaving;
				break;
		}
	}

	
	/// <summary>
	/// Keeps the background covering the screen, centred on its origin: at 800 by 600 the inset
	/// becomes (-400, -300, 800, 600).
	/// </summary>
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
