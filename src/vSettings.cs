using UnityEngine;
using System.Text;
using System.Globalization;

/**
 * this class implements a debugging switchboard
 * for the application
 *
 * @class VSettings
 * @extends View
 */
public class VSettings : View
{
	//============================================================================
	private static VSettings me;

	//============================================================================
	private enum State
	{
		none	,
		idle	,
		open	,
		close	,
		debug	,
		lang
	};
	
	//============================================================================
		
	private State state;
	
	//============================================================================
	//COMPONENTS
	private ARCompCluster compCluster	;

	//============================================================================
	private Texture2D tex						;
	
	//============================================================================
	public int cnt						;
	
	//============================================================================
	private void Awake()
	{
		//BASICS
		VSettings.me 							= this;

		//VIEW
		viewID     					= Def.VIEW_12_SETTINGS;		
		
		GridControl.OnGridChangeEvent += onGridChange;	
		NaviControl.OnClickEvent += onNaviClick;
		NaviControl.OnWheelDoubleTabEvent += onWheelBothClick;
		NaviControl.OnWheelLeftTabEvent += onWheelLeftClick;
		NaviControl.OnWheelRightTabEvent += onWheelRightClick;
	}	
	
	//============================================================================
	private void Start()
	{
		ViewControl.RegisterView(VSettings.me);
		
		//============================================================================
		uniImage = DesignFactory.CreateUniImage(	transform,
													"views/nebula");
		
		
		//COMPONENTS
		compCluster				= new GameObject("CompCluster").AddComponent(typeof(ARCompCluster))	as ARCompCluster	; 
			compCluster.transform.parent		= transform	;
	}
	
	private void pushConnect()
	{
		CEngineHUD.SetProgress(Dict.GetHead(3017), 0,"##FEHLER##");		
	}
	
	
	//============================================================================
	private void OnGUI()
	{
		//RETURN ON CONDITION
		if ( !isActive ) return;
		
		if (IOc.getState() == IOc.State.connect || IO.state == IO.State.connect){
			pushConnect();
		}

		//SWITCH STATES
		switch(state)
		{
		//============================================================================
		case State.open:
			break;
		//============================================================================
		case State.close:
			break;
		//============================================================================
		case State.debug:
		case State.idle:
				
			CEngineHUD.SetHead1("DEBUG", Storage.player.playerName + "\nregistered: " + Storage.player.isRegistered);
				
			CEngineHUD.SetButtonBG();

            CEngineHUD.SetButton21(1000);

            if (!Storage.player.isLoggedIn)
                CEngineHUD.SetButton13(366);

            if (Storage.player.isLoggedIn)
                CEngineHUD.SetButton13(367);

            CEngineHUD.SetButton14(370, Storage.player.isRegistered);
				
            CEngineHUD.SetButton25(9);
            CEngineHUD.SetButton27(111112);
               	
			
			StringBuilder sb = new StringBuilder ()								;
			sb.Append ("GridControl.device(grid): "      		+ GridControl.GetInstance().getDeviceName() + "\n" 	);
			
				
				
				#if UNITY_ANDROID
				sb.Append ("UNITY_ANDROID\n"														);
				#endif
				
			sb.Append (CultureInfo.CurrentCulture.ToString() + "\n"					);
				
			string content=sb.ToString();
			content	+=  "Input.isGyroAvailable."		+ Input.isGyroAvailable													+"\n";
			content	+=  "Settings.isDebug."				+ Settings.isDebug			 											+"\n";
			content	+=  "Settings.isLoPerformance."		+ Settings.isLoPerformance												+"\n";
			content	+=  "Settings.isHiPerformance."		+ Settings.isHiPerformance												+"\n";
		
			GUI.skin		= DesignFactory.GetGUISkin()												;
		
			GUI.skin.label.alignment	= TextAnchor.UpperLeft											;
			GUI.skin.label.fontSize		= DesignFactory.GetCopytextFontSize(1)							;
			GUI.Label(GridControl.GetAbsCellRect( .5F, 6F, 8, 10), content)						;
			
			break;
		//============================================================================
		case State.lang:
			string lang=Storage.GetLocale();
			CEngineHUD.SetHead2("LOCALIZATION", lang);
				
			CEngineHUD.SetButtonBG();
			CEngineHUD.SetButton11(0)				;

            CEngineHUD.SetButton12(10001, lang == "en_en");
            CEngineHUD.SetButton13(10007, lang == "it_it");
            CEngineHUD.SetButton14(10004, lang == "pl_pl");
            CEngineHUD.SetButton15(10002, lang == "at_de");
            CEngineHUD.SetButton16(10003, lang == "fr_fr");
            CEngineHUD.SetButton17(10006, lang == "nl_nl");
            CEngineHUD.SetButton18(10005, lang == "es_es");
			break;
		//============================================================================
		default:
			//NOTHING
			break;
		}
	}

	//============================================================================
	public override void open()
	{
		//RETURN ON CONDITION
		if (isActive ) return;

		NaviControl.LAST_ID		= 1000		;
		state = State.open;



		//FLAGS
		isOpenComplete	= false			;
		isActive 		= true			;
		uniImage.enabled		= true			;
		
				
		iTween.Stop(uniImage.gameObject);
		iTween.FadeTo(uniImage.gameObject, iTween.Hash( "delay"		, Settings.ViewBGDelayIn,
                                                        "time", Settings.ViewBGTimeIn,
                                                        "alpha", Settings.ViewBGAlphaIn,
                                                        "oncompletetarget", gameObject,
                                                        "oncomplete", "onOpenComplete"
        ));


        Engine.FadeOutAndCleanUp();
        compCluster.open();
	}

	//============================================================================
	public override void close()
	{
		//RETURN ON CONDITION
		if (!isActive ) return;
       		
		state = State.close;
		
		
		//CLOSE TWEEN
		iTween.Stop(uniImage.gameObject);
		iTween.FadeTo(	uniImage.gameObject, iTween.Hash(	"delay"		, Settings.ViewBGDelayOut,
															"time"		, Settings.ViewBGTimeOut,
															"alpha"		, Settings.ViewBGAlphaOut,
															"oncompletetarget"	, gameObject,
															"oncomplete"		, "onCloseComplete"
        ));
		
		
		CameraControl.GetInstance().blendDownFast();
	}
	
	//============================================================================
	private void onOpenComplete()
	{		
		if (!isActive) return;
		
		compCluster.open();
		
		ViewControl.OnViewOpened(viewID);
		Engine.CleanUp();
		
		isOpenComplete = true;
		state = State.idle;
	}
	

		
	private void onFBLogin(bool succ)
	{

	}
	
	//============================================================================
	private void onCloseComplete()
	{		
		//RESET FLAGS
		isActive 		= false			;
        uniImage.enabled = false			;
		
		ViewControl.OnViewClosed(viewID);
	}

	//============================================================================
	private void onWheelLeftClick()
	{
		if (!isActive || !isOpenComplete) return;
        NaviControl.OnNaviClick(6);
	}
	
	//============================================================================
	private void onWheelRightClick()
	{
        if (!isActive || !isOpenComplete) return;
		NaviControl.OnNaviClick(2);
	}
	
	//============================================================================
	private void onWheelBothClick()
	{
		if (!isActive || !isOpenComplete) return;
	}

	//============================================================================
	private void onNaviClick(int btnID)
	{
		//RETURN ON CONDITION
		if (!isActive) return;
		
		//DEBUG
		print(transform.name + ".onNaviClick." + btnID);
			
		//SWITCH ACTION
		if (btnID == 1000)
		{
			state = State.idle;
			return;
		}
		
        if (btnID == 0)
		{
			state = State.idle;
			return;
		}
		
        if (btnID == 9)
		{
			state = State.lang;
			return;
		}
		
		//DEBUG
		if (btnID == 665)
		{
			state = State.debug;
			return;
		}
        if (btnID == 367)
		{
			FacebookMobileConnector.logout();
			return;
		}
        if (btnID == 366)
		{
			FacebookMobileConnector.login(null);
			return;
		}
        if (btnID == 370)
		{
			Storage.debugDeleteTandCandNewsletter(true, true);
			return;
		}
        if (btnID == 10003)
		{
			Storage.SetLocaleAndLoadLanguage("fr_fr");
			return;
		}
		
        if (btnID == 10002)
		{
			Storage.SetLocaleAndLoadLanguage("at_de");
			return;
		}
		
        if (btnID == 10006)
		{
			Storage.SetLocaleAndLoadLanguage("nl_nl");
			return;
		}
		
        if (btnID == 10004)
		{
			Storage.SetLocaleAndLoadLanguage("pl_pl");
			return;
		}
		
        if (btnID == 10005)
		{
			Storage.SetLocaleAndLoadLanguage("es_es");
			return;
		}
		
        if (btnID == 10001)
		{
			Storage.SetLocaleAndLoadLanguage("en_en");
			return;
		}
		
        if (btnID == 10007)
		{
			Storage.SetLocaleAndLoadLanguage("it_it");
			return;
		}
	}

	//============================================================================
	private void onGridChange()
	{
		if(uniImage != null)
		{
			uniImage.pixelInset = new Rect(-Screen.width/2, -Screen.height/2,
										Screen.width,
										Screen.height);
		}
	}
	
	//============================================================================
	public static View GetInstance()
	{
		return me;
	}
}
