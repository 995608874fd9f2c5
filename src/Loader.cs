/*
 * Shows two splash images on a HUD cluster, then loads the scene "MainCreateLight" asynchronously
 * while this object outlives the scene change.
 */
using UnityEngine;


public class Loader : MonoBehaviour {
	public GUITexture gtProgress;
	
	/// <summary>
	/// The HUD cluster is made a child in Start, so it survives the level change with this object
	/// and splash2 stays visible.
	/// </summary>
	void Awake () {
		DontDestroyOnLoad(gameObject);
	}
	
	void Start () {
		compCluster = new GameObject("HudCluster").AddComponent(typeof(ARCompCluster)) as ARCompCluster;
		compCluster.transform.parent = transform;

		var gridX = GridControl.GetNumColumns();
		var gridY = GridControl.GetNumRows();
		
		splash1 = compCluster.addImage(new Rect(0,0,gridX,gridY), "views/splash1");
		splash1.fullscreen = true;
		splash1.pushMode = true;
		splash1.pushSpeed = 1;
		splash1.pullSpeed = 0.2f;
		splash1.pushAlpha = 1;
		
		splash2 = compCluster.addImage(new Rect(0,0,gridX,gridY), "views/splash2");
		splash2.fullscreen = true;
		splash2.pushMode = true;
		splash2.pushSpeed = 2;
		splash2.pullSpeed = 2;
		
		compCluster.open();
		splash1.push();
	}
	
	
	AsyncOperation levelLoader;
	private float newProgress;
	private ARCompCluster compCluster;
	private ARImage prog;
	private ARImage splash1, splash2;

	/// <summary>
	/// Once splash1's pushAlpha has fallen to 0, splash2 is pushed on each GUI call; the load
	/// starts when splash2's pushAlpha reaches 0.9, and pushing goes on until the load is done.
	/// </summary>
	void OnGUI () {
		if(levelLoader != null && levelLoader.isDone) return;
		if(splash1.pushAlpha <= 0 && levelLoader == null) {
			splash2.push();
			if(splash2.pushAlpha >= 0.9f && levelLoader == null) {
				levelLoader = Application.LoadLevelAsync("MainCreateLight");
			}
		}else if(levelLoader != null && !levelLoader.isDone) {
			splash2.push();
		}
	}
		
	public void showProgress (float _p) {
		var a = gtProgress.color.a;
		if(a < 1) a += Time.deltaTime *0.5f;
		gtProgress.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		var gp = gtProgress.pixelInset;
		// Bar width is the fraction times 200 pixels, so 0.5 gives 100.
		gp.width =  _p * 200;
		gtProgress.pixelInset = gp;
	}
}
