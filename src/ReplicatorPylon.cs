/*
 * Places a single bridge pylon at startPos each time a path is created or a tunable changes, and
 * hands that position to the copy's BridgeHead. The object is removed on low-performance devices,
 * and on iOS or Android unless forceDraw is set.
 */
using UnityEngine;

public class ReplicatorPylon : MonoBehaviour {

	public BridgeHead source;
	public BridgeHead sourceLow;

	private CombineChildren cc;

	public int startPos;
	public int length = -1;
	public int gaps = 10;
	public Vector3 posOffset = Vector3.zero;
	public Vector3 rotOffset = Vector3.zero;
	public float scaling = 1f;
	public bool isFinishReplicant;
	private float checksum;
	public bool forceDraw;
	private BridgeHead pylonReplicant;

	private int numSegmentsY;
	private int stopPos;
	private int cnt;

	private bool doAnimateIn;
	private Transform container;

	public bool isStartReplicant;
	
	private void Start () {
		if ((Settings.isiOS && !forceDraw) || Settings.isLoPerformance) {
			Destroy(gameObject);
			return;
		}
		if ((Settings.isAndroid && !forceDraw) || Settings.isLoPerformance) {
			Destroy(gameObject);
			return;
		}

		checksum = getCheckSum();
		PathCreator.OnPathCreatedEvent += onPathCreated;
		PathCreator.OnPathDestroyedEvent += onPathDestroyed;
	}

	private void Update () {
		if (Input.GetKeyUp (KeyCode.K)) {
			killAllReplicants();
		}
		
		float current_checksum = getCheckSum();
		// Any change to a tunable rebuilds the pylon through the same handler as a new path.
		if (current_checksum!=checksum) {
			checksum = current_checksum;
			onPathCreated();
		}
	}
	
	
	private float getCheckSum () {
		return startPos+gaps+posOffset.magnitude+rotOffset.magnitude+scaling+length;
	}
	
	private void onPathCreated() {
		// Checked again for each path so the object unsubscribes before removing itself.
		if ((Settings.isiOS && !forceDraw) || Settings.isLoPerformance) {
			PathCreator.OnPathCreatedEvent -= onPathCreated;
			PathCreator.OnPathDestroyedEvent -= onPathDestroyed;
			Destroy(gameObject);
			return;
		}
		killAllReplicants();
		container = new GameObject("dupContainer").transform;
		container.parent = transform;
		
		if (source==null) return;
		
		numSegmentsY = PathCreator.GetNumSegmentsY();
		
		if (gaps<1) gaps = 1;
		
		stopPos = startPos+length;
		if (length<0) stopPos = numSegmentsY;
		if (stopPos > numSegmentsY-1) {
			stopPos = numSegmentsY-1;
		}
		

		cnt = startPos;
		Transform t;
		if(sourceLow != null){
			// The low-detail prefab is used when it is assigned.
			t = Instantiate(sourceLow.transform) as Transform;
		}else{
			t = Instantiate(source.transform) as Transform;
		}
		PathCreator.SetHelperTransform (t ,cnt);
		t.parent = container;
		t.Translate(posOffset);
		t.Rotate(rotOffset);
		t.localScale = Vector3.one*scaling;
		// Points the copy's forward axis straight up, using its previous forward as the up hint,
		// so it stands vertical while keeping its heading along the path.
		t.LookAt(t.position + Vector3.up*200f, t.forward);
		// Expects the copy to carry a BridgeHead, which receives the segment the pylon stands on.
		pylonReplicant = t.GetComponentInChildren(typeof(BridgeHead)) as BridgeHead;
		pylonReplicant.startPos = startPos;
		
	}
	
	
	private void onPathDestroyed() {
		killAllReplicants();
	}
	
	private void killAllReplicants(){
		if (transform == null) {
			return;
		}
		int count = transform.GetChildCount();
		for (int i=0; i<count; i++) {
			Destroy(transform.GetChild(i).gameObject);
		}
	}
}
