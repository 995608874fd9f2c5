/*
 * Fades a lantern's lens flare and light based on the main camera. Each frame the flare is turned
 * off when the lantern is off-screen or a raycast toward the camera hits something, and otherwise
 * its brightness falls with distance. The light turns off beyond 150 units. After more than 20
 * visible frames the object moves to layer 8.
 */
using UnityEngine;

public class lensFlareFadeLaternen : MonoBehaviour {

	private int count;

	private Transform trans;

	private Transform camtrans;

	private LensFlare lensFlare;

	private Light light;

	/// <summary>
	/// The viewport limits let the flare stay on up to 0.2 of the screen size past each edge.
	/// </summary>
	private float viewportMax = 1.2f;

	private float viewportMin = -0.2f;

	private float strength = 50.0f;

	private void Start () {
		trans = gameObject.transform;
		camtrans = Camera.main.transform;
		lensFlare = gameObject.GetComponent(typeof(LensFlare)) as LensFlare;
		light = gameObject.GetComponent(typeof(Light)) as Light;

		//disable Shadows
		if(Settings.isLoPerformance || !Settings.lanternsCastShadows){
			light.shadows = LightShadows.None;
		}
		//Default Layer
		gameObject.layer = 0;
	}
	
	// Update is called once per frame
	private void Update () {
		Vector3 rayDirecting = trans.position - camtrans.position;
		Vector3 forw = camtrans.position - trans.position;
		// dis is the distance along the camera's forward axis, not the straight-line distance.
		float dis = Vector3.Dot(rayDirecting, camtrans.forward);
		Vector3 coord = Camera.main.WorldToViewportPoint(trans.position);

		if(coord.x > viewportMax || coord.x < viewportMin || coord.y < viewportMin || coord.y > viewportMax) {
			lensFlare.brightness = 0.0f;
		} else {
			// The ray runs from the lantern toward the camera, and its length is clamped to
			// between 0.01 and 20, so blockers farther than 20 units do not hide the flare.
			if (Physics.Raycast(trans.position, forw.normalized, Mathf.Clamp(dis,0.01f,20.0f))) {
				lensFlare.brightness = 0.0f;
			} else {
				// For example, dis 10 gives brightness 5; the flare is enabled only when dis is
				// positive.
				lensFlare.brightness = strength / dis;
				lensFlare.enabled = (strength / dis) > 0.0f;
				if(count<50){ count++; }
			}			
		}

		//Calculate light
		light.enabled = (Vector3.Distance(camtrans.position, trans.position) < 150);
		// Intensity falls linearly from 1.5 at the camera to 0 at 150 units; for example, at 75
		// units it is 0.75.
		light.intensity = (1.0f - (Vector3.Distance(camtrans.position, trans.position) / 150.0f)) * 1.5f;

		// count stops at 50 and only rises on frames where the flare is unblocked and on screen.
		if (count > 20) {
			gameObject.layer = 8;
		}
		
	}
}
