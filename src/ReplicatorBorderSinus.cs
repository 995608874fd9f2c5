/*
 * Places prefab copies along the path that swing from side to side in one sine wave. It rebuilds
 * at once whenever PathCreator reports a Rome build and clears the copies when the path is
 * destroyed. Each copy is snapped down onto a surface found by a short raycast.
 */
using UnityEngine;

public class ReplicatorBorderSinus : MonoBehaviour {

	public Transform source;
	public Transform sourceLow;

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

	public bool useLeftBorderline;
	public bool useRightBorderline;

	private int numSegmentsY;
	private int stopPos;
	private int cnt;

	private bool doAnimateIn;
	public bool autoCombineMeshes=true;
	private Transform container;

	public bool isStartReplicant;
	
	private void Start () {
		cc = GetComponentInChildren(typeof(CombineChildren)) as CombineChildren;
		checksum = getCheckSum();
		PathCreator.OnRomeCreatedEvent += onRomeCreated;
		PathCreator.OnPathDestroyedEvent += onPathDestroyed;
	}
	
	private void Update () {
	}
	
	
	private float getCheckSum () {
		return startPos+gaps+posOffset.magnitude+rotOffset.magnitude+scaling+length;
	}
	
	private void onRomeCreated() {
		killAllReplicants();
		container = new GameObject("dupContainer").transform;
		container.parent = transform;
		// The container gets its own CombineChildren, and cc ends up pointing at it.
		cc = container.gameObject.AddComponent(typeof(CombineChildren)) as CombineChildren;

		if (source==null) return;

		numSegmentsY = PathCreator.GetNumSegmentsY();
		
		if (gaps<1) gaps = 1;
		
		stopPos = startPos+length;
		if (length<0) stopPos = numSegmentsY;
		if (stopPos > numSegmentsY-1) {
			stopPos = numSegmentsY-1;
		}
		
		
		for (cnt = startPos; cnt<=stopPos; cnt+=gaps) {
			Transform t;
			if(sourceLow != null){
				t = Instantiate(sourceLow) as Transform;
			}else{
				t = Instantiate(source) as Transform;
			}
			PathCreator.SetHelperTransform (t ,cnt);
			t.localScale = Vector3.one*scaling;
			t.parent = container;
			// Progress along the range is eased with a quadratic in-out curve, then drives one
			// full sine period scaled to half the track width. For example, progress 0.25 eases to
			// 0.125, giving sin(π/4)/2 ≈ 0.35 of the track width.
			float x = (float)(cnt-startPos)/(float)(stopPos-startPos);
			float y = 1.0f-x;
			if (x<0.5f) x = 0f+x*x*2f;
			else x = 1f-y*y*2f;
			float d = Mathf.Sin(Mathf.PI*2f*x)*PathCreator.trackWidth/2f;
			// The inspector's x offset is replaced by the wave offset for every copy.
			posOffset.x = d;
			t.Translate(posOffset);
			t.Rotate(rotOffset);

			RaycastHit ch;
			// Snaps the copy onto whatever lies below it if the hit is less than 5 units away; a
			// farther hit leaves it where it is.
			if (Physics.Raycast(t.position,t.up*-1, out ch)) {
				if (ch.distance < 5) {
					t.position = ch.point + transform.up*(0f);
				}
			}
		}
		
		if (autoCombineMeshes) CombineChildrenV2.combineMeshes(container.gameObject);
		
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
