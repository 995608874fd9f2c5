/*
 * Places copies of a prefab at regular segment intervals along the track path once a path exists,
 * or a single copy at the start or finish line. Start drops the object on iOS and Android unless
 * forceDraw is set, then registers with TrackCreator and subscribes to the path events.
 * onPathCreated clears old copies, makes a fresh container and arms a delayed build that Update
 * fires. Changing any tunable at runtime changes the checksum and triggers the same rebuild.
 */
using UnityEngine;

public class Replicator : MonoBehaviour {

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
	public int trackCreatorID = -1;
	/// <summary>
	/// Sum of the tunable fields; Update compares it every frame to detect edits.
	/// </summary>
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
	private Transform container;

	public bool isStartReplicant;
	
	private void Start () {
		if (!Settings.isiOS || forceDraw) {

		}else{
			Destroy(gameObject);
			return;
		}
		if (!Settings.isAndroid || forceDraw) {

		}else{
			Destroy(gameObject);
			return;
		}
	
		TrackCreator.AddReplicator(this);
		checksum = getCheckSum();
		PathCreator.OnPathCreatedEvent += onPathCreated;
		PathCreator.OnPathDestroyedEvent += onPathDestroyed;
		delayFrames = PathCreator.GetDelayFrames();
	}

	private void OnDestroy () {
		PathCreator.OnPathCreatedEvent -= onPathCreated;
		PathCreator.OnPathDestroyedEvent -= onPathDestroyed;
	}
	
	private void Update () {
		if (pathCreated && !repsCreated) {
			// The timer matches delayFrames only once after each reset, so build runs once per
			// path even when the start and finish branches leave repsCreated false.
			if(delayTimer++ == delayFrames){
				build();
			}
		}

		if (Input.GetKeyUp (KeyCode.K)) {
			killAllReplicants();
		}
		
		float current_checksum = getCheckSum();
		if (current_checksum!=checksum) {
			checksum = current_checksum;
			onPathCreated();
		}
	}
	
	
	private float getCheckSum () {
		return startPos+gaps+posOffset.magnitude+rotOffset.magnitude+scaling+length;
	}
	
	private void onPathCreated() {
		if (GridControl.GetInstance().currentDeviceID == "iPhone4") {
			PathCreator.OnPathCreatedEvent -= onPathCreated;
			PathCreator.OnPathDestroyedEvent -= onPathDestroyed;
			Destroy(gameObject);
			return;
		}
		killAllReplicants();

		container = new GameObject("dupContainer").transform;
		container.parent = transform;
		
		// Without any prefab the build is never armed, and the container stays empty.
		if (source==null && sourceLow == null) return;

		delayTimer = 0;
		pathCreated = true;
		repsCreated = false;
	}

	public void build () {

		if (isFinishReplicant) {
			Transform t;
			if(sourceLow != null){
				t = Instantiate(sourceLow) as Transform;
			}else{
				t = Instantiate(source) as Transform;
			}
			// The copy is posed at the finish line, then the offset and rotation are applied in
			// its own local space.
			PathCreator.SetHelperTransform (t ,PathCreator.finishLinePathPos);
			t.parent = container;
			t.Translate(posOffset);
			t.Rotate(rotOffset);
			t.localScale = Vector3.one*scaling;
			return;
		}

		if (isStartReplicant) {
			Transform t;
			if(sourceLow != null){
				t = Instantiate(sourceLow) as Transform;
			}else{
				t = Instantiate(source) as Transform;
			}
			PathCreator.SetHelperTransform (t ,PathCreator.startLinePathPos);
			t.parent = container;
			t.Translate(posOffset);
			t.Rotate(rotOffset);
			t.localScale = Vector3.one*scaling;
			return;
		}

		numSegmentsY = PathCreator.GetNumSegmentsY();
		
		// A step below 1 would never advance the loop.
		if (gaps<1) gaps = 1;
		
		// A negative length means up to the path end, and stopPos is clamped to the last segment
		// and included. For example, 200 segments with startPos 5, length 50 and gaps 10 place
		// copies at 5, 15, ..., 55, six in all.
		stopPos = startPos+length;
		if (length<0) stopPos = numSegmentsY;
		if (stopPos > numSegmentsY-1) {
			stopPos = numSegmentsY-1;
		}
		
		
		for (cnt = startPos; cnt<=stopPos; cnt+=gaps) {
			Transform t;
			// The low-detail prefab is used whenever it is assigned.
			if(sourceLow != null){
				t = Instantiate(sourceLow) as Transform;
			}else{
				t = Instantiate(source) as Transform;
			}
			PathCreator.SetHelperTransform (t ,cnt);
			t.parent = container;
			t.Translate(posOffset);
			t.Rotate(rotOffset);
			t.localScale = Vector3.one*scaling;
		}
		
		repsCreated = true;
		// Copies are merged into combined meshes under the container.
		if (autoCombineMeshes) CombineChildrenV2.combineMeshes(container.gameObject);
			
	}
	
	
	private void onPathDestroyed() {
		pathCreated = false;
		repsCreated = false;
		killAllReplicants();
	}

	private void killAllReplicants(){
		if (transform == null) {
			return;
		}
		// Removes every child, the container included. Unity destroys objects at the end of the
		// frame, so the child indices stay valid during the loop.
		int count = transform.GetChildCount();
		for (int i=0; i<count; i++) {
			Destroy(transform.GetChild(i).gameObject);
		}
	}
}
