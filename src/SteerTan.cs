using UnityEngine;

public class SteerTan : MonoBehaviour
{
	public Transform wheelFL;
	public Transform wheelFR;
	public Transform wheelRL;
	public Transform wheelRR;
	
	// Current and top speed
	float speed = 0.5f;
	float speedMax = 50;
	
	// Steering angle
	float wheelAngle;
	
	// Forward wheel rotation for visuals
	float wheelRotation;

	// Drift angle for visuals
	float driftAngle;
	
	void Start () 
	{
	}

	void Update () 
	{
		float dt= Time.deltaTime;
		
		// Get user input to steer left and right
		wheelAngle= Input.GetAxis("Horizontal") *45;
		
		// Get user input for the accelerator.  It is rather arbitrary right now.
		speed += (Input.GetAxis("Vertical")*10-speed)*dt;
		
		if(speed>speedMax) speed=speedMax;
		
		// Apply the rotation of the steering wheels to the wheel meshes
		wheelFL.rotation = transform.rotation;
		wheelFR.rotation = transform.rotation;
		wheelRL.rotation = transform.rotation;
		wheelRR.rotation = transform.rotation;
		
		// Wheels on the right need to face in the opposite direction
		wheelFR.Rotate(Vector3.up*180);
		wheelRR.Rotate(Vector3.up*180);
		
		// Basic spherical body rotation
		float angle = Mathf.PI/2-Mathf.Deg2Rad*wheelAngle;
		float wheelBase = Vector3.Distance(wheelFR.position,wheelRR.position);
		float turnRadius = wheelBase * Mathf.Tan(angle);
		turnRadius+=wheelAngle>0?1:-1; // to the right
		// Near-zero steering gives an almost infinite radius, so it drives straight instead.
		if(Mathf.Abs(wheelAngle)>0.1f)
		{
		float circumference = Mathf.PI*2*turnRadius;
		// Degrees to turn this frame: the distance travelled as a fraction of the circle's
		// circumference, times 360.
		float turnDegrees = 360/circumference*speed*dt;
		
		float pivotOffset=1;
		pivotOffset=-1;

		float speedScale = (speed/speedMax);
		// This runs from -2 at rest to +2 at speedMax and shifts the pivot along the forward axis.
		pivotOffset=(speedScale-0.5f)*4;
		transform.Translate(Vector3.forward*pivotOffset);
		
		// Moving to the pivot, rotating and moving back makes the body orbit a point turnRadius
		// units to its side.
		transform.Translate(Vector3.right *turnRadius );
		transform.Rotate(Vector3.up*turnDegrees);
		transform.Translate(Vector3.right*-turnRadius );
		transform.Translate(Vector3.forward*-pivotOffset);
		}
		else
		transform.Translate(Vector3.forward*speed*dt);
		
		// Debug rays along the turning radius (cyan) on the right wheels
		Debug.DrawRay(wheelFR.position, wheelFR.right*-turnRadius, Color.cyan);
		Debug.DrawRay(wheelRR.position, wheelRR.right*-turnRadius, Color.cyan);
		
		float turbo=200;
		// Spin accumulates across frames, while the reset above clears the steering and spin
		// applied on the previous frame.
		wheelRotation += speed*dt*turbo;
		
		wheelFR.Rotate(Vector3.up * (wheelAngle-driftAngle*0.5f));
		wheelFL.Rotate(Vector3.up * (wheelAngle-driftAngle*0.5f));
		wheelFL.Rotate(Vector3.right * wheelRotation);
		wheelRL.Rotate(Vector3.right * wheelRotation);
		wheelFR.Rotate(Vector3.left * wheelRotation);
		wheelRR.Rotate(Vector3.left * wheelRotation);
	}
	
	// Debug rays for wheels
	void OnDrawGizmos()
	{
		Debug.DrawRay(wheelFL.position, wheelFL.right*-1);
		Debug.DrawRay(wheelFR.position, wheelFR.right*-1);
		Debug.DrawRay(wheelRL.position, wheelRL.right*-1);
		Debug.DrawRay(wheelRR.position, wheelRR.right*-1);
		
		float wya = wheelFR.eulerAngles.y-180;
		float angle = Mathf.PI/2-Mathf.Deg2Rad*wya;
		float wheelBase = Vector3.Distance(wheelFR.position,wheelRR.position);
		float turnRadius = wheelBase * Mathf.Tan(angle);		
	}
}
