/*
 * Auto-plays a camera and a car along a path from PathCreator. ResetCam switches the mode to
 * "play". Each Update then advances a fractional path index, places the camera source behind and
 * the camera target ahead of that index, and offsets both with Perlin noise. After reaching the
 * end of the path, the mode becomes "load" and stays there until ResetCam runs again. noiseTimer
 * doubles as the elapsed play time reported in milliseconds or as mm:ss:hh.
 */
using UnityEngine;

public class SimpleAutoPlay : MonoBehaviour
{
    public float speed = 3.21f;
    public float camHeight = 2.5f;
    public Vector3 camSourceOff = Vector3.up * 0.2f;
    public Vector3 camTargetOff = Vector3.up * 0.3f;

    public int pathCNT;
    public float fpathCNT;

    public Transform camSource;
    public Transform camTarget;
    public Transform carRef;
    public Transform carLightRef;

    string mode = "idle";

    /// <summary>
    /// Set in Awake. ResetCam does nothing until it is set.
    /// </summary>
    static SimpleAutoPlay me;
    Perlin perlin;
    float noiseTimer;

    public float curveVal;

    public AudioSource squealer;

    public float playerScale = 0.16f;


    // Use this for initialization
    void Awake()
    {
        perlin = new Perlin();
        me = this;
    }

    void Start()
    {
        // Helper transforms are parented to this object and positioned on the path each frame.
        GameObject s = new GameObject("camSource");
        s.transform.parent = transform;

        GameObject t = new GameObject("camTarget");
        t.transform.parent = transform;

        camSource = s.transform;
        camTarget = t.transform;
    }

    void onPathCreated()
    {
        ResetCam();
    }


    public void ResetCam()
    {
        if(me == null) return;
        me.noiseTimer = 0;
        me.fpathCNT = 1;
        me.pathCNT = 1;
        // Sets mode on this instance but resets the counters on `me`.
        mode = "play";
    }

    // Update is called once per frame
    void Update()
    {
        if (mode != "play") return;

        if (Input.GetKeyUp(KeyCode.UpArrow)) speed++;
        if (Input.GetKeyUp(KeyCode.DownArrow)) speed--;

        // The timer only advances while speed is non-zero, so the reported play time and the noise
        // motion both pause at speed 0.
        if (speed != 0) noiseTimer += Time.deltaTime;

        // The index advances per frame, not per second. At the default speed of 3.21 it moves
        // 0.642 segments each frame.
        fpathCNT += speed * 0.2f;
        camSourceOff.x = perlin.Noise(noiseTimer * 0.2f) * 8;
        camSourceOff.y = perlin.Noise(noiseTimer * 0.1f) * camHeight + 0.1f;

        // Keeps the camera source at least 0.8 above the path.
        if (camSourceOff.y < 0.8f) camSourceOff.y = 0.8f;
        camSourceOff.z = perlin.Noise(noiseTimer * 0.15f) * 12;

        int numSegs = PathCreator.GetNumSegmentsY() - 1;
        if (pathCNT > numSegs - speed - 5)
        {
            pathCNT = 1;
        }

        // The end margin grows with speed. For example, with 100 segments the reset happens past
        // 100 - 1 - 3.21 - 5 = 90.79. The move to "load" stops further updates until ResetCam.
        if (fpathCNT > numSegs - speed - 5)
        {
            fpathCNT = 1;
            mode = "load";
        }

        // With negative speed the index wraps to the end margin instead of going below zero.
        if (fpathCNT < 0 ) fpathCNT = numSegs - speed - 5;

        // Paths under 10 segments are not followed, though the wrap checks above have already run.
        if (numSegs < 10) return;
        // The camera source sits 3 segments behind the car and the target 15 ahead, so the camera
        // looks down the path.
        PathCreator.SetHelperTransform(camSource, fpathCNT - 3);
        PathCreator.SetHelperTransform(camTarget, fpathCNT + 15);

        PathCreator.SetHelperTransform(carRef, fpathCNT);
        PathCreator.SetHelperTransform(carLightRef, fpathCNT);

        pathCNT = (int)fpathCNT;
        float checkVal = PathCreator.GetCurveVal(pathCNT);
        // Eases toward the path's curve value by deltaTime per frame. The car then yaws by
        // curveVal × 90 degrees.
        curveVal += (checkVal - curveVal) * Time.deltaTime;

        Vector3 xOff = Vector3.left * perlin.Noise(noiseTimer * 0.15f) * 4;

        carRef.Translate(xOff);
        carRef.Rotate(Vector3.up * curveVal * 90);

        carLightRef.Translate(xOff);
        carLightRef.Rotate(Vector3.up * curveVal * 90);


        camSource.Translate(camSourceOff);
        camTarget.Translate(camTargetOff);

        // The camera takes the source's pose, looks at the target, then moves along its view by
        // noise scaled by 8.
        transform.position = camSource.position;
        transform.rotation = camSource.rotation;
        transform.LookAt(camTarget, camTarget.up);
        transform.Translate(Vector3.forward * perlin.Noise(noiseTimer * 0.3f) * 8);
    }

    public int getTotalTimeMS()
    {
        return Mathf.FloorToInt(noiseTimer * 1000);
    }

    public string getTotalTimeFormated()
    {
        // With noiseTimer = 75.456: minutes 1, seconds 15, hundredths round(45.6) = 46, giving
        // "01:15:46".
        var secondsCount = Mathf.FloorToInt(noiseTimer % 60);
        var minuteCount = Mathf.FloorToInt(noiseTimer / 60);
        var hundredths = Mathf.RoundToInt((noiseTimer * 100) % 100);
        return makeTwin(minuteCount) + ":" + makeTwin(secondsCount) + ":"+ makeTwin(hundredths);
    }

    /// <summary>
    /// Pads values below 10 with a leading zero, so 5 becomes "05".
    /// </summary>
    string makeTwin(int val) {
        if (val < 10) return "0" + val;
        return string.Empty + val;
    }
}
