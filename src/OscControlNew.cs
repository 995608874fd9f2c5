/*
 * Drives a tracked 3D cursor point and two rigidbody "rabbits" from OSC input, or from the mouse
 * when Settings.useOSCKinect is off. FixedUpdate drains every OSC server's packet queue, parses
 * hand position, steering, click and create commands, then moves this transform toward the scaled
 * hand position. The "Kinect area" is z < 0, with enter and leave debounced over several fixed
 * steps before static events fire. A child OscCursor, created in Awake, reads the range flag each
 * OnGUI and draws the on-screen cross. Static getters expose the single instance stored in `me`.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityOSC;

public class OscControlNew : MonoBehaviour {
    /// <summary>
    /// Fraction of the remaining distance covered per fixed step when smoothing toward the OSC
    /// position; 0.5 halves the gap each step.
    /// </summary>
    public float lerp = 0.5f;
    /// <summary>
    /// Multiplier from the normalized hand values to world units. It also sets the half-size of the
    /// debug cube drawn in OnDrawGizmos.
    /// </summary>
    public int kinectScale = 1000;
    private Dictionary<string, ServerLog> servers;
    public TrailRenderer trailRedRef;
    public TrailRenderer trailWhiteRef;
    private Spring spring = new Spring();
    public static event System.Action OnEnterKinectAreaEvent;
    public static event System.Action OnLeaveKinectAreaEvent;
    OscCursor oscCursor;

    public bool useOSC = true;

    private Vector3 lastPosition = Vector3.zero;
    private Quaternion lastRotation = Quaternion.Euler(Vector3.zero);

    /// <summary>
    /// Set in Awake. Every static getter dereferences it, so calling one before this object has
    /// awoken throws a NullReferenceException.
    /// </summary>
    private static OscControlNew me;

    private Perlin perlin;
    public Transform rabbitOne;
    public Transform rabbitTwo;
    public float valx;
    public float valy;
    public float valz;
    bool drawGizmos = true;

    /// <summary>
    /// Consecutive fixed-step counters used to debounce entering and leaving the z &lt; 0 area
    /// against the two timeouts below.
    /// </summary>
    int inCount;
    int outCount;
    int inCountTimeout = 15;
    int outCountTimeout = 15;
    public float rabbitDepthForce = 200;
    public bool isInKinectRange;

    bool wasInKinectRange;
    public float steerx;
    public float steery;
    public float steerz;
    /// <summary>
    /// Creates the cursor as a child, so OscCursor can read this object's position through
    /// transform.parent.
    /// </summary>
    void Awake() {
        me = this;
        perlin = new Perlin();
        GameObject go = new GameObject("_OscCursor");
        oscCursor = go.AddComponent(typeof(OscCursor)) as OscCursor;
        oscCursor.transform.parent = transform;
    }

    public static OscControlNew GetInstance() {
        return me;
    }

    void Start() {
        OSCHandler.Instance.Init();
        servers = new Dictionary<string, ServerLog>();
    }
    /// <summary>
    /// The range flag is copied into the cursor before it draws, keeping the cursor's look in step
    /// with the debounced state.
    /// </summary>
    void OnGUI() {
        oscCursor.isInKinectRange = isInKinectRange;
        oscCursor.onGUICustomized();
    }

    private void OnDrawGizmos() {
        if (!Settings.drawDebugStuff) return;
        if (!drawGizmos) return;
        Color c = Color.white;
        c.a = 0.5f;

        // With the default scale of 1000, bounce and every step are 500. Each loop then visits
        // -500, 0 and 500, which draws a 3×3×3 lattice of 27 rays.
        int bounce = kinectScale / 2;
        int resX = kinectScale / 2;
        int resY = kinectScale / 2;
        int resZ = kinectScale / 2;

        for (int i = -bounce; i <= bounce; i += resX) {
            for (int j = -bounce; j <= bounce; j += resY) {
                for (int k = -bounce; k <= bounce; k += resZ) {
                    Debug.DrawRay(new Vector3(i, j, k), Vector3.up, c);
                }
            }
        }


        Vector3 p = transform.position;
        // Cyan marks a position inside the z < 0 area and magenta one outside it. These lines
        // project the current position onto the cube's back and side faces.
        Color col = p.z < 0 ? Color.cyan : Color.magenta;

        Debug.DrawLine(new Vector3(-bounce, p.y, bounce), new Vector3(bounce, p.y, bounce), col); //x
        Debug.DrawLine(new Vector3(p.x, -bounce, bounce), new Vector3(p.x, bounce, bounce), col); //y
        Debug.DrawLine(new Vector3(-bounce, p.y, bounce), new Vector3(-bounce, p.y, p.z), col);   //z
        Debug.DrawLine(new Vector3(-bounce, -bounce, p.z), new Vector3(-bounce, bounce, p.z), col);   //z

        Debug.DrawLine(Vector3.forward * resZ, Vector3.back * resZ, c);    //depth
        Debug.DrawLine(Vector3.left * resX, Vector3.right * resX, c);      //x
        Debug.DrawLine(Vector3.up * resY, Vector3.down * resY, c);         //y

        // The remaining lines trace the edges of the ±bounce cube.
        Debug.DrawLine(new Vector3(-bounce, -bounce, -bounce), new Vector3(bounce, -bounce, -bounce)
            );
        Debug.DrawLine(new Vector3(-bounce, -bounce, -bounce), new Vector3(-bounce, bounce, -bounce)
            );
        Debug.DrawLine(new Vector3(-bounce, -bounce, -bounce), new Vector3(-bounce, -bounce, bounce)
            );
        Debug.DrawLine(new Vector3(-bounce, -bounce, bounce), new Vector3(bounce, -bounce, bounce)
            );

        Debug.DrawLine(new Vector3(-bounce, bounce, bounce), new Vector3(-bounce, -bounce, bounce)
            );

        Debug.DrawLine(new Vector3(bounce, -bounce, bounce), new Vector3(bounce, -bounce, -bounce)
            );
        Debug.DrawLine(new Vector3(-bounce, bounce, -bounce), new Vector3(bounce, bounce, -bounce)
            );

        Debug.DrawLine(new Vector3(-bounce, bounce, -bounce), new Vector3(-bounce, bounce, bounce)
            );

        Debug.DrawLine(new Vector3(bounce, bounce, -bounce), new Vector3(bounce, -bounce, -bounce)
            );

        Debug.DrawLine(new Vector3(bounce, bounce, bounce), new Vector3(-bounce, bounce, bounce)
            );

        Debug.DrawLine(new Vector3(bounce, bounce, bounce), new Vector3(bounce, -bounce, bounce)
            );
        Debug.DrawLine(new Vector3(bounce, bounce, bounce), new Vector3(bounce, bounce, -bounce)
            );
    }

    public static float GetKinectScale() {
        return me.kinectScale;
    }

    public static TrailRenderer GetTrailRedRef() {
        return me.trailRedRef;
    }

    public static TrailRenderer GetTrailWhiteRef() {
        return me.trailWhiteRef;
    }

    private void FixedUpdate() {
        // Gizmos are shown only while the VCreate instance is active. When there is no instance,
        // the last value is kept.
        if (VCreate.GetInstance() != null) {
            drawGizmos = VCreate.GetInstance().isActive;
        }
        // The two rabbits are pushed in opposite depth directions with equal force on every
        // physics step.
        rabbitOne.rigidbody.AddForce(Vector3.forward * rabbitDepthForce);
        rabbitTwo.rigidbody.AddForce(Vector3.back * rabbitDepthForce);

        Vector3 pos = transform.position;
        bool inKinect = pos.z < 0;
        bool outKinect = pos.z >= 0;

        // The flag is set only after inCountTimeout consecutive steps with z < 0. With 15, the
        // enter event fires on the 15th such step, and any step back at z >= 0 while still out of
        // range resets both counters.
        if (inKinect && !isInKinectRange) {
            inCount++;
            if (inCount >= inCountTimeout) {
                isInKinectRange = true;
                inCount = 0;
                if (OnEnterKinectAreaEvent != null) OnEnterKinectAreaEvent();
            }

        } else if (inKinect && isInKinectRange) {
            // Being inside while in range clears the leave counter, so only an unbroken run of
            // outside steps can trigger the leave event.
            outCount = 0;
        } else if (outKinect && isInKinectRange) {
            outCount++;
            if (outCount >= outCountTimeout) {
                isInKinectRange = false;
                outCount = 0;
                if (OnLeaveKinectAreaEvent != null) OnLeaveKinectAreaEvent();
            }
        } else {
            inCount = outCount = 0;
        }


        // Mouse fallback. x and y map the screen to -1..1, and z ends up a small random positive
        // value that LeftShift negates to enter the z < 0 area. Position is set directly at 1.5×
        // scale, so a mouse at the right edge gives x ≈ 1500 with scale 1000. The early return
        // skips smoothing and uPositionVector.
        if (!Settings.useOSCKinect) {
            float time = Time.timeSinceLevelLoad;
            lastPosition = transform.position;

            valx = ((Input.mousePosition.x / Screen.width - 0.5f) * 2f);
            valy = ((Input.mousePosition.y / Screen.height - 0.5f) * 2f);
            valz = (perlin.Noise(time * 0.9f) + 1f) * 0.5f;
	
            valx += UnityEngine.Random.Range(0.0f,0.02f);
            valy += UnityEngine.Random.Range(0.0f,0.02f);
            valz = UnityEngine.Random.Range(0.025f,0.056f);
            if ( Input.GetKey(KeyCode.LeftShift)) {
                valz *= -1;
            }

            float s = kinectScale * 1.5f;
            Vector3 v = new Vector3(valx * s, valy * s, valz * s);

            transform.position = v;
            return;
        }

        servers = OSCHandler.Instance.Servers;
        lastPosition = transform.position;
        int clickedButton = -1;
        int clickedTrack = -1;
        // Every queued packet from every server is consumed this step. For clicks, only the last
        // value seen survives and is dispatched once after the loop.
        foreach (KeyValuePair<string, ServerLog> item in servers) {
            OSCPacket packet = null;

            while ((packet = item.Value.server.getNextPacket()) != null) {
                string address = packet.Address;

                int intArg;
                if (address == "RemoteBtnClick" && TryGetInt(packet, 0, out intArg)) clickedButton = intArg;
                if (address == "RemoteTrackClick" && TryGetInt(packet, 0, out intArg)) clickedTrack = intArg;
                if (address == "CreateCommand") {
                    int cmdID;
                    // A create command needs an int id at index 0 and a non-null second argument,
                    // which is passed on as a string.
                    if (TryGetInt(packet, 0, out cmdID) && packet.Data.Count > 1 && packet.Data[1] != null) {
                        string cmdStr = packet.Data[1].ToString();
                        VCreate.ExecNetworkCommand(cmdID, cmdStr);
                    }
                }

                if (address == "RaceCommand") {
                    int raceToId;
                    if (TryGetInt(packet, 0, out raceToId) && packet.Data.Count > 1 && packet.Data[1] != null) {
                        string raceCmdStr = packet.Data[1].ToString();
                    }
                }

                if (address == "kinectHand") {
                    float hx, hy, hz;
                    // The hand position is replaced only when all three floats parse. A partial or
                    // malformed packet leaves the previous values in place.
                    if (TryGetFloat(packet, 0, out hx) && TryGetFloat(packet, 1, out hy) && TryGetFloat(packet, 2, out hz)) {
                        valx = hx;
                        valy = hy;
                        valz = hz;
                    }
                }

                if (address == "vsteer") {
                    float sx, sy, sz;
                    if (TryGetFloat(packet, 0, out sx) && TryGetFloat(packet, 1, out sy) && TryGetFloat(packet, 2, out sz)) {
                        steerx = sx;
                        steery = sy;
                        steerz = sz;
                    }
                }
            }
        }

        // -1 means no click arrived this step, so the navigation handlers run at most once per
        // step.
        if (clickedButton > -1) NaviControl.OnNaviRemoteClick(clickedButton);
        if (clickedTrack > -1) NaviControl.OnTrackRemoteClick(clickedTrack);

        lastPosition = transform.position;

        // A zero sum, such as before any hand data or from values that cancel out like (0.5, -0.5,
        // 0), switches to mouse x/y and Perlin noise for z.
        if (valx + valy + valz == 0.0) {
            valx = ((Input.mousePosition.x / Screen.width - 0.5f) * 2f);
            valy = ((Input.mousePosition.y / Screen.height - 0.5f) * 2f);
            valz = (perlin.Noise(Time.realtimeSinceStartup * 0.2f)) * 2f;
        }

        int scale = kinectScale;

        Vector3 newPos = new Vector3(valx * scale, valy * scale, valz * scale);


        // Eases toward the target and snaps once within 1 unit. From x = 0 toward 100 with lerp
        // 0.5, the path is 50, 75, 87.5… until the gap drops below 1.
        transform.position = Vector3.Lerp(lastPosition, newPos, lerp);
        if (Vector3.Distance(newPos, transform.position) < 1) {
            transform.position = newPos;
        }

        // Skipped when the two positions coincide, because LookRotation needs a non-zero
        // direction.
        if (lastPosition != newPos) {
            lastRotation = Quaternion.LookRotation(lastPosition - newPos, Vector3.up);
        }

        // Keeps the unscaled normalized values so other code can read them through GetUPosition.
        uPositionVector.x = valx;
        uPositionVector.y = valy;
        uPositionVector.z = valz;
    }

    /// <summary>
    /// Parses the argument's string form, so both numeric and string payloads are accepted. On a
    /// missing or unparsable argument it returns false with value 0.
    /// </summary>
    private static bool TryGetInt(OSCPacket packet, int index, out int value) {
        value = 0;
        return packet.Data != null && index < packet.Data.Count && packet.Data[index] != null
            && int.TryParse(packet.Data[index].ToString(), out value);
    }

    /// <summary>
    /// Also rejects NaN and infinity, so such values never reach the hand position or
    /// transform.position.
    /// </summary>
    private static bool TryGetFloat(OSCPacket packet, int index, out float value) {
        value = 0f;
        return packet.Data != null && index < packet.Data.Count && packet.Data[index] != null
            && float.TryParse(packet.Data[index].ToString(), out value)
            && !float.IsNaN(value) && !float.IsInfinity(value);
    }

    /// <summary>
    /// Same computation as GetQuaternion: the orientation of the first rabbit.
    /// </summary>
    public static Quaternion GetAttitude() {
        return Quaternion.LookRotation(me.rabbitOne.forward, me.rabbitOne.up);
    }

    public static Vector3 GetPosition() {
        return me.transform.position;
    }
    public Vector3 uPositionVector = Vector3.zero;

    public static Vector3 GetUPosition() {
        return me.uPositionVector;
    }

    public static Vector3 GetRabbitOnePosition() {
        return me.rabbitOne.position;
    }

    public static Vector3 GetRabbitTwoPosition() {
        return me.rabbitTwo.position;
    }

    public static Quaternion GetQuaternion() {
        return Quaternion.LookRotation(me.rabbitOne.forward, me.rabbitOne.up);
    }

    public static float GetSteerX() {
        return me.steerx;
    }

}
