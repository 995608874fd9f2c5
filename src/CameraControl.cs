/*
 * Drives the main camera, a full-screen fade overlay, the sun and a ring of cloud layers from one
 * scene singleton. The public show and set methods mainly change camMode, and some also start
 * iTween moves of the camera. Every frame LateUpdate reads camMode, eases field of view and far
 * clip plane, and poses the camera relative to playerOne or the track. It does this by placing two
 * child helper transforms, camSource and camTarget, through PathCreator and copying their pose to
 * the camera. Tween modes leave the camera to iTween, whose completion callbacks switch to the
 * resting mode, and static events report fade and camera-motion completion.
 */
using UnityEngine;
using System;

public class CameraControl : MonoBehaviour {

		/// <summary>
		/// Full-screen overlay whose alpha the blend methods fade; Awake makes it opaque black, so
		/// the scene starts hidden until a blend runs.
		/// </summary>
		public GUITexture blender;
		public static event Action OnBlendUp;
		public static event Action OnBlendDown;
		/// <summary>
		/// Singleton set in Awake; GetCamMode, isTweening and GetInstance read it, so calling them
		/// before Awake returns null or throws.
		/// </summary>
		private static CameraControl me;
		public Material skyboxGame;
		public Material skyboxPreview;
		public Transform trailLeft, trailCenter, trailRight, cloudsBottom, cloudsN, cloudsS, cloudsE, cloudsW;
		/// <summary>
		/// Helper children created in Awake; mode branches compute the pose on these first and then
		/// copy it to the camera.
		/// </summary>
		private Transform camSource, camTarget;
		/// <summary>
		/// Minimum seconds between two mode changes made by setRandomCam.
		/// </summary>
		private float camChangeS = 3f;
		private float camDemoChangeS = 2f;
		public bool useMouseCam = false;
		public CarDriveControl playerOne;

		public static CameraControl.CamMode GetCamMode () {
				return me.camMode;
		}

		public enum CamMode {
				nada,
				content,
				heli,
				intro,
				player,
				race,
				tire,
				erit,
				front,
				side,
				fix,
				outro,
				previewFree,
				preview,
				create,
				createGyro,
				tweenPreview,
				tweenPreview2Intro,
				tweenIntro,
				nothing,
		};

		public CamMode camMode;
		private Perlin perlin;
		public Transform sun;
		private Quaternion sunNormRot;
		public float targetFOV = 84f;
		public float targetFCP = 512f;
		private float camStiffness = 0f;
		/// <summary>
		/// Holds the Time.time of the last switch that setRandomCam accepted.
		/// </summary>
		private float timeSinceLastCamChange = 0f;
		/// <summary>
		/// Raw drag accumulators for preview mode (X is yaw in degrees, Y is height steps) and
		/// their smoothed copies, which trail by 5% of the gap per frame.
		/// </summary>
		private float swipeXVal = 0f;
		private float swipeYVal = 0f;
		private float swipeXValSmooth = 0f;
		private float swipeYValSmooth = 0f;
		private float noiseDelta = 0f;
		private float dampedSteerUVal = 0f;
		/// <summary>
		/// Preview zoom factor from the scroll wheel, starting at 1; its smoothed copy also scales
		/// the cloud ring radius in every mode.
		/// </summary>
		private float swipeZVal = 1f;
		private float swipeZValSmooth = 1f;
		/// <summary>
		/// Anchor for fix mode, set 30 units along +z from the car and then crept forward in
		/// LateUpdate.
		/// </summary>
		private Vector3 camFixedPos = Vector3.zero;
		public bool alignSunToCar = false;
		/// <summary>
		/// Grows by deltaTime until it passes 1 and is not reset in this class, so the sun turns
		/// toward its car-relative rotation over about one second.
		/// </summary>
		private float sunToCarAligner = 0f;

		public Vector3 previewCamOffset = Vector3.zero;
		public Vector3 previewCamAngleOffset = Vector3.zero;
		public Vector3 sunAlignedRotOffset = new Vector3 (225.5f, 0f, 22.5f);

		/// <summary>
		/// Weights of the exponential smoothing of mountainVal in race and intro; they sum to 1, so
		/// a steady slope is reached rather than scaled.
		/// </summary>
		public float MI = 0.95f;
		public float MK = 0.05f;
		public float mountainVal = 0f;

		/// <summary>
		/// Cloud ring radii per mode; currentCloudMatrixDistance eases toward the chosen one by 5%
		/// of the gap per frame.
		/// </summary>
		public float cloudDefaultDistance = 1000f;
		public float cloudCreateDistance = 450f;
		public float cloudPreviewDistance = 450f;
		public float cloudRaceDistance = 270f;
		private float cloudSpinAngle = 0f;
		private float cloudSpinSpeed = 0.5f;
		private float currentCloudMatrixDistance = 500f;
		private float targetCloudMatrixDistance = 500f;
		/// <summary>
		/// Cached main camera used for all pose writes and tweens; LateUpdate still checks
		/// Camera.mainCamera before running.
		/// </summary>
		private static Camera camRef;

		void Awake () {
				me = this;
				perlin = new Perlin ();
				camRef = Camera.mainCamera;

				blender.color = Color.black;
				// Overlay is 8 pixels larger than the screen and centred on its anchor, e.g.
				// 1024x768 gives an inset at (-516,-388) of size 1032x776, overlapping each edge
				// by 4 pixels.
				int w = Screen.width + 8;
				int h = Screen.height + 8;
				blender.pixelInset = new Rect (-w / 2, -h / 2, w, h);

				var camSourceG = new GameObject ("camSource");
				camSource = camSourceG.transform;
				camSource.parent = transform;

				var camTargetG = new GameObject ("camTarget");
				camTarget = camTargetG.transform;
				camTarget.parent = transform;

		}

		void Start () {
				// Stores the sun's scene rotation as the fixed start of the slerp in LateUpdate.
				sunNormRot = sun.rotation;
				Light dirLight = (Light)sun.gameObject.GetComponent (typeof (Light));
				if (!Settings.isHiPerformance) {
						dirLight.shadows = LightShadows.None;
				}
		}

		public void showRaceCam () {
				camMode = CamMode.race;
				useMouseCam = false;
		}

		/// <summary>
		/// Places the helpers at offsets of 28.5 and 10.5 along +z from playerOne.pos, so the view
		/// looks back toward -z. It then tweens the real camera there: the move takes 3.3 s, and
		/// the rotation starts 0.2 s later and lasts 3 s, so both end together. iTween.Stop first
		/// cancels earlier camera tweens so they don't fight.
		/// </summary>
		public void showPreview2IntroCam () {
				useMouseCam = false;

				swipeYVal = swipeYValSmooth = 0f;

				PathCreator.SetHelperTransform (camSource, playerOne.pos + (Vector3.forward * 28.5f));
				PathCreator.SetHelperTransform (camTarget, playerOne.pos + (Vector3.forward * 10.5f));

				camSource.rotation = Quaternion.LookRotation (camTarget.position - camSource.position, camTarget.up);
				// No LateUpdate pose branch handles this mode, so only the tween moves the camera
				// until the completion callback switches to intro.
				camMode = CamMode.tweenPreview2Intro;
				iTween.Stop (camRef.gameObject);
				iTween.MoveTo (camRef.gameObject, iTween.Hash ("delay", 0f, "time", 3.3f, "position", camSource.position, "easetype", iTween.EaseType.easeInOutQuint, "oncompletetarget", gameObject, "oncomplete", "onPreview2IntroCamTweenComplete"));
				iTween.RotateTo (camRef.gameObject, iTween.Hash ("delay", 0.2f, "time", 3f, "rotation", camSource.eulerAngles, "easetype", iTween.EaseType.easeInOutQuint)); 
		}

		public void showIntroCam () {
				camMode = CamMode.intro;
				useMouseCam = false;
		}

		public void showHeliCam () {
				camMode = CamMode.heli;
				useMouseCam = false;
		}

		public void showSideCam () {
				camMode = CamMode.side;
				useMouseCam = false;
		}

		/// <summary>
		/// Ignored during the preview tween; a mode change there would make
		/// onPreviewCamTweenComplete skip entering preview.
		/// </summary>
		public void showFrontCam () {
				if (camMode == CamMode.tweenPreview) {
						return;
				}
				camMode = CamMode.front;
				useMouseCam = false;
		}

		public void setContentCam () {
				camMode = CamMode.content;
		}

		public void setCreateGyroCam () {
				camMode = CamMode.createGyro;
		}

		/// <summary>
		/// Random.Range with int arguments excludes the max, so randCam is 2..6, giving race, tire,
		/// erit, heli and front one chance in five each.
		/// </summary>
		public void setRandomDemoCam () {

				int randCam = UnityEngine.Random.Range (2, 7);
				if (randCam == 2) {
						camMode = CamMode.race;
				}
				if (randCam == 3) {
						camMode = CamMode.tire;
				}
				if (randCam == 4) {
						camMode = CamMode.erit;
				}
				if (randCam == 5) {
						camMode = CamMode.heli;
				}
				if (randCam == 6) {
						camMode = CamMode.front;
				}
				if (randCam >= 7) {
						camMode = CamMode.heli;
				}
		}

		/// <summary>
		/// Calls inside the camChangeS window are dropped, not queued. randCam is 0..19, so race
		/// wins 16 of 20 values (0-2 and 7-19) and tire, erit, front and heli one each.
		/// </summary>
		public void setRandomCam () {
				if (Time.time < timeSinceLastCamChange + camChangeS) {
						return;
				}
				timeSinceLastCamChange = Time.time;

				int randCam = UnityEngine.Random.Range (0, 20);
				if (randCam <= 2) {
						camMode = CamMode.race;
				}
				if (randCam == 3) {
						camMode = CamMode.tire;
				}
				if (randCam == 4) {
						camMode = CamMode.erit;
				}
				if (randCam == 5) {
						camMode = CamMode.front;
				}
				if (randCam == 6) {
						camMode = CamMode.heli;
				}
				if (randCam > 6) {
						camMode = CamMode.race;
				}
		}

		/// <summary>
		/// While this is true, LateUpdate's pose branches leave the camera to iTween.
		/// </summary>
		public static bool isTweening () {
				return me.camMode == CamMode.tweenIntro || me.camMode == CamMode.tweenPreview || me.camMode == CamMode.tweenPreview2Intro;
		}

		/// <summary>
		/// Uses an iTween move of this object to the origin as a timer of delay seconds, whose
		/// completion calls showPreviewCam by name. This also moves the controller to the origin,
		/// and the mode is already tweenPreview so front-cam requests are ignored.
		/// </summary>
		public void showPreviewCamDelayed (float delay = 2f) {
				camMode = CamMode.tweenPreview;
				iTween.MoveTo (gameObject, iTween.Hash ("time", delay, "position", Vector3.zero, "oncompletetarget", gameObject, "oncomplete", "showPreviewCam"));
		}

		/// <summary>
		/// Builds the default preview pose (no yaw, no height step, zoom 1) and tweens the camera
		/// there after 0.8 s. The position takes 4.2 s and the rotation 4 s, so the rotation lands
		/// 0.2 s before the move ends.
		/// </summary>
		public void showPreviewCam () {

				swipeYVal = swipeYValSmooth = 0f;

				applyPreviewCenterCamCoords (ref camSource, ref camTarget, 0f, 0f, 1.0f);

				camMode = CamMode.tweenPreview;
				iTween.Stop (camRef.gameObject);
				iTween.MoveTo (camRef.gameObject, iTween.Hash ("delay", 0.8f, "time", 4.2f, "position", camSource.position, "easetype", iTween.EaseType.easeInOutQuint, "oncompletetarget", gameObject, "oncomplete", "onPreviewCamTweenComplete"));
				iTween.RotateTo (camRef.gameObject, iTween.Hash ("delay", 0.8f, "time", 4f, "rotation", camSource.eulerAngles, "easetype", iTween.EaseType.easeInOutExpo)); 
		}

		/// <summary>
		/// With checkIfCamIsInUse true, a second call while already in fix keeps the crept anchor
		/// instead of snapping it back to 30 units ahead.
		/// </summary>
		public void setFixedDynamicCam (bool checkIfCamIsInUse = false) {
				if (checkIfCamIsInUse && camMode == CamMode.fix) {
						return;
				}
				camFixedPos = playerOne.pos + (Vector3.forward * 30f);
				camMode = CamMode.fix;
		}

		/// <summary>
		/// The ref parameters receive the helper fields themselves, so results land in camSource
		/// and camTarget. angleX is a height step of 10 units below the track's minimum y, angleY
		/// is yaw in degrees, and depthScale multiplies previewCamOffset.z along that heading.
		/// </summary>
		private void applyPreviewCenterCamCoords (ref Transform camSource, ref Transform camTarget, float angleX, float angleY, float depthScale) {

				// Helpers are placed from 0 and GetNumSegmentsY(), and the midpoint of the two
				// resulting positions becomes the source's starting point.
				PathCreator.SetHelperTransform (camSource, 0);
				PathCreator.SetHelperTransform (camTarget, PathCreator.GetNumSegmentsY ());

				Vector3 p1 = camSource.position;
				Vector3 p2 = camTarget.position;
				Vector3 dir = p2 - p1;
				Vector3 middlePoint = p1 + (dir / 2f);
				float dist = dir.magnitude;

				dist = Mathf.Min (100, dist);

				Vector3 cross = Vector3.Cross (Vector3.up, dir).normalized;
				Vector3 startCtrl = middlePoint - (cross * dist / 3);
				Quaternion camRot = Quaternion.LookRotation (middlePoint - startCtrl, Vector3.up);



				camSource.transform.position = middlePoint;

				PathCreator.SetToTrackCenter (camTarget);
				PathCreator.SetToTrackCenter (camSource);

				// Orientation is reset here, so yaw comes only from angleY and pitch only from
				// previewCamAngleOffset.x. Translate moves along that local forward, e.g. an
				// offset z of -100 with depthScale 1.5 moves 150 units backwards.
				camSource.transform.eulerAngles = new Vector3 (previewCamAngleOffset.x, angleY, 0f);
				camSource.transform.Translate (Vector3.forward * previewCamOffset.z * depthScale);
				// Height is replaced, not added: y becomes GetMinY() minus angleX*10, so a
				// smoothed swipe Y of -5 sits 50 above the minimum. LookAt runs last to keep the
				// camera aimed at camTarget.
				Vector3 tmpPos = camSource.position;
				tmpPos.y = PathCreator.GetMinY();
				camSource.position = tmpPos - Vector3.up * angleX * 10f;
				camSource.LookAt (camTarget);

		}

		/// <summary>
		/// Does nothing if the mode changed during the tween, so a stale callback can't override a
		/// later choice. Otherwise it fires OnCameraMotionFinished, enters preview and zeroes the
		/// swipes, so the first preview frame rebuilds the same (0,0,1) pose the tween ended on.
		/// </summary>
		private void onPreviewCamTweenComplete () {
				if (camMode != CamMode.tweenPreview) {
						return;
				}
				if (OnCameraMotionFinished != null) {
						OnCameraMotionFinished ();
				}
				if (Engine.engineMode != Engine.EngineMode.CREATIONPREVIEW) {
				}
				camMode = CamMode.preview;
				swipeXVal = 0f;
				swipeYVal = 0f;
				swipeZVal = 1f;
				swipeXValSmooth = 0f;
				swipeYValSmooth = 0f;
				swipeZValSmooth = 1f;
		}

		/// <summary>
		/// Same guard as onPreviewCamTweenComplete, ending in intro; no event is raised here.
		/// </summary>
		private void onPreview2IntroCamTweenComplete () {
				if (camMode != CamMode.tweenPreview2Intro) {
						return;
				}
				camMode = CamMode.intro;
				swipeXVal = 0f;
				swipeYVal = 0f;
				swipeZVal = 1f;
				swipeXValSmooth = 0f;
				swipeYValSmooth = 0f;
				swipeZValSmooth = 1f;
		}

		public void showCreationCam () {
				camMode = CamMode.create;
		}

		public static event Action OnCameraMotionFinished;

		/// <summary>
		/// Without an enabled main camera, nothing below runs, including the sun and the clouds.
		/// </summary>
		void LateUpdate () {

				if (Camera.mainCamera == null || !Camera.mainCamera.enabled) {
						return;
				}

				if (sunToCarAligner < 1f) {
						sunToCarAligner += Time.deltaTime;
				}

				// t is sunToCarAligner*0.9, so once aligned the sun sits about 90% of the way
				// toward playerOne's rotation times sunAlignedRotOffset and follows the car's
				// turns.
				sun.rotation = Quaternion.Slerp (sunNormRot, playerOne.transform.rotation * Quaternion.Euler (sunAlignedRotOffset), sunToCarAligner * 0.9f);

				// When paused, this stops noise and cloud spin in code that uses gameDeltaTime;
				// code using Time.deltaTime keeps moving.
				float gameDeltaTime = Time.deltaTime;
				if (playerOne.isPaused) {
						gameDeltaTime = 0f;
				}

				// Moves 25% of the way to the current steer value each frame, e.g. a jump from 0
				// to 1 gives 0.25, 0.44, then 0.58; race and intro use it for roll.
				dampedSteerUVal += (CarDriveControl.steerUVal - dampedSteerUVal) / 4f;

				Debug.DrawRay (camTarget.position, Vector3.up);

				// Debug keys: C toggles mouse steering and 1-9 jump straight to modes, bypassing
				// the rate limit and tween guards.
				if (Settings.isDebug) {
						if (Input.GetKeyDown (KeyCode.C)) {
								useMouseCam = !useMouseCam;
						}
						if (Input.GetKeyDown (KeyCode.Alpha1)) {
								camMode = CamMode.preview;
						}
						if (Input.GetKeyDown (KeyCode.Alpha2)) {
								camMode = CamMode.race;
						}
						if (Input.GetKeyDown (KeyCode.Alpha3)) {
								camMode = CamMode.tire;
						}
						if (Input.GetKeyDown (KeyCode.Alpha4)) {
								camMode = CamMode.erit;
						}
						if (Input.GetKeyDown (KeyCode.Alpha5)) {
								camMode = CamMode.front;
						}
						if (Input.GetKeyDown (KeyCode.Alpha6)) {
								camMode = CamMode.heli;
						}
						if (Input.GetKeyDown (KeyCode.Alpha7)) {
								camMode = CamMode.side;
						}
						if (Input.GetKeyDown (KeyCode.Alpha8)) {
								setFixedDynamicCam (false);
						}
						if (Input.GetKeyDown (KeyCode.Alpha9)) {
								showPreviewCam ();
						}
				}
				// Maps the cursor to -1..1 per axis, e.g. x at 0 gives -1, half width gives 0 and
				// full width gives 1.
				float xMouse = Input.mousePosition.x / Screen.width * 2f - 1f;
				float yMouse = Input.mousePosition.y / Screen.height * 2f - 1f;

				if (Engine.engineMode == Engine.EngineMode.DEMO) {
						xMouse = UnityEngine.Random.Range (0, 1) * 2f - 1f;
						yMouse = UnityEngine.Random.Range (0, 1) * 2f - 1f;
						// In demo mode, race gets a virtual mouse driven by noise of the car's x
						// and z, and every other mode gets none.
						if (camMode == CamMode.race) {
								useMouseCam = true;
								xMouse = perlin.Noise (playerOne.pos.x * 0.01f);
								yMouse = 0.2f + perlin.Noise (playerOne.pos.z * 0.01f) * 0.3f;
						} else {
								useMouseCam = false;
								xMouse = 0f;
								yMouse = 0f;
						}
				}
				// Without mouse cam the offsets are zero, so the branches below rely on noise
				// alone.
				if (!useMouseCam) {
						xMouse = yMouse = 0;
				}

				// Default far clip for modes the switch leaves alone; both targets are eased into
				// below, not assigned.
				targetFCP = 5120f;

				switch (camMode) {
				case CamMode.create:
						targetFOV = 42f;
						targetFCP = 256f;
						break;

				case CamMode.tire:
				case CamMode.erit:
						targetFOV = 42f;
						break;

				case CamMode.heli:
						targetFOV = 21f;
						targetFCP = 512f;
						break;

				case CamMode.tweenPreview:
						targetFOV = 42f;
						targetFOV = 63f;
						break;
				case CamMode.intro:
				case CamMode.race:
				case CamMode.tweenPreview2Intro:
						targetFCP = 512f;
						// Boost widens the view, e.g. a boost speed of 2 gives 84 + 8 = 92
						// degrees.
						targetFOV = 84f + CarDriveControl.GetBoostSpeed () * 4f;
						break;

				case CamMode.front:
				case CamMode.side:
						targetFOV = 63f;
						break;

				case CamMode.preview:
						targetFOV = 63f;
						break;

				case CamMode.content:
						targetFOV = 84f;
						targetFCP = 1f;
						break;

				}
				// Eases 5% of the remaining gap per frame, e.g. 84 toward 63 gives 82.95 after one
				// frame; the rate depends on frame rate.
				Camera.mainCamera.fov += (targetFOV - Camera.mainCamera.fov) / 20f;
				Camera.mainCamera.farClipPlane += (targetFCP - Camera.mainCamera.farClipPlane) / 20f;

				// content stops only the pose writes; FOV and far clip above still ease toward 84
				// and 1.
				if (camMode == CamMode.content) {
						//leave cam intact
				} else if (camMode == CamMode.create) {
						swipeXVal = swipeYVal = 0f;
						swipeZVal = 1f;
						Vector3 focPos = Vector3.zero;
						camRef.transform.eulerAngles = focPos;
						// Fixed pose with zero rotation, moved back from previewCamOffset by the
						// Kinect scale, so a larger scale pulls the camera further back.
						camRef.transform.position = previewCamOffset + Vector3.back * OscControlNew.GetKinectScale ();

				} else if (camMode == CamMode.heli) {
						// Noise time advances with uspeed, so a slow car drifts slowly. The back
						// offset is multiplied by a negative factor, which puts the source (1.1 -
						// uspeed)*122.5 along +z, e.g. 122.5 at uspeed 0.1.
						float speedU = playerOne.uspeed;
						noiseDelta += Time.deltaTime * speedU;

						PathCreator.SetHelperTransform (camSource, playerOne.pos + Vector3.back * (1.1f - playerOne.uspeed) * -122.5f);
						PathCreator.SetHelperTransform (camTarget, playerOne.pos + Vector3.forward * (playerOne.uspeed) * 4.5f);

						camTarget.Translate (Vector3.right * (30f * xMouse + 32f * perlin.Noise (noiseDelta * 0.4f)));
						camTarget.Translate (Vector3.forward * (10f * xMouse + 32f * perlin.Noise (noiseDelta * 0.8f)));
						// Height input is replaced by noise from the car's z, so mouse y has no
						// effect in heli.
						yMouse = 0.3f + perlin.Noise (playerOne.pos.z * 0.01f) * 0.3f;
						camSource.Translate (Vector3.up * ((1f - speedU) * 0.5f));
						camSource.Translate (Vector3.right * (400f * (xMouse) + 16f * perlin.Noise (noiseDelta * 0.2f)));
						camSource.Translate (Vector3.up * Mathf.Max (0f, 400f * yMouse + 500f * perlin.Noise (noiseDelta * 0.2f)));
						Quaternion camRot = Quaternion.LookRotation (camTarget.position - camSource.position, camTarget.up);
						// A blend of 0.999 is almost a direct assignment, so the camera lands on
						// the computed pose nearly at once.
						camRef.transform.rotation = Quaternion.Lerp (camRef.transform.rotation, camRot, 0.999f);
						camRef.transform.position = Vector3.Lerp (camRef.transform.position, camSource.position, 0.999f);
				} else if (camMode == CamMode.fix) {
						noiseDelta += Time.deltaTime * 1f;

						float speedU = playerOne.uspeed;

						// The anchor creeps forward at a fifth of playerOne.speed per second, so
						// with positive speed the car gains on it.
						camFixedPos.z += playerOne.speed * Time.deltaTime * 0.2f;
						PathCreator.SetHelperTransform (camSource, camFixedPos);
						PathCreator.SetHelperTransform (camTarget, playerOne.pos);
						xMouse = perlin.Noise (playerOne.pos.z * 0.01f);
						yMouse = 0.2f + perlin.Noise (playerOne.pos.z * 0.01f) * 0.3f;
						camSource.Translate (Vector3.up * 1f);
						camSource.Translate (Vector3.left * 3f + Vector3.back * 2f);
						Quaternion camRot = Quaternion.LookRotation (camTarget.position - camSource.position, camTarget.up);
						camRef.transform.rotation = Quaternion.Lerp (camRef.transform.rotation, camRot, 0.999f);
						camRef.transform.position = Vector3.Lerp (camRef.transform.position, camSource.position, 0.999f);
				} else if (camMode == CamMode.side) {
						noiseDelta += Time.deltaTime * 1f;

						float speedU = playerOne.uspeed;
						PathCreator.SetHelperTransform (camSource, playerOne.pos);
						PathCreator.SetHelperTransform (camTarget, playerOne.pos);
						xMouse = perlin.Noise (playerOne.pos.x * 0.01f);
						yMouse = 0.2f + perlin.Noise (playerOne.pos.z * 0.01f) * 0.3f;
						camSource.Translate (Vector3.up * 1f);
						camSource.Translate (Vector3.left * 3f + Vector3.back * 2f);
						Quaternion camRot = Quaternion.LookRotation (camTarget.position - camSource.position, camTarget.up);
						camRef.transform.rotation = Quaternion.Lerp (camRef.transform.rotation, camRot, 0.999f);
						camRef.transform.position = Vector3.Lerp (camRef.transform.position, camSource.position, 0.999f);


				} else if (camMode == CamMode.race || camMode == CamMode.intro) {

						// relDist matters only in intro; race forces it to 0, so the extra
						// pull-back, look-ahead and lift terms scaled by it vanish.
						float relDist = playerOne.getRelDistanceToStartLine ();
						if (camMode == CamMode.race) {
								relDist = 0f;
						}
						float speedU = playerOne.uspeed;
						noiseDelta += gameDeltaTime * speedU;

						PathCreator.SetHelperTransform (camSource, playerOne.pos
																						+ Vector3.back * (0.5f + playerOne.uspeed) * 2f
																						+ Vector3.back * 15.5f * relDist);
						PathCreator.SetHelperTransform (camTarget, playerOne.pos
																						+ Vector3.forward * (playerOne.uspeed) * 5.5f
																						+ Vector3.forward * 5.5f * relDist);

						camSource.Translate (Vector3.up * ((1f - speedU) * 0.4f));
						camSource.Translate (Vector3.right * (100f * xMouse + 6f * perlin.Noise (noiseDelta * 0.2f)
																						+ 16f * perlin.Noise (noiseDelta * 0.2f) * relDist));
						// Height from mouse and noise is held at least 1 unit, and the intro lift
						// below is floored at 0 before scaling.
						camSource.Translate (Vector3.up * Mathf.Max (1f, 100f * yMouse + 2f * perlin.Noise (noiseDelta * 0.1f)));
						camSource.Translate (Vector3.up * Mathf.Max (0f, 75f + 50f * perlin.Noise (noiseDelta * 0.05f)) * relDist);

						float localMountain = PathCreator.GetMountainVal (playerOne.fPathPos);


						// Slope is floored at -0.2, then mountainVal takes 5% of it per frame,
						// e.g. from 0 with a slope of 2 it becomes 0.1, then 0.195.
						localMountain = Mathf.Max (-0.2f, localMountain);
						mountainVal = mountainVal * MI + localMountain * MK;
						camSource.Translate (Vector3.up * mountainVal);

						Quaternion camRot = Quaternion.LookRotation (camTarget.position - camSource.position, camTarget.up);
						Vector3 shake = Vector3.zero;
						// Jitter along the car's up axis is ±0.3 on guard rails and ±0.1 on side
						// stripes, scaled by uspeed and cleared while paused.
						if (playerOne.currentGroundType == CarDriveControl.GroundType.guardRail) {
								shake = playerOne.transform.up * UnityEngine.Random.Range (-0.3f, 0.3f) * playerOne.uspeed;
						}
						if (playerOne.currentGroundType == CarDriveControl.GroundType.sideStripe) {
								shake = playerOne.transform.up * UnityEngine.Random.Range (-0.1f, 0.1f) * playerOne.uspeed;
						}
						if (playerOne.isPaused) {
								shake = Vector3.zero;
						}
						camRef.transform.rotation = camRot;
						camRef.transform.position = camSource.position + shake;
						// Roll is applied after the rotation is set and runs opposite to steering,
						// e.g. a damped steer of 0.5 gives -6 degrees.
						camRef.transform.Rotate (Vector3.forward * dampedSteerUVal * -12f);

				} else if (camMode == CamMode.front) {
						noiseDelta += gameDeltaTime;
						float relSpeed = playerOne.speed / playerOne.speedMax;

						// Source sits at +z from playerOne.pos by 3 plus speed-scaled noise, and
						// the target sits at -z, so the view looks back toward -z at the car.
						PathCreator.SetHelperTransform (camSource, playerOne.pos + Vector3.forward * (3f + 2f * perlin.Noise (noiseDelta * 0.1f) * relSpeed));
						PathCreator.SetHelperTransform (camTarget, playerOne.pos + Vector3.back * (playerOne.uspeed) * 2.5f);
						camSource.Translate (Vector3.up * -0.5f);
						camTarget.Translate (Vector3.right * (1f * perlin.Noise (noiseDelta * 0.07f) - 1f));
						camSource.Translate (Vector3.right * ((xMouse * 100f + 1f) * perlin.Noise (noiseDelta * 0.05f)));
						camSource.Translate (Vector3.up * Mathf.Max (0f, 100f * yMouse));
						Quaternion camRot = Quaternion.LookRotation (camTarget.position - camSource.position, camTarget.up);

						camRef.transform.rotation = camRot;
						camRef.transform.position = Vector3.Lerp (camRef.transform.position, camSource.position, 0.98f);
						camRef.transform.position = camSource.position;

				} else if (camMode == CamMode.tire) {

						noiseDelta += Time.deltaTime;
						float relSpeed = playerOne.speed / playerOne.speedMax;

						// Camera is rigidly tied to the car each frame: it takes the car's pose,
						// then local offsets of 1.25 left, 1.1 back and 0.8 down, with mouse
						// values added to the side and down offsets.
						camRef.transform.rotation = playerOne.transform.rotation;
						camRef.transform.position = playerOne.transform.position;
						camRef.transform.Translate (Vector3.left * (1.25f + xMouse));
						camRef.transform.Translate (Vector3.back * 1.1f);
						camRef.transform.Translate (Vector3.up * -(0.8f + yMouse));

				} else if (camMode == CamMode.erit) {

						noiseDelta += Time.deltaTime;
						float relSpeed = playerOne.speed / playerOne.speedMax;

						camRef.transform.rotation = playerOne.transform.rotation;
						camRef.transform.position = playerOne.transform.position;
						// Same rigid scheme on the right side: 1.2 right, 2.5 back and 0.2 down.
						camRef.transform.Translate (Vector3.right * (1.2f + xMouse));
						camRef.transform.Translate (Vector3.back * 2.5f);
						camRef.transform.Translate (Vector3.up * -(0.2f + yMouse));

				} else if (camMode == CamMode.preview) {

						// Touch takes priority, and mouse drag and scroll zoom are read only when
						// there is no touch. Y is subtracted, so dragging up lowers swipeYVal and
						// raises the camera.
						if (Input.touchCount > 0) {
								swipeXVal += Input.touches [0].deltaPosition.x;
								swipeYVal -= Input.touches [0].deltaPosition.y;
						} else {
								if (Input.GetMouseButton (0)) {
										swipeXVal += GridControl.mouseDelta.x;
								}
								if (Input.GetMouseButton (0)) {
										swipeYVal -= GridControl.mouseDelta.y;
								}
								swipeZVal -= Input.GetAxis ("Mouse ScrollWheel");
						}

						// Yaw is floored at -38 on the raw value only; no upper bound or limit on
						// height or zoom is applied.
						if (swipeXVal < -38f) {
								swipeXVal = -38f;
						}

						swipeXValSmooth += (swipeXVal - swipeXValSmooth) / 20f;
						swipeYValSmooth += (swipeYVal - swipeYValSmooth) / 20f;
						swipeZValSmooth += (swipeZVal - swipeZValSmooth) / 20f;

						// Rebuilds the whole preview pose from the smoothed values each frame, so
						// it depends only on their current values.
						applyPreviewCenterCamCoords (ref camSource, ref camTarget, swipeYValSmooth, swipeXValSmooth, swipeZValSmooth);

						camRef.transform.position = camSource.position;
						camRef.transform.eulerAngles = camSource.eulerAngles;
				}

				//CLOUDS

				if (cloudsBottom == null) {
						// Cloud handling ends here when cloudsBottom is unassigned, and just below
						// when cloudsN is.
						return;
				}
				if (cloudsN == null) {
						return;
				}

				if (Settings.isiOS && Settings.isLoPerformance) {
						cloudsN.gameObject.renderer.enabled = false;
						cloudsS.gameObject.renderer.enabled = false;
						cloudsW.gameObject.renderer.enabled = false;
						cloudsE.gameObject.renderer.enabled = false;
				}

				// Each layer is reset to the camera position before its Translate, so offsets
				// don't pile up across frames.
				cloudsBottom.position = camRef.transform.position;
				cloudsN.position = camRef.transform.position;
				cloudsS.position = camRef.transform.position;
				cloudsW.position = camRef.transform.position;
				cloudsE.position = camRef.transform.position;

				if (camMode == CamMode.create) {
						cloudSpinSpeed = 0.05f;
						targetCloudMatrixDistance = cloudCreateDistance;
				} else if (camMode == CamMode.preview || camMode == CamMode.tweenPreview) {

						cloudSpinSpeed = 0.25f;

						targetCloudMatrixDistance = cloudPreviewDistance;
						targetCloudMatrixDistance = Vector3.Distance (camRef.transform.position, camTarget.position);
				} else if (camMode == CamMode.race) {

						cloudSpinSpeed = 1.25f;
						targetCloudMatrixDistance = cloudRaceDistance;
				} else if (camMode == CamMode.content) {
						cloudSpinSpeed = 0.05f;
						targetCloudMatrixDistance = cloudPreviewDistance;
				} else {
						cloudSpinSpeed = 0.25f;
						targetCloudMatrixDistance = cloudDefaultDistance;
				}

				// Speeds are scaled by 0.1 here, e.g. race's 1.25 becomes 0.125 per second of
				// cloudSpinAngle.
				cloudSpinSpeed *= 0.1f;

				currentCloudMatrixDistance += (targetCloudMatrixDistance - currentCloudMatrixDistance) / 20f;
				cloudSpinAngle += gameDeltaTime * cloudSpinSpeed;

				// The four side layers sit 90 degrees apart on a circle of radius
				// swipeZValSmooth*currentCloudMatrixDistance, in each layer's local space. At
				// angle 0 and radius 270, N gets (0,0,270), E (270,0,0), S (0,0,-270) and W
				// (-270,0,0).
				float xval = Mathf.Sin (cloudSpinAngle * 0.9f) * swipeZValSmooth * currentCloudMatrixDistance;
				float yval = Mathf.Cos (cloudSpinAngle * 0.9f) * swipeZValSmooth * currentCloudMatrixDistance;

				float x1val = Mathf.Sin (cloudSpinAngle * 0.9f + Mathf.PI / 2f) * swipeZValSmooth * currentCloudMatrixDistance;
				float y1val = Mathf.Cos (cloudSpinAngle * 0.9f + Mathf.PI / 2f) * swipeZValSmooth * currentCloudMatrixDistance;

				float x2val = Mathf.Sin (cloudSpinAngle * 0.9f + Mathf.PI) * swipeZValSmooth * currentCloudMatrixDistance;
				float y2val = Mathf.Cos (cloudSpinAngle * 0.9f + Mathf.PI) * swipeZValSmooth * currentCloudMatrixDistance;

				float x3val = Mathf.Sin (cloudSpinAngle * 0.9f + Mathf.PI * 1.5f) * swipeZValSmooth * currentCloudMatrixDistance;
				float y3val = Mathf.Cos (cloudSpinAngle * 0.9f + Mathf.PI * 1.5f) * swipeZValSmooth * currentCloudMatrixDistance;

				cloudsN.Translate (new Vector3 (xval, 0f, yval));
				cloudsE.Translate (new Vector3 (x1val, 0f, y1val));
				cloudsS.Translate (new Vector3 (x2val, 0f, y2val));
				cloudsW.Translate (new Vector3 (x3val, 0f, y3val));
				// Bottom layer sits twice the radius below the camera, without the zoom factor.
				cloudsBottom.Translate (Vector3.down * currentCloudMatrixDistance * 2f);
		}

		void OnGUI () {
		}

		/// <summary>
		/// Fades the overlay to transparent over 3 s. iTween calls onBlendUp by name, which raises
		/// OnBlendUp, so renaming that method stops the event.
		/// </summary>
		public void blendUp () {
				iTween.FadeTo (blender.gameObject, iTween.Hash ("delay", 0, "time", 3f, "alpha", 0f, "oncompletetarget", gameObject, "oncomplete", "onBlendUp"));
		}


		public void blendUpFast () {
				iTween.FadeTo (blender.gameObject, iTween.Hash ("delay", 0, "time", 0.3f, "alpha", 0f, "oncompletetarget", gameObject, "oncomplete", "onBlendUp"));
		}

		/// <summary>
		/// This fades to alpha 0.1; the other blendDown variants reach 0.5 and differ only in
		/// duration (2.3, 0.9, 0.3 and 0.01 s).
		/// </summary>
		public void blendDownSemi () {
				iTween.FadeTo (blender.gameObject, iTween.Hash ("delay", 0, "time", 0.9f, "alpha", 0.1f, "oncompletetarget", gameObject, "oncomplete", "onBlendDown"));
		}

		public void blendDown () {
				iTween.FadeTo (blender.gameObject, iTween.Hash ("delay", 0, "time", 2.3f, "alpha", 0.5f, "oncompletetarget", gameObject, "oncomplete", "onBlendDown"));
		}

		public void blendDownToClean () {
				iTween.FadeTo (blender.gameObject, iTween.Hash ("delay", 0, "time", 0.9f, "alpha", 0.5f, "oncompletetarget", gameObject, "oncomplete", "onBlendDown"));
		}

		public void blendDownFast () {
				iTween.FadeTo (blender.gameObject, iTween.Hash ("delay", 0, "time", 0.3f, "alpha", 0.5f, "oncompletetarget", gameObject, "oncomplete", "onBlendDown"));
		}

		public void blendDownSuperFast () {
				iTween.FadeTo (blender.gameObject, iTween.Hash ("delay", 0, "time", 0.01f, "alpha", 0.5f, "oncompletetarget", gameObject, "oncomplete", "onBlendDown"));
		}

		/// <summary>
		/// Sets 0.5 alpha at once without a tween, so OnBlendDown is not raised.
		/// </summary>
		public void blendDownMegaFast () {
				blender.color = new Color (0, 0, 0, 0.5f);
		}

		private void onBlendUp () {
				if (OnBlendUp != null) {
						OnBlendUp ();
				}
		}

		private void onBlendDown () {
				if (OnBlendDown != null) {
						OnBlendDown ();
				}
		}

		/// <summary>
		/// Static events outlive this instance, so handlers added in an earlier scene stay attached
		/// until cleared here.
		/// </summary>
		public static void KillEvents () {
				OnBlendUp = null;
				OnBlendDown = null;
				OnCameraMotionFinished = null;
		}

		public static CameraControl GetInstance () {
				return me;
		}

}
