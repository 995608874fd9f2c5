using UnityEngine;

public class LogitechSimple : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		var x = Input.GetAxis("Horizontal");
		var y = Input.GetAxis("Vertical");
		print(x +" / "+ y);
		var angle = 180;
		// Full deflection of ±1 gives ±180 degrees of yaw; the vertical axis is only logged.
		Vector3 myVec = new Vector3 ( 0 , (x * angle), 0 );
		transform.eulerAngles = myVec;
	}
}
