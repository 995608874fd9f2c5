/*
 * Moves its game object to a show position with iTween and, on completion, back to a hide position
 * after a two-second delay. It subscribes to GridControl's change event and runs that handler once
 * at start.
 */
using UnityEngine;

public class StatusControl : MonoBehaviour {
	
	Vector3 showPos = Vector3.zero;
	Vector3 hidePos = Vector3.zero;
	Rect uniCellRect;
	Rect absCellRect;
	
	private static StatusControl me;
	
	// Use this for initialization
	void Awake () {
		me = this;
	}
	
	void Start () {
		GridControl.OnGridChangeEvent += onGridChange;
		onGridChange();
	}
	
	// Update is called once per frame
	void Update () {

	}
	
	public static void SetText(string _txt) {

	}
	
	void showStatus() {
		// Both positions stay at Vector3.zero unless set elsewhere. The completion callback is
		// routed to the stored instance's game object by name.
		iTween.MoveTo(gameObject, iTween.Hash(	"delay",0,"position",showPos,
												"oncompletetarget",me.gameObject,
												"oncomplete","onShowStatusComplete"));
	}
	
	void onShowStatusComplete() {
		iTween.MoveTo(gameObject, iTween.Hash(	"delay",2, "position",hidePos,
												"oncompletetarget",me.gameObject));
	}
	
	void onGridChange() {

	}
	
}
