/*
 * Flies an object by the device gyroscope, or by the mouse when no gyroscope is available, and
 * makes the main camera chase it. Start stores the instance in a static field, which the static
 * mode switches use to change state and spawn a pair of trails from OscControlNew's prefabs. While
 * isActive is set and the state is not idle, each FixedUpdate pins the trails, drops timed dup
 * copies, turns and moves the object, and then places the camera.
 */
using UnityEngine;

public class GyroControl : MonoBehaviour
{
	public  int camDist 			= 50;
	
	public float lineIdleStartWidth = 20.0f;
	public float lineIdleEndWidth   = 20.0f;

	public float lineRecordStartWidth = 10.0f;
	public float lineRecordEndWidth   = 50.0f;
	
	private bool hasGyro;
	private Gyroscope gyro;
	private Quaternion rotFix;
	public  Transform dup1, dup2;
	private Transform cam;
	private int timer;
	private Quaternion baseRot = Quaternion.Euler(new Vector3(0,120,0));
	
	public static bool isActive;
	public static bool isCountdown;
	private float mx, my;

	private State state;

	private enum State
	{
		idle, free, countdown, record, nada
	};

	private TrailRenderer trailOne, trailTwo;
	private float blender;
	private int mode;

	private static GyroControl me = null;

	
	/// <summary>
	/// A new parent at the same position is slotted between this object and its old parent; it
	/// carries the fixed (90,90,0) turn while the gyro writes only this object's localRotation.
	/// </summary>
	void Start ()
	{
		me = this;

		var oldPar = transform.parent;
		var parent = new GameObject("GyroControlParent").transform;
		parent.transform.position = transform.position;
		transform.parent = parent.transform;
		parent.transform.parent = oldPar;

		hasGyro = Input.isGyroAvailable;
		if(Camera.mainCamera != null) cam = Camera.mainCamera.transform;
		
		if (hasGyro)
		{
			gyro 			= Input.gyro;
			gyro.enabled 	= true;
			if(Screen.orientation == ScreenOrientation.Landscape) 	parent.transform.eulerAngles = new Vector3(90,90,0);  
			else if(Screen.orientation == ScreenOrientation.LandscapeRight) 	parent.transform.eulerAngles = new Vector3(90,90,0);  
			else parent.transform.eulerAngles = new Vector3(90,90,0);  
			
			if(Screen.orientation == ScreenOrientation.Landscape) 		rotFix 	= new Quaternion(0,0, 1.00f,			 0.00f);
			else if(Screen.orientation == ScreenOrientation.LandscapeRight) rotFix 	= new Quaternion(0,0, 1.00f,			 0.00f);
			else if (Screen.orientation == ScreenOrientation.Portrait )		rotFix 	= new Quaternion(0,0, 1.00f, 			 0.00f);
			else rotFix 	= new Quaternion(0,0, 1.00f,			 0.00f);
		
		}
		else
		{
			print ("NO GYRO");
		}
	}
	
	
	/// <summary>
	/// Until an instance has run Start, these return the zero vector and an all-zero quaternion,
	/// which is not the identity rotation.
	/// </summary>
	static public Vector3 GetPosition() {
		if(me == null) return Vector3.zero;
		return me.transform.position;
	}

	static public Quaternion GetAttitude() {
		if(me == null) return new Quaternion();
		return me.transform.rotation;
	}
	
	/// <summary>
	/// The static switches dereference me without a check, so an instance must have run Start
	/// first.
	/// </summary>
	static public void StartIdleMode () {
		me.state = State.idle;
	}
	
	/// <summary>
	/// Places two white idle-width trails 14 units ahead of and behind the object on its forward
	/// axis. Earlier trails only lose their reference, and autodestruct removes each one once its
	/// points expire after the 10 s trail time.
	/// </summary>
	static public void StartCountdown() {
		me.state = State.countdown;
		me.trailOne = Instantiate(OscControlNew.GetTrailWhiteRef()) as TrailRenderer;
		me.trailOne.autodestruct = true;
		me.trailOne.startWidth = me.lineIdleStartWidth;
		me.trailOne.endWidth = me.lineIdleEndWidth;
		me.trailOne.time = 10.0f;
		me.trailTwo = Instantiate(OscControlNew.GetTrailWhiteRef()) as TrailRenderer;
		me.trailTwo.autodestruct = true;
		me.trailTwo.startWidth = me.lineIdleStartWidth;
		me.trailTwo.endWidth = me.lineIdleEndWidth;
		me.trailTwo.time = 10.0f;
		me.trailOne.transform.position = me.transform.position;
		me.trailOne.transform.rotation = me.transform.rotation;
		me.trailTwo.transform.position = me.transform.position;
		me.trailTwo.transform.rotation = me.transform.rotation;
		me.trailOne.transform.Translate(Vector3.forward*14);
		me.trailTwo.transform.Translate(Vector3.forward*-14);
	}
	
	static public void StartRecording() {
		me.state = State.record;
		me.trailOne = Instantiate(OscControlNew.GetTrailRedRef()) as TrailRenderer;
		me.trailOne.autodestruct = true;
		me.trailOne.startWidth = me.lineRecordStartWidth;
		me.trailOne.endWidth = me.lineRecordEndWidth;
		me.trailOne.time = 10.0f;
		me.trailTwo = Instantiate(OscControlNew.GetTrailRedRef()) as TrailRenderer;
		me.trailTwo.autodestruct = true;
		me.trailTwo.startWidth = me.lineRecordStartWidth;
		me.trailTwo.endWidth = me.lineRecordEndWidth;
		me.trailTwo.time = 10.0f;
		me.trailOne.transform.position = me.transform.position;
		me.trailOne.transform.rotation = me.transform.rotation;
		me.trailTwo.transform.position = me.transform.position;
		me.trailTwo.transform.rotation = me.transform.rotation;
		me.trailOne.transform.Translate(Vector3.forward*14);
		me.trailTwo.transform.Translate(Vector3.forward*-14);
	}
	
	/// <summary>
	/// In idle, FixedUpdate returns at once, so the trails stop following and fade out.
	/// </summary>
	static public void StopRecording () {
		me.state = State.idle;
	}

	void FixedUpdate ()
	{
		if(!isActive) return;
		if(state == State.idle) return;
		timer++;
		
		if ((trailOne != null) && (state != State.nada)) {
			trailOne.transform.position = transform.position;
			trailOne.transform.rotation = transform.rotation;
			trailTwo.transform.position = transform.position;
			trailTwo.transform.rotation = transform.rotation;
			trailOne.transform.Translate(Vector3.forward*14);
			trailTwo.transform.Translate(Vector3.forward*-14);
		}
		
		// Every 50th counted step, which is once a second at Unity's default 0.02 s fixed step,
		// copies of dup1 and dup2 are left at the current pose, turned 90°, scaled to 400 and
		// destroyed after 15 s.
		if(timer % 50 == 0) {
			Transform dupItem1 = Instantiate(dup1) as Transform;
			dupItem1.position = transform.position;
			dupItem1.rotation = transform.rotation;
			dupItem1.Rotate(Vector3.up * 90);
			dupItem1.localScale = Vector3.one * 400;
			Transform dupItem2 = Instantiate(dup2) as Transform;
			dupItem2.position = transform.position;
			dupItem2.rotation = transform.rotation;
			dupItem2.Rotate(Vector3.up * 90);
			dupItem2.localScale = Vector3.one * 400;
			Destroy(dupItem1.gameObject, 15);
			Destroy(dupItem2.gameObject, 15);
		}
		
		if(hasGyro){
			Quaternion q = gyro.attitude * rotFix;
			transform.localRotation = q;
		}else{
			// mx and my close a tenth of the gap to the pointer's screen fraction times 2π each
			// step: at mid-width the target is π, so mx goes 0, 0.314, 0.597. EulerAngles takes
			// radians, so the full screen spans one turn.
			mx += (Input.mousePosition.x / Screen.width  * Mathf.PI*2 - mx) / 10;
			my += (Input.mousePosition.y / Screen.height * Mathf.PI*2 - my) / 10;
			Quaternion q = Quaternion.EulerAngles(0,mx,my);
			transform.localRotation = q;
		}
		
		if(state == State.record || state == State.countdown)
			transform.Translate(Vector3.left*10);
		
		// cam is taken in Start, or here once a main camera exists.
		if(Camera.mainCamera == null) return;
		if(cam == null) cam = Camera.mainCamera.transform;
		// The camera halves its gap to the object each step, copies the object's rotation, backs
		// off by camDist and aims at the object, keeping its own up.
		cam.position = Vector3.Lerp(cam.position, transform.position, 0.5f);
		cam.rotation = transform.rotation ;
		cam.Translate(Vector3.back * camDist);
		cam.LookAt(transform, cam.up);
	}



	void OnGUI () {
	}
}
