/*
 * Builds and drives clusters of immediate-mode GUI widgets. An ARCompCluster creates each widget
 * on its own child GameObject through factory methods, keeps it in a list, and passes open, close,
 * kill and margin calls on to it. Its OnGUI then asks every widget in compList to draw while the
 * cluster is active and not closed. ARComponent is the shared base: each frame it tests the mouse
 * against guiCellRect, calls the matching press, release, over or out handler, and maps button IDs
 * to cells of a shared 8x8 icon sheet. ARDialog nests a second cluster on its own GameObject and
 * uses its own z position, tweened between 0 and 1, as the draw alpha.
 */
using System.Collections.Generic;
using UnityEngine;

public class ARCompCluster : MonoBehaviour {

	/// <summary>
	/// With isClosed, this gives a closed pair (false, true) and an open pair (true, false). After
	/// close() or closeAndCleanUp() both keep their open values until onCloseComplete runs, so
	/// OnGUI keeps drawing the widgets while they hide.
	/// </summary>
	public bool isActive=false;		
	/// <summary>
	/// Set only by kill, after compList has been emptied.
	/// </summary>
	public bool isZombie=false;	
	/// <summary>
	/// Empty child made in Awake; its only use here is as the object the one-second close tweens
	/// run on.
	/// </summary>
	Transform animator;
	List<ARComponent> compList = new List<ARComponent> ();
	List<ARZoomImage> zoomList = new List<ARZoomImage> ();
	List<ARImage> arrowList = new List<ARImage> ();
	public bool isClosed=true;
	public string idName=string.Empty;

	void Awake() {
		// Awake runs during AddComponent, so the animator exists before any close call can start a
		// tween on it.
		animator = new GameObject("animator").transform;
		animator.parent = transform;
	}

	public void setIDName(string _idName) {
		idName = _idName;
	}

	public void open() {
		// A cluster that is still soft-closing keeps isActive true, so calling open() within that
		// second returns without showing anything.
		if (isActive) return;
		for (int i=0; i<compList.Count; i++) {
			compList[i].show();
		}
		isActive = true;
		isClosed = false;
	}

	/// <summary>
	/// Hides at once with no tween: both flags switch immediately and no onCloseComplete follows.
	/// </summary>
	public void closeHard() {
		for (int i=0; i<compList.Count; i++) {
			compList[i].hideHard();
		}
		for (int i=0; i<zoomList.Count; i++) {
			zoomList[i].hideHard();
		}
		isClosed = true;
		isActive = false;
	}

	public void close() {
		for (int i=0; i<compList.Count; i++) {
			compList[i].hide();
		}
		for (int i=0; i<zoomList.Count; i++) {
			zoomList[i].hide();
		}
		// Stays false during the fade-out so OnGUI still draws the hiding widgets; onCloseComplete
		// sets it to true.
		isClosed = false;
		// The tween lasts one second and then calls onCloseComplete by name on this GameObject
		// through oncompletetarget. That callback is what finishes the close.
		iTween.MoveTo(animator.gameObject,iTween.Hash(
			             "time", 1,
			             "position", Vector3.zero,
			             "oncompletetarget", gameObject,
			             "oncomplete", "onCloseComplete"
		));
	}

	/// <summary>
	/// Follows the same timing as close(), but each widget gets closeAndCleanUp instead of hide.
	/// </summary>
	public void closeAndCleanUp() {
		for (int i=0; i<compList.Count; i++) {
			compList[i].closeAndCleanUp();
		}
		for (int i=0; i<zoomList.Count; i++) {
			zoomList[i].closeAndCleanUp();
		}
		isClosed = false;
		iTween.MoveTo(animator.gameObject,iTween.Hash(
			             "time", 1,
			             "position", Vector3.zero,
			             "oncompletetarget", gameObject,
			             "oncomplete", "onCloseComplete"
		));
	}

	public void kill() {
		// Logs only when setIDName has given the cluster a name; the same check applies in
		// onCloseComplete.
		if (idName!=string.Empty) print("ARCompCluster."+idName+".kill");
		for (int i=0; i<compList.Count; i++) {
			compList[i].kill();
		}
		// After clearing, open, close, setMargin and OnGUI no longer reach the killed widgets. The
		// cluster holds no other reference to them in compList.
		compList.Clear ();
		isZombie = true;
	}

	/// <summary>
	/// Reached through iTween's oncomplete message one second after close() or closeAndCleanUp().
	/// </summary>
	void onCloseComplete() {
		if (idName!=string.Empty) print("ARCompCluster."+idName+".onCloseComplete");
		isActive = false;
		isClosed = true;
	}

	/// <summary>
	/// Reaches only widgets in compList; zoom and arrow images keep their own margin.
	/// </summary>
	public void setMargin(int _marg) {
		for (int i=0; i<compList.Count; i++)
			compList[i].margin = _marg;
	}

	public void OnGUICustomized() {
		if (isClosed) return;
	}

	/// <summary>
	/// Draws only when global drawing is on, the cluster is active and not closed, and no
	/// screenshot is being taken. Depth is set to -10 for the children and then reset to 0, so
	/// other OnGUI callers are not affected.
	/// </summary>
	void OnGUI() {
		if (!Settings.DrawGUI) return;
		if (!isActive) return;
		if (isClosed) return;
		if (IO.isTakingScreenshot) return;	
		GUI.skin = DesignFactory.GetGUISkin ();
		GUI.depth = -10;
		for (int i=0; i<compList.Count; i++) {
			compList[i].OnGUICustomized ();
		}
		GUI.depth = 0;
	}

	/// <summary>
	/// Every factory follows the same pattern: a new GameObject is made, the widget component is
	/// added and parented under this cluster, and it is named with the current compList.Count. It
	/// gets a back reference, is initialised, and is stored so the cluster's loops reach it.
	/// </summary>
	public ARButton addGameSteerLeft(Rect _grid) {
		GameObject go = new GameObject();
		ARButton comp = go.AddComponent(typeof(ARButton)) as ARButton;
		comp.transform.parent = transform;
		comp.transform.name = "Button"+compList.Count;
		comp.setCompClusterRef(this);
		// -99 has no case in getBtnImageMapCoords, so a lookup of this ID there gives
		// Rect(0,0,0,0).
		comp.init(_grid,-99);
		comp.mouseEnabled = true;
		comp.pushMode = true;
		comp.type = ARButton.Type.GameSteerLeft;
		compList.Add(comp);
		return comp;
	}

	public ARButton addGameSteerRight(Rect _grid) {
		GameObject go = new GameObject();
		ARButton comp = go.AddComponent(typeof(ARButton)) as ARButton;
		comp.transform.parent = transform;
		comp.transform.name = "Button"+compList.Count;
		comp.setCompClusterRef(this);
		comp.init(_grid,-99);
		comp.mouseEnabled = true;
		comp.pushMode = true;
		comp.type = ARButton.Type.GameSteerRight;
		compList.Add(comp);
		return comp;
	}

	public ARButton addMainButton(Rect _grid) {
		GameObject go = new GameObject();
		ARButton comp = go.AddComponent(typeof(ARButton)) as ARButton;
		comp.transform.parent = transform;
		comp.transform.name = "Button"+compList.Count;
		comp.setCompClusterRef(this);
		comp.init(_grid,-99);
		comp.mouseEnabled = true;
		comp.pushMode = true;
		comp.type = ARButton.Type.Main;
		compList.Add(comp);
		return comp;
	}

	/// <summary>
	/// Unlike the one-argument overload, this takes its ID from the caller and leaves type unset.
	/// </summary>
	public ARButton addMainButton(Rect _grid, string _resource, int _btnID) {
		GameObject go = new GameObject();
		ARButton comp = go.AddComponent(typeof(ARButton)) as ARButton;
		comp.transform.parent = transform;
		comp.transform.name = "Button"+compList.Count;
		comp.setCompClusterRef(this);
		comp.init(_grid,_btnID);
		comp.mouseEnabled = true;
		comp.pushMode = true;
		compList.Add(comp);
		return comp;
	}

	/// <summary>
	/// Plain button: pushMode is left at the component's default.
	/// </summary>
	public ARButton addButton(Rect _grid, int _btnID) {
		GameObject go = new GameObject();
		ARButton comp = go.AddComponent(typeof(ARButton)) as ARButton;
		comp.transform.parent = transform;
		comp.transform.name = "Button"+compList.Count;
		comp.setCompClusterRef(this);
		comp.init(_grid,_btnID);
		comp.mouseEnabled = true;
		compList.Add(comp);
		return comp;
	}

	public ARButton addDebugToggle(Rect _grid, int _btnID) {
		GameObject go = new GameObject();
		ARButton comp = go.AddComponent(typeof(ARButton)) as ARButton;
		comp.transform.parent = transform;
		comp.transform.name = "DebugButton"+compList.Count;
		comp.setCompClusterRef(this);
		comp.init(_grid,_btnID);
		comp.mouseEnabled = true;
		comp.type = ARButton.Type.DebugToggle;
		compList.Add(comp);
		return comp;
	}

	public ARButton addSlickButton(Rect _grid, int _btnID) {
		GameObject go = new GameObject();
		ARButton comp = go.AddComponent(typeof(ARButton)) as ARButton;
		comp.transform.parent = transform;
		comp.transform.name = "Button"+compList.Count;
		comp.setCompClusterRef(this);
		comp.init(_grid,_btnID);
		comp.mouseEnabled = true;
		comp.type = ARButton.Type.SideLeft;
		compList.Add(comp);
		return comp;
	}

	public ARProgress addProgressBar(Rect _grid, string _resource) {
		GameObject go = new GameObject();
		ARProgress comp = go.AddComponent(typeof(ARProgress)) as ARProgress;
		comp.transform.parent = transform;
		comp.transform.name = "Progress_"+compList.Count;
		comp.setCompClusterRef(this);
		comp.init(_grid,_resource);
		comp.mouseEnabled = false;
		compList.Add(comp);
		return comp;
	}

	/// <summary>
	/// Stored in zoomList rather than compList, so open() and OnGUI do not reach it. The close,
	/// closeHard and closeAndCleanUp loops do still hide it.
	/// </summary>
	public ARZoomImage addZoomImage(Rect _grid, string _resource) {
		GameObject go = new GameObject();
		ARZoomImage comp = go.AddComponent(typeof(ARZoomImage)) as ARZoomImage;
		comp.transform.parent = transform;
		comp.transform.name = "ZoomImage_"+compList.Count;
		comp.setCompClusterRef(this);
		comp.init(_grid,_resource);
		comp.mouseEnabled = false;
		zoomList.Add(comp);
		return comp;
	}

	public ARImage addImage(Rect _grid, Rect _imageMapRect) {
		GameObject go = new GameObject();
		ARImage comp = go.AddComponent(typeof(ARImage)) as ARImage;
		comp.transform.parent = transform;
		comp.transform.name = "Image_"+compList.Count;
		comp.setCompClusterRef(this);
		comp.init(_grid,_imageMapRect);
		comp.mouseEnabled = false;
		compList.Add(comp);
		return comp;
	}

	public ARImage addImage(Rect _grid, string _resource) {
		GameObject go = new GameObject();
		ARImage comp = go.AddComponent(typeof(ARImage)) as ARImage;
		comp.transform.parent = transform;
		comp.transform.name = "Image_"+compList.Count;
		comp.setCompClusterRef(this);
		comp.init(_grid,_resource);
		comp.mouseEnabled = false;
		compList.Add(comp);
		return comp;
	}

	/// <summary>
	/// Kept in arrowList, apart from compList, so the open, close, kill, margin and draw loops here
	/// do not touch it.
	/// </summary>
	public ARImage addArrow(Rect _grid, string _resource) {
		GameObject go = new GameObject();
		ARImage comp = go.AddComponent(typeof(ARImage)) as ARImage;
		comp.transform.parent = transform;
		comp.transform.name = "Arrow_"+compList.Count;
		comp.setCompClusterRef(this);
		comp.init(_grid,_resource);
		comp.mouseEnabled = false;
		arrowList.Add(comp);
		return comp;
	}

	public ARGalleryImage addGalleryImage(Rect _grid) {
		GameObject go = new GameObject();
		ARGalleryImage comp = go.AddComponent(typeof(ARGalleryImage)) as ARGalleryImage;
		comp.transform.parent = transform;
		comp.transform.name = "Image_"+compList.Count;
		comp.setCompClusterRef(this);
		comp.init(_grid);
		comp.mouseEnabled = false;
		compList.Add(comp);
		return comp;
	}

	public ARVideo addVideo(Rect _grid, string _resource) {
		GameObject go = new GameObject();
		ARVideo comp = go.AddComponent(typeof(ARVideo)) as ARVideo;
		comp.transform.parent = transform;
		comp.transform.name = "Video"+compList.Count;
		comp.setCompClusterRef(this);
		comp.init(_grid,_resource);
		comp.mouseEnabled = false;
		compList.Add(comp);
		return comp;
	}

	/// <summary>
	/// Text factories set type, and anchor where used, before init. The button factories set type
	/// after init.
	/// </summary>
	public ARText addHeadline(Rect _grid, int _txtID) {
		GameObject go = new GameObject();
		ARText comp = go.AddComponent(typeof(ARText)) as ARText;
		comp.transform.parent = transform;
		comp.transform.name = "Headline"+compList.Count;
		comp.setCompClusterRef(this);
		comp.mouseEnabled = false;
		comp.type = ARText.Type.Headline;
		comp.init(_grid,_txtID);
		compList.Add(comp);
		return comp;
	}

	public ARText addGameHUDCaption(Rect _grid, int _txtID) {
		GameObject go = new GameObject();
		ARText comp = go.AddComponent(typeof(ARText)) as ARText;
		comp.transform.parent = transform;
		comp.transform.name = "GameHUD"+compList.Count;
		comp.setCompClusterRef(this);
		comp.mouseEnabled = false;
		comp.type = ARText.Type.GameHUDNorm;
		// HUD captions anchor to the lower centre of their cell; the bold HUD texts below anchor
		// to the upper centre.
		comp.setTextAnchor(TextAnchor.LowerCenter);
		comp.init(_grid,_txtID);
		compList.Add(comp);
		return comp;
	}

	public ARText addGameHUDArrow(Rect _grid, int _txtID, string dir) {
		GameObject go = new GameObject();
		ARText comp = go.AddComponent(typeof(ARText)) as ARText;
		comp.transform.parent = transform;
		comp.transform.name = "GameHUD"+compList.Count;
		comp.setCompClusterRef(this);
		comp.mouseEnabled = false;
		comp.type = ARText.Type.GameHUDBold;
		comp.setTextAnchor(TextAnchor.UpperCenter);
		comp.init(_grid,_txtID);
		compList.Add(comp);
		return comp;
	}

	public ARText addGameHUDContent(Rect _grid, int _txtID) {
		GameObject go = new GameObject();
		ARText comp = go.AddComponent(typeof(ARText)) as ARText;
		comp.transform.parent = transform;
		comp.transform.name = "GameHUD"+compList.Count;
		comp.setCompClusterRef(this);
		comp.mouseEnabled = false;
		comp.type = ARText.Type.GameHUDBold;
		comp.setTextAnchor(TextAnchor.UpperCenter);
		comp.init(_grid,_txtID);
		compList.Add(comp);
		return comp;
	}

	public ARButton addGameHUDButton(Rect _grid, int _btnID) {
		GameObject go = new GameObject();
		ARButton comp = go.AddComponent(typeof(ARButton)) as ARButton;
		comp.transform.parent = transform;
		comp.transform.name = "Button"+compList.Count;
		comp.setCompClusterRef(this);
		comp.init(_grid,_btnID);
		comp.mouseEnabled = true;
		comp.pushMode = true;
		compList.Add(comp);
		return comp;
	}

	public ARText addSubheadline(Rect _grid, int _txtID) {
		GameObject go = new GameObject();
		ARText comp = go.AddComponent(typeof(ARText)) as ARText;
		comp.transform.parent = transform;
		comp.transform.name = "Headline"+compList.Count;
		comp.setCompClusterRef(this);
		comp.mouseEnabled = false;
		comp.type = ARText.Type.Subheadline;
		comp.init(_grid,_txtID);
		compList.Add(comp);
		return comp;
	}

	public ARText addCopytext(Rect _grid, int _txtID) {
		GameObject go = new GameObject();
		ARText comp = go.AddComponent(typeof(ARText)) as ARText;
		comp.transform.parent = transform;
		comp.transform.name = "CopyText"+compList.Count;
		comp.setCompClusterRef(this);
		comp.mouseEnabled = false;
		comp.type = ARText.Type.Copytext;
		comp.init(_grid,_txtID);
		compList.Add(comp);
		return comp;
	}

	/// <summary>
	/// Form fields are created with mouse handling off, like the other non-button widgets here.
	/// </summary>
	public ARFormItem addFormTextField(Rect _grid, int _txtID) {
		GameObject go = new GameObject();
		ARFormItem comp = go.AddComponent(typeof(ARFormItem)) as ARFormItem;
		comp.transform.parent = transform;
		comp.transform.name = "FormTextField"+compList.Count;
		comp.setCompClusterRef(this);
		comp.mouseEnabled = false;
		comp.type = ARFormItem.Type.TextField;
		comp.init(_grid,_txtID);
		compList.Add(comp);
		return comp;
	}

	/// <summary>
	/// The dialog's init adds a nested cluster of its own, so one call here builds a whole sub-tree
	/// of widgets.
	/// </summary>
	public ARDialog addPublishTrackDialog(Rect _grid, string _resource) {
		GameObject go = new GameObject();
		ARDialog comp = go.AddComponent(typeof(ARDialog)) as ARDialog;
		comp.transform.parent = transform;
		comp.transform.name = "Dialog_PublishTrack"+compList.Count;
		comp.setCompClusterRef(this);
		comp.initAsPublishTrack(_grid,_resource);
		comp.mouseEnabled = false;
		compList.Add(comp);
		return comp;
	}
	
	public ARDialog addPublishScoreDialog(Rect _grid, string _resource) {
		GameObject go = new GameObject();
		ARDialog comp = go.AddComponent(typeof(ARDialog)) as ARDialog;
		comp.transform.parent = transform;
		comp.transform.name = "Dialog_PublishScore"+compList.Count;
		comp.setCompClusterRef(this);
		comp.initAsPublishScore(_grid,_resource);
		comp.mouseEnabled = false;
		compList.Add(comp);
		return comp;
	}
}

/// <summary>
/// Base widget: subclasses override the empty virtuals. The cluster calls them without knowing the
/// concrete type.
/// </summary>
public class ARComponent : MonoBehaviour {

	public enum State {
		norm,
		over,
		leave,
		press,
		release,
		active,
		locked,
		closing,
		openening
	};
	/// <summary>
	/// -1 marks an ID that has not been set; factories pass real values through init.
	/// </summary>
	public int btnID = -1;
	public int txtID = -1;
	public int z = 16;
	public string txtVal=string.Empty;
	public bool useOvershootCoords = false;
	public int gridX;
	public int gridY;
	public int gridW;
	public int gridH;
	public int margin;
	public Rect uniCellRect;
	public Rect absCellRect;
	public Rect guiCellRect;
	public Rect icoCellRect;
	public State state = State.norm;
	public bool drawGUI = false;
	public bool mouseEnabled = false;
	public ARCompCluster clusterRef;
	/// <summary>
	/// Static, so one texture load is shared by all components; Awake loads each one only while it
	/// is still null.
	/// </summary>
	public static Texture2D uniImage;
	public	static Texture2D imageMap;
	public Rect offCellRect = new Rect();
	public Vector3 orgPos = Vector3.zero;
	public Vector3 outPos = Vector3.zero;

	public virtual void show() {}
	public virtual void show(float _delay) {}
	public virtual void hide() {}
	public virtual void kill() {}
	public virtual void closeAndCleanUp() {}
	public virtual void showHard() {}
	public virtual void hideHard() {}
	public virtual void setData(Track _track) {}
	public virtual void setData(string _string) {}
	public virtual void setBtnID(int _btnID) {}
	public virtual void OnGUICustomized() {}
	public virtual void onMouseOver() {}
	public virtual void onMouseOut() {}
	public virtual void onMousePress() {}
	public virtual void onMouseRelease() {}

	public void setCompClusterRef(ARCompCluster arc) {
		clusterRef = arc;
	}

	void Awake() {
		if (uniImage==null)
			uniImage = Resources.Load("1x1_white") as Texture2D;	
		if (imageMap == null)
			imageMap = Resources.Load ("icons/icons_anim") as Texture2D;
	}

	/// <summary>
	/// Cell 32 with w=2, h=1 gives x=0, y=1-4/8-0.125=0.375, width 0.25 and height 0.125: two cells
	/// wide at the start of row 4.
	/// </summary>
	public static Rect getBlindImageMapCoords() {
		return getImageMapCoords(32,2,1);
	}

	/// <summary>
	/// Several IDs share a cell, for example 0, 21 and 1000 all map to cell 6. Any ID without a
	/// case returns Rect(0,0,0,0), which has zero size.
	/// </summary>
	public static Rect getBtnImageMapCoords(int _btnID) {
		switch (_btnID) {
		case 0: return getImageMapCoords(6,1,1);
		case 1: return getImageMapCoords(0,1,1);
		case 2: return getImageMapCoords(1,1,1);
		case 3: return getImageMapCoords(2,1,1);
		case 4: return getImageMapCoords(3,1,1);
		case 5: return getImageMapCoords(4,1,1);
		case 7: return getImageMapCoords(5,1,1);
		case 8: return getImageMapCoords(40,1,1);
		case 909: return getImageMapCoords(13,1,1);
		case 21: return getImageMapCoords(6,1,1);
		case 20: return getImageMapCoords(1,1,1);
		case 22: return getImageMapCoords(16,1,1);
		case 23: return getImageMapCoords(17,1,1);
		case 24: return getImageMapCoords(18,1,1);
		case 31: return getImageMapCoords(2,1,1);
		case 32: return getImageMapCoords(8,1,1);
		case 9092: return getImageMapCoords(12,1,1);
		case 9091: return getImageMapCoords(12,1,1);
		case 667: return getImageMapCoords(3,1,1);
		case 373: return getImageMapCoords(3,1,1);
		case 368: return getImageMapCoords(0,1,1);
		case 63: return getImageMapCoords(3,1,1);
		case 1000: return getImageMapCoords(6,1,1);
		case 61: return getImageMapCoords(12,1,1);
		case 62: return getImageMapCoords(12,1,1);
		case 42: return getImageMapCoords(9,1,1);
		case 41: return getImageMapCoords(8,1,1);
		case 43: return getImageMapCoords(10,1,1);
		case 1001: return getImageMapCoords(7,1,1);
		case 1002: return getImageMapCoords(7,1,1);
		case 913: return getImageMapCoords(2,1,1);
		case 8011: return getImageMapCoords(42,1,1);
		case 8021: return getImageMapCoords(43,1,1);
		case 33: return getImageMapCoords(13,1,1);
		case 371:
		case 372: return getImageMapCoords(20,1,1);
		case 917: return getImageMapCoords(26,1,1);
		case 910:
		case 914:
		case 620:
		case 621:
		case 622:
		case 623:
		case 1103: return getImageMapCoords(12,1,1);
		case 665: return getImageMapCoords(8,1,1);
		case 29: return getImageMapCoords(1,1,1);
		case 30: return getImageMapCoords(0,1,1);
		case 941: return getImageMapCoords(14,1,1);
		case 942: return getImageMapCoords(12,1,1);
		case 945: return getImageMapCoords(13,1,1);
		case 944: return getImageMapCoords(14,1,1);
		case 3021: return getImageMapCoords(14,1,1);
		case 3022: return getImageMapCoords(12,1,1);
		default: return new Rect(0,0,0,0);
		}
	}

	/// <summary>
	/// Returns normalised UV coordinates on an 8x8 sheet, counting rows from the top. For cell 10
	/// (w=1, h=1): x=(10%8)/8=0.25, and the row is 10/8=1, so y=1-1/8-0.125=0.75. Width and height
	/// are 0.125 each.
	/// </summary>
	public static Rect getImageMapCoords(int _cellID, int w, int h) {
		return new Rect (
			(_cellID%8)/8.0f,
			1-Mathf.FloorToInt(_cellID/8)/8.0f-0.125f*h,
			0.125f*w,
			0.125f*h
		);
	}

	/// <summary>
	/// Polls the left button each frame, but only for widgets that are drawing, mouse-enabled and
	/// not locked. A locked state therefore freezes the widget's state machine.
	/// </summary>
	void Update() {
		if (!drawGUI) return;
		if (!mouseEnabled) return;
		if (state == State.locked) return;
		bool mouseDown = Input.GetMouseButton (0);
		bool mouseUp = Input.GetMouseButtonUp (0);
		Vector2 mousePos = Input.mousePosition;
		// Press is tested first, so holding the button inside the rect calls onMousePress every
		// frame. The release branch fires on the single frame GetMouseButtonUp reports, and
		// outside the rect onMouseOut is called every frame.
		if (mouseDown && guiCellRect.Contains(mousePos))
			onMousePress();
		else if (mouseUp && guiCellRect.Contains(mousePos))
			onMouseRelease();
		else if (guiCellRect.Contains(mousePos))
			onMouseOver();
		else onMouseOut();
	}

	/// <summary>
	/// Stores the new grid values before calling the onGridChange hook, so overrides see the new
	/// values.
	/// </summary>
	public void setGridPos(int _gridX, int _gridY, int _gridW, int _gridH) {
		gridX = _gridX;
		gridY = _gridY;
		gridW = _gridW;
		gridH = _gridH;
		onGridChange();
	}

	public virtual void onGridChange() {}
}

public class ARCopytext : ARComponent {
	
	public bool useActualSize = false;
	int w;
	int h;
	
	float delayIN = 0.5f;
	float delayOUT = 0.0f;
	float easeTimeIn = 1.75f;
	float easeTimeOut = 0.75f;
	iTween.EaseType easeTypeIn = iTween.EaseType.easeOutExpo;
	iTween.EaseType easeTypeOut = iTween.EaseType.easeOutExpo;
	
	float aspect = 1;
	int btnID = -1;
	int txtID = -1;
	Rect grid = new Rect (0,0,0,0);
	float alpha = 1;
	
	/// <summary>
	/// outPos is multiplied by 0, so it equals the origin except for z. orgPos ends as (0,0,1) and
	/// outPos as (0,0,0).
	/// </summary>
	void Awake() {
		orgPos = Vector3.zero;
		outPos = Vector3.right*GridControl.GetColumnWidth()*0;
		orgPos.z = 1;
		outPos.z = 0;
	}

	/// <summary>
	/// Both rects are recomputed from grid on every draw, so the layout follows any change
	/// GridControl reports. The previous GUI.color is restored so later widgets are not tinted.
	/// </summary>
	public override void OnGUICustomized() {
		if (!drawGUI) return;
		Color orgCol = GUI.color;
		absCellRect = GridControl.GetAbsCellRect (grid);
		guiCellRect = GridControl.GetGuiCellRect (grid);
		GUI.skin.label.fontSize = DesignFactory.GetCopytextFontSize(1);
		GUI.skin.label.alignment = TextAnchor.UpperLeft;
		GUI.color = new Color(1,1,1,alpha);
		GUI.Label (absCellRect, Dict.GetHead(txtID));
		GUI.color = orgCol;
	}

	public void init(Rect _grid, int _txtID) {
		grid = _grid;
		txtID = _txtID;
	}

	/// <summary>
	/// A hover does not overwrite release, so after a click the release state stays until the
	/// pointer leaves or presses again.
	/// </summary>
	public override void onMouseOver() {
		if (state!=State.over && state!=State.release)
			state = State.over;
	}
	
	public override void onMouseOut() {
		if (state!=State.leave)
			state = State.leave;
	}
	
	public override void onMousePress() {
		if (state!=State.press)
			state = State.press;
	}
	
	/// <summary>
	/// The guard fires the navigation click once per release state; another click needs a press
	/// first.
	/// </summary>
	public override void onMouseRelease() {
		if (state!=State.release) {
			state=State.release;
			NaviControl.OnNaviClick (btnID);
		}
	}
}

/// <summary>
/// Modal panel: draws a translucent backdrop one margin larger than its grid cell. Its headline,
/// copy, text field and two form buttons come from a nested cluster built by one of the initAs
/// methods.
/// </summary>
public class ARDialog : ARComponent {
	
	public bool useActualSize = false;
	int w;
	int h;
	
	float delayIN = 0.5f;
	float delayOUT = 0.0f;
	float easeTimeIn = 1.75f;
	float easeTimeOut = 0.75f;
	iTween.EaseType easeTypeIn = iTween.EaseType.easeOutExpo;
	iTween.EaseType easeTypeOut = iTween.EaseType.easeOutExpo;
	
	Rect grid = new Rect (0,0,0,0);
	float alpha = 1;

	Texture2D uniTex;
	ARCompCluster compCluster;
	ARFormItem field0;
	// The nested texts and buttons draw only while pushed, so the shown dialog pushes them each draw.
	ARText head, copy;
	ARButton btn1, btn2;
	int btnID1, btnID2;

	void Awake() {
		orgPos = Vector3.zero;
		outPos = Vector3.right*GridControl.GetColumnWidth()*0;
		orgPos.z = 1;
		outPos.z = 0;
		// Loads its own reference to the white texture for the backdrop, separate from the static
		// uniImage.
		uniTex = Resources.Load("1x1_white") as Texture2D;
		mouseEnabled = false;
	}
	
	public override void OnGUICustomized() {
		if (!drawGUI) return;
		Color orgCol = GUI.color;
		absCellRect = GridControl.GetAbsCellRect (grid);
		guiCellRect = GridControl.GetGuiCellRect (grid);
		// z is tweened from 0 to 1 by show() and back by hide(), so it doubles as opacity. At
		// z=0.5 the backdrop alpha is 0.5*0.5=0.25.
		alpha = transform.position.z;
		GUI.color = new Color(0,0,0,0.5f*alpha);
		// For a column height of 64 the margin is 8, so the backdrop grows by 8 on each side and
		// is 16 wider and 16 taller than the cell.
		margin = GridControl.GetColumnHeight()/8;
		absCellRect.xMin -= margin;
		absCellRect.xMax += margin;
		absCellRect.yMin -= margin;
		absCellRect.yMax += margin;
		GUI.DrawTexture (absCellRect, uniTex);
		// Passes the same margin to every widget in the nested cluster.
		compCluster.setMargin (margin);
		compCluster.OnGUICustomized ();
		GUI.color = Color.white;
		// hide() locks the dialog, so during and after the fade-out the nested widgets get no
		// pushes.
		if (state == State.locked) return;
		head.pushData (string.Empty);
		copy.pushData (string.Empty);
		btn1.pushData (string.Empty, btnID1);
		btn2.pushData (string.Empty, btnID2);
	}

	/// <summary>
	/// Unlocks the dialog and turns drawing on at once, then opens the nested cluster and fades in
	/// after delayIN.
	/// </summary>
	public override void show() {
		drawGUI = true;
		state = State.norm;
		field0.drawGUI = true;
		compCluster.open ();
		// Stops any tween still running on this object, such as a hide whose onFadeOutComplete
		// would otherwise switch drawing off after the show.
		iTween.Stop (gameObject);
		iTween.MoveTo (gameObject, iTween.Hash ("delay", delayIN, "time", easeTimeIn, "position", orgPos, "easetype", easeTypeIn));
	}

	/// <summary>
	/// Locks first so the next draw stops pushing nested data, then soft-closes the nested cluster
	/// and moves z to 0. onFadeOutComplete turns drawing off when the move ends.
	/// </summary>
	public override void hide() {
		state = State.locked;
		compCluster.close ();
		iTween.Stop (gameObject);
		iTween.MoveTo (gameObject, iTween.Hash ("delay", delayOUT, "time", easeTimeOut, "position", outPos, "easetype", easeTypeOut,
			"oncompletetarget", gameObject, "oncomplete", "onFadeOutComplete"));
	}

	void onFadeOutComplete() {
		drawGUI = false;
		field0.drawGUI = false;
	}

	/// <summary>
	/// Layout for grid (0,0,6,8): the headline fills row 0, the copy rows 1 to 2 and the field row
	/// 3. The buttons are 2x2 at (0,6) and (4,6), the bottom-left and bottom-right corners. The
	/// inline assignments store the button IDs that OnGUICustomized pushes later.
	/// </summary>
	public void initAsPublishTrack(Rect _grid, string _txtID) {
		grid = _grid; 
		compCluster = gameObject.AddComponent(typeof(ARCompCluster)) as ARCompCluster;
		head = compCluster.addSubheadline (new Rect (grid.x, grid.y, grid.width, 1), 2400);
		copy = compCluster.addCopytext (new Rect (grid.x, grid.y+1, grid.width, 2), 2401);
		field0 = compCluster.addFormTextField (new Rect (grid.x, grid.y+3, grid.width, 1), 2402);
		field0.type = ARFormItem.Type.TextField;
		(btn1 = compCluster.addButton (new Rect (grid.x, grid.y+grid.height-2, 2, 2), btnID1 = 2403)).type = ARButton.Type.Form;
		(btn2 = compCluster.addButton (new Rect (grid.x+grid.width-2, grid.y+grid.height-2, 2, 2), btnID2 = 2404)).type = ARButton.Type.Form;
	}

	/// <summary>
	/// Same layout as initAsPublishTrack, with text and button IDs from the 2500 range.
	/// </summary>
	public void initAsPublishScore(Rect _grid, string _txtID) {
		grid = _grid; 
		compCluster = gameObject.AddComponent(typeof(ARCompCluster)) as ARCompCluster;
		head = compCluster.addSubheadline (new Rect (grid.x, grid.y, grid.width, 1), 2500);
		copy = compCluster.addCopytext (new Rect (grid.x, grid.y+1, grid.width, 2), 2501);
		field0 = compCluster.addFormTextField (new Rect (grid.x, grid.y+3, grid.width, 1), 2502);
		field0.type = ARFormItem.Type.TextField;
		(btn1 = compCluster.addButton (new Rect (grid.x, grid.y+grid.height-2, 2, 2), btnID1 = 2503)).type = ARButton.Type.Form;
		(btn2 = compCluster.addButton (new Rect (grid.x+grid.width-2, grid.y+grid.height-2, 2, 2), btnID2 = 2504)).type = ARButton.Type.Form;
	}

	/// <summary>
	/// Needs one of the initAs methods to have run first, since field0 is only created there.
	/// </summary>
	public void setField0Val(string _val) {
		field0.setVal (_val);
	}

	public string getField0Val() {
		return field0.val;
	}

	/// <summary>
	/// Same mouse state rules as ARCopytext: a hover keeps release, and the click fires once per
	/// release state.
	/// </summary>
	public override void onMouseOver() {
		if (state!=State.over && state!=State.release)
			state = State.over;
	}
	
	public override void onMouseOut() {
		if (state!=State.leave)
			state = State.leave;
	}
	
	public override void onMousePress() {
		if (state!=State.press)
			state = State.press;
	}
	
	public override void onMouseRelease() {
		if (state!=State.release) {
			state=State.release;
			NaviControl.OnNaviClick (btnID);
		}
	}
}
