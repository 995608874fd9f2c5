/*
 * Moves and turns the car each frame from the horizontal and vertical input axes, turning it about
 * the centre of a circle whose radius follows from the wheelbase and the wheel angle. The wheels
 * are reset to the body's rotation every frame, with the right-hand ones flipped 180 degrees, and
 * then steered and spun.
 */
using UnityEngine;

/**
 * this class steers a car model by turning
 * it around the center of its turning circle
 *
 * @class SteerRealRabbit
 */
public class SteerRealRabbit : MonoBehaviour
{
	//============================================================================
	//WHEELS
	public Transform wheelFL;
	public Transform wheelFR;
	public Transform wheelRL;
	public Transform wheelRR;
	
	//============================================================================
	//STATE
	private float wheelAngle;
	private float wheelRotation;
	private float driftAngle;
	private float speed		= 5f;
	private float speedMax	= 50f;
	
	//============================================================================
	private void Start()
	{
	}
	
	//============================================================================
	private void Update()
	{
		speed		= CarDriveControl.GetSpeed();
		wheelAngle	= CarDriveControl.GetSteeringAngle() * Time.deltaTime;
		
		float deltaTime = Time.deltaTime;
		
		//INPUT
		wheelAngle	= Input.GetAxis("Horizontal") * 45f;
		// Eases speed toward ten times the vertical axis and then adds 0.1: from 0 at full
		// throttle with deltaTime 0.02 it becomes 0.2 + 0.1 = 0.3.
		speed		+= (Input.GetAxis("Vertical") * 10f - speed) * deltaTime;
		speed		+= 0.1f;
		
		if (speed > speedMax)
			speed = speedMax;
		
		//RESET WHEELS
		wheelFL.rotation = transform.rotation;
		wheelFR.rotation = transform.rotation;
		wheelRL.rotation = transform.rotation;
		wheelRR.rotation = transform.rotation;
		
		wheelFR.Rotate(Vector3.up * 180f);
		wheelRR.Rotate(Vector3.up * 180f);
		
		//TURNING RADIUS
		float steerRadians	= Mathf.PI / 2f - Mathf.Deg2Rad * wheelAngle;
		float wheelBase		= Vector3.Distance(wheelFR.position, wheelRR.position);
		// tan(90° − angle) makes the radius wheelBase / tan(angle), so at 45 degrees it equals the
		// wheelbase, and a negative angle gives a negative radius on the other side.
		float turnRadius	= wheelBase * Mathf.Tan(steerRadians);
		turnRadius += wheelAngle > 0f ? 1 : -1;
		
		// The radius grows without bound as the angle nears zero, so small angles drive straight
		// instead.
		if (Mathf.Abs(wheelAngle) > 0.1f)
		{
			float circumference	= Mathf.PI * 2f * turnRadius;
			// Degrees turned are distance over circumference: radius 5, speed 10 and deltaTime
			// 0.02 give 360 / 31.4 × 0.2 ≈ 2.3 degrees.
			float turnDegrees	= 360f / circumference * speed * deltaTime;
			float speedRatio	= speed / speedMax;
			float pivotOffset	= (speedRatio - 0.5f) * 4f;
			
			//ROTATE AROUND TURNING CENTER
			transform.Translate(Vector3.forward * pivotOffset);
			transform.Translate(Vector3.right * turnRadius);
			transform.Rotate(Vector3.up * turnDegrees);
			transform.Translate(Vector3.right * -turnRadius);
			transform.Translate(Vector3.forward * -pivotOffset);
		}
		else
		{
			transform.Translate(Vector3.forward * speed * deltaTime);
		}
		
		Debug.DrawRay(wheelFR.position, wheelFR.right * -turnRadius, Color.cyan);
		Debug.DrawRay(wheelRR.position, wheelRR.right * -turnRadius, Color.cyan);
		
		//SPIN WHEELS
		float spinFactor = 200f;
		wheelRotation += speed * deltaTime * spinFactor;
		
		wheelFR.Rotate(Vector3.up * (wheelAngle - driftAngle * 0.5f));
		wheelFL.Rotate(Vector3.up * (wheelAngle - driftAngle * 0.5f));
		
		// wheelRotation is a running total applied to wheels that were reset this frame; the right
		// wheels spin about the opposite axis because they were flipped.
		wheelFL.Rotate(Vector3.right * wheelRotation);
		wheelRL.Rotate(Vector3.right * wheelRotation);
		wheelFR.Rotate(Vector3.left * wheelRotation);
		wheelRR.Rotate(Vector3.left * wheelRotation);
	}
	
	//============================================================================
	private void OnDrawGizmos()
	{
		Debug.DrawRay(wheelFL.position, wheelFL.right * -1f);
		Debug.DrawRay(wheelFR.position, wheelFR.right * -1f);
		Debug.DrawRay(wheelRL.position, wheelRL.right * -1f);
		Debug.DrawRay(wheelRR.position, wheelRR.right * -1f);
	}
}
