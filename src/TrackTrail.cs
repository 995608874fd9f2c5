/*
 * Runs three trail renderers along a newly created path: two white ones 16 units to either side
 * and a red one 16 units below. Update moves all three forward by setting their z path coordinate
 * from cnt through PathCreator, adding 5 each frame. When the first trail reaches the last
 * segment, OnPathCreated spawns a new set and starts again. The old trails stop moving and remove
 * themselves through autodestruct.
 */
using UnityEngine;

public class TrackTrail : MonoBehaviour {
	private static TrackTrail me;

	public Material trailMaterial;

	TrailRenderer trOne;
	TrailRenderer trTwo;
	TrailRenderer trRed;
	
	public TrailRenderer trailRedRef;
	public TrailRenderer trailWhiteRef;
	
	bool doAnimate = false;

	int numSegmentsY;
	int cnt;

	Vector3 posOne = Vector3.zero;
	Vector3 posTwo = Vector3.zero;
	Vector3 posRed = Vector3.zero;

	void Awake() {
		me = this;
		PathCreator.OnPathCreatedEvent += OnPathCreated;
		PathCreator.OnPathDestroyedEvent += OnPathDestroyed;
	}

	void OnDestroy() {
		PathCreator.OnPathCreatedEvent -= OnPathCreated;
		PathCreator.OnPathDestroyedEvent -= OnPathDestroyed;
	}
	
	void Update() {
		if (!doAnimate) return;
		
		float curFpos = PathCreator.GetFPathPos(posOne);
		if (curFpos >= numSegmentsY-1) {
			OnPathCreated();
			return;
		}
		posOne.z = cnt;
		posTwo.z = cnt;
		posRed.z = cnt;
		
		PathCreator.SetHelperTransform(trOne.transform, posOne);
		PathCreator.SetHelperTransform(trTwo.transform, posTwo);
		PathCreator.SetHelperTransform(trRed.transform, posRed);
		
		cnt += 5;	
	}
	
	void OnPathCreated() {
		trOne = Instantiate(trailWhiteRef) as TrailRenderer;
		trTwo = Instantiate(trailWhiteRef) as TrailRenderer;
		trRed = Instantiate(trailRedRef) as TrailRenderer;
		
		trOne.startWidth = 1.0f;
		trRed.startWidth = trRed.endWidth = 10;
		trOne.endWidth = trTwo.endWidth = 1.0f;
		

		// A trail with autodestruct destroys its object once it has stopped moving and its trail
		// has faded.
		trOne.autodestruct = true;
		trTwo.autodestruct = true;
		trRed.autodestruct = true;
		
		trOne.time = trTwo.time = trRed.time = 3;
		trOne.material = trailMaterial;
		trTwo.material = trailMaterial;
		trRed.material = trailMaterial;
		
		trOne.transform.parent = transform;
		trTwo.transform.parent = transform;
		trRed.transform.parent = transform;
		
		trOne.material.SetColor("_Color", Color.white);
		trTwo.material.SetColor("_Color", Color.white);
		trRed.material.SetColor("_Color", Color.red);
		
		posOne = new Vector3(16, 0, 0);
		posTwo = new Vector3(-16, 0, 0);
		posRed = new Vector3(0, -16, 0);
		
		PathCreator.SetHelperTransform(trOne.transform, posOne);
		PathCreator.SetHelperTransform(trTwo.transform, posTwo);
		PathCreator.SetHelperTransform(trRed.transform, posRed);
		
		// Animation
		numSegmentsY = PathCreator.GetNumSegmentsY();
		// Resetting cnt to zero makes every new set start from the path's beginning.
		cnt = 0;
		doAnimate = true;
	}
	
	void OnPathDestroyed() {
		doAnimate = false;
	}
	
	public static TrackTrail GetInstance() {
		return me;
	}
}
