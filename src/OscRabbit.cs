/*
 * Gives an object a trail whose colour follows the Kinect-area and recording events. Entering the
 * area spawns a white trail, and recording spawns a red one that takes precedence. Update keeps
 * the current trail at this object's position while not idle. Once idle, the trail stops following
 * and is left to its autodestruct.
 */
using UnityEngine;

public class OscRabbit : MonoBehaviour {

    private State state;
    TrailRenderer trail;

    private enum State {
        idle,
        white,
        red,
        record
    }

	/// <summary>
	/// Subscribes to static events, so the matching removal in OnDestroy is needed to stop the
	/// events calling into a destroyed object.
	/// </summary>
	void Awake () {
        OscControlNew.OnEnterKinectAreaEvent += onEnterKinectArea;
        OscControlNew.OnLeaveKinectAreaEvent += onLeaveKinectArea;
        VCreate.OnStartRecordingEvent += onStartRecording;
        VCreate.OnStopRecordingEvent += onStopRecording;
	}
	

	void Start () {
	
	}
	
	void Update () {
        if (state != State.idle && trail != null) trail.transform.position = transform.position;
	}

    void onEnterKinectArea() {
        if (View.viewMode != View.ViewMode.CREATE) return;
        // Recording overrides the white trail, so area changes are ignored until recording stops.
        if (state == State.record) return;

        state = State.white;
        trail = Instantiate(OscControlNew.GetTrailWhiteRef()) as TrailRenderer;
        trail.startWidth = 4;
        trail.autodestruct = true;
        trail.time = 3;
    }

    void onLeaveKinectArea() {
        if (View.viewMode != View.ViewMode.CREATE) return;
        if (state == State.record) return;
        state = State.idle;
    }


    void onStartRecording() {
        state = State.record;
        trail = Instantiate(OscControlNew.GetTrailRedRef()) as TrailRenderer;
        trail.autodestruct = true;
        trail.startWidth = 4;
        trail.time = 10;
    }

    void onStopRecording() {
        state = State.idle;
        // The enter event fires only on a transition. If the cursor is still in range when
        // recording ends, the white trail is started here directly.
        if (OscControlNew.GetInstance().isInKinectRange) onEnterKinectArea();
    }

    void OnDestroy() {
        OscControlNew.OnEnterKinectAreaEvent -= onEnterKinectArea;
        OscControlNew.OnLeaveKinectAreaEvent -= onLeaveKinectArea;
        VCreate.OnStartRecordingEvent -= onStartRecording;
        VCreate.OnStopRecordingEvent -= onStopRecording;
    }

}
