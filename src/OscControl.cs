/*
 * Holds a single instance, set in Awake, behind static getters that give other scripts the trail
 * prefabs, the Kinect scale, its position and the pose of rabbitOne and rabbitTwo. Every getter
 * dereferences me without a check, so callers must run after Awake.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityOSC;

public class OscControl : MonoBehaviour
{
	public static event Action OnEnterKinectAreaEvent;
	public static event Action OnLeaveKinectAreaEvent;

	private Dictionary<string, ServerLog> servers;
	public TrailRenderer trailRedRef;
	public TrailRenderer trailWhiteRef;

	private OscCursor oscCursor;
	private static OscControl me;
	private Perlin perlin;

	private Vector3 lastPosition = Vector3.zero;
	private Quaternion lastRotation = Quaternion.Euler(Vector3.zero);

	public Transform rabbitOne, rabbitTwo;
	public float valx, valy, valz;
	private int inCount, outCount;
	public bool isInKinectRange;
	private bool wasInKinectRange;
	public float steerx, steery, steerz;
	private bool drawGizmos = true;
	
	private int inCountTimeout = 15;
	private int outCountTimeout = 15;
	
	public float lerp = 0.5f;
	public int kinectScale = 1000;
	
	private Spring spring = new Spring();
	public bool useOSC = true;

	/// <summary>
	/// GetUPosition hands this vector out as it stands; within this class nothing writes it besides
	/// its zero default.
	/// </summary>
	public Vector3 uPositionVector = Vector3.zero;
		
	void Awake () {
		me = this;
		perlin = new Perlin();
	}
	
	public static OscControl GetInstance () {
		return me;
	}
		
	void Start () {
	}

	void OnGUI () {	
	}
    
	/// <summary>
	/// kinectScale defaults to 1000, can be set in the inspector, and is read live on each call.
	/// </summary>
	public static float GetKinectScale () {
        return me.kinectScale;
	}
	
	public static TrailRenderer GetTrailRedRef () {
		return me.trailRedRef;
	}
		
	public static TrailRenderer GetTrailWhiteRef () {
		return me.trailWhiteRef;
	}
	
	/// <summary>
	/// The attitude is built from rabbitOne's forward and up axes, the same rotation that
	/// GetQuaternion returns.
	/// </summary>
	public static Quaternion GetAttitude () {
		return Quaternion.LookRotation(me.rabbitOne.forward, me.rabbitOne.up);
	}
	
	public static Vector3 GetPosition () {
		return me.transform.position;
	}

	public static Vector3 GetUPosition () {
		return me.uPositionVector;
	}
	
	public static Vector3 GetRabbitOnePosition () {
		return me.rabbitOne.position;
	}
	
	public static Vector3 GetRabbitTwoPosition () {
		return me.rabbitTwo.position;
	}
	
	public static Quaternion GetQuaternion () {
		return Quaternion.LookRotation( me.rabbitOne.forward, me.rabbitOne.up);
	}
	
	public static float GetSteerX () {
		return me.steerx;
	}
}
