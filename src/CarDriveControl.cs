/*
 * Drives the player car along a generated track. A state machine in FixedUpdate covers create,
 * idle, intro, roll, race, outro and park. It turns input, auto steering and track curvature into
 * a target point, swings a flat helper transform toward it around a turning circle, and then
 * places the visible car, wheels and body from that pose. Track geometry comes from PathCreator as
 * positions indexed by a floating path position, fPathPos, and Engine and CameraControl are
 * notified as phases change. init fills the intro and outro waypoint lists that startIntro and
 * startOutro later steer along, and a static instance backs the static getters used by other code.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CarDriveControl : MonoBehaviour {
    public enum SteerMode{none, lane, wheel, free}
    public enum GroundType{road, sideStripe, guardRail}
    public enum InputMode{lane, free}
    public enum State{none, idle, intro, roll, race, outro, park, pause, free, create}
    public Transform lightRef;

	/// <summary>
	/// Helper transform created in Start; FixedUpdate keeps it on the steering target, and init
	/// reuses it to position the line and start number decals.
	/// </summary>
	Transform rabbit;
    public Transform rabbitAlias;

	/// <summary>
	/// Helper transform that FixedUpdate places at the car's current path position fPathPos.
	/// </summary>
	Transform spy;
	/// <summary>
	/// Flat driving pose: FixedUpdate moves and turns this transform each step, copies its position
	/// into pos, and the visible car takes its heading from it.
	/// </summary>
	Transform alias2D;


    /// <summary>
    /// Static flag read in the race state; while true the car brakes as if the down arrow were
    /// held.
    /// </summary>
    public static bool touchAntiSpeedStripe;
    public bool autoSteer;
    public bool isHighPoly = true;
	public bool autoSpeed = true;
	
	public Transform carBody;
	public Transform wheelFL;
	public Transform wheelFR;
	public Transform wheelRL;
	public Transform wheelRR;
	
	public Transform wheelFLRoll;
	public Transform wheelFRRoll;
	public Transform wheelRLRoll;
	public Transform wheelRRRoll;
	
	/// <summary>
	/// Created in Start with the wheel poses and parented to carBody, so they follow the body and
	/// serve as ray origins for the suspension casts.
	/// </summary>
	Transform wheelFLDamper;
	Transform wheelFRDamper;
	Transform wheelRLDamper;
	Transform wheelRRDamper;
	
	Spring spring;
	
	/// <summary>
	/// Applied in carBody's local space as the last step of FixedUpdate, after the body is centred
	/// between the wheels.
	/// </summary>
	public Vector3 carBodyOffset = new Vector3( 0f, -0.34f, 0.15f); 
	
	
	/// <summary>
	/// Filled in Start from the wheels' world positions, then applied each step with Translate from
	/// the car pose, so they act as per-wheel offsets in the car's local space.
	/// </summary>
	private Vector3 wheelFLpos = new Vector3( 0f, 0f, 0f); 
	private Vector3 wheelFRpos = new Vector3( 0f, 0f, 0f); 
	private Vector3 wheelRLpos = new Vector3( 0f, 0f, 0f); 
	private Vector3 wheelRRpos = new Vector3( 0f, 0f, 0f);
	
	private Quaternion wheelFLrot; 
	private Quaternion wheelFRrot; 
	private Quaternion wheelRLrot;
	private Quaternion wheelRRrot;

	public bool isPaused;
	
	
	private Vector3 carNullpos;
	private Quaternion carNullrot;


    /// <summary>
    /// init starts pos at introTarget0 and target at introTarget1; pos is then replaced by the
    /// first intro waypoint.
    /// </summary>
    Vector3 introTarget0 = new Vector3(-3,0,20f);
    Vector3 introTarget1 = new Vector3(4f, 0f, 10f);

    Vector3 introTarget2 = new Vector3(2f, 0f, 6f);
    public CarDriveControl.State state;


	/// <summary>
	/// Car position on the track plane; the race logic treats x as lateral offset and z as distance
	/// along the track.
	/// </summary>
	public Vector3 pos = new Vector3(4f,0f,16f);
	public Vector3 target = Vector3.zero;
	Vector3 dir = Vector3.zero;
	/// <summary>
	/// acc is added to speed per second while accelerating, steerMax bounds steerAngle in degrees,
	/// and maxBoost is the boostSpeed a speed stripe sets.
	/// </summary>
	float acc = 2.9f; // acceleration
	float roll = -0.1f; // rolling
	float rev = -1.5f;
	float steerMax = 37f;
	float maxBoost = 8f;

	Perlin perlin;


	CarFlareControl carFlareControl;

    /// <summary>
    /// Floating index into PathCreator's path, recomputed from pos each step; progress and the
    /// finish check compare it with the integer path positions below.
    /// </summary>
    public float fPathPos;
    public float speed;
    public float speedOverGround;
    /// <summary>
    /// speed divided by speedMax, 0 at rest and 1 at the cap; it scales the steering rate and the
    /// displayed speed.
    /// </summary>
    public float uspeed;
    public float speedMax = 50f;
    public float carWidth = 2.8f;

    Transform trans;
    CarSoundControl soundControl;
    static CarDriveControl me;

    /// <summary>
    /// Waypoints the intro and outro states steer toward in order; startIntro and startOutro assign
    /// the intro or outro list itself, so clearing that list in init also empties this one while it
    /// refers to it.
    /// </summary>
    public List<Vector3> steeringPath = new List<Vector3>();
    List<Vector3> introPath = new List<Vector3>();
    List<Vector3> outroPath = new List<Vector3>();

    /// <summary>
    /// Index of the next waypoint in steeringPath; a waypoint counts as reached once the car is
    /// within 4 units of it.
    /// </summary>
    public int steeringPathPos;
    public int introLinePathPos;
    public int startBoxPathPos;
    public int startLinePathPos;
    public int finishLinePathPos;
    public int outroLinePathPos;
    public int parkLinePathPos;

    bool skippedRace;

    public float steerAngle;
    public float currentSteerAngle;
    public float targetSteerAngle;
    public float idealFacingAngle;
    public float deltaAngle;

    /// <summary>
    /// Lanes are in lane units, each 3 world units wide: target.x is currentLane times 3.
    /// </summary>
    float targetLane;
    float currentLane;
    float wheelRotation;

    public float raceTime;
    bool isSuperSlomo;

    /// <summary>
    /// Extra speed added on top of speed when moving; positive after a speed stripe, negative after
    /// startAntiBoost, and decayed toward zero each step.
    /// </summary>
    public float boostSpeed;
    bool isBoosting;
    TrailRenderer trailOne;
    TrailRenderer trailTwo;
    public Transform carRearLeftLight;
    public Transform carRearRightLight;

    public float curveVal;
    public float driftAngle;
    Quaternion turner;

    public CarDriveControl.SteerMode steerMode;
    /// <summary>
    /// Combined tilt and horizontal axis input, recomputed every FixedUpdate and shared statically.
    /// </summary>
    public static float steerUVal;

    public CarDriveControl.GroundType currentGroundType;
    public CarDriveControl.GroundType newGroundType;

    public Transform bloodSplashCone;

    public string sunzan = "SUNZAAAAAAANNNN";

	private void Start () {

		// The three helpers are made siblings of the car so they live in the same space as the
		// car's own position.
		rabbit = new GameObject("Rabbit").transform;
		rabbit.parent = transform.parent;

		spy = new GameObject("Spy").transform;
		spy.parent = transform.parent;

		alias2D = new GameObject("Alias").transform;
		alias2D.parent = transform.parent;


		// Registers with the engine and camera and sets the static instance; the static getters
		// dereference me, so calling them before Start has run throws a NullReferenceException.
		Engine.SetCarDriveControl(this);
        CameraControl.GetInstance().playerOne = this;

		me = this;

		perlin = new Perlin();


        // The sound and spring components are created here rather than taken from the scene.
        soundControl = gameObject.AddComponent(typeof(CarSoundControl)) as CarSoundControl;

		GameObject g = new GameObject("Spring");
		spring = g.AddComponent(typeof(Spring)) as Spring;
		wheelFLDamper= new GameObject("wheelFLDamper").transform;
		wheelFRDamper= new GameObject("wheelFRDamper").transform;
		wheelRLDamper= new GameObject("wheelRLDamper").transform;
		wheelRRDamper= new GameObject("wheelRRDamper").transform;	

		carNullpos = transform.position;
		carNullrot = transform.rotation;

		// Wheel orientations are set to a known pose before the rotations are captured below; the
		// rear right wheel is turned half around.
		wheelFL.eulerAngles = new Vector3(0f,   0f, 0f); 
		wheelFR.eulerAngles = new Vector3(0f,   0f, 0f); 
		wheelRL.eulerAngles = new Vector3(0f,   0f, 0f);  
		wheelRR.eulerAngles = new Vector3(0f, 180f, 0f); 
		
		
		 wheelFLpos = wheelFL.position;
		 wheelFRpos = wheelFR.position;
		 wheelRLpos = wheelRL.position;
		 wheelRRpos = wheelRR.position;
		
		 wheelFLrot = wheelFL.rotation;
		 wheelFRrot = wheelFR.rotation;
		 wheelRLrot = wheelRL.rotation;
		 wheelRRrot = wheelRR.rotation;
						
		// Dampers copy the wheel poses before being reparented, so they keep those world poses as
		// offsets inside carBody.
		wheelFLDamper.position = wheelFL.position;
		wheelFRDamper.position = wheelFR.position;
		wheelRLDamper.position = wheelRL.position;
		wheelRRDamper.position = wheelRR.position;
		
		wheelFLDamper.rotation = wheelFL.rotation;
		wheelFRDamper.rotation =  wheelFR.rotation;
		wheelRLDamper.rotation =  wheelRL.rotation;
		wheelRRDamper.rotation = wheelRR.rotation;
		

		wheelFLDamper.parent = carBody;
		wheelFRDamper.parent = carBody;
		wheelRLDamper.parent = carBody;
		wheelRRDamper.parent = carBody;
		
        trans = this.transform;

        state = State.idle;

		if(lightRef!=null)
			lightRef.parent = carBody;


        // Subscribes to the engine-kill event so the loop sound stops and the car is moved away.
        Engine.OnEngineKilledEvent += onEngineKilled;

    }

	public void onEngineKilled(){
		soundControl.stopLoop();
		// Moves the car 2000 units below the origin.
		transform.position = Vector3.up * -2000f;
	}
	
	public void resetCarPartVectors2( ){
	}
	
 // getter

    public static CarDriveControl GetInstance() {
        return CarDriveControl.me;
    }


    public static bool IsRacing()
	{
		return CarDriveControl.me.state == State.race;
	}

    public void setFlareRef( CarFlareControl _carFlareControl)
	{
		carFlareControl = _carFlareControl;
	}

    public static float GetRaceTime()
    {
        return CarDriveControl.me.raceTime;
    }

    public static int GetRaceTimeMS()
    {
        // Race time in whole milliseconds, rounded down: 12.3456 seconds gives 12345.
        return Mathf.FloorToInt(CarDriveControl.me.raceTime * 1000);
    }
	
	public static string GetRaceTimeFormated()
    {
        return Utils.formatMS(Mathf.FloorToInt(CarDriveControl.me.raceTime * 1000));
    }

    public static float GetSpeed()
    {
        // Display speed is uspeed scaled to 230 at full speed, plus boostSpeed; at half of
        // speedMax with no boost this reports 115.
        return CarDriveControl.me.uspeed * 230f + CarDriveControl.me.boostSpeed;
    }

    public static float GetBoostSpeed()
    {
        return CarDriveControl.me.boostSpeed;
    }
    
    public static string GetBoostSpeedString()
    {
        // Boosts within plus or minus 1 give an empty string; otherwise one decimal is shown, with
        // a plus sign for positive values, for example "+8.0 KM/H" right after startBoost.
        if (CarDriveControl.me.boostSpeed < -1f)
		{
			return CarDriveControl.me.boostSpeed.ToString("0.0") + " KM/H";
		}
		else if (CarDriveControl.me.boostSpeed > 1f)
		{
			return "+" + CarDriveControl.me.boostSpeed.ToString("0.0") + " KM/H";
		}
		else
			return string.Empty;
    }

    public static string GetDebugSpeed()
    {
        return string.Empty + CarDriveControl.me.speedOverGround;
    }


    public static float GetUSpeed()
    {
        return CarDriveControl.me.uspeed;
    }

    public static float GetSteeringAngle()
    {
        return CarDriveControl.me.steerAngle;
    }

	public void insertPlayerBeforeFinish()
	{
		// Marks the race as skipped, charges 99.99 seconds, and puts the car 30 path positions
		// before the finish, facing straight ahead, in race state.
		skippedRace = true;
		raceTime += 99.99f;
		
		pos = PathCreator.GetPos2DPos( PathCreator.finishLinePathPos -30);
		fPathPos = PathCreator.GetFPathPos(pos);
		alias2D.position = pos;
		alias2D.eulerAngles = Vector3.zero;
		
        isSuperSlomo = false; 
        state = CarDriveControl.State.race;
        CameraControl.GetInstance().setFixedDynamicCam(false);
	}

    public Ray getRabbitRay()
    {
        // Ray starting one unit above the rabbit and pointing down along its up axis, probing the
        // ground under the steering target.
        return new Ray( rabbit.position+ rabbit.up, rabbit.up*-1f);
    }

    public string getSoundState()
    {
        return soundControl.getState();
    }

    public string getGroundType()
    {
        return currentGroundType.ToString();
    }

    public static void Reset()
    {
		CarDriveControl.me.state = State.idle;
    }

    public void initAsCreator()
    {
        state = State.create;
        raceTime = 0f;
    }

    public void stopCreation()
    {
        state = State.idle;
    }
	
	// Returns the track completion ratio in the range [0;1]
	// fCompletion == 1 reached the last pathSegment
	public float getRaceProgress(){
		// Path position divided by the number of Y segments: fPathPos 150 on a 300 segment track
		// gives 0.5.
		float fCompletion = fPathPos / PathCreator.GetNumSegmentsY();
        return fCompletion;
	}

    public float getRelDistanceToStartLine()
    {
        float val = 0f;
        // Without an intro path the car counts as far from the start line.
        if(introPath == null || introPath.Count<1)
            return 1f;
        float startZ = introPath[0].z;
        float finishZ = introPath[introPath.Count-1].z;
        float playerZ = pos.z;
        // 1 at the first intro waypoint and 0 at the start line, clamped to [0,1]: with startZ 0,
        // finishZ 40 and the car at z 30 this gives 0.25.
        val = 1f - ((playerZ-startZ)/(finishZ-startZ));
        if (val<0) val = 0;
        if (val>1) val = 1;
        return val;
    }

    public Vector3 createFirstPos = Vector3.zero;
    public Vector3 createLastPos = Vector3.zero;

    /// <summary>
    /// Reads PathCreator's key path positions, so the track must already be built when this is
    /// called.
    /// </summary>
    public void init()
    {
        state = State.intro;
        pos = introTarget0;
        target = introTarget1;
        introLinePathPos = PathCreator.introLinePathPos;
        startBoxPathPos = PathCreator.startBoxPathPos;
        startLinePathPos = PathCreator.startLinePathPos;
        finishLinePathPos = PathCreator.finishLinePathPos;
        outroLinePathPos = PathCreator.outroLinePathPos;
        parkLinePathPos = PathCreator.parkLinePathPos;

        Vector3 introLinePos = PathCreator.GetPos2DPos(introLinePathPos);
        Vector3 startBoxPos = PathCreator.GetPos2DPos(startBoxPathPos);
        Vector3 startLinePos = PathCreator.GetPos2DPos(startLinePathPos);
        Vector3 finishLinePos = PathCreator.GetPos2DPos(finishLinePathPos);
        Vector3 outroLinePos = PathCreator.GetPos2DPos(outroLinePathPos);
        Vector3 parkLinePos = PathCreator.GetPos2DPos(parkLinePathPos);

        introPath.Clear();
        // Intro path: the intro line, four hand-placed offsets from it, and the start line last,
        // so finishing the path means arriving at the start line.
        introPath.Add(introLinePos);
        introPath.Add(introLinePos+new Vector3(-3,0,6));
        introPath.Add(introLinePos+new Vector3(2,0,8));
        introPath.Add(introLinePos+new Vector3(0,0,15));
        introPath.Add(introLinePos+new Vector3(-4,0,25));

        introPath.Add(startLinePos);

        outroPath.Clear();
        // Outro path: four points between 10 and 43 units past the outro line.
        outroPath.Add(outroLinePos+new Vector3(-1,0,10));
        outroPath.Add(outroLinePos+new Vector3(1,0,20));
        outroPath.Add(outroLinePos+new Vector3(-2,0,35));
        outroPath.Add(outroLinePos+new Vector3(0,0,43));


        // START LINE
        PathCreator.SetHelperTransform(rabbit, startLinePos);
        // The rabbit is moved onto each spot first because the decal calls take their placement
        // from it.
        DecalControl.PrintStartLine(rabbit);
        // Triple lines go 5 positions after the start line and 5, 10 and 15 before the finish
        // line.
        DecalControl.PrintTripleLine(startLinePathPos+5);
        DecalControl.PrintTripleLine(finishLinePathPos-10);
        DecalControl.PrintTripleLine(finishLinePathPos-15);
        DecalControl.PrintTripleLine(finishLinePathPos-5);


        // FINISH LINE
        PathCreator.SetHelperTransform(rabbit, finishLinePos);
        DecalControl.PrintFinishLine(rabbit);

        // print start numbers
        float dist = startLinePos.z - startBoxPos.z;
        // Start numbers 0 to 3 sit 2 units right of centre at quarter steps from the start box
        // toward the start line: with dist 20 they land at z offsets 0, 5, 10 and 15.
        Vector3 right = Vector3.right * 2f;
        PathCreator.SetHelperTransform(rabbit, startBoxPos + (Vector3.forward * dist / 4f) * 0 + right);
        DecalControl.PrintNum(rabbit, 0);
        PathCreator.SetHelperTransform(rabbit, startBoxPos + (Vector3.forward * dist / 4f) * 1 + right);
        DecalControl.PrintNum(rabbit, 1);
        PathCreator.SetHelperTransform(rabbit, startBoxPos + (Vector3.forward * dist / 4f) * 2 + right);
        DecalControl.PrintNum(rabbit, 2);
        PathCreator.SetHelperTransform(rabbit, startBoxPos + (Vector3.forward * dist / 4f) * 3 + right);
        DecalControl.PrintNum(rabbit, 3);

        // The car begins at the intro line with zero speed, zero race time and alias2D on the same
        // spot.
        pos = introPath[0];

        fPathPos = PathCreator.GetFPathPos(pos);
        currentSteerAngle = 0f;
        speed = 0;
        raceTime = 0f;
        alias2D.position = pos;
    }

    /// <summary>
    /// Drops a cross decal at each steeringPath waypoint, positioning the rabbit on each in turn.
    /// </summary>
    private void printSteeringPath()
    {
        for (int i=0; i < steeringPath.Count; i++)
        {
            PathCreator.SetHelperTransform(rabbit, steeringPath[i]);
            DecalControl.PrintCross(rabbit);
        }
    }

    public void startIntro () {



        state = State.intro;
        

        // Assigns the intro list itself, not a copy.
        steeringPath = introPath;

        steeringPathPos = 0;
        currentSteerAngle = 0f;
       
        // fPathPos is taken from pos before pos moves to the first waypoint; the next FixedUpdate
        // recomputes it from the new pos.
        fPathPos = PathCreator.GetFPathPos(pos);
        pos = steeringPath[0];
        alias2D.position = pos;
        alias2D.eulerAngles = Vector3.zero;

        // The intro starts rolling at speed 2 with auto speed on, auto steer off, any boost
        // cleared and both lanes centred.
        speed = 2f;
        raceTime = 0f;
        isSuperSlomo = false;
		autoSpeed = true;
        autoSteer = false;
        stopBoost();
        targetLane = 0f;
        currentLane = 0f;
	}


	public void startOutro () {

        // The outro begins in slow motion; FixedUpdate lifts it once the car is 4 path positions
        // past the finish.
        isSuperSlomo = true;
		state = State.outro;
		
		steeringPath = outroPath;

		steeringPathPos=0;

        SoundFactory.StopRecording();
	}

	public void startParking () {
		// Parking only pushes the target 30 units further ahead and leaves the park state to brake
		// the car to a stop.
		target.z += 30f;
		state = State.park;
	}

    public void stopRace()
    {
        // Adds 90 seconds here and another 99.99 in insertPlayerBeforeFinish, 189.99 in all.
        raceTime += 90f;
        insertPlayerBeforeFinish();

    }

	public void startRace(){

        // Starts the engine loop and clears pause, slow motion, race time and the skip flag so a
        // new race counts from zero.
        soundControl.playLoop();

        state = State.race;
		isPaused = false;
		isSuperSlomo = false;
		
		raceTime = 0f;
		skippedRace = false;
	}

    void Update()
    {
        // Debug keys: Space toggles pause, S toggles slow motion, R calls resetCarPartVectors2.
        if (Settings.isDebug)
        {
            if (Input.GetKeyDown(KeyCode.Space))
            {
                isPaused = !isPaused;
            }
            if (Input.GetKeyDown(KeyCode.S))
            {
                isSuperSlomo = !isSuperSlomo;
            }
            if (Input.GetKeyDown(KeyCode.R))
            {
                resetCarPartVectors2();
            }
        }
        
    }

    private void startBoost()
    {
        boostSpeed = maxBoost;
    }

    /// <summary>
    /// When boosting, the trails are handed back to the car's parent so they stop following the
    /// car.
    /// </summary>
    private void stopBoost()
    {
        boostSpeed = 0f;
        if (isBoosting && trailOne != null && trailTwo != null)
        {
            trailOne.transform.parent = transform.parent;
            trailTwo.transform.parent = transform.parent;
        }
        isBoosting = false;
    }

    private void startAntiBoost()
    {
        boostSpeed = -maxBoost;
    }



    public void steerLeft () {
        // Moves the target lane at 10 lanes per second of holding; the race state clamps it to the
        // lane limit.
        targetLane -= Time.deltaTime * 10f;
    }

    public void steerRight () {
        targetLane += Time.deltaTime * 10f;
    }

    public static bool touchSpeedStripe = false;
    

    private void touchGuardRail(float x)
    {
    }

    private void FixedUpdate()
    {
        // Inside FixedUpdate Time.deltaTime is the fixed step; slow motion runs the simulation at
        // one twentieth of it.
        float deltaTime = Time.deltaTime * (isSuperSlomo ? 0.05f : 1f);
        
        // A speed stripe resets boostSpeed to maxBoost on every step it is touched.
        if(touchSpeedStripe)
        {
            startBoost();
        }
        
        // Boost decays exponentially: at a 0.02 step it keeps 99 percent per step, and once below
        // 0.1 stopBoost zeroes it.
        boostSpeed *= 1f - (deltaTime * 0.5f);
        if(boostSpeed > 0 && carRearLeftLight != null && carRearRightLight != null)
        {
            if (trailOne != null)
            {
                trailOne.transform.position = carRearLeftLight.position;
                // Trail width follows the boost, 0.4 at the full boost of 8.
                trailOne.startWidth = (boostSpeed) * 0.05f;
            }
            if (trailTwo != null)
            {
                trailTwo.transform.position = carRearRightLight.position;
                trailTwo.startWidth = (boostSpeed) * 0.05f;
            }
        }

        if(boostSpeed < 0.1f)
            stopBoost();

        // Pause freezes time only in the race state; other states keep moving.
        if (isPaused && state == State.race)
            deltaTime = 0;

        if (Settings.isDebug)
        {
            if (Input.GetKeyDown(KeyCode.J))
                insertPlayerBeforeFinish();
            if (Input.GetKeyDown(KeyCode.I))
                startIntro();
            if (Input.GetKeyDown(KeyCode.B))
                startBoost();
            if (Input.GetKeyDown(KeyCode.X))
            {
                DecalControl.PrintDebug(rabbit);
            }
            if (Input.GetKeyDown(KeyCode.Y))
            {
                DecalControl.PrintDebug(this.transform);
            }
        }

        steerUVal = Input.acceleration.x*10f + Input.GetAxis("Horizontal");

        

		// CREATE
		if(state == State.create)
		{
			// The create and idle states return before any movement, so neither the car nor its
			// wheels are updated.
			soundControl.idle();
			return;
		}
		// IDLE
        else if (state == State.idle)
        {
			soundControl.idle();
			return;
        }

        // INTRO
        else if (state == State.intro)
        {
            soundControl.accelerate();
            
            // target keeps the last waypoint once the index runs past the end.
            if ( steeringPathPos < steeringPath.Count)
                target = steeringPath[ steeringPathPos];

            float dist = Vector3.Distance(pos, target);

            // Auto acceleration up to 25; the race cap speedMax is not applied in this state.
            if (speed < 25f)
                speed += acc * deltaTime;

            if (dist < 4f)
            {
                steeringPathPos++;
            }

            // Cameras switch as the car nears the start line: the front camera from halfway and
            // the race camera in the last fifth.
            if (getRelDistanceToStartLine()<0.2f)
            {
                CameraControl.GetInstance().showRaceCam();
            }
            else if (getRelDistanceToStartLine()<0.5f)
            {
                CameraControl.GetInstance().showFrontCam();
            }

            // Once every waypoint is reached the engine is told the intro is over; this repeats
            // every step until the state changes.
            if (steeringPathPos >= steeringPath.Count)
                Engine.OnIntroFinished();
        }

        // ROLL
		else if( state == State.roll)
		{
			soundControl.roll();
			// Rolling only lets speed decay, by 0.6 of itself per second.
			speed *= 1f-(deltaTime * 0.6f);
		}

        // RACE
        else if (state == State.race )
        {
			carFlareControl.setBrakeLights(false);
			raceTime+=  deltaTime;


            // Speed input in priority order: the debug up arrow accelerates, the down arrow or the
            // anti speed stripe brakes hard, autoSpeed accelerates, otherwise the car coasts down
            // slowly.
            if ( Input.GetKey(KeyCode.UpArrow) && Settings.isDebug)
            {
                soundControl.accelerate();
                speed += acc * deltaTime;
			}
            else if (Input.GetKey(KeyCode.DownArrow)|| touchAntiSpeedStripe )
            {
				carFlareControl.setBrakeLights(true);
                soundControl.squeakM(true);
                soundControl.deaccelerate();
                speed *= 1f - (deltaTime * 2.5f);
            }
			else if(autoSpeed)
			{
                speed += acc * deltaTime;
                soundControl.accelerate();
			}
			else
			{
                soundControl.deaccelerate();
                speed *= 1f-(deltaTime * 0.2f);
			}

            if (isPaused)
            {
                soundControl.idle();
            }

            // speed is capped at speedMax, so uspeed stays at most 1 from here on.
            if (speed > speedMax)
			{
                speed = speedMax;
			}
			
			// Lane mode steps one whole lane per key press; other modes steer continuously with
			// the horizontal axis.
			if( steerMode == SteerMode.lane)
			{
	            if (Input.GetKeyDown(KeyCode.LeftArrow))
	            {
	                targetLane--;
	            }
	            if (Input.GetKeyDown(KeyCode.RightArrow))
	            {
	                targetLane++;
	            }
		    } else {
		        targetLane += Input.GetAxis("Horizontal") * deltaTime * 10f;
		    }

		    // Device tilt adds on top of keys in every steer mode.
		    targetLane += Input.acceleration.x*80f * deltaTime;

		    curveVal = PathCreator.GetCurveVal(fPathPos);
		    // In demo or auto steer the curve value moves the lane the opposite way at a low rate,
		    // plus Perlin noise; a human driver instead gets the curve added, scaled by speed.
		    if(Engine.engineMode == Engine.EngineMode.DEMO || autoSteer)
            {
                targetLane -= (PathCreator.GetCurveVal(fPathPos) * deltaTime * 0.5f) + perlin.Noise(Time.realtimeSinceStartup);
            } else {
			    targetLane += PathCreator.GetCurveVal(fPathPos) * deltaTime * 2.5f * uspeed;
		    }
			
			// Lanes are clamped to plus or minus 4, or 3 in demo, which keeps target.x within 12
			// or 9 units of the centre before the border clamp.
			int maxLane = 4;
			if(Engine.engineMode == Engine.EngineMode.DEMO)
				maxLane = 3;
				
			if( targetLane < -maxLane)
				targetLane = -maxLane;
			if( targetLane > maxLane)
				targetLane = maxLane;
		
			if( currentLane < -maxLane)
				currentLane = -maxLane;
			if( currentLane > maxLane)
				currentLane = maxLane;
            currentLane += (targetLane - currentLane) / (1f - deltaTime*2f);

			target.x = currentLane * 3f;
			target.z =  pos.z + 2f + 0.5f * speed;
			target.z =  pos.z + 15f + 0.9f * speed;
			// The final target.z sets the look-ahead to 10 units plus 0.8 per speed unit: at speed
			// 20 the target is 26 units ahead.
			target.z =  pos.z + 10f + 0.8f * speed;


			// Borders are sampled at the target's path position and reduced by half the car width,
			// 1.4 by default, before target.x is clamped between them.
			float pathBorderLeft = PathCreator.GetBorderLeft( PathCreator.GetFPathPos(target)) - (carWidth/2f);
			float pathBorderRight = PathCreator.GetBorderRight(PathCreator.GetFPathPos(target)) - (carWidth/2f) ;

            target.x = Mathf.Max(target.x, -pathBorderLeft);
            target.x = Mathf.Min(target.x, pathBorderRight);

			// Within 20 path positions of the finish the camera is fixed and speed and steering go
			// automatic.
			if(pos.z > PathCreator.GetPos2DPos(PathCreator.finishLinePathPos-20).z)
			{
				CameraControl.GetInstance().setFixedDynamicCam(true);
				autoSpeed = true;
				autoSteer = true;
			}
			
			// determine lap progress
            if ( fPathPos  > finishLinePathPos)
            {
                // Fires on every race step past the finish line until the engine changes the
                // state.
                Engine.OnRaceFinished();
            }
		}		
		// OUTRO
		else if( state == State.outro)
		{
            // Outro braking stops at speed 5, leaving the car rolling toward the outro waypoints.
            if (speed > 5)
                speed *= 1f - (deltaTime * 0.5f);

            soundControl.idle();
            
            // target is read before the bounds check, so steeringPathPos must still be inside the
            // list here; it only passes the end in the same step that starts parking and leaves
            // this state.
            target = steeringPath[steeringPathPos];
            if (steeringPathPos < steeringPath.Count && Vector3.Distance(pos, steeringPath[steeringPathPos]) < 4f)
            {
                steeringPathPos++;
            }

			if(fPathPos > finishLinePathPos + 4)
				isSuperSlomo = false;
			
            if (steeringPathPos >= steeringPath.Count)
            {
                // After the last outro waypoint the engine is told and parking starts.
                Engine.OnOutroFinished();
                startParking();
            }
		}
		else if( state == State.park)
		{
            // Parking decays speed by 0.7 of itself per second and snaps it to zero under 0.1.
            speed *= 1f - (deltaTime * 0.7f);
            soundControl.deaccelerate();
			if(speed<0.1f)
			{
				speed = 0f;
                soundControl.idle();
			}
		} 
		else if (state == State.idle)
		{
            speed *= 1f - (deltaTime * 1.5f);
            soundControl.deaccelerate();
			if(speed<0.1f)
			{
				speed = 0f;
                soundControl.idle();
			}

		}

		
		// uspeed is refreshed here from whatever speed the state left.
		uspeed = speed / speedMax;


        Quaternion lookAtTarget = Quaternion.LookRotation(target - pos);

        // The sign of the cross product's y tells which side of alias2D's heading the target lies
        // on, turning the unsigned angle into a signed steering angle.
        int sign = Vector3.Cross(target - pos, alias2D.forward).y < 0f ? -1 : 1;
        idealFacingAngle = lookAtTarget.eulerAngles.y;
        targetSteerAngle = Quaternion.Angle(alias2D.rotation, lookAtTarget) * -sign;
        currentSteerAngle = alias2D.eulerAngles.y;


        // steerAngle follows targetSteerAngle at 100 times (0.5 plus uspeed) degrees per second
        // and snaps when within 1 degree: at uspeed 0.5 and a 0.02 step it moves 2 degrees per
        // step; it is then clamped to plus or minus steerMax.
        if (Mathf.Abs(targetSteerAngle - steerAngle) < 1)
            steerAngle = targetSteerAngle;
        else if (steerAngle < targetSteerAngle)
            steerAngle += deltaTime * 100f * (0.5f + uspeed);
        else if (steerAngle > targetSteerAngle )
            steerAngle -= deltaTime * 100f * (0.5f + uspeed);

        if (steerAngle > steerMax)
            steerAngle = steerMax;
        if (steerAngle < -steerMax)
			steerAngle = -steerMax;


        float sa = steerAngle; 
		if(sa > steerMax)
			sa = steerMax;
		if(sa < -steerMax)
			sa = -steerMax;

		float clampedSteerAngle = sa;
		
		float stepsPerMinute = 180;
		float animationSpeed = stepsPerMinute;
		
		// Wheel spin accumulates 180 degrees per speed unit per second: speed 20 over a 0.02 step
		// adds 72 degrees.
		wheelRotation += animationSpeed * speed * deltaTime;
		
		float targetRotation = clampedSteerAngle;
		// 90 degrees minus the steer angle, in radians, so the tangent below is the cotangent of
		// the steer angle.
		float clampedRotation = (90f*Mathf.PI)/180f - (Mathf.Deg2Rad * targetRotation);


			float wheelBase =  Vector3.Distance(wheelFR.position, wheelRR.position);
			
			// Turning radius from wheel base and steer angle: a wheel base of 2.5 at 30 degrees
			// gives 2.5 times 1.732, about 4.33, before one unit is added toward the steering
			// side.
			float curveRadius = wheelBase * Mathf.Tan(clampedRotation);
			
			
			// speedOverGround is the forward distance PathCreator reports at pos; its inverse
			// square scales every move, so a value of 2 gives a factor of 0.25.
			speedOverGround = PathCreator.GetForwardDistance(pos);

		    float worldScale = 1.0f/(speedOverGround);
		    worldScale *= worldScale;
		    curveRadius += (sa > 0f ? 1 : -1);
		
			// Steer angles above 0.1 degrees swing the pose around a circle; smaller ones move it
			// straight ahead.
			if(Mathf.Abs( sa)>0.1f)
			{
		        float circumference = 6.2831855f * curveRadius;
		        // Degrees to turn this step: the scaled distance covered divided by the circle's
		        // circumference, times 360.
		        float circleAngle = 360f / circumference * (speed + boostSpeed) * worldScale * deltaTime;
		
		        float speedFactor = 1.0f;
		        
				speedFactor = -1;
				
				uspeed = speed/speedMax;
				speedFactor = (uspeed - 0.5f) * 4f;
				
				speedFactor = -2f;
		
		        // The five moves rotate alias2D about a pivot curveRadius to its right and 2 units
		        // behind it, then undo the offsets in the rotated frame, which turns the heading
		        // and carries the car along the arc.
		        alias2D.Translate(Vector3.forward * speedFactor);
		        alias2D.Translate(Vector3.right * curveRadius);
		        alias2D.Rotate(Vector3.up * circleAngle);
		        alias2D.Translate(Vector3.right * -curveRadius);
		        alias2D.Translate(Vector3.forward * -speedFactor);

			} else { 
			    alias2D.Translate(Vector3.forward * speed * worldScale * deltaTime);
			}
            
            // pos and currentSteerAngle are both read back from the moved pose.
            pos = alias2D.position;
            currentSteerAngle = alias2D.eulerAngles.y;
			
			float borderLeft = PathCreator.GetBorderLeft( fPathPos) - (carWidth/2f);
			float borderRight =  PathCreator.GetBorderRight( fPathPos) - (carWidth/2f) ;

            // Ground checks run only outside demo mode: beyond 10.5 from centre is the guard rail,
            // beyond 8 the side stripe, and within half a unit of a border slows the car on road;
            // each drags speed and lights the brake lights.
            if (Engine.engineMode != Engine.EngineMode.DEMO) {
                if (soundControl != null)
                    soundControl.squeakM(Mathf.Abs(pos.x) > 10.5f);
                if (Mathf.Abs(pos.x) > 10.5f )
				{		
					newGroundType = GroundType.guardRail;
					speed *= 1f - (deltaTime * 0.8f);
					carFlareControl.setBrakeLights(true);
					
					touchGuardRail(pos.x);
				} 
				else if (Mathf.Abs(pos.x) > 8f ) 
				{
					newGroundType = GroundType.sideStripe;
		    		speed *= 1f-(deltaTime * 0.2f);
		    		carFlareControl.setBrakeLights(true);
				} 
				else if (pos.x >= borderRight-.5f || pos.x <= -borderLeft+.5f) 
				{
					newGroundType = GroundType.road;
					if(soundControl!=null)
						soundControl.deaccelerate();
		    		speed *= 1f - (deltaTime * 0.4f );
					carFlareControl.setBrakeLights(true);
				} 
				else 
				{
					newGroundType = GroundType.road;
				}
				
				// Vibration fires only on the step the car moves from road onto the side stripe.
				if( currentGroundType!=newGroundType && currentGroundType == GroundType.road && newGroundType == GroundType.sideStripe)
				{
					vibrate();
				}
				
				currentGroundType = newGroundType;
				
			}
        
            
			// Only pos is clamped to the borders; alias2D keeps its position, and pos is read from
			// it again next step.
			if (pos.x <= -borderLeft) {
					pos.x = -borderLeft;
			} else if (pos.x >= borderRight) {					
				pos.x = borderRight;
			}


		float deltaAmp = 1f;
		
		// The car transform goes to pos, the rabbit and its alias to the target, and the spy to
		// the fresh path position.
		PathCreator.SetHelperTransform( transform, pos );
		PathCreator.SetHelperTransform( rabbit, target );

        if (rabbitAlias != null)
        {
            PathCreator.SetHelperTransform(rabbitAlias, target);
        }

		fPathPos = PathCreator.GetFPathPos(pos);
        PathCreator.SetHelperTransform(spy, fPathPos);


        driftAngle = sa * 0.2f * uspeed * 0;
        // Rotate applies alias2D's Euler angles relative to the transform's current rotation.
        transform.Rotate(alias2D.eulerAngles);
        
        // rotate Wheels
		wheelFL.rotation = transform.rotation;
		wheelFR.rotation = transform.rotation;
		wheelRL.rotation = transform.rotation;
		wheelRR.rotation = transform.rotation;
		
		
        wheelFLRoll.rotation = transform.rotation;
        wheelFRRoll.rotation = transform.rotation;
        wheelRLRoll.rotation = transform.rotation;
        wheelRRRoll.rotation = transform.rotation;

		// Wheels are reset to the car pose and then moved by their stored offsets in the car's
		// local space.
		wheelFL.position = transform.position;
		wheelFR.position = transform.position;
		wheelRL.position = transform.position;
		wheelRR.position = transform.position;
		
		wheelFL.Translate(wheelFLpos * deltaAmp);
		wheelFR.Translate(wheelFRpos * deltaAmp);
		wheelRL.Translate(wheelRLpos * deltaAmp);
		wheelRR.Translate(wheelRRpos * deltaAmp);
        

		
        // carBody is placed on the car transform before the raycasts, so the dampers, its
        // children, cast from the current pose.
        carBody.position = transform.position;
        carBody.rotation = transform.rotation;

		float wheelDist = 0.25f;
		float maxDist = 1f;
		// Rays start 1 unit above each damper and count hits within 3.5 units; a hit puts the
		// wheel 0.25 above the ground and sets the spring's target to the hit distance minus 1,
		// while a miss leaves the wheel at its offset position.
		float dampDist = maxDist +(wheelDist * 6f) ;


		// Right Wheel Suspension ( RR )
		RaycastHit hit;
		bool rrHit = false;
		bool rlHit = false;
		bool frHit = false;
		bool flHit = false;
		
		if (Physics.Raycast( wheelRRDamper.position + transform.up * maxDist,  -transform.up, out hit) && hit.distance < (maxDist+dampDist) ) {
			rrHit = true;
				wheelRR.position = hit.point + transform.up*wheelDist;
				spring.targetDampRR = hit.distance - maxDist;
		}
		
		// Left Wheel Suspension ( RL )
		if (Physics.Raycast( wheelRLDamper.position + transform.up * maxDist,  -transform.up, out hit) && hit.distance < (maxDist+dampDist) ) {
			rlHit = true;
				wheelRL.position = hit.point + transform.up*wheelDist;
				spring.targetDampRL = hit.distance - maxDist;
		}
		
		// Right Wheel Suspension ( FR )
		if (Physics.Raycast( wheelFRDamper.position + transform.up * maxDist,  -transform.up, out hit) && hit.distance < (maxDist+dampDist) ) {
			frHit = true;
				wheelFR.position = hit.point + transform.up*wheelDist;
				spring.targetDampFR = hit.distance - maxDist;
		}
		
		// Left Wheel Suspension ( FL )
		if (Physics.Raycast( wheelFLDamper.position + transform.up * maxDist,  -transform.up, out hit) && hit.distance < (maxDist+dampDist) ) {
			flHit = true;
				wheelFL.position = hit.point + transform.up*wheelDist;
				spring.targetDampFL = hit.distance - maxDist;
		}


        //add SwingAroundAxis force that counters unstability (positive force if car turns left)
        float angleStrength = 0.3f;
        float swingAroundAxis = ((targetSteerAngle - currentSteerAngle) * 0.01f) * 0f;
        spring.targetDampFL += swingAroundAxis * angleStrength;
        spring.targetDampRL += swingAroundAxis * angleStrength;
        spring.targetDampFR += swingAroundAxis * -angleStrength;
        spring.targetDampRR += swingAroundAxis * -angleStrength;

        // The body centres on the average of the four wheel positions.
        Vector3 middle = (wheelRR.position + wheelRL.position + wheelFR.position + wheelFL.position) / 4f;

        carBody.position = middle;

        float a = spring.getDampFL()*0f;
        float b = spring.getDampFR()*0f;
        float c = spring.getDampRL()*0f;
        float d = spring.getDampRR()*0f;

        // With a to d all zero, s and t are the two wheel diagonals, so their cross product is
        // normal to the plane of the wheels.
        Vector3 s = wheelFL.position + wheelFL.up*a - (wheelRR.position+wheelRR.up*d);
        Vector3 t = wheelFR.position + wheelFR.up*b - (wheelRL.position+wheelRL.up*c);
        Vector3 bodyUp = Vector3.Cross(s, t);

        Vector3 forward = transform.forward;
        // Forward runs from the rear left wheel to the front left wheel.
        forward = (((wheelFL.position - wheelRL.position).normalized));

        Quaternion bodyRotation = Quaternion.LookRotation(forward, bodyUp);

        float tiltStrength = 0.2f;
        // A slerp of 0.2 per step eases the body toward the ground tilt instead of snapping to it.
        carBody.rotation = Quaternion.Slerp(carBody.rotation, bodyRotation, tiltStrength);

		// Wheels take the body's orientation before steering and spin are added.
		wheelFL.rotation = carBody.rotation;
		wheelFR.rotation = carBody.rotation;
		wheelRL.rotation = carBody.rotation;
		wheelRR.rotation = carBody.rotation;
		
		wheelFLRoll.rotation = carBody.rotation;
        wheelFRRoll.rotation = carBody.rotation;
        wheelRLRoll.rotation = carBody.rotation;
        wheelRRRoll.rotation = carBody.rotation;
                
        // Right-side wheels get an extra half turn about up, and their spin below uses
        // Vector3.left where the left side uses Vector3.right.
        wheelFR.Rotate(Vector3.up*180);
        wheelRR.Rotate(Vector3.up*180);

        // Only the front wheels take the steer angle.
        wheelFR.Rotate(Vector3.up * (clampedSteerAngle-driftAngle*0.5f));
        wheelFL.Rotate(Vector3.up * (clampedSteerAngle-driftAngle*0.5f));
        
        
        wheelFLRoll.Rotate(Vector3.right * wheelRotation);
        wheelRLRoll.Rotate(Vector3.right * wheelRotation);
        wheelFRRoll.Rotate(Vector3.left * wheelRotation);
        wheelRRRoll.Rotate(Vector3.left * wheelRotation);

        carBody.Translate(carBodyOffset);
        
	}

    void vibrate() {
    }

    private void OnDrawGizmos()
    {
    }
}
