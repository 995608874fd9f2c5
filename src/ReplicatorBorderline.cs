/*
 * Bends the track's left and/or right border into a single smooth bulge over a segment range, and
 * lines it with pairs of top and low prefab copies. After a Rome build is reported, it makes two
 * containers and arms a delayed build that Update fires. build first writes border offsets for
 * every segment in range, then places copies on the border every gaps segments. The object is
 * removed on iOS unless forceDraw is set.
 */
using UnityEngine;

public class ReplicatorBorderline : MonoBehaviour {

	public Transform sourceTop;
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
	public int delayFrames;
	public int delayTimer;
	
	private bool pathCreated,repsCreated;   
	
	private int numSegmentsY;
	private int stopPos;
	private int cnt;
	
	private bool doAnimateIn;
	public bool autoCombineMeshes=true;
	/// <summary>
	/// Top copies go into container1 and stay separate; low copies go into container2, the only
	/// container that is combined.
	/// </summary>
	private Transform container1, container2;
	
	public bool isStartReplicant;
	
	private void Start () {
		if (!Settings.isiOS || forceDraw) {
			
		}else{
			Destroy(gameObject);
			return;
		}
		
		cc = GetComponentInChildren(typeof(CombineChildren)) as CombineChildren;
		checksum = getCheckSum();
		PathCreator.OnRomeCreatedEvent += onRomeCreated;  
		PathCreator.OnPathDestroyedEvent += onPathDestroyed;
		delayFrames = PathCreator.GetDelayFrames();
	}
	
	private void Update () {
		if (pathCreated && !repsCreated) {
			if(delayTimer++ == delayFrames){
				build();
			}
		}
		
		if (Input.GetKeyUp (KeyCode.K)) {
			killAllReplicants();
		}
		
		float current_checksum = getCheckSum();   
		// The checksum is tracked here, but a change does not trigger a rebuild.
		if (current_checksum!=checksum) {
			checksum = current_checksum;
		}
	}
	
	private float getCheckSum () {
		return startPos+gaps+posOffset.magnitude+rotOffset.magnitude+scaling+length;
	}
	
	private void onRomeCreated() {
		killAllReplicants();
		container1 = new GameObject("dupContainer1").transform;
		container1.parent = transform;
		container2 = new GameObject("dupContainer2").transform;
		container2.parent = transform;
	
		delayTimer = 0;
		pathCreated = true;
		repsCreated = false;
	}
	
	private void build () {
		if (!Settings.isiOS || forceDraw) {
			
		}else{
			Destroy(gameObject);
			return;
		}

		numSegmentsY = PathCreator.GetNumSegmentsY();
		
		if (gaps<1) gaps = 1;
		
		stopPos = startPos+length;
		if (length<0) stopPos = numSegmentsY;
		if (stopPos > numSegmentsY-1) {
			stopPos = numSegmentsY-1;
		}

		cnt = startPos;
		// Offsets are written for the whole range, one per segment, before any copy is placed.
		for (cnt = startPos; cnt<=stopPos; cnt++) {
			// Eased progress feeds half a sine period, so the border offset rises from 0 to a
			// third of the track width at the middle of the range and falls back. For example,
			// progress 0.5 stays 0.5 after easing and gives sin(π/2) = 1, the full third.
			float x = (float)(cnt-startPos)/(float)(stopPos-startPos);
			float y = 1.0f-x;
			if (x<0.5f) x = 0f+x*x*2f;
			else x = 1f-y*y*2f;
			if (useLeftBorderline) {
				PathCreator.SetBorderLeft(cnt,Mathf.Sin(Mathf.PI*x)*PathCreator.trackWidth/3f);
			}
			if (useRightBorderline) {
				PathCreator.SetBorderRight(cnt,Mathf.Sin(Mathf.PI*x)*PathCreator.trackWidth/3f);
			}
		}
		
		for (cnt = startPos; cnt<=stopPos; cnt+=gaps) {
			Transform t = Instantiate(sourceTop) as Transform;
			Transform b = Instantiate(sourceLow) as Transform;
			if (useLeftBorderline) {
				PathCreator.SetBorderLeftTransform(t ,cnt);
				PathCreator.SetBorderLeftTransform(b ,cnt);
				t.localScale = Vector3.one*scaling;
				b.localScale = Vector3.one*scaling;
			}
			// When both sides are enabled, the right-side pose and mirrored scale overwrite the
			// left ones.
			if (useRightBorderline) {
				PathCreator.SetBorderRightTransform (t ,cnt);
				PathCreator.SetBorderRightTransform (b ,cnt);
				// A negative x scale mirrors the right-side pieces.
				t.localScale = new Vector3(-1,1,1)*scaling;
				b.localScale = new Vector3(-1,1,1)*scaling;
			}
			t.parent = container1;
			b.parent = container2;
			t.Rotate(rotOffset);
			b.Rotate(rotOffset);
			
			RaycastHit ch;
			// Both pieces are snapped to the point found below the top piece when it is closer
			// than 5 units.
			if (Physics.Raycast(t.position,t.up*-1, out ch)) {
				if (ch.distance < 5) {
					t.position = ch.point + transform.up*(0f);
					b.position = ch.point + transform.up*(0f);
				}
			}
		}
		
		if (autoCombineMeshes) CombineChildrenV2.combineMeshes(container2.gameObject);
	}
	
	
	private void onPathDestroyed() {
		killAllReplicants();
		pathCreated = false;
		repsCreated = false;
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
