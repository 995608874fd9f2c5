/*
 * Shows a prize screen of one or two content pages that the user can swipe or step through with
 * arrow buttons and a pager. Awake sets up the background and handlers, and Start builds the
 * pages, the arrows and the pager as sub components. Drags move posX, and mouseup picks a target
 * page from the last drag direction, a quick flick or the nearest page. While not dragging, OnGUI
 * eases posX toward that page every frame and draws everything. When Settings reports no second
 * prize page, dragging and paging do nothing and only the first page is drawn.
 */
using UnityEngine;

public class VPrices:View
{
static VPrices me;
private ContentPage page1;
private ContentPage page2;
private PushImage leftBtn,rightBtn;
private PushPager pager;
bool isWebplayer;
/// <summary>
/// Horizontal scroll offset in pixels, given to both pages; page n rests at posX = -n ×
/// Screen.width.
/// </summary>
float posX;
float lastX;
/// <summary>
/// Target page; the paging methods and mouseup keep it at 0 or 1.
/// </summary>
int currentPage;
bool dragging;
float alpha1,alpha2,alpha3,alpha4,alpha5;
/// <summary>
/// Last horizontal drag step; mouseup snaps in the direction its sign gives.
/// </summary>
float lastDelta;
/// <summary>
/// initX and initTime record the position and time at mouse down; mouseup uses them to detect a
/// flick.
/// </summary>
float initX;
float initTime;
/// <summary>
/// Leaving is entered through the home button; in that state OnGUI stops pushing the pages.
/// </summary>
enum State{PageView,Leaving};
State state;
int _limit=4;

	public VPrices()
	{
		
	}
	
	void Awake()
	{
		me=this;
		viewID = Def.VIEW_7_PRICES;
		uniImage=DesignFactory.CreateUniImage(transform,"views/Nebula");
		GridControl.OnGridChangeEvent += onGridChange;
		NaviControl.OnClickEvent += onNaviClick;
		onGridChange();
	}
	// Use this for initialization
	void Start () {
		
		
		autopush = true;
		
		ViewControl.RegisterView(me);

		int numRows = GridControl.GetNumRows();
			page1=gameObject.AddComponent(typeof(ContentPage)) as ContentPage;
			page2=gameObject.AddComponent(typeof(ContentPage)) as ContentPage;
			page2.pos=1;
		AddSubComponent(page1);
		AddSubComponent(page2);
			leftBtn = gameObject.AddComponent(typeof(PushImage)) as PushImage;
			// The arrows are one column wide and four rows tall around the middle; with 12 rows
			// they span rows 4 to 7.
			leftBtn.SetFrame(GridControl.GetAbsCellRect(0,(numRows/2)-2,1,4));
			leftBtn.onClick+=previousPage;
			leftBtn.enabled = true;
		AddSubComponent(leftBtn);
			rightBtn = gameObject.AddComponent(typeof(PushImage)) as PushImage;
			rightBtn.SetFrame(GridControl.GetAbsCellRect(GridControl.GetNumColumns()-1,(numRows/2)-2,1,4));
			rightBtn.onClick+=nextPage;
			rightBtn.enabled = true;
		AddSubComponent(rightBtn);
		
		
		SetHeader(Def.HEAD_PRICES);
		// The content frame leaves three rows above and below; with 12 rows it covers rows 3 to 8.
		frame=GridControl.GetAbsCellRect(0,3,GridControl.GetNumColumns(),numRows-6);
		enabled=true;
		
		pager = (PushPager)gameObject.AddComponent(typeof(PushPager));
		// The pager is sized to the page count and initialised again in onLanguageSwitched, where
		// that count is read once more.
		pager.Init(Settings.HasSecondPrizePage() ? 2 : 1);
		pager.onClick+=nextPage;
		AddSubComponent(pager);
		Storage.OnLangLoadedEvent+=onLanguageSwitched;
	}
	
	void onPageSelected(int pageNo)
	{
		
		currentPage = pageNo;
		
	}
	
	void onLanguageSwitched(){
		pager.Init(Settings.HasSecondPrizePage() ? 2 : 1);
	}
	
	public override void mousemove(float deltaX,float deltaY)
	{
		if (!Settings.HasSecondPrizePage())
		{
			// With a single page, drags are ignored and the view stays pinned at zero.
			posX = 0;
			updatePosX();
			return;
		}
		lastDelta=deltaX;
		// A positive deltaX lowers posX, moving toward page 1.
		posX-=deltaX;
		updatePosX();
	}
	
	private void updatePosX()
	{
		page1.offsetX = posX;
		page2.offsetX = posX;
	}
	
		
	public override void mousedown()
	{
			if (!Settings.HasSecondPrizePage()) return;
			initX=posX;
			initTime=Time.time;
			dragging=true;
	}
	public override void mouseup()
	{
		if (!Settings.HasSecondPrizePage()) return;
		dragging=false;
	
		// C# % keeps the sign of posX, so the remainder is negative when scrolled forward; its
		// absolute value is compared below.
		float offset = posX % Screen.width;
		
		// A flick is a move of more than 30 pixels within one second of mouse down.
		bool flickBack = Time.time - initTime < 1.0f && posX - initX > 30.0f;
		bool flickForward = Time.time - initTime < 1.0f && posX - initX < -30.0f;
		
		
		//snap to edges
		if (lastDelta < -1.0f || flickBack)
		{
			currentPage--;
		}
		else if (lastDelta > 1.0f || flickForward)
		{
			currentPage++;
		}
		else if (posX > 0)
		{
			currentPage = 0;
		}
		else if (Mathf.Abs(offset) < Screen.width/2)
		{
			currentPage = (int) Mathf.Floor( Mathf.Abs(posX)/Screen.width);
		}
		else 
		{
			currentPage = (int) Mathf.Ceil( Mathf.Abs(posX)/Screen.width);
		}
		
		// Clamps the result to the two existing pages.
		if (currentPage < 0) currentPage = 0;
		if (currentPage > 1) currentPage = 1;
		
	}
	public override void open()
	{
		state = State.PageView;
		 // The state is reset before the guard, so calling open on an active view still returns it
		 // to page view.
		 if (isActive) return;
		 if(!Settings.HasSecondPrizePage())
		{
			 currentPage = 0;
		}
		isActive=true;

		uniImage.enabled = true;
		
		
		NaviControl.LAST_ID = Def.BTN_7_PRIZES;
		isOut=false;
		isActive=true;
		iTween.FadeTo(uniImage.gameObject,iTween.Hash("delay",Settings.ViewBGDelayIn,"time",Settings.ViewBGTimeIn,"alpha",Settings.ViewBGAlphaIn,"oncompletetarget", gameObject,"oncomplete", "onOpenComplete"));
	}
	public override void close()
	{
		if (!isActive) return;
		
		isActive=false;
		iTween.FadeTo(uniImage.gameObject,iTween.Hash("delay",Settings.ViewBGDelayIn,"time",Settings.ViewBGTimeOut,"alpha",Settings.ViewBGAlphaOut,"oncompletetarget", gameObject,"oncomplete", "onCloseComplete"));
		
	}
		void onOpenComplete()
		{
			// Runs only if the view is still active when the fade ends. It stops camera events,
			// blends up to the content camera, then calls the engine clean-up.
			if (!isActive) return;
			ViewControl.OnViewOpened(viewID);
			CameraControl.KillEvents();
			CameraControl.GetInstance().blendUp();
			CameraControl.GetInstance().setContentCam();
			Engine.FadeOutAndCleanUp();
		}
		void previousPage()
		{
			if (!Settings.HasSecondPrizePage())
			{
				return;
			}
			currentPage--;
			// Clamps at the first page; nextPage likewise clamps at page 1.
			if(currentPage == -1)
			{
				currentPage = 0;
			}
		}
		void nextPage()
		{
			if (!Settings.HasSecondPrizePage())
			{
				return;
			}
			currentPage++;
			if(currentPage == 2)
			{
				currentPage = 1;
			}
		}
		void OnGUI()
		{
			// isOut turns true only in onCloseComplete, so push keeps running through the
			// fade-out.
			if(!isOut)
			{
				push();
			}
				calcStatus();
				if (!isActive)return;
				pushGUI();
				viewHeader.push();
				if (!dragging){
					// Each frame closes a tenth of the gap to the target: with width 1000, page 1
					// and posX 0, posX becomes -100, then -190, and so on toward -1000.
					posX -=  (currentPage * Screen.width + posX)/10;
					updatePosX();
				}
				// number to display
				float number = Mathf.Abs(posX);
				

				CEngineHUD.SetButtonBG();
				CEngineHUD.SetButton21(Def.BTN_0_HOME);
				CEngineHUD.SetButton27(Def.BTN_TANDC);
				
				
				page1.Draw(Dict.GetHead(Def.PRICES_HEADLINE1_PAGE1),Dict.GetHead(Def.PRICES_HEADLINE2_PAGE1),Dict.GetCopy(Def.PRICES_COPY_PAGE1),Dict.GetAny(Def.FILE_PRICES_PAGE1));
				if(Settings.HasSecondPrizePage())
				{
					page2.Draw(Dict.GetHead(Def.PRICES_HEADLINE1_PAGE2),Dict.GetHead(Def.PRICES_HEADLINE2_PAGE2),Dict.GetCopy(Def.PRICES_COPY_PAGE2),Dict.GetAny(Def.FILE_PRICES_PAGE2));
				}
				if(Settings.HasSecondPrizePage())
				{
					leftBtn.Draw(22,Equations.BackEaseIn);
					rightBtn.Draw(23,Equations.BackEaseIn);
					pager.Draw(currentPage);
					pager.push();
					leftBtn.push();
					rightBtn.push();
				}
				
				// In Leaving, the pages are still drawn but no longer pushed.
				switch(state)
				{
					case State.PageView :
						page1.push();
						if(Settings.HasSecondPrizePage())
						{
							page2.push();
						}
					break;
					
					case State.Leaving:
					break;
			
					
				}
		}
	void onCloseComplete()
	{
		isOut=true;
		ViewControl.OnViewClosed(viewID);
	}
	void onNaviClick(int btnID)
	{
		if (!isActive)return;
		switch(btnID)
		{
			
			case Def.BTN_0_HOME :
				// Home only changes the state; the view stays active until close is called.
				state = State.Leaving;
			break;
		}
	}

	void onGridChange()
	{
		if(uniImage!=null)
		{
			uniImage.pixelInset=new Rect(-Screen.width/2, -Screen.height/2, Screen.width, Screen.height);
		}
	}
	
	public static View GetInstance()
	{
		return me;
	}
}
