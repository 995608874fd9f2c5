/*
 * Builds one on-screen HUD and drives it. A single component instance lays out a cluster of
 * images, texts, progress bars and buttons in grid units. Other code then calls static setters on
 * it to push labels and button IDs into those elements. Awake stores the instance in a static
 * field. Start builds the layout through init and subscribes to IOc's request-error event, and
 * every static setter afterwards reaches the elements through that field. A static connection
 * state tracks a server request as idle, connecting or failed; while it is failed, the button
 * setters do nothing and OnGUI keeps pushing cancel and retry buttons until retryLastRequest or
 * cancelLastRequest moves the state on.
 */
using UnityEngine;

/// <summary>
/// Awake overwrites the static reference, so the last instance to wake is the one every static
/// method addresses.
/// </summary>
public class CEngineHUD : MonoBehaviour {

	/// <summary>
	/// Guards Open and Close so each acts on the cluster only on a real change; a second Open while
	/// already active does nothing.
	/// </summary>
	private             bool        isActive                = false;
	
	/// <summary>
	/// Set in Awake. Every static setter except Open and Close dereferences it without a null
	/// check, so they must not run before Awake.
	/// </summary>
	private static CEngineHUD me = null;
	void Awake(){ me = this; }
	public static CEngineHUD GetInstance(){ return me; }
	
	bool                            connecting              = false;
	public enum                     ConnectState            { idle, connecting, failed };
	/// <summary>
	/// Static, so it is shared by all callers and read by every button setter through checkState.
	/// SetProgress moves idle to connecting, onConnectionFailed moves connecting to failed (or
	/// anything else to idle), retryLastRequest sets connecting and cancelLastRequest sets idle.
	/// </summary>
	static ConnectState             connectState            = ConnectState.idle;
	/// <summary>
	/// Written only by SetEngineMode, and only when the incoming mode differs.
	/// </summary>
	private Engine.EngineMode       engineMode;
	private Engine.EngineMode       nextEngineMode;
	
	/// <summary>
	/// Owns every element created in init; Open and Close act on the cluster as a whole rather than
	/// on single elements.
	/// </summary>
	private ARCompCluster           compCluster             = null;
	
	private ARText                  hudTutorial01Content    = null;
	private ARText                  hudTutorial01Caption    = null;
	private ARText                  hudTutorial02Content    = null;
	private ARText                  hudTutorial02Caption    = null;
	
	private ARText                  hudHead1Content         = null;
	private ARText                  hudHead2Content         = null;
	private ARText                  hudHead3Content         = null;
	
	private ARText                  hudHead1Caption         = null;
	private ARText                  hudHead2Caption         = null;
	private ARText                  hudHead3Caption         = null;
	
	private ARText                  hudSpeedCaption         = null;
	private ARText                  hudSpeedContent         = null;
	
	private ARText                  hudTimeCaption          = null;
	private ARText                  hudTimeContent          = null;
	
	private ARText                  hudTrackNameCaption     = null;
	private ARText                  hudTrackNameContent     = null;
	private ARText                  hudYourTimeCaption      = null;
	private ARText                  hudYourTimeContent      = null;
	private ARText                  hudTimeToBeatCaption    = null;
	private ARText                  hudTimeToBeatContent    = null;
	
	private ARText                  logCaption              = null;
	private ARText                  logContent              = null;
	
	/// <summary>
	/// SetHomeScreen fills this text, and init gives it BTN_TANDC as its ID when it is created.
	/// </summary>
	public ARText                   tandc                   = null;
	
	private ARText                  hudArrowLeft            = null;
	private ARText                  hudArrowRight           = null;
	
	private ARButton                hudArrowLeftBtn         = null;
	private ARButton                hudArrowRightBtn        = null;
	
	private ARButton                btnBG                   = null;
	
	/// <summary>
	/// Created in init at x 0 with twice the home-slot width, so it covers the same area as
	/// btnHome01 and btnHome02 together.
	/// </summary>
	public  ARButton                btnHome21               = null;
	public  ARButton                btnHome01               = null;
	public  ARButton                btnHome02               = null;
	public  ARButton                btnHome03               = null;
	public  ARButton                btnHome04               = null;
	public  ARButton                btnHome05               = null;
	public  ARButton                btnHome06               = null;
	
	
	/// <summary>
	/// Created in init as four width sets on the same y of -3 and height 3: btn11–btn18 are one
	/// unit wide, btn21–btn27 two, btn32–btn35 three and btn43 four. Buttons from different sets
	/// overlap on screen.
	/// </summary>
	private ARButton                btn11                   = null;
	private ARButton                btn12                   = null;
	private ARButton                btn13                   = null;
	private ARButton                btn14                   = null;
	private ARButton                btn15                   = null;
	private ARButton                btn16                   = null;
	private ARButton                btn17                   = null;
	private ARButton                btn18                   = null;
	private ARButton                btn21                   = null;
	private ARButton                btn23                   = null;
	private ARButton                btn25                   = null;
	private ARButton                btn27                   = null;
	private ARButton                btn32                   = null;
	private ARButton                btn33                   = null;
	private ARButton                btn35                   = null;
	private ARButton                btn43                   = null;
	
	private ARButton                btnRight                = null;
	private ARButton                btnLeft                 = null;
	
	private ARImage                 back                    = null;
	private ARImage                 info                    = null;
	private ARImage                 logo                    = null;
	private ARImage                 prog                    = null;
	
	private ARButton                btnCarDetail            = null;

	private ARText                  debugOne                = null;
	private ARText                  debugTwo                = null;
	private ARText                  debugTre                = null;

	private ARButton                btnDebug                = null;
	
	private ARButton                btnSkip                     = null;
	private ARButton                btnPause                    = null;
	
	private ARProgress              progRace                    = null;
	private ARProgress              progHighlight               =  null;
	
	private ARButton                btnStartRace                = null;
	
	private PushLabel          headServerError             = null;
	private PushLabel          copyServerError             = null;
	
	 
	/// <summary>
	/// Start runs after Awake, so the static reference already points at this instance when the
	/// Open call at the end of init uses it.
	/// </summary>
	private void Start () {
		
		init();
		
		// Routes every request error reported by IOc into the static onConnectionFailed handler.
		IOc.onWWWerror += onConnectionFailed;
		
		// Two PushLabel components are added to this GameObject and framed from GridControl cell
		// rectangles that are two columns narrower than the grid.
		headServerError = gameObject.AddComponent(typeof(PushLabel)) as PushLabel;
		headServerError.SetFrame(GridControl.GetAbsCellRect(1,5, GridControl.GetNumColumns()-2, 2));
		
		copyServerError = gameObject.AddComponent(typeof(PushLabel)) as PushLabel;
		copyServerError.SetFrame(GridControl.GetAbsCellRect(1,7, GridControl.GetNumColumns()-2, 3));
	}
	
	
	/// <summary>
	/// Runs on every GUI event. GUI.color is global GUI state, so resetting it to white keeps any
	/// earlier tint off this pass.
	/// </summary>
	private void OnGUI(){
		

		GUI.color	= Color.white;
		
		// Pushes cancel and retry directly on btn23 and btn25 rather than through SetButton23 and
		// SetButton25, because those setters return early while checkState is true. This repeats
		// on every GUI event until the state leaves failed.
		if(connectState==ConnectState.failed){
			SetButtonBG();
			me.btn23.pushData(Dict.GetButton(Def.SERVER_ERROR_BTN_CANCEL), Def.SERVER_ERROR_BTN_CANCEL);
			me.btn25.pushData(Dict.GetButton(Def.SERVER_ERROR_BTN_RETRY), Def.SERVER_ERROR_BTN_RETRY);
		}
		
	}
	
	/// <summary>
	/// True only in the failed state. The button setters test it so they cannot replace the cancel
	/// and retry buttons that OnGUI shows.
	/// </summary>
	public static bool checkState(){
		return (connectState==ConnectState.failed);
	}
	
	/// <summary>
	/// Moving from idle to connecting here is what lets a later onConnectionFailed go to failed
	/// instead of back to idle. For example, SetProgress("Loading", 0.3f) from idle sets
	/// connecting, puts "Loading" in the head3 caption with empty content, and pushes the spinner
	/// image. Once the state is failed, the same call shows the server-error copy in head3 content
	/// and no spinner.
	/// </summary>
	public static void SetProgress(string _caption, float _p, string _failCaption=""){
				
		if(connectState==ConnectState.idle){
			connectState = ConnectState.connecting;
		}
		
		if(connectState==ConnectState.failed){
			me.hudHead3Content.pushData(Dict.GetCopy(Def.SERVER_ERROR_COPY));
		} else {
			SetHead3(_caption, string.Empty);
			me.prog.push();
		}
		
	}
	
	/// <summary>
	/// Only a failure during a request tracked by SetProgress reaches the failed state. An error in
	/// any other state resets to idle and clears IOc's stored failed call. For example, two errors
	/// in a row while connecting go first to failed and then, on the second, back to idle with the
	/// stored call cleared.
	/// </summary>
	public static void onConnectionFailed (){
				
		
		if(connectState==ConnectState.connecting){
			connectState = ConnectState.failed;
		} else {
			
			connectState = ConnectState.idle;
			
			IOc.clearLastErrorousWWWcall();
		}
		

		
	}
	
	/// <summary>
	/// The state is set to connecting before the resend, so that if the resent call reports an
	/// error, even during this call, onConnectionFailed moves to failed again rather than to idle.
	/// </summary>
	public static void retryLastRequest (){
		
		print("RETRY REQUEST");
		
		connectState = ConnectState.connecting;
		IOc.resendLastErrorousWWWcall();
	}
	
	/// <summary>
	/// Leaves the failed state, drops the stored call so it can no longer be resent, then switches
	/// to the home view.
	/// </summary>
	public static void cancelLastRequest (){
		
		print("CANCEL REQUEST");
		
		connectState = ConnectState.idle;
		IOc.clearLastErrorousWWWcall();
		ViewControl.ShowView(Def.VIEW_0_HOME);
		
	}
	
	#region HUD Contents
	
	/// <summary>
	/// Both tutorial pairs are created on identical rectangles, so pushing both in one frame draws
	/// them on top of each other.
	/// </summary>
	public static void SetTutorial01(string _caption, string _content){
				
		me.hudTutorial01Caption.pushData(_caption);
		me.hudTutorial01Content.pushData(_content);
		
	}
	
	public static void SetTutorial02(string _caption, string _content){

		me.hudTutorial02Caption.pushData(_caption);
		me.hudTutorial02Content.pushData(_content);
	}
	
	/// <summary>
	/// The head2 caption rectangle is the same as the head1 content rectangle (2,2,4,2), so pushing
	/// head1 and head2 together overlaps them.
	/// </summary>
	public static void SetHead1(string _caption, string _content){
		
		me.hudHead1Caption.pushData(_caption);
		me.hudHead1Content.pushData(_content);
		
	}
	
	public static void SetHead2(string _caption, string _content){

		me.hudHead2Caption.pushData(_caption);
		me.hudHead2Content.pushData(_content);
	}
	
	/// <summary>
	/// Also called by SetProgress with empty content. The caption and content share one rectangle,
	/// anchored lower-center and upper-center.
	/// </summary>
	public static void SetHead3(string _caption, string _content){
		
		me.hudHead3Caption.pushData(_caption);
		me.hudHead3Content.pushData(_content);
		
	}
	
	public static void SetDebugTwo(string txt){
	}
	
	public static void SetDebugTre(string txt){
	}
	
	/// <summary>
	/// The arrow button gets an empty label; the ID is the only data pushed.
	/// </summary>
	public static void SetArrowLeft(string _content, int _btnID){

		me.hudArrowLeftBtn.pushData(string.Empty, _btnID);
	}
	
	public static void SetArrowRight(string _content, int _btnID){
		
		me.hudArrowRightBtn.pushData(string.Empty, _btnID);
	}
	
	/// <summary>
	/// Pushes the full-screen car info image created in init.
	/// </summary>
	public static void SetCarInfoImage(){
		me.info.push();
	}
	
	/// <summary>
	/// Each slot is 320 / 3 / 80 ≈ 1.333 grid units wide, so the six slots span 8 units. With a
	/// sweepstake the offset is 0 and the slots run from 0 to 8. Without one the offset is -0.667,
	/// so btnHome01 starts at -0.667 and btnHome06 ends at 7.333, shifting the whole row half a
	/// slot to the left.
	/// </summary>
	public static void SetHomeNavGridBySweepstake(bool _hasSweepstake){
		
		float _homeWidth = 320f / 3 / 80f;
		float _offset = _hasSweepstake ? 0f : -_homeWidth / 2f;
		
		me.btnHome01.setGrid( new Rect(_offset + _homeWidth*0,-3,_homeWidth,3) );
		me.btnHome02.setGrid( new Rect(_offset + _homeWidth*1,-3,_homeWidth,3) );
		me.btnHome03.setGrid( new Rect(_offset + _homeWidth*2,-3,_homeWidth,3) );
		me.btnHome04.setGrid( new Rect(_offset + _homeWidth*3,-3,_homeWidth,3) );
		me.btnHome05.setGrid( new Rect(_offset + _homeWidth*4,-3,_homeWidth,3) );
		me.btnHome06.setGrid( new Rect(_offset + _homeWidth*5,-3,_homeWidth,3) );
	}
	
	public static void SetHomeScreen(){
		
		// The terms label text is pushed only for a sweepstake or the international version. Its
		// ID is set in every case.
		if(Settings.HasSweepStake() || Storage.isInternationalVersion()){
			me.tandc.pushData(Dict.GetButton(Def.BTN_TANDC));
		}
		me.tandc.setBtnID(Def.BTN_TANDC);
		me.logo.push();
		me.btnCarDetail.pushData(string.Empty, Def.BTN_8_CARINFO);
	}
	
	/// <summary>
	/// Writes "caption.content" to the Unity console only; logCaption and logContent are not filled
	/// here.
	/// </summary>
	public static void Log(string _caption, string _content){
		
		MonoBehaviour.print(_caption+"."+_content);
		
	}
	
	public static void SetTime(string _caption, string _content){
		
		me.hudTimeCaption.pushData(_caption);
		me.hudTimeContent.pushData(_content);
		
	}
	
	public static void SetTrackName(string _caption, string _content){
		
		me.hudTrackNameCaption.pushData(_caption);
		me.hudTrackNameContent.pushData(_content);
		
	}
	
	public static void SetYourTime(string _caption, string _content){
		
		me.hudYourTimeCaption.pushData(_caption);
		me.hudYourTimeContent.pushData(_content);
		
	}
	
	public static void SetTimeToBeat(string _caption, string _content){
		
		me.hudTimeToBeatCaption.pushData(_caption);
		me.hudTimeToBeatContent.pushData(_content);
		
	}
	
	public static void SetSpeed(string _caption, string _content){
		
		me.hudSpeedCaption.pushData(_caption);
		me.hudSpeedContent.pushData(_content);
		
	}
	
	/// <summary>
	/// Both steering buttons get empty labels; only their IDs differ.
	/// </summary>
	public static void SetGameSteerButtons(){
		
		me.btnLeft.pushData(string.Empty, Def.BTN_GAME_STEER_LEFT);
		me.btnRight.pushData(string.Empty, Def.BTN_GAME_STEER_RIGHT);
	}
	
	/// <summary>
	/// A mode equal to the stored one is a no-op.
	/// </summary>
	public static void SetEngineMode(Engine.EngineMode newMode){
		if(newMode!=me.engineMode){
			
			me.engineMode = newMode;
			
		}
	}
	
	#endregion
	
	#region BUTTON CONTROL
	
	public static void ReOpen(){
	}
	
	/// <summary>
	/// Returns silently when no instance has woken yet or the HUD is already open.
	/// </summary>
	public static void Open(){
		if(me==null) return;
		if(me.isActive)return;
			
		me.isActive = true;

		me.compCluster.open();
	}
	
	/// <summary>
	/// Mirrors Open: it does nothing without an instance or when already closed, and clears the
	/// flag only after the cluster is closed.
	/// </summary>
	public static void Close(){
		if(me==null) return;
		
		if(!me.isActive)	return;
		
		me.compCluster.close();

		me.isActive = false;
		
	}
	
	/// <summary>
	/// Pushes the background bar like SetButtonBG, and also calls OnGUICustomized on it straight
	/// away.
	/// </summary>
	public static void ForceButtonBG(){
		
		me.btnBG.pushData(string.Empty, -99);
		me.btnBG.OnGUICustomized();
	}
	
	public static void SetButtonBG(){
		
		me.btnBG.pushData(string.Empty, -99);

	}
	
	public static void SetDebugButton(){
		me.btnDebug.pushData(string.Empty, Def.BTN_Y_SETTINGS);
	}
	
	/// <summary>
	/// The skip button gets an empty label, while the pause button takes its label from
	/// Dict.GetButton. Both do nothing while the connection state is failed.
	/// </summary>
	public static void SetSkipButton(int _btnID){
		if(checkState())	return;
		me.btnSkip.pushData(string.Empty, _btnID);
	}
	public static void SetPauseButton(int _btnID){
		if(checkState())	return;
		
		me.btnPause.pushData(Dict.GetButton(_btnID), _btnID);
	}
	
	/// <summary>
	/// In these setters one ID picks both the label, through Dict.GetButton, and the ID the button
	/// carries. The overloads with _highlighted forward that flag as well.
	/// </summary>
	public static void SetBtnHome21(int _btnID){
		if(checkState())	return;
		me.btnHome21.pushData(Dict.GetButton(_btnID), _btnID);
	}
	
	public static void SetBtnHome01(int _btnID){
		if(checkState())	return;
		me.btnHome01.pushData(Dict.GetButton(_btnID), _btnID);
	}
	
	public static void SetBtnHome02(int _btnID){
		if(checkState())	return;
		me.btnHome02.pushData(Dict.GetButton(_btnID), _btnID);
	}
	
	public static void SetBtnHome03(int _btnID){
		if(checkState())	return;
		me.btnHome03.pushData(Dict.GetButton(_btnID), _btnID);
	}
	
	public static void SetBtnHome04(int _btnID){
		if(checkState())	return;
		me.btnHome04.pushData(Dict.GetButton(_btnID), _btnID);
	}
	
	public static void SetBtnHome05(int _btnID){
		if(checkState())	return;
		me.btnHome05.pushData(Dict.GetButton(_btnID), _btnID);
	}
	
	public static void SetBtnHome06(int _btnID){
		if(checkState())	return;
		me.btnHome06.pushData(Dict.GetButton(_btnID), _btnID);
	}
	
	public static void SetBtnHome01(int _btnID, bool _highlighted){
		if(checkState())	return;
		me.btnHome01.pushData(Dict.GetButton(_btnID), _btnID, _highlighted);
	}
	
	public static void SetBtnHome02(int _btnID, bool _highlighted){
		if(checkState())	return;
		me.btnHome02.pushData(Dict.GetButton(_btnID), _btnID, _highlighted);
	}
	
	public static void SetBtnHome03(int _btnID, bool _highlighted){
		if(checkState())	return;
		me.btnHome03.pushData(Dict.GetButton(_btnID), _btnID, _highlighted);
	}
	
	public static void SetBtnHome04(int _btnID, bool _highlighted){
		if(checkState())	return;
		me.btnHome04.pushData(Dict.GetButton(_btnID), _btnID, _highlighted);
	}
	
	public static void SetBtnHome05(int _btnID, bool _highlighted){
		if(checkState())	return;
		me.btnHome05.pushData(Dict.GetButton(_btnID), _btnID, _highlighted);
	}
	
	public static void SetBtnHome06(int _btnID, bool _highlighted){
		if(checkState())	return;
		me.btnHome06.pushData(Dict.GetButton(_btnID), _btnID, _highlighted);
	}
	
	/// <summary>
	/// The one-unit-wide bottom buttons, with the same failed-state guard and the same label lookup
	/// as the home setters.
	/// </summary>
	public static void SetButton11(int _btnID){
		if(checkState())	return;
		me.btn11.pushData(Dict.GetButton(_btnID), _btnID);
	}
	
	public static void SetButton12(int _btnID){
		if(checkState())	return;
		me.btn12.pushData(Dict.GetButton(_btnID), _btnID);
	}
	
	public static void SetButton13(int _btnID){
		if(checkState())	return;
		me.btn13.pushData(Dict.GetButton(_btnID), _btnID);
	}
	
	public static void SetButton14(int _btnID){
		if(checkState())	return;
		me.btn14.pushData(Dict.GetButton(_btnID), _btnID);
	}
	
	public static void SetButton15(int _btnID){
		if(checkState())	return;
		me.btn15.pushData(Dict.GetButton(_btnID), _btnID);
	}
	
	public static void SetButton16(int _btnID){
		if(checkState())	return;
		me.btn16.pushData(Dict.GetButton(_btnID), _btnID);
	}
	
	public static void SetButton17(int _btnID){
		if(checkState())	return;
		me.btn17.pushData(Dict.GetButton(_btnID), _btnID);
	}
	
	public static void SetButton18(int _btnID){
		if(checkState())	return;
		me.btn18.pushData(Dict.GetButton(_btnID), _btnID);
	}
	
	public static void SetButton11(int _btnID, bool _highlighted){
		if(checkState())	return;
		me.btn11.pushData(Dict.GetButton(_btnID), _btnID, _highlighted);
	}
	
	public static void SetButton12(int _btnID, bool _highlighted){
		if(checkState())	return;
		me.btn12.pushData(Dict.GetButton(_btnID), _btnID, _highlighted);
	}
	
	public static void SetButton13(int _btnID, bool _highlighted){
		if(checkState())	return;
		me.btn13.pushData(Dict.GetButton(_btnID), _btnID, _highlighted);
	}
	
	public static void SetButton14(int _btnID, bool _highlighted){
		if(checkState())	return;
		me.btn14.pushData(Dict.GetButton(_btnID), _btnID, _highlighted);
	}
	
	public static void SetButton15(int _btnID, bool _highlighted){
		if(checkState())	return;
		me.btn15.pushData(Dict.GetButton(_btnID), _btnID, _highlighted);
	}
	
	public static void SetButton16(int _btnID, bool _highlighted){
		if(checkState())	return;
		me.btn16.pushData(Dict.GetButton(_btnID), _btnID, _highlighted);
	}
	
	public static void SetButton17(int _btnID, bool _highlighted){
		if(checkState())	return;
		me.btn17.pushData(Dict.GetButton(_btnID), _btnID, _highlighted);
	}
	
	public static void SetButton18(int _btnID, bool _highlighted){
		if(checkState())	return;
		me.btn18.pushData(Dict.GetButton(_btnID), _btnID, _highlighted);
	}
	
	/// <summary>
	/// Like SetButton21, but also calls OnGUICustomized on the button straight away after pushing.
	/// </summary>
	public static void ForceButton21(int _btnID){
		if(checkState())	return;
		me.btn21.pushData(Dict.GetButton(_btnID), _btnID);
		me.btn21.OnGUICustomized();
	}
	
	public static void SetButton21(int _btnID){
		if(checkState())	return;
		me.btn21.pushData(Dict.GetButton(_btnID), _btnID);
	}
	
	public static void SetButton23(int _btnID){
		if(checkState())	return;
		me.btn23.pushData(Dict.GetButton(_btnID), _btnID);
	}
	
	public static void SetButton25(int _btnID){
		if(checkState())	return;
		me.btn25.pushData(Dict.GetButton(_btnID), _btnID);
	}
	
	public static void SetButton27(int _btnID){
		if(checkState())	return;
		me.btn27.pushData(Dict.GetButton(_btnID), _btnID);
	}
	
	public static void SetButton21(int _btnID, bool _highlighted){
		if(checkState())	return;
		me.btn21.pushData(Dict.GetButton(_btnID), _btnID, _highlighted);
	}
	
	public static void SetButton23(int _btnID, bool _highlighted){
		if(checkState())	return;
		me.btn23.pushData(Dict.GetButton(_btnID), _btnID, _highlighted);
	}
	
	public static void SetButton25(int _btnID, bool _highlighted){
		if(checkState())	return;
		me.btn25.pushData(Dict.GetButton(_btnID), _btnID, _highlighted);
	}
	
	public static void SetButton27(int _btnID, bool _highlighted){
		if(checkState())	return;
		me.btn27.pushData(Dict.GetButton(_btnID), _btnID, _highlighted);
	}
	
	/// <summary>
	/// The three-flag overloads always pass false for pulse; the four-flag overloads below forward
	/// the caller's value.
	/// </summary>
	public static void SetButton21(int _btnID, bool _highlighted, bool _blinded){
		if(checkState())	return;
		me.btn21.pushData(Dict.GetButton(_btnID), _btnID, _highlighted, _blinded, false);
	}
	
	public static void SetButton23(int _btnID, bool _highlighted, bool _blinded){
		if(checkState())	return;
		me.btn23.pushData(Dict.GetButton(_btnID), _btnID, _highlighted, _blinded, false);
	}
	
	public static void SetButton25(int _btnID, bool _highlighted, bool _blinded){
		if(checkState())	return;
		me.btn25.pushData(Dict.GetButton(_btnID), _btnID, _highlighted, _blinded, false);
	}
	
	public static void SetButton27(int _btnID, bool _highlighted, bool _blinded){
		if(checkState())	return;
		me.btn27.pushData(Dict.GetButton(_btnID), _btnID, _highlighted, _blinded, false);
	}
	
	public static void SetButton21(int _btnID, bool _highlighted, bool _blinded, bool _pulse){
		if(checkState())	return;
		me.btn21.pushData(Dict.GetButton(_btnID), _btnID, _highlighted, _blinded, _pulse);
	}
	
	public static void SetButton23(int _btnID, bool _highlighted, bool _blinded, bool _pulse){
		if(checkState())	return;
		me.btn23.pushData(Dict.GetButton(_btnID), _btnID, _highlighted, _blinded, _pulse);
	}
	
	public static void SetButton25(int _btnID, bool _highlighted, bool _blinded, bool _pulse){
		if(checkState())	return;
		me.btn25.pushData(Dict.GetButton(_btnID), _btnID, _highlighted, _blinded, _pulse);
	}
	
	public static void SetButton27(int _btnID, bool _highlighted, bool _blinded, bool _pulse){
		if(checkState())	return;
		me.btn27.pushData(Dict.GetButton(_btnID), _btnID, _highlighted, _blinded, _pulse);
	}
	
	/// <summary>
	/// Three-unit buttons: btn32 spans x 2–5, btn33 x 3–6 and btn35 x 5–8, so btn32 and btn33
	/// overlap by two units.
	/// </summary>
	public static void SetButton32(int _btnID, bool _highlighted){
		if(checkState())	return;
		me.btn32.pushData(Dict.GetButton(_btnID), _btnID, _highlighted);
	}
	
	public static void SetButton33(int _btnID, bool _highlighted){
		if(checkState())	return;
		me.btn33.pushData(Dict.GetButton(_btnID), _btnID, _highlighted);
	}
	
	public static void SetButton35(int _btnID, bool _highlighted){
		if(checkState())	return;
		me.btn35.pushData(Dict.GetButton(_btnID), _btnID, _highlighted);
	}
	
	public static void SetButton32(int _btnID){
		if(checkState())	return;
		me.btn32.pushData(Dict.GetButton(_btnID), _btnID);
	}
	
	public static void SetButton33(int _btnID){
		if(checkState())	return;
		me.btn33.pushData(Dict.GetButton(_btnID), _btnID);
	}
	
	public static void SetButton35(int _btnID){
		if(checkState())	return;
		me.btn35.pushData(Dict.GetButton(_btnID), _btnID);
	}
	
	/// <summary>
	/// The single four-unit button spans x 2–6.
	/// </summary>
	public static void SetButton43(int _btnID){
		if(checkState())	return;
		me.btn43.pushData(Dict.GetButton(_btnID), _btnID);
	}
	
	/// <summary>
	/// Both accessors return null until init has created the elements.
	/// </summary>
	public static ARProgress GetProgRace(){ return me.progRace; }
	public static ARButton GetStartRace(){ return me.btnStartRace; }
	#endregion
	
	#region INIT
	
	#endregion

	/// <summary>
	/// Every rectangle below is in grid units of numCols by numRows. The cluster's GameObject is
	/// parented under this transform, so Unity destroys it together with this object.
	/// </summary>
	public void init(){

		compCluster = (new GameObject("HudCluster")).AddComponent(typeof(ARCompCluster)) as ARCompCluster;
		
		compCluster.transform.parent = transform;
		
		int numCols = GridControl.GetNumColumns();
		int numRows = GridControl.GetNumRows();
		
		// Covers the whole grid. It is pushed in at speed 0.5 and pulled out at 0.9.
		back = compCluster.addImage( new Rect(0,0,numCols,numRows), "views/keyvisual_mobile" );
		back.fullscreen = true;
		back.pushMode = true;
		back.pushSpeed = 0.5f;
		back.pullSpeed = 0.9f;


        info = compCluster.addImage( new Rect(0, 0, numCols, numRows), "views/CarInfoNew" );
		info.fullscreen = true;
		info.pushMode = true;
		
		// Tablets place the logo two rows lower (row 4 instead of 2).
		int yOffset = GridControl.isTablet ? 4 : 2;
		// The sheet is 4 × 16 = 64 frames, so animEnd 64 plays all of them. Mouse input is off
		// even though a button ID is assigned.
		logo = compCluster.addImage( new Rect(2,yOffset, numCols-4,3), "icons/logoAnimation" );
		logo.mouseEnabled=false;
		logo.btnID = Def.BTN_Y_SETTINGS;
		logo.useSpriteSheet = true;
		logo.type = ARImage.Type.ImageSpriteSheet;
		logo.pushMode = true;
		logo.pushSpeed			= 0.2f;
		logo.pullSpeed			= 0.9f;
		logo.numSpritesX 		= 4;
		logo.numSpritesY 		= 16;
		logo.animStart 			= 0;
		logo.animEnd 			= 64;
		
		// The y position uses integer division; for example, numRows 15 gives 15/2 - 2 = 5. The
		// sheet is 8 × 8 = 64 frames, and loopAnimation repeats it.
		prog = compCluster.addImage( new Rect(3.5f, numRows/2-2,1,3), "icons/spriteSheetPreloader" );
		prog.mouseEnabled=false;
		prog.useSpriteSheet = true;
		prog.loopAnimation = true;
		prog.type = ARImage.Type.ImageSpriteSheet;
		prog.pushMode = true;
		prog.pushSpeed			= 0.2f;
		prog.numSpritesX 		= 8;
		prog.numSpritesY 		= 8;
		prog.animStart 			= 0;
		prog.animEnd 			= 64;
		prog.pushSpeed			= 0.5f;
		prog.pullSpeed			= 0.5f;
		
		// Exposed to other code through GetProgRace.
		progRace 			= compCluster.addProgressBar( new Rect(2f, -4, 4, 1), "1x1_white" );

        // The x and y of the car detail button depend on the screen: 6.7 for a 960×640 screen, 7.9
        // with y -14 when Utils.isIpad() is true, and 7.3 otherwise.
        if(Screen.width   == 960 && Screen.height == 640 ){ //iPhone4
            btnCarDetail = compCluster.addMainButton( new Rect(6.7f, -9.8f, 1,3) );
        }
        else if(Utils.isIpad()){ // iPad
            btnCarDetail = compCluster.addMainButton( new Rect(7.9f, -14, 1,3) );
        } else {
            btnCarDetail = compCluster.addMainButton( new Rect(7.3f, -9.8f, 1,3) );
        }
        
		btnCarDetail.mouseEnabled	= true;
		btnCarDetail.pushMode		= true;
		btnCarDetail.pulse			= false;
		btnCarDetail.pulseWidth		= 3;
		btnCarDetail.btnID=Def.BTN_8_CARINFO;
		btnCarDetail.type = ARButton.Type.Icon;
		btnCarDetail.drawShadowRect = false;
		
		// The out position is one pattern-column height along negative up plus one column width to
		// the right.
		btnCarDetail.outPos = Vector3.up * GridControl.GetPatternColumnHeight() * -1;
		btnCarDetail.outPos += Vector3.right * GridControl.GetColumnWidth();
		
		// Three debug texts are placed side by side at x 0, 3 and 6, each 3 wide, across the top
		// row; only the first accepts mouse input.
		debugOne = compCluster.addCopytext( new Rect(0  ,0,3,1), -99);
		debugOne.type = ARText.Type.DebugText;
		debugOne.mouseEnabled = true;
		
		debugTwo = compCluster.addCopytext( new Rect(3  ,0,3,1), -99);
		debugTwo.type = ARText.Type.DebugText;
		debugTwo.mouseEnabled = false;
		
		debugTre = compCluster.addCopytext( new Rect(6  ,0,3,1), -99);
		debugTre.type = ARText.Type.DebugText;
		debugTre.mouseEnabled = false;
		
		
		// The bar extends four units past each side of the grid; with numCols 8 it runs from x -4
		// to 12.
		btnBG = compCluster.addMainButton( new Rect(-4,-3,numCols+8,3) );
		btnBG.type = ARButton.Type.MainBG;
		
		// Each steering button is 2 wide and covers the bottom six rows, from numRows-6 down to
		// numRows, at the left and right edges of an 8-unit grid.
		btnLeft = compCluster.addGameSteerLeft( new Rect(0,numRows-6,2,6 ) );
		btnRight = compCluster.addGameSteerRight( new Rect(6,numRows-6,2,6 ) );
		btnLeft.drawShadowRect = false;
		btnRight.drawShadowRect = false;
		
		// The same slot width as SetHomeNavGridBySweepstake. With no offset, this first layout
		// matches the sweepstake case until that method is called.
		float _homeWidth = 320f / 3 / 80f;
		
		btnHome21						= compCluster.addMainButton( new Rect(_homeWidth*0,-3,_homeWidth*2,3) );
		
		btnHome01 						= compCluster.addMainButton( new Rect(_homeWidth*0,-3,_homeWidth,3) );
		btnHome02 						= compCluster.addMainButton( new Rect(_homeWidth*1,-3,_homeWidth,3) );
		btnHome03 						= compCluster.addMainButton( new Rect(_homeWidth*2,-3,_homeWidth,3) );
		btnHome04 						= compCluster.addMainButton( new Rect(_homeWidth*3,-3,_homeWidth,3) );
		btnHome05 						= compCluster.addMainButton( new Rect(_homeWidth*4,-3,_homeWidth,3) );
		btnHome06 						= compCluster.addMainButton( new Rect(_homeWidth*5,-3,_homeWidth,3) );
		
		// Slots 03 and 04 are fully opaque and draw a background; the others use 0.7.
		float alphaDefault				= 0.7f;
		btnHome21.baseAlpha                = alphaDefault;

		btnHome01.baseAlpha				= alphaDefault;
		btnHome02.baseAlpha				= alphaDefault;
		btnHome03.baseAlpha				= 1;
		btnHome04.baseAlpha				= 1;
		btnHome05.baseAlpha				= alphaDefault;
		btnHome06.baseAlpha				= alphaDefault;
		
		btnHome03.drawBG				= true;
		btnHome04.drawBG				= true;
		
		btnDebug 						= compCluster.addMainButton( new Rect(7.0f,0,1,3) );
		btnDebug.type 					= ARButton.Type.Icon;
		btnDebug.drawShadowRect = false;
		btnDebug.pushMode = true;
		
		// The out position is 6 column heights along negative up plus 6 column heights to the
		// right; column height is used on both axes.
		btnDebug.outPos = Vector3.up * GridControl.GetColumnHeight() * -6 + Vector3.right * GridControl.GetColumnHeight() * 6;
		
		btnSkip 						= compCluster.addMainButton( new Rect(0,2.5f,1,3) );
		btnSkip.type 					= ARButton.Type.Icon;
		btnSkip.drawShadowRect = false;
		btnSkip.pushMode = true;
		
		// The eight one-unit buttons fill x 0–8; the two-unit set below tiles the same 8 units in
		// four slots.
		btn11 							= compCluster.addMainButton( new Rect(0,-3,1,3) );
		btn12 							= compCluster.addMainButton( new Rect(1,-3,1,3) );
		btn13 							= compCluster.addMainButton( new Rect(2,-3,1,3) );
		btn14 							= compCluster.addMainButton( new Rect(3,-3,1,3) );
		btn15 							= compCluster.addMainButton( new Rect(4,-3,1,3) );
		btn16 							= compCluster.addMainButton( new Rect(5,-3,1,3) );
		btn17 							= compCluster.addMainButton( new Rect(6,-3,1,3) );
		btn18 							= compCluster.addMainButton( new Rect(7,-3,1,3) );
		
		
		btn21 							= compCluster.addMainButton( new Rect(0,-3,2,3) );
		btn23 							= compCluster.addMainButton( new Rect(2,-3,2,3) );
		btn25 							= compCluster.addMainButton( new Rect(4,-3,2,3) );
		btn27 							= compCluster.addMainButton( new Rect(6,-3,2,3) );
		
		
		btn32 							= compCluster.addMainButton( new Rect(2,-3,3,3) );
		btn33 							= compCluster.addMainButton( new Rect(3,-3,3,3) );
		btn35 							= compCluster.addMainButton( new Rect(5,-3,3,3) );
		
		btn43 							= compCluster.addMainButton( new Rect(2,-3,4,3) );
		
		// Sits at y -7, four rows above the -3 bottom row, and is exposed through GetStartRace.
		btnStartRace 					= compCluster.addMainButton( new Rect(2,-7,4,3) );
		btnStartRace.drawShadowRect 	= false;

		btnPause 						= compCluster.addMainButton( new Rect(0,0,1,3) );
		btnPause.drawShadowRect = false;
		
		
		// Each top-row readout is a caption at y 0 over a content at y 2, both 2 high. Speed
		// covers x 0–2, track 2–5, your time 5–6.5 and time to beat 6.5–8. The time readout covers
		// x 6–8, so it overlaps the last two.
		hudSpeedCaption = compCluster.addGameHUDCaption(new Rect(0,0,2,2),-99);
		hudSpeedContent = compCluster.addGameHUDContent(new Rect(0,2,2,2),-99);
		
		hudTimeCaption = compCluster.addGameHUDCaption(new Rect(6,0,2,2),-99);
		hudTimeContent = compCluster.addGameHUDContent(new Rect(6,2,2,2),-99);
		
		hudTrackNameCaption = compCluster.addGameHUDCaption(new Rect(2,0,3,2),-99);
		hudTrackNameContent = compCluster.addGameHUDContent(new Rect(2,2,3,2),-99);
		
		hudYourTimeCaption = compCluster.addGameHUDCaption(new Rect(5,0,1.5f,2),-99);
		hudYourTimeContent = compCluster.addGameHUDContent(new Rect(5,2,1.5f,2),-99);
		
		hudTimeToBeatCaption = compCluster.addGameHUDCaption(new Rect(6.5f,0,1.5f,2),-99);
		hudTimeToBeatContent = compCluster.addGameHUDContent(new Rect(6.5f,2,1.5f,2),-99);
		
		hudTrackNameCaption.setTextAnchor(TextAnchor.LowerLeft);
		hudTrackNameContent.setTextAnchor(TextAnchor.UpperLeft);
		
		hudYourTimeCaption.setTextAnchor(TextAnchor.LowerLeft);
		hudYourTimeContent.setTextAnchor(TextAnchor.UpperLeft);
		
		hudTimeToBeatCaption.setTextAnchor(TextAnchor.LowerLeft);
		hudTimeToBeatContent.setTextAnchor(TextAnchor.UpperLeft);
		
		hudHead1Caption		= compCluster.addGameHUDCaption(new Rect(2,0,4,2), -99);
		hudHead1Content		= compCluster.addGameHUDContent(new Rect(2,2,4,2), -99);
		hudHead2Caption		= compCluster.addGameHUDCaption(new Rect(2,2,4,2), -99);
		hudHead2Content		= compCluster.addGameHUDContent(new Rect(2,4,4,2), -99);
		
		// Shared vertical position for the arrows and head3; with numRows 15 it is 5.
		int _arrowY = numRows/2-2;
		
		// The tutorial captions are created with addGameHUDContent, not addGameHUDCaption, and sit
		// three rows below the middle of the grid.
		hudTutorial01Content			= compCluster.addGameHUDContent(new Rect(2,1,4,3), -99);
		hudTutorial01Caption			= compCluster.addGameHUDContent(new Rect(3, numRows/2 + 3, 2,1), -99);
		hudTutorial02Content			= compCluster.addGameHUDContent(new Rect(2,1,4,3), -99);
		hudTutorial02Caption			= compCluster.addGameHUDContent(new Rect(3, numRows/2 + 3, 2,1), -99);
		hudTutorial01Content.setTextAnchor(TextAnchor.UpperCenter);
		hudTutorial01Caption.setTextAnchor(TextAnchor.LowerCenter);
		hudTutorial02Content.setTextAnchor(TextAnchor.UpperCenter);
		hudTutorial02Caption.setTextAnchor(TextAnchor.LowerCenter);
		
		// Head3 sits two rows below the arrow row and between the two arrow buttons at x 0 and x
		// 7.
		hudHead3Caption		= compCluster.addGameHUDCaption(new Rect(2,_arrowY+2,4,2), -99);
		hudHead3Content		= compCluster.addGameHUDContent(new Rect(2,_arrowY+2,4,2), -99);
		
		hudArrowLeftBtn 	= compCluster.addGameHUDButton(new Rect(0,_arrowY,1,3),-99);
		hudArrowRightBtn 	= compCluster.addGameHUDButton(new Rect(7,_arrowY,1,3),-99);
		
		// Each arrow's out position is two column widths outward, left for the left arrow and
		// right for the right arrow.
		hudArrowLeftBtn.outPos = Vector3.left * GridControl.GetColumnWidth() * 2;
		hudArrowRightBtn.outPos = Vector3.right * GridControl.GetColumnWidth() * 2;
		
		hudArrowLeftBtn.drawShadowRect = false;
		hudArrowRightBtn.drawShadowRect = false;
		
		hudArrowLeftBtn.type =  ARButton.Type.SideLeft;
		hudArrowRightBtn.type = ARButton.Type.SideRight;
		
		hudArrowLeft = compCluster.addGameHUDContent(new Rect(0,_arrowY,3,2),-99);
		hudArrowRight = compCluster.addGameHUDContent(new Rect(5,_arrowY,3,2),-99);
		
		hudArrowRight.type = ARText.Type.SideNav;
		hudArrowLeft.setTextAnchor(TextAnchor.UpperLeft);
		hudArrowRight.setTextAnchor(TextAnchor.UpperRight);
		
		// Half-transparent and anchored lower-right in the top-right corner. Its out position is
		// one column height along negative up.
		tandc = compCluster.addGameHUDContent(new Rect(5,0.3f,3,1), Def.BTN_TANDC);
		tandc.type = ARText.Type.SideNav;
		tandc.baseAlpha = 0.5f;
		tandc.setTextAnchor(TextAnchor.LowerRight);
		tandc.outPos = Vector3.up * GridControl.GetColumnHeight() * -1;
		
		hudArrowLeft.type = ARText.Type.SideNav;
		
		hudHead1Caption.setTextAnchor(TextAnchor.LowerCenter);
		hudHead2Caption.setTextAnchor(TextAnchor.LowerCenter);
		hudHead3Caption.setTextAnchor(TextAnchor.LowerCenter);
		
		hudHead1Content.setTextAnchor(TextAnchor.UpperCenter);
		hudHead2Content.setTextAnchor(TextAnchor.UpperCenter);
		hudHead3Content.setTextAnchor(TextAnchor.UpperCenter);
		
		
		// The log caption and content rows are created here, but Log writes to the console and
		// does not fill them.
		logCaption		= compCluster.addGameHUDCaption(new Rect(0,4,4,1), -99);
		logContent		= compCluster.addGameHUDContent(new Rect(0,5,4,1), -99);
		
		// Opens the cluster through the static instance. isActive starts false, so this first call
		// always opens it.
		Open ();
	}

}
