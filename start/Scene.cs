// The scene that Unity would load, built in code: its GameObjects, components and Inspector fields, with blank placeholders for art.
using System.Collections.Generic;
using Edelweiss.DecalSystem;
using UnityEngine;

public static class Scene {
	static List<GameObject> roots;
	static Transform prefabs;
	static Mesh blankMesh;
	static Material blankMaterial;

	/// <summary>
	/// Every object is built inactive, so the Inspector fields are set before Awake; the objects then wake in this order.
	/// Prefabs sit below an inactive holder: they never run, and Instantiate gives active copies.
	/// </summary>
	public static void Build(MainControl.Setup setup, MainControl.StartEvent startEvent) {
		roots = new List<GameObject>();
		GameObject holder = new GameObject("Prefabs");
		holder.SetActive(false);
		prefabs = holder.transform;
		blankMesh = new Mesh();
		blankMesh.vertices = new Vector3[] { Vector3.zero, Vector3.forward, Vector3.right };
		blankMesh.triangles = new int[] { 0, 1, 2 };
		blankMaterial = new Material(Shader.Find("Diffuse"));
		bool real = setup == MainControl.Setup.Real;

		MainControl main = Add<MainControl>("MainControl");
		main.startEvent = startEvent;
		main.setup = setup;
		main.C4D_PathCloneParent = C4DPath(main.transform);
		Add<Storage>("Storage");
		Add<IO>("IO");
		Add<IOc>("IOc");
		Add<Dict>("Dict");
		Add<ViewControl>("ViewControl");
		Add<NaviControl>("NaviControl");
		Add<Settings>("Settings");
		Light sun = Add<Light>("Sun");
		Add<CEngineHUD>("CEngineHUD");
		Add<GridControl>("GridControl");
		Add<DesignFactory>("DesignFactory").guiSkin = new GUISkin();
		Add<Engine>("Engine");

		Camera cam = Add<Camera>("Main Camera");
		cam.gameObject.tag = "MainCamera";
		CameraControl camControl = Add<CameraControl>("CameraControl");
		camControl.blender = Add<GUITexture>("Blender");
		camControl.sun = sun.transform;

		CarDriveControl car = Car();
		camControl.playerOne = car;
		Add<PathCreator>("PathCreator");
		Road();
		Add<DecalControl>("DecalControl").decalsPrefab = DecalsPrefab();
		Add<DecalDecorator>("DecalDecorator");
		Add<TrackCreator>("TrackCreator");
		Replicators();
		Add<SoundFactory>("SoundFactory");
		Add<FacebookMobileConnector>("FacebookMobileConnector");
		Osc(real);
		if (!real) {
			GyroControl gyro = Add<GyroControl>("GyroControl");
			gyro.dup1 = Piece("dup1");
			gyro.dup2 = Piece("dup2");
		}

		Add<VHome>("VHome");
		Add<VRace>("VRace");
		Add<VChallenge>("VChallenge");
		Add<VRanking>("VRanking");
		Add<VHowTo>("VHowTo");
		Add<VPrices>("VPrices");
		Add<VCarinfo>("VCarinfo");
		Add<VTerms>("VTerms");
		Add<VSettings>("VSettings");
		Add<VIdle>("VIdle");
		Animation ani = Add<Animation>("VPauseMode");
		AnimationClip clip = IdleClip();
		ani.AddClip(clip, clip.name);
		ani.clip = clip;
		ani.gameObject.AddComponent<VPauseMode>();
		Add<VDebugEngine>("VDebugEngine");
		Add<VEngine>("VEngine");
		if (real) Add<VCreate>("VCreate");
		else Add<VCreate_iOS>("VCreate_iOS");

		foreach (GameObject g in roots) g.SetActive(true);
	}

	/// <summary>
	/// The attract mode's looping "idleMode_01" animation: only its events matter, the A* methods of VPauseMode.
	/// Intro, titles, camera cuts and an insert clip, the jump to the finish, again every 45 s.
	/// </summary>
	static AnimationClip IdleClip() {
		AnimationClip clip = new AnimationClip();
		clip.name = "idleMode_01";
		clip.length = 45f;
		clip.wrapMode = WrapMode.Loop;
		object[] events = {
			0f, "ASetIntroSequence", 0, 0.5f, "ASetTextChart", VPauseMode.TextChart.gtride1, 2f, "ASetTextChart", VPauseMode.TextChart.starring,
			3.5f, "ASetTextChart", VPauseMode.TextChart.theproceedgt, 5f, "ASetRandomCam", 0, 12f, "ASetRandomCam", 0,
			19f, "ASetTextChart", VPauseMode.TextChart.create, 20f, "AShowClip", 0, 24f, "AStopClip", 0, 24.5f, "ASetTextChart", VPauseMode.TextChart.yourtrack,
			26f, "ASetRandomCam", 0, 33f, "ASetTextChart", VPauseMode.TextChart.race, 34.5f, "ASetRandomCam", 0, 36f, "ASetFinishSequence", 0,
			42f, "ASetTextChart", VPauseMode.TextChart.tryitnow
		};
		for (int i = 0; i < events.Length; i += 3)
			clip.AddEvent(new AnimationEvent { time = (float)events[i], functionName = (string)events[i + 1], intParameter = (int)events[i + 2] });
		return clip;
	}

	static GameObject Add(string name, Transform parent = null) {
		GameObject g = new GameObject(name);
		if (parent != null) {
			g.transform.parent = parent;
		} else {
			g.SetActive(false);
			roots.Add(g);
		}
		return g;
	}

	static T Add<T>(string name, Transform parent = null) where T : Component {
		return Add(name, parent).AddComponent<T>();
	}

	// A blank piece of art: a prefab holding one triangle with a renderer, so the replicators have a mesh to combine.
	static Transform Piece(string name, Transform parent = null) {
		GameObject g = Add(name, parent == null ? prefabs : parent);
		g.AddComponent<MeshFilter>().sharedMesh = blankMesh;
		g.AddComponent<MeshRenderer>().sharedMaterial = blankMaterial;
		return g.transform;
	}

	// The points the Keyvisual start reads (in C4D units, scaled by C4D_PathScale): a gentle wave over 100 children.
	static Transform C4DPath(Transform parent) {
		Transform path = Add("C4D_Path", parent).transform;
		for (int i = 0; i < 100; i++) {
			Add("C4D_Point" + i, path).transform.position = new Vector3(0.1f * Mathf.Sin(i * 0.1f), 0.05f * Mathf.Sin(i * 0.07f), i * 0.01f);
		}
		return path;
	}

	// The car: body, four wheels each with its roll child, at the offsets the suspension rays start from.
	static CarDriveControl Car() {
		GameObject car = Add("Car");
		CarDriveControl drive = car.AddComponent<CarDriveControl>();
		drive.carBody = Add("carBody", car.transform).transform;
		drive.wheelFL = Wheel(car, "wheelFL", -1.2f, 1.4f, out drive.wheelFLRoll);
		drive.wheelFR = Wheel(car, "wheelFR", 1.2f, 1.4f, out drive.wheelFRRoll);
		drive.wheelRL = Wheel(car, "wheelRL", -1.2f, -1.3f, out drive.wheelRLRoll);
		drive.wheelRR = Wheel(car, "wheelRR", 1.2f, -1.3f, out drive.wheelRRRoll);
		CarFlareControl flares = car.AddComponent<CarFlareControl>();
		flares.carMaterial = blankMaterial;
		flares.carDriveControl = drive;
		return drive;
	}

	static Transform Wheel(GameObject car, string name, float x, float z, out Transform roll) {
		Transform wheel = Add(name, car.transform).transform;
		wheel.localPosition = new Vector3(x, 0.35f, z);
		roll = Add(name + "Roll", wheel).transform;
		return wheel;
	}

	// The road: a flat profile 28 wide (PathCreator.trackWidth) and half a unit thick, in Rome's order, extruded along the path with a collider.
	static void Road() {
		GameObject road = Add("Road");
		road.AddComponent<MeshFilter>();
		road.AddComponent<MeshRenderer>().sharedMaterial = blankMaterial;
		Mesh profile = new Mesh();
		float w = PathCreator.trackWidth / 2f;
		profile.vertices = new Vector3[] {
			new Vector3(0f, -0.5f, 0f), new Vector3(w, -0.5f, 0f), new Vector3(w, 0f, 0f), new Vector3(w / 3f, 0f, 0f),
			new Vector3(-w / 3f, 0f, 0f), new Vector3(-w, 0f, 0f), new Vector3(-w, -0.5f, 0f)
		};
		ProExtrude extrude = road.AddComponent<ProExtrude>();
		extrude.profileMesh = profile;
		extrude.isRome = true;
		extrude.buildCollider = true;
	}

	// The decals prefab: DS_Decals with the ten uv rectangles DecalControl indexes (cross, box, triple line, numbers 0-4, speed up, speed down).
	static GameObject DecalsPrefab() {
		DS_Decals decals = Add<DS_Decals>("Decals", prefabs);
		decals.uvRectangles = new Rect[10];
		for (int i = 0; i < 10; i++) decals.uvRectangles[i] = new Rect((i % 5) * 0.2f, (i / 5) * 0.5f, 0.2f, 0.5f);
		return decals.gameObject;
	}

	// Lamps along the track, start and finish gates, borderline and sine pieces, and the pylon with its cables.
	static void Replicators() {
		Replicator lamps = Add<Replicator>("ReplicatorLamps");
		lamps.source = Piece("lamp");
		lamps.forceDraw = true;
		Replicator start = Add<Replicator>("ReplicatorStart");
		start.source = Piece("startGate");
		start.isStartReplicant = true;
		start.forceDraw = true;
		Replicator finish = Add<Replicator>("ReplicatorFinish");
		finish.source = Piece("finishGate");
		finish.isFinishReplicant = true;
		finish.forceDraw = true;
		ReplicatorBorderline border = Add<ReplicatorBorderline>("ReplicatorBorderline");
		border.sourceTop = Piece("borderTop");
		border.sourceLow = Piece("borderLow");
		border.useLeftBorderline = true;
		Add<ReplicatorBorderSinus>("ReplicatorBorderSinus").source = Piece("sinusPiece");
		ReplicatorPylon pylon = Add<ReplicatorPylon>("ReplicatorPylon");
		pylon.source = Pylon();
		pylon.forceDraw = true;
	}

	// The pylon prefab: BridgeHead and the children it looks up by name (tracks A and B with their cable docks, the stele with its anchors).
	static BridgeHead Pylon() {
		const string p = "pylon_export:";
		GameObject pylon = Add("pylon", prefabs);
		BridgeHead head = pylon.AddComponent<BridgeHead>();
		Transform srt = Add(p + "pylon_srt", pylon.transform).transform;
		Transform stele = Add(p + "pylonStele_srt", srt).transform;
		Add(p + "pylonPfeiler_scale", stele);
		Add(p + "pylonSeile", pylon.transform);
		foreach (string track in new string[] { "A", "B" }) {
			Transform trackSrt = Add(p + "pylonTrack" + track + "_srt", srt).transform;
			foreach (string side in new string[] { "l", "r" }) {
				Transform dock = Add(p + track + side + "Seildock_srt", trackSrt).transform;
				for (int i = 1; i <= 5; i++) {
					Add(p + track + "_" + side + i + "_track", dock).transform.localPosition = new Vector3(side == "l" ? -i : i, 0f, 0f);
					Add(p + track + "_" + side + i + "_pylon", stele).transform.localPosition = new Vector3(0f, 10f + 5f * i, track == "A" ? 1f : -1f);
				}
			}
		}
		return head;
	}

	/// <summary>
	/// The hand that the Kinect moves over OSC, with its two rabbits (one pushed forward, one back) and the trail prefabs.
	/// The phone's GyroControl takes its trails from here too, so the phone has it disabled: no OSC, no cursor.
	/// </summary>
	static void Osc(bool real) {
		OscControlNew osc = Add<OscControlNew>("OscControlNew");
		osc.rabbitOne = Rabbit(osc.transform, "rabbitOne", 10f, real);
		osc.rabbitTwo = Rabbit(osc.transform, "rabbitTwo", -10f, real);
		osc.trailWhiteRef = Add<TrailRenderer>("trailWhite", prefabs);
		osc.trailRedRef = Add<TrailRenderer>("trailRed", prefabs);
		osc.useOSC = real;
		osc.enabled = real;
	}

	static Transform Rabbit(Transform hand, string name, float z, bool real) {
		GameObject rabbit = Add(name, hand);
		rabbit.transform.localPosition = new Vector3(0f, 0f, z);
		rabbit.AddComponent<Rigidbody>();
		if (real) rabbit.AddComponent<OscRabbit>();
		return rabbit.transform;
	}
}
