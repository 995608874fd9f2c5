/*
 * Drives the main camera from the gyroscope attitude each frame, with each mouse-button release
 * cycling a mode from 0 to 2; mode 2 leaves the camera unchanged.
 */
using UnityEngine;

public class iPhoneCamTest : MonoBehaviour
{
	Quaternion quatMult;
	
	int mode;
	
	void Start () 
	{
		// A 180-degree turn about the z axis, applied after the attitude in mode 0.
		quatMult = new Quaternion(0,0,1,0);
	}
	
	void Update () 
	{
		Quaternion q1 = Input.gyro.attitude;
		Vector3 ea = q1.eulerAngles;
		
		Vector3 eu = Vector3.zero;
		
		if(Input.GetMouseButtonUp(0))
		mode++;
		if(mode>2) mode =0;
		
		if(mode==0)
		{
		eu = new Vector3(90-ea.x, ea.y, ea.z);
		Camera.mainCamera.transform.localRotation = q1*quatMult;
		}
		if(mode==1)
		{
			eu = new Vector3(90-ea.x,ea.z, ea.y);
			Camera.mainCamera.transform.eulerAngles = eu;
		}
		
	}
	void OnGUI()
	{
	}
}
