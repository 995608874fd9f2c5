/*
 * Builds a 3D track from recorded orientation samples or from lists of sampled points, as seven
 * parallel rails (centre, left and right border, up, down and two more), then smooths each with
 * Catmull-Rom interpolation into the *_railcat arrays that every query reads. Awake stores the
 * single instance in the static me, so the static methods work on that instance's arrays, and
 * Start must run before buildArrays because it creates the helper transforms. InitTrack chooses
 * one of three builders; each fills the raw rails, may append a mirrored reversed copy, smooths,
 * computes bounds and complexity, and raises OnPathCreatedEvent. The queries turn a fractional
 * path position, an index into the smoothed rails, into positions, orientations, border widths,
 * curvature and elevation, and pos2D z maps to that index through pathPrecision*trackLengthScale.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PathCreator : MonoBehaviour 
{
	//static variables needed to share data between scripts
	public static int mode = 0;
	/// <summary>
	/// Spacing in world units between consecutive orientation samples in buildArrays; together with
	/// pathPrecision it scales pos2D z to path positions (defaults: factor 2, so z = 10 is position
	/// 5).
	/// </summary>
	public static float trackLengthScale = 10;
	/// <summary>
	/// Full road width; each border sits trackWidth/2 (14 by default) from the centre rail.
	/// </summary>
	public static float trackWidth = 28;
	/// <summary>
	/// Catmull-Rom parameter step, so each raw point yields 1/pathPrecision smoothed points (5 at
	/// 0.2).
	/// </summary>
	public static float pathPrecision = 0.2f;

	/// <summary>
	/// Marker positions in smoothed-rail index units; the three set to 0 here are reassigned from
	/// numSegmentsY after every build.
	/// </summary>
	public static int introLinePathPos = 60;
	public static int startBoxPathPos = 80;
	public static int startLinePathPos = 100;
	public static int finishLinePathPos = 0;
	public static int outroLinePathPos = 0;
	public static int parkLinePathPos = 0;
	
	//new rails that don't waste that much memory
	Vector3[] bLeft_rail, bRight_rail,
			  mForward_rail, mUp_rail, mLeft_rail, mRight_rail, mDown_rail;
	
	/// <summary>
	/// Smoothed rails. mForward_railcat is the reference for every lookup and bounds check, and its
	/// length becomes numSegmentsY.
	/// </summary>
	Vector3[] bLeft_railcat, bRight_railcat, mForward_railcat, mUp_railcat, mLeft_railcat, mRight_railcat, mDown_railcat, ce_railcat;
	/// <summary>
	/// The instance the static methods read and write; set in Awake.
	/// </summary>
	static PathCreator me;
	/// <summary>
	/// Stays false in the shown code, so the Catmull-Rom loops clamp neighbour indices at the ends
	/// rather than wrapping.
	/// </summary>
	static bool closeSpline = false;

	/// <summary>
	/// Sum of the configuration values from getCheckSum, taken once in Start.
	/// </summary>
	float checkSum;
	/// <summary>
	/// Holds the raw point count during a build, then the smoothed length once the build finishes.
	/// </summary>
	public int numSegmentsY = 0;
	int delayFrames;
	/// <summary>
	/// Helper transforms created in Start and parented to this object. m0 and m2 are reused by
	/// several queries, so each such call overwrites their pose.
	/// </summary>
	static Transform m0, mForward, m2, mUp, mLeft, mRight, mDown;
	public Vector3 CyanOffset;
	static Perlin perlin;
	public static Track track;
	/// <summary>
	/// Real time at the last InitTrack call.
	/// </summary>
	public static float initTime;

	/// <summary>
	/// Axis-aligned bounds of the smoothed centre rail, recomputed by calcBoundsAndComplexity.
	/// </summary>
	public float minX;
	public float maxX;
	public float minY;
	public float maxY;
	public float minZ;
	public float maxZ;

	public bool swapZYAxis = true;
	public bool drawDebugStuff = true;
	/// <summary>
	/// Switches on both the lead-in and lead-out segments in CalcData and the mirrored copy
	/// appended before smoothing.
	/// </summary>
	public bool closeTrackSplines = true;

	/// <summary>
	/// Lengths, counted in orientation samples, of the segments CalcData adds before and after the
	/// recording.
	/// </summary>
	public int prependStraightLen = 10;
	public int prependCurveLen = 10;
	
	public int appendStraightLen = 20;
	public int appendCurveDownLen = 10;
	public float appendCurveDownAngle = -45;
	public int appendStraightFinishLen = 8;
	public int append90CurveLen = 8;
	public int append90CurveStyleheit = 180;
	
	
	/// <summary>
	/// OnPathCreatedEvent fires at the end of both build methods, OnPathDestroyedEvent from CleanUp
	/// and OnRomeCreatedEvent from OnRomeCreated.
	/// </summary>
	public static event Action OnDebugCreatedEvent;
	public static event Action OnPathCreatedEvent;
	public static event Action OnRomeCreatedEvent;
	public static event Action OnPathDestroyedEvent;
	
	/// <summary>
	/// First orientation sample of the last buildArrays run.
	/// </summary>
	Quaternion firstAtti;
	/// <summary>
	/// Average turn angle in degrees per smoothed point, from calcBoundsAndComplexity.
	/// </summary>
	float pathComplexity;
	float pathBounds;
	float pathLength;
	
	/// <summary>
	/// Working copies filled by CalcData; buildArrays reads attiList from here rather than from the
	/// Track.
	/// </summary>
	static List<Vector3> gyroList = new List<Vector3>();
	static List<Vector3> acceList = new List<Vector3>();
	static List<Vector3> gravList = new List<Vector3>();
	static List<Quaternion> attiList = new List<Quaternion>();
	
	public static int GetDelayFrames()
	{
		return 0;
	}

	void Awake()
	{
		// Set in Awake so the static accessors find the instance even when other scripts call them
		// from their own Start.
		me = this;

	}

	void Start () 
	{
		perlin = new Perlin();

		// buildArrays moves these transforms without null checks, so a build that runs before
		// Start fails on them.
		m0 = new GameObject("mode0_trans").transform;
		m0.parent = this.transform;
		mForward = new GameObject("mode1_trans").transform;
		mForward.parent = this.transform;
		m2 = new GameObject("mode2_trans").transform;
		m2.parent = this.transform;
		mUp = new GameObject("mode3_trans").transform;
		mUp.parent = this.transform;
		mLeft = new GameObject("mode4_trans").transform;
		mLeft.parent = this.transform;
		mRight = new GameObject("mode5_trans").transform;
		mRight.parent = this.transform;
		mDown = new GameObject("mode6_trans").transform;
		mDown.parent = this.transform;

		checkSum = getCheckSum();
	}

	/// <summary>
	/// Empties the sample lists and raw rails and resets complexity. The smoothed *_railcat arrays
	/// are left as they are, so queries keep answering from the last path until a new build
	/// replaces it.
	/// </summary>
	public static void CleanUp()
	{
		attiList.Clear();
		acceList.Clear();
		gyroList.Clear();
		attiList.Clear();
		
		me.bLeft_rail = new Vector3[0];
		me.bRight_rail = new Vector3[0];
		me.mForward_rail = new Vector3[0];
		me.mUp_rail = new Vector3[0];
		me.mLeft_rail = new Vector3[0];
		me.mRight_rail = new Vector3[0];
		me.mDown_rail = new Vector3[0];
		
		me.pathComplexity = 0;
		
		if(OnPathDestroyedEvent != null) OnPathDestroyedEvent();
	}

	/// <summary>
	/// Stores the track, then dispatches: point-list data goes to one of the two point builders,
	/// orientation data to CalcData. Each builder ends by raising OnPathCreatedEvent.
	/// </summary>
	public static void InitTrack(Track _track)
	{
		initTime = Time.realtimeSinceStartup;
		me.pathComplexity = 0;
		
		track = _track;

		// Without attitude samples and without point data, randomize() is called on the track, and
		// CalcData then runs on whatever lists the track holds afterwards.
		if(track.attiList.Count == 0 && !track.isKinectData)
		{
			track.randomize();
			
			print("NO TRACKDATA");
		}

		if(track.isKinectData)
		{	
			// With a first side list present, the path runs midway between two point lists;
			// otherwise it follows the single raw list.
			if(track.rabbitOneList.Count > 0)
				me.CalcKinectDataOnRabbits(track);
			else
				me.CalcKinectDataRaw(track);

		}
		else
		{
			me.CalcData(track.gyroList, track.acceList, track.attiList, track.gravList);
		}
	}

	//this is called from CreateRoad (Roamcreator) when the road is successfully build
	//so if you wani access the path you have to wait for OnPathCreated
	public static void OnRomeCreated()
	{
		DecalControl.RemoveAll();
		if(OnRomeCreatedEvent != null)OnRomeCreatedEvent();
	}
	
	
	
	
	/// <summary>
	/// Measures how far the centre point at pathPos+7 lies from the midpoint of the chord from
	/// pathPos-5 to pathPos+20; the sign is positive when that point lies on the side of the local
	/// up direction, as on a crest, and negative in a dip.
	/// </summary>
	public static float GetMountainVal(float fpathPos)
	{
		int pathPos = Mathf.FloorToInt(fpathPos);
		
		// The lookups reach from index pathPos-5 up to pathPos+20; positions below 5 and the -51
		// margin at the end keep them inside the rail.
		if(me.mForward_railcat == null || pathPos < 5 || pathPos > me.mForward_railcat.Length-51)
			return 0;
		
		int offsetIN = -5;
		int offsetOUT = 20;
		// -5 + (20 - -5)/2 = -5 + 12 = 7, using integer division.
		int offsetVC = offsetIN+(offsetOUT-offsetIN)/2;
		
		
		Vector3 pIN = me.mForward_railcat[pathPos+offsetIN] + (me.mForward_railcat[pathPos+offsetOUT]-me.mForward_railcat[pathPos+offsetIN])/2;
		Vector3 pMID = me.mForward_railcat[pathPos+offsetVC];
		Vector3 vIN = pMID - pIN;
		Vector3 vUp = me.mUp_railcat[pathPos+offsetVC] - pMID;
		
		// An angle above 90 degrees means the offset from the chord points away from up, so the
		// path sags below the chord.
		float ang = Vector3.Angle(vIN, vUp);
		float len = (pIN - pMID).magnitude;
		
		if(ang > 90)
			return -len;
		else
			return len;
	}
	
	/// <summary>
	/// Turn between two consecutive smoothed points: the angle between their left-to-right border
	/// vectors, in radians, capped at 0.95. For example, 30 degrees gives 0.524 and 60 degrees
	/// gives 1.047, which is capped to 0.95.
	/// </summary>
	public static float GetCurveVal(int pathPos)
	{
		
		// pathPos+1 must be a valid index; there is no lower bound, so pathPos must be 0 or more.
		if(pathPos > me.mForward_railcat.Length-2)
			return 0;
		
		
		Vector3 vBorder = me.mLeft_railcat[pathPos] - me.mRight_railcat[pathPos];
		Vector3 vBorderNext = me.mLeft_railcat[pathPos+1] - me.mRight_railcat[pathPos+1];
		
		float lenL = (me.mLeft_railcat[pathPos] - me.mLeft_railcat[pathPos+1]).magnitude;
		float lenR = (me.mRight_railcat[pathPos] - me.mRight_railcat[pathPos+1]).magnitude;
		
		float rad = ( Vector3.Angle(vBorder, vBorderNext) / 180 )*Mathf.PI;

		if(rad > 0.95f)
			rad = 0.95f;
		
		// The border that covers more distance between the two points is on the outside of the
		// turn, so the sign says which side is outside.
		if(lenL > lenR)
			return rad;
		else
			return -rad;
		
	}

	public static float GetMinY()
	{
		return me.minY;
	}
	
	/// <summary>
	/// Heading change across four smoothed points, taken from helper transforms placed two
	/// positions behind and ahead. It moves m0 and m2. Up to position 10 the magnitude is 0, and
	/// before any path exists GetNumSegmentsY is 0, so every position at or above -2 returns 0.
	/// </summary>
	public static float GetCurveVal(float fpathPos)
	{
		int pathPos = Mathf.FloorToInt(fpathPos);
		
		if(fpathPos >= GetNumSegmentsY()-2)
			return 0;

		float lenL = (me.mLeft_railcat[pathPos] - me.mLeft_railcat[pathPos+1]).magnitude;
		float lenR = (me.mRight_railcat[pathPos] - me.mRight_railcat[pathPos+1]).magnitude;
		
		float rad = 0;
		if(fpathPos > 10)
		{
			SetHelperTransform(m0, (fpathPos-2));
			SetHelperTransform( m2, (fpathPos+2));
			// The angle in radians between the headings 2 segments behind and ahead.
			rad = Vector3.Angle(m0.forward, m2.forward) * Mathf.Deg2Rad;//z = turn
		}
		// A shorter left border step means the left side is the inside of the turn, which gives a
		// negative value; equal lengths keep the value positive.
		if(lenL < lenR)
			rad *= -1;
		
		return rad;
		
	}
	
	/// <summary>
	/// World distance covered by 0.5 units of pos2D z at the given lateral offset. Because the
	/// offset is applied along the helper's own axes, positions on the outer side of a curve get a
	/// larger distance. It moves m0 and m2.
	/// </summary>
	public static float GetForwardDistance(Vector3 pos2D)
	{
		SetHelperTransform(m0, pos2D);
		SetHelperTransform(m2, pos2D + Vector3.forward*0.5f);
		return Vector3.Distance(m0.position, m2.position);
	}

	/// <summary>
	/// Centre of the bounds box; it only has meaning after a build has run calcBoundsAndComplexity.
	/// </summary>
	public static void SetToTrackCenter(Transform htrans)
	{
		htrans.position = new Vector3((me.maxX+me.minX)/2,(me.maxY+me.minY)/2, (me.maxZ+me.minZ)/2 );
	}
	
	public static void SetHelperTransform(Transform htrans, int pathPos)
	{
		SetHelperTransform(htrans, (float)pathPos);
	}

	/// <summary>
	/// Inverse of GetPos2DPos. With the defaults the divisor is 0.2*10 = 2, so z = 10 gives
	/// position 5, and GetPos2DPos(5) gives z = 10.
	/// </summary>
	public static float GetFPathPos(Vector3 pos2D)
	{
		return pos2D.z / (pathPrecision*trackLengthScale);
	}
	
	public static Vector3 GetPos2DPos(float fpathPos)
	{
		return new Vector3(0,0, fpathPos*pathPrecision*trackLengthScale);
	}
	
	/// <summary>
	/// Negative positions are raised to 0 here and then to 1 in the overload below. The helper is
	/// placed on the centre rail, then moved along its own right and up axes by x and y.
	/// </summary>
	public static void SetHelperTransform(Transform htrans, Vector3 pos2D)
	{
		float fpathPos = pos2D.z / (pathPrecision*trackLengthScale);
		if(fpathPos < 0)
			fpathPos = 0;
		
		SetHelperTransform(htrans, fpathPos);
		
		htrans.Translate(Vector3.right*pos2D.x);
		htrans.Translate(Vector3.up*pos2D.y);
	}
	
	/// <summary>
	/// Places the transform on the smoothed centre rail and aims it one index ahead, with up taken
	/// from the down rail to the centre. The clamp to [1, Length-3] keeps pathPos+2 valid. For
	/// example, 3.25 gives pathPos 3 and sub 0.25: the position is 3/4 of point 3 plus 1/4 of point
	/// 4, and it looks at the same blend of points 4 and 5.
	/// </summary>
	public static void SetHelperTransform(Transform htrans, float fpathPos)
	{
		if(htrans == null || me == null || me.mForward_railcat == null || me.mForward_railcat.Length < 1)
			return;

		if(fpathPos < 1)
			fpathPos = 1;
		
		if(fpathPos > me.mForward_railcat.Length-3)
			fpathPos = me.mForward_railcat.Length-3;
		
		
		int pathPos = Mathf.FloorToInt(fpathPos);
		float subPathPos = fpathPos - pathPos;
		
		
		Vector3 pForScen = me.mForward_railcat[pathPos];
		Vector3 pForScen1 = me.mForward_railcat[pathPos+1];
		
		Vector3 vUp = me.mForward_railcat[pathPos] - me.mDown_railcat[pathPos];
		Vector3 vUp1 = me.mForward_railcat[pathPos+1] - me.mDown_railcat[pathPos+1];
		
		
		Vector3 pForLook = me.mForward_railcat[pathPos+1];
		Vector3 pForLook1 = me.mForward_railcat[pathPos+2];
		
		htrans.position = Vector3.Lerp(pForScen, pForScen1, subPathPos);
		htrans.LookAt(Vector3.Lerp(pForLook, pForLook1, subPathPos), Vector3.Lerp(vUp, vUp1, subPathPos));
		
	} 
	
	/// <summary>
	/// Distance from the interpolated centre to the interpolated left border, which is trackWidth/2
	/// unless SetBorderLeft changed that point. It returns 0 past the end and expects fpathPos of 0
	/// or more.
	/// </summary>
	public static float GetBorderLeft(float fpathPos)
	{
		int pathPos = Mathf.FloorToInt(fpathPos);
		
		if(pathPos > me.mForward_railcat.Length-2)
			return 0;
			
		float subPathPos = fpathPos - pathPos;

		Vector3 pFor0 = me.mForward_railcat[pathPos];
		Vector3 pFor1 = me.mForward_railcat[pathPos+1];

		Vector3 pLeft0 = me.mLeft_railcat[pathPos];
		Vector3 pLeft1 = me.mLeft_railcat[pathPos+1];

		Vector3 pForLerp = Vector3.Lerp(pFor0, pFor1, subPathPos);
		Vector3 pLeftLerp = Vector3.Lerp(pLeft0, pLeft1, subPathPos);
		
		return (pForLerp-pLeftLerp).magnitude;
	}
	
	
	/// <summary>
	/// Right-side counterpart of GetBorderLeft, with the same bounds.
	/// </summary>
	public static float GetBorderRight(float fpathPos)
	{
		int pathPos = Mathf.FloorToInt(fpathPos);
		
		if(pathPos > me.mForward_railcat.Length-2)
			return 0;
		
		float subPathPos = fpathPos - pathPos;

		Vector3 pFor0 = me.mForward_railcat[pathPos];
		Vector3 pFor1 = me.mForward_railcat[pathPos+1];

		Vector3 pRight0 = me.mRight_railcat[pathPos];
		Vector3 pRight1 = me.mRight_railcat[pathPos+1];

		Vector3 pForLerp = Vector3.Lerp(pFor0, pFor1, subPathPos);
		Vector3 pRightLerp = Vector3.Lerp(pRight0, pRight1, subPathPos);
		
		return (pForLerp-pRightLerp).magnitude;
	}
	
	/// <summary>
	/// Overwrites the smoothed left border point at floor(fpathPos) with a point trackWidth/2 -
	/// offSide to the helper's left. With width 28 and offSide 4, it sits 10 from the centre. It
	/// moves m0.
	/// </summary>
	public static void SetBorderLeft(float fpathPos, float offSide = 0)
	{
		SetHelperTransform(m0, fpathPos);
		
		m0.Translate(Vector3.left*(trackWidth/2-offSide));
		me.mLeft_railcat[Mathf.FloorToInt( fpathPos )] = m0.position;
		
	}
	
	/// <summary>
	/// Mirror of SetBorderLeft along the helper's right axis.
	/// </summary>
	public static void SetBorderRight(float fpathPos, float offSide = 0)
	{
		SetHelperTransform(m0, fpathPos);
		
		m0.Translate(Vector3.right*(trackWidth/2-offSide));
		me.mRight_railcat[Mathf.FloorToInt( fpathPos )] = m0.position;
		
	}
	
	/// <summary>
	/// Like SetHelperTransform but following the left border rail; up still comes from the centre
	/// and down rails, and the same clamping applies.
	/// </summary>
	public static void SetBorderLeftTransform(Transform htrans, float fpathPos)
	{
		
		if(htrans == null || me == null || me.mForward_railcat == null || me.mForward_railcat.Length < 1)
			return;
		
		if(fpathPos < 1)
			fpathPos = 1;
		
		if(fpathPos > me.mForward_railcat.Length-3)
			fpathPos = me.mForward_railcat.Length-3;
		
		int pathPos = Mathf.FloorToInt(fpathPos);
		float subPathPos = fpathPos - pathPos;
		
		
		Vector3 pleft = me.mLeft_railcat[pathPos];
		Vector3 pleft1 = me.mLeft_railcat[pathPos+1];
		
		Vector3 vUp = me.mForward_railcat[pathPos] - me.mDown_railcat[pathPos];
		Vector3 vUp1 = me.mForward_railcat[pathPos+1] - me.mDown_railcat[pathPos+1];
		
		
		Vector3 pForLook = me.mLeft_railcat[pathPos+1];
		Vector3 pForLook1 = me.mLeft_railcat[pathPos+2];
		
		htrans.position = Vector3.Lerp(pleft, pleft1, subPathPos);
		htrans.LookAt(Vector3.Lerp(pForLook, pForLook1, subPathPos), Vector3.Lerp(vUp, vUp1, subPathPos));
	} 

	/// <summary>
	/// Right border counterpart of SetBorderLeftTransform.
	/// </summary>
	public static void SetBorderRightTransform(Transform htrans, float fpathPos)
	{
		
		if(htrans == null || me == null || me.mForward_railcat == null || me.mForward_railcat.Length < 1)
			return;
		
		if(fpathPos < 1)
			fpathPos = 1;
		
		if(fpathPos > me.mForward_railcat.Length-3)
			fpathPos = me.mForward_railcat.Length-3;
		
		int pathPos = Mathf.FloorToInt(fpathPos);
		float subPathPos = fpathPos - pathPos;
		
		
		Vector3 pRight = me.mRight_railcat[pathPos];
		Vector3 pRight1 = me.mRight_railcat[pathPos+1];
		
		Vector3 vUp = me.mForward_railcat[pathPos] - me.mDown_railcat[pathPos];
		Vector3 vUp1 = me.mForward_railcat[pathPos+1] - me.mDown_railcat[pathPos+1];
		
		
		Vector3 pForLook = me.mRight_railcat[pathPos+1];
		Vector3 pForLook1 = me.mRight_railcat[pathPos+2];
		
		htrans.position = Vector3.Lerp(pRight, pRight1, subPathPos);
		htrans.LookAt(Vector3.Lerp(pForLook, pForLook1, subPathPos), Vector3.Lerp(vUp, vUp1, subPathPos));
		
	} 
	
	
	
	
	/// <summary>
	/// Sums the segment lengths. A single point gives 0, and an empty array fails on path[0].
	/// </summary>
	public static float getTotalLength(Vector3[] path)
	{
        Vector3 prePos = path[0];
        float length = 0.0f;
		for( int i = 1; i < path.Length; i++ )
		{
			Vector3 pos = path[i];
			length += (pos-prePos).magnitude;
			prePos = path[i];
			
		}
		return length;
	}

	/// <summary>
	/// Clamps to [0, Length-2] so pathPos+1 is valid, which needs at least two points.
	/// </summary>
	private Vector3 getInterpolatedPathPos( Vector3[] path, float fpathPos)
	{
		if(fpathPos < 0)
			fpathPos = 0;
		
		if(fpathPos > path.Length-2)
			fpathPos = path.Length-2;
		
 		int pathPos = Mathf.FloorToInt(fpathPos);
		float subPathPos = fpathPos - pathPos;
		
			
		Vector3 pForScen = path[pathPos];
		Vector3 pForScen1 = path[pathPos+1];
		
		
		
		return Vector3.Lerp(pForScen, pForScen1, subPathPos);
	}

	/// <summary>
	/// Walks the segments adding up length. In the segment where the target is reached, it steps a
	/// fraction j by 0.01 until the distance is covered and returns i+j. With points 10 apart and
	/// distance 15, i=1 adds 10, then i=2 reaches 15 near j=0.5 and returns about 2.5. A distance
	/// of 0 or less returns -1, and a distance longer than the path returns the last index visited.
	/// </summary>
	public float getPathIndexByDistanceSmooth(Vector3[] path, float distance)
	{
		if(path.Length  < 1)
			return 0;

		Vector3 prePos = path[0];
		Vector3 pos;

		float lastI = -1;
		float travelled = 0;
		float lastDist = 0;
		int i = 1;
		float step = 0.01f;
		bool found = false;
		while(travelled < distance && i < path.Length && !found)
		{
			pos = path[i];
			float dist = (pos-prePos).magnitude;
			lastI = i;

			if(travelled + dist < distance)
			{

			}
			else
			{
				float j = 0;
				while(j < 1)
				{
					lastDist = dist*j;
					lastI = i+j;				
					if(travelled + lastDist >= distance && !found)
					{
						lastI = i+j;
						found = true;
						return lastI;
					}
					j+=step;
				}
			}

			if(!found)lastDist = dist;
			travelled += lastDist;
			prePos = path[i];
			i++;

		}

		return lastI;
	}

	void Update () 
	{
	}
	
	/// <summary>
	/// Adds the inspector lengths, the angle, the style value and the magnitude of CyanOffset into
	/// one number. Different settings can give the same sum.
	/// </summary>
	private float getCheckSum()
	{
		float totalCheckSum = 0f;
		totalCheckSum += CyanOffset.magnitude + prependCurveLen + prependStraightLen + append90CurveLen + appendCurveDownLen + appendStraightFinishLen + appendStraightLen + appendCurveDownAngle + append90CurveStyleheit;
		return totalCheckSum;
	}
	
	private List<Vector3> smoothList (List<Vector3> _list)
	{
		
		return new List<Vector3>();
		
	}
	
	/// <summary>
	/// Samples both side lists through iTween.PointOnPath at the same parameter and takes the
	/// midpoint as the centre and their difference as the across vector. A point is kept each time
	/// the accumulated distance passes count*20, so kept points lie about 20 apart.
	/// </summary>
	public void CalcKinectDataOnRabbits(Track track)
	{
		Vector3[] rabbit1 = new Vector3[track.rabbitOneList.Count];
		Vector3[] rabbit2 = new Vector3[track.rabbitTwoList.Count];
		track.rabbitOneList.CopyTo(rabbit1);
		track.rabbitTwoList.CopyTo(rabbit2);

		List<Vector3> path = new List<Vector3>();
		List<Vector3> across = new List<Vector3>();

		float spacing = 20;
		float travelled = 0;
		Vector3 next = (iTween.PointOnPath(rabbit1, 0) + iTween.PointOnPath(rabbit2, 0))/2;
		Vector3 dir = iTween.PointOnPath(rabbit2, 0) - iTween.PointOnPath(rabbit1, 0);
		Vector3 last = next; 
		path.Add(next);
		across.Add(dir);
		
		float tStep = 0.00005f;
		float t1 = 0;

		// A step of 0.00005 gives about 20000 samples over the parameter range 0 to 1.
		while(t1  <= 1.0f)
		{
			next = (iTween.PointOnPath(rabbit1, t1) + iTween.PointOnPath(rabbit2, t1))/2;
			dir = iTween.PointOnPath(rabbit2, t1) - iTween.PointOnPath(rabbit1, t1);
			travelled += Vector3.Distance(next,last);

			// For example, with 2 points kept, travelling 41 passes 2*20 = 40 and keeps a third
			// point.
			if(travelled > (path.Count)*spacing)
			{
				path.Add(next);
				across.Add(dir);
			}

			last = next;

			t1 += tStep;
		}

		// The last kept point only gives the heading for the one before it, so the rails hold
		// Count-1 entries.
		int pathLen = path.Count-1;

		me.bLeft_rail = new Vector3[pathLen];
		me.bRight_rail = new Vector3[pathLen];
		me.mForward_rail = new Vector3[pathLen];
		me.mUp_rail = new Vector3[pathLen];
		me.mLeft_rail = new Vector3[pathLen];
		me.mRight_rail = new Vector3[pathLen];
		me.mDown_rail = new Vector3[pathLen];


		for (int i = 0; i < pathLen; i++) 
		{
			Vector3 pos = path[i];
			Vector3 fwd = (path[i+1]-path[i]).normalized;
			Vector3 u = across[i];
			// r is perpendicular to the heading and to the across vector. l is then perpendicular
			// to the heading and to r, so it lies in the plane of heading and across, and the
			// borders sit along l at half width.
			Vector3 r = Vector3.Cross(fwd, u).normalized;
			Vector3 l = Vector3.Cross(fwd, r).normalized;

			me.bLeft_rail[i] = pos;
			me.bRight_rail[i] = pos;
			me.mForward_rail[i] = pos;
			me.mUp_rail[i] = pos + r;
			me.mLeft_rail[i] = pos - l.normalized * trackWidth/2;
			me.mRight_rail[i] = pos + l.normalized * trackWidth/2;
			me.mDown_rail[i] = pos - r;
		}
		

		
		me.numSegmentsY = pathLen;
		buildArraysFromKinectData();
	}

	/// <summary>
	/// Builds a JSON-style string from a fixed header and the raw points as "(x,y,z);" entries,
	/// then prints it to the console.
	/// </summary>
	public void printTrackAsJSON(Track track)
	{
		string output = "{\"trackID\":\"152\",\"name\":\"\",\"desc\":null,\"gyro\":\"\",\"acce\":\"\",\"atti\":\"\",\"grav\":\"\",\"kinect_raw\":\"";
		for (int i = 0; i < track.kinectRawList.Count; i++) {
			output += "("+track.kinectRawList[i].x+","+track.kinectRawList[i].y+","+track.kinectRawList[i].z+");";
		}

		output += "\"}";
		print(output);
	}

	/// <summary>
	/// Resamples the single raw list to points about 20 apart, as CalcKinectDataOnRabbits does,
	/// then builds a frame at each interior point. The first and last points are dropped, so the
	/// rails hold Count-2 entries, and fewer than two kept points would give a negative array size.
	/// </summary>
	public void CalcKinectDataRaw(Track track)
	{
		Vector3[] raw = new Vector3[track.kinectRawList.Count];
		track.kinectRawList.CopyTo(raw);

		Vector3[] points;
		List<Vector3> path = new List<Vector3>();

		float spacing = 20;
		float travelled = 0;
		Vector3 n = iTween.PointOnPath(raw, 0);
		Vector3 last = iTween.PointOnPath(raw, 0); 
		path.Add(n);

		float len = iTween.PathLength(raw);


		float tStep = 0.00005f;
		float t = 0;
		while(t  <= 1.0f)
		{
			n = iTween.PointOnPath(raw, t);
			travelled += Vector3.Distance(n,last);

			if(travelled > path.Count * spacing)
			{
				path.Add(n);
			}

			last = n;

			t += tStep;
		}

		points = new Vector3[path.Count];
		path.CopyTo(points);

		Vector3[] centre = new Vector3[points.Length - 2];
		Vector3[] outWardDirection = new Vector3[points.Length - 2];
		Vector3[] upDirection = new Vector3[points.Length - 2];
		
		for (int i = 1; i < points.Length-1; i++)
		{
			Vector3 current = points[i];
			Vector3 previous = points[i-1];
			Vector3 next = points[i+1];
			
			
			
			centre[i-1] = current;
			// Crossing the chord through both neighbours with the fixed depth axis gives axes that
			// depend on the track's direction alone, not on where it sits.
			outWardDirection[i-1] = Vector3.Cross(next-previous, Vector3.back).normalized;
			upDirection[i-1] = Vector3.Cross(next-previous, outWardDirection[i-1]).normalized;

		}
		
		int pathLen = outWardDirection.Length;
		
		me.bLeft_rail = new Vector3[pathLen];
		me.bRight_rail = new Vector3[pathLen];
		me.mForward_rail = new Vector3[pathLen];
		me.mUp_rail = new Vector3[pathLen];
		me.mLeft_rail = new Vector3[pathLen];
		me.mRight_rail = new Vector3[pathLen];
		me.mDown_rail = new Vector3[pathLen];
		
		
		for (int i = 0; i < pathLen; i++) 
		{
			Vector3 pos = centre[i];
			Vector3 out_w = outWardDirection[i];
			Vector3 u = upDirection[i];
			
			me.bLeft_rail[i] = pos;
			me.bRight_rail[i] = pos;
			me.mForward_rail[i] = pos;
			// The rail called up takes the outward axis, while the borders lie along the computed
			// up axis at half width on either side.
			me.mUp_rail[i] = pos + out_w;
			me.mLeft_rail[i] = pos + u.normalized * (trackWidth/2);
			me.mRight_rail[i] = pos - u.normalized * (trackWidth/2);
			me.mDown_rail[i] = pos - out_w;
		}
		
		
		
		me.numSegmentsY = pathLen;
		buildArraysFromKinectData();
	}

	//DEPRECATED
	public void CalcKinectDataOld(Track track)
	{
		List<Vector3> path = track.pointList;
		List<Vector3> leftRabbit = track.rabbitOneList;
		List<Vector3> rightRabbit = track.rabbitTwoList;
		
		int pathLen = path.Count-1;
		me.bLeft_rail = new Vector3[pathLen];
		me.bRight_rail = new Vector3[pathLen];
		me.mForward_rail = new Vector3[pathLen];
		me.mUp_rail = new Vector3[pathLen];
		me.mLeft_rail = new Vector3[pathLen];
		me.mRight_rail = new Vector3[pathLen];
		me.mDown_rail = new Vector3[pathLen];
		Vector3 last_up = Vector3.zero;
		
		for (int i = 0; i < pathLen; i++) 
		{
			Vector3 leftR = leftRabbit[i];
			Vector3 rightR = rightRabbit[i];

			Vector3 vPos = path[i];
			Vector3 vPos_next = path[i+1];


			Vector3 v3Dir = (rightR - leftR).normalized;
			Vector3 v3Up = Vector3.Cross((vPos_next - vPos).normalized, v3Dir);
			
			// Starting from zero, each step moves 20% of the way toward the current up direction,
			// so up follows quick rolls with a lag.
			last_up = Vector3.Slerp(last_up, v3Up, 0.2f);
			
			me.bLeft_rail[i] = path[i];
			me.bRight_rail[i] = path[i];
			me.mForward_rail[i] = path[i];
			me.mUp_rail[i] = path[i] + last_up.normalized;
			me.mLeft_rail[i] = path[i] - v3Dir.normalized * trackWidth/2;
			me.mRight_rail[i] = path[i] + v3Dir.normalized * trackWidth/2;
			me.mDown_rail[i] = path[i] - last_up.normalized;
		}
		
		
		me.numSegmentsY = pathLen;
		buildArraysFromKinectData();
	}
	
	
	
	
	
	
	/// <summary>
	/// Works on copies of the caller's lists, so the insertions below and CleanUp leave the Track's
	/// own lists as recorded. Needs at least one attitude sample, since attiList[0] is read before
	/// anything else.
	/// </summary>
	public void CalcData(List<Vector3> _gyroList, List<Vector3> _acceList, List<Quaternion> _attiList, List<Vector3> _gravList)
	{
		
		gyroList = new List<Vector3>(_gyroList);
		acceList = new List<Vector3>(_acceList);
		attiList = new List<Quaternion>(_attiList);
		gravList = new List<Vector3>(_gravList);
		
		
		
		//KILL SHARP EDGES
		for(int i = 0; i < attiList.Count-2; i++)
		{
			
			
			Quaternion att2 = attiList[i+0];
			Quaternion att3 = attiList[i+1];
			Quaternion att4 = attiList[i+2];
			
			if(att2 == att3)
			{
				attiList[i+1] = Quaternion.Slerp(att2, att4, 0.5f);
			}
			
			
			
		}
		
		
		
		
		// Captured before any insertion, so the lead-in and lead-out blend from the first and last
		// recorded samples.
		Quaternion start_attiList = attiList[0];
		Quaternion end_attiList = 	attiList[attiList.Count-1];
		
		
		if(me.closeTrackSplines)
		{
			float angleCor;
			float sinCurv1;
			Quaternion blended;
			
			// Each sample is inserted at index 0, so the order reverses. The path starts at the
			// fully blended 180-degree roll and eases back to the first recorded orientation, with
			// a +45 degree yaw bulge at the middle.
			for(int i = 0; i < prependCurveLen; i++)
			{
				angleCor = (float)(i) / (prependCurveLen - 1);
				sinCurv1 = Mathf.Sin(angleCor*Mathf.PI);
				blended = Quaternion.Slerp(start_attiList, Quaternion.Euler(Vector3.forward*180), angleCor);
				blended *=  Quaternion.Euler(Vector3.up*45*sinCurv1);
				
				attiList.Insert(0, blended);
			}

			for(int i = 0; i < prependStraightLen; i++)
			{
				// Repeats the current first sample, which is the 180-degree roll, so the path
				// opens with prependStraightLen identical orientations.
				attiList.Insert(0, attiList[0]);
			}
			
			
			for(int i = 0; i < appendStraightLen; i++)
			{
				// Blends from the last recorded orientation, with a -45 degree yaw bulge that peaks
				// at the middle of the run. When appendStraightLen is 1 the division by
				// appendStraightLen - 1 is by zero.
				angleCor = (float)(i) / (appendStraightLen - 1);
				sinCurv1 = Mathf.Sin(angleCor*Mathf.PI);

				blended = Quaternion.Slerp(end_attiList, Quaternion.Euler(Vector3.forward*180), angleCor);
				blended *=  Quaternion.Euler(Vector3.up*(-45)*sinCurv1);

				attiList.Add(blended);
			}

			
			// Pitches about the local x axis by appendCurveDownAngle*sin(t*t*PI), which is 0 at
			// both ends. With -45, angleDist is (45,0,0), and the peak comes where t*t = 0.5, near
			// t = 0.71, about sample 6 of 10.
			Vector3 angleDist = Vector3.left*appendCurveDownAngle;
			Quaternion attiCurveDown = attiList[attiList.Count-1];

			for(int i = 0; i < appendCurveDownLen;i++)
			{
				float angleCorNormal = (float)(i) / (appendCurveDownLen-1);
				angleCorNormal *= angleCorNormal;
				float sinCurv = Mathf.Sin(angleCorNormal*Mathf.PI);

				Quaternion atti = attiCurveDown;
				atti *= Quaternion.Euler(angleDist * sinCurv);
				attiList.Add(atti);
				
				
			}

			// Holds the last orientation for appendStraightFinishLen samples.
			attiCurveDown = attiList[attiList.Count-1];
			for(int i = 0; i < appendStraightFinishLen;i++)
			{
				Quaternion atti = attiCurveDown;
				attiList.Add(atti);
				
			}
			

			attiCurveDown = attiList[attiList.Count-1];
			
			
			// In each step x and z of vec are replaced: roll z rises from 0 to 180 along a quarter
			// sine, and pitch x bumps up to 10.5 degrees at the middle. With 8 samples, sample 7
			// has z = 180 and x near 0.
			Vector3 doForwardBackLook  = Vector3.forward*append90CurveStyleheit;
			for(int i = 0; i < append90CurveLen;i++)
			{
				float angleCorNormal = (float)(i) / (append90CurveLen-1);
				float sinCurv = Mathf.Sin(angleCorNormal*Mathf.PI/2);

				float secondSinCurv = Mathf.Sin(angleCorNormal*Mathf.PI);
				
				Quaternion atti = attiCurveDown;
				
				Vector3 vec = doForwardBackLook;
				vec.z = 180*sinCurv;
				vec.x = 10.5f*secondSinCurv;
				atti *= Quaternion.Euler(vec);
				attiList.Add(atti);
				
			}
			
			// Repeats the final orientation once more.
			attiList.Add(attiList[attiList.Count-1]);
			
		}
		
		
		
		
		
		// buildArrays reads the static copies filled above.
		buildArrays();
	}

	/// <summary>
	/// Unlike buildArrays, this neither reduces the path nor clears the raw rails.
	/// </summary>
	public static void buildArraysFromKinectData()
	{
		bool doReducePath = false;
		bool _swapAxis = false;

		if(me.closeTrackSplines)
		{
			// attachReversedRails doubles the centre, border, up and down rails but not bLeft and
			// bRight, so their smoothed arrays keep the original length.
			loopAndMirrorTrack();
		}
		
		me.bLeft_railcat = me.savePathCatmullRom(me.bLeft_rail, pathPrecision, doReducePath, _swapAxis);
		me.bRight_railcat = me.savePathCatmullRom(me.bRight_rail, pathPrecision, doReducePath, _swapAxis);
		me.mForward_railcat = me.savePathCatmullRom(me.mForward_rail, pathPrecision, doReducePath, _swapAxis);
		me.mUp_railcat = me.savePathCatmullRom(me.mUp_rail, pathPrecision, doReducePath, _swapAxis);
		me.mLeft_railcat = me.savePathCatmullRom(me.mLeft_rail, pathPrecision, doReducePath, _swapAxis);
		me.mRight_railcat = me.savePathCatmullRom(me.mRight_rail, pathPrecision, doReducePath, _swapAxis);
		me.mDown_railcat = me.savePathCatmullRom(me.mDown_rail, pathPrecision, doReducePath, _swapAxis);
		
		me.numSegmentsY = me.mForward_railcat.Length;
		
		
		
		// For example, 1000 segments give finish 900, outro 930 and park 950; below 100 segments
		// the finish position is negative.
		finishLinePathPos = me.numSegmentsY-100;
		outroLinePathPos = me.numSegmentsY-70;
		parkLinePathPos = me.numSegmentsY-50;
		
		
		me.calcBoundsAndComplexity();
		
		for(int i = 0; i < 10; i+=1)
		{
			
		}
		
		if(OnPathCreatedEvent != null)OnPathCreatedEvent();
	}

	/// <summary>
	/// Turns the orientation samples into rails by dead reckoning. Each sample rotates mForward,
	/// which then moves trackLengthScale along its local left, except for the first sample, which
	/// stays at track.getFirstPosition(). Borders sit half a width along local forward and back,
	/// and up and down sit 0.5 along local up and down.
	/// </summary>
	public static void buildArrays()
	{

		// Zeroing this object and every helper makes each build start from the same pose.
		me.transform.position = Vector3.zero;
		me.transform.eulerAngles = Vector3.zero;
		m0.position = Vector3.zero;
		m0.eulerAngles = Vector3.zero;
		mForward.position = Vector3.zero;
		mForward.eulerAngles = Vector3.zero;
		m2.position = Vector3.zero;
		m2.eulerAngles = Vector3.zero;
		mUp.position = Vector3.zero;
		mUp.eulerAngles = Vector3.zero;
		mLeft.position = Vector3.zero;
		mLeft.eulerAngles = Vector3.zero;
		mRight.position = Vector3.zero;
		mRight.eulerAngles = Vector3.zero;
		mDown.position = Vector3.zero;
		mDown.eulerAngles = Vector3.zero;
		
		int count = attiList.Count;
		me.bLeft_rail = new Vector3[count];
		me.bRight_rail = new Vector3[count];
		me.mForward_rail = new Vector3[count];
		me.mUp_rail = new Vector3[count];
		me.mLeft_rail = new Vector3[count];
		me.mRight_rail = new Vector3[count];
		me.mDown_rail = new Vector3[count];
		
		me.numSegmentsY = count;
		
		mForward.position = track.getFirstPosition();
		
		for(int i = 0; i < count; i+=1)
		{
			{
				// m0 is not repositioned in the loop, so each sample adds 0.9 along that sample's
				// up to its previous position. m2 copies mForward, so bRight_rail repeats the
				// centre rail.
				m0.rotation = attiList[i];
				
				m0.Translate(Vector3.up * 0.9f);
				
				if(i == 0)
				{
					me.firstAtti = attiList[i];
				}
				
			}
			
			mForward.rotation = attiList[i];
			
			if(i > 0)
				mForward.Translate(Vector3.left * trackLengthScale);
			
			
			m2.position = mForward.position;
			m2.rotation = mForward.rotation;
			
			mLeft.position = mForward.position;
			mLeft.rotation = mForward.rotation;
			mLeft.Translate(Vector3.forward*trackWidth/2);
			
			
			mRight.position = mForward.position;
			mRight.rotation = mForward.rotation;
			mRight.Translate(Vector3.back*trackWidth/2);
			
			//only for a place holder
			mDown.position = mForward.position;
			mDown.rotation = mForward.rotation;
			mDown.Translate(Vector3.down*0.5f);
			
			//only for a place holder
			mUp.position = mForward.position;
			mUp.rotation = mForward.rotation;
			mUp.Translate(Vector3.up*0.5f);

			me.bLeft_rail[i] = m0.position;
			me.bRight_rail[i] = m2.position;
			me.mForward_rail[i] = mForward.position;
			me.mLeft_rail[i] = mLeft.position;
			me.mRight_rail[i] = mRight.position;
			me.mUp_rail[i] = mUp.position;
			me.mDown_rail[i] = mDown.position;
		}
		
		
		
		bool _swapAxis = false;
		// Keeps every other raw point before smoothing. For example, 400 doubled raw points become
		// 200, and 200*5 = 1000 smoothed points.
		bool doReducePath = true;
		
		if(me.closeTrackSplines)
		{
			loopAndMirrorTrack();
		}
		
		me.bLeft_railcat = me.savePathCatmullRom(me.bLeft_rail, pathPrecision, doReducePath, _swapAxis);
		me.bRight_railcat = me.savePathCatmullRom(me.bRight_rail, pathPrecision, doReducePath, _swapAxis);
		me.mForward_railcat = me.savePathCatmullRom(me.mForward_rail, pathPrecision, doReducePath, _swapAxis);
		me.mUp_railcat = me.savePathCatmullRom(me.mUp_rail, pathPrecision, doReducePath, _swapAxis);
		me.mLeft_railcat = me.savePathCatmullRom(me.mLeft_rail, pathPrecision, doReducePath, _swapAxis);
		me.mRight_railcat = me.savePathCatmullRom(me.mRight_rail, pathPrecision, doReducePath, _swapAxis);
		me.mDown_railcat = me.savePathCatmullRom(me.mDown_rail, pathPrecision, doReducePath, _swapAxis);
		
		me.numSegmentsY = me.mForward_railcat.Length;
		
		
		
		finishLinePathPos = me.numSegmentsY-100;
		outroLinePathPos = me.numSegmentsY-70;
		parkLinePathPos = me.numSegmentsY-50;
		
		
		me.calcBoundsAndComplexity();
		
		// The raw rails are emptied after smoothing, so a rebuild has to go through CalcData
		// again.
		me.mForward_rail = new Vector3[0];
		me.mUp_rail = new Vector3[0];
		me.mLeft_rail = new Vector3[0];
		me.mRight_rail = new Vector3[0];
		me.mDown_rail = new Vector3[0];
		
		for(int i = 0; i < 10; i+=1)
		{
			
		}
		
		if(OnPathCreatedEvent != null)OnPathCreatedEvent();
	}
	
	public static float getPathRawComplexity()
	{
		return me.pathComplexity;
	}
	
	/// <summary>
	/// Scales by 1000 and floors, for example 0.0123 becomes 12, returned as a float.
	/// </summary>
	public static float getPathComplexityVisualized()
	{
		return Mathf.FloorToInt(me.pathComplexity *1000);
	}
	
	/// <summary>
	/// Recomputed over the whole smoothed centre rail on every call.
	/// </summary>
	public static float getPathLength()
	{
		return getTotalLength(me.mForward_railcat);
	}
	
	/// <summary>
	/// Complexity times length divided by race time, floored and then multiplied by 111. For
	/// example, complexity 2, length 60000 and time 60000 give 2*111 = 222. Flooring first sends
	/// any quotient below 1 to 0.
	/// </summary>
	public static int CalcPoints(float racetimeMS)
	{
		return Mathf.FloorToInt(me.pathComplexity * getPathLength() / racetimeMS)*111;
	}
	
	/// <summary>
	/// Single pass over the smoothed centre rail: it accumulates the turn angle between each pair
	/// of consecutive segments, the total length and the min and max per axis. The sum is divided
	/// by the total point count, including the two points that add no angle, so 360 degrees of
	/// turning over 100 points gives 3.6.
	/// </summary>
	void calcBoundsAndComplexity()
	{
		
		maxX = -9999; minX = 99999;
		maxY = -9999; minY = 99999;
		maxZ = -9999; minZ = 99999;
		
		float complexity = 0;
		pathLength = 0;
		
		int length = mForward_railcat.Length;
		
		for (int i = 0; i < length; i++)
		{
			
			if(i > 1)
			{
				float complexityTmp = Mathf.Abs(Vector3.Angle(mForward_railcat[i-1]-mForward_railcat[i], mForward_railcat[i-2]-mForward_railcat[i-1]));
				complexity += complexityTmp;
			}
			
			if(i > 0)
			{
				pathLength += Vector3.Distance(mForward_railcat[i-1], mForward_railcat[i]);
			}
			
			float xVal = mForward_railcat[i].x;
			float yVal = mForward_railcat[i].y;
			float zVal = mForward_railcat[i].z;
			
			if(xVal < minX)
				minX = xVal;
			
			if(xVal > maxX)
				maxX = xVal;
			
			if(yVal < minY)
				minY = yVal;
			
			if(yVal > maxY)
				maxY = yVal;
			
			if(zVal < minZ)
				minZ = zVal;
			
			if(zVal > maxZ)
				maxZ = zVal;
			
			
			
		}
		
		pathComplexity = (complexity/length);
		// Sum of the three box extents.
		pathBounds = (maxX-minX) + (maxY-minY) + (maxZ-minZ);
	}
	
	static void loopAndMirrorTrack()
	{
		attachReversedRails();
	}



	/// <summary>
	/// Doubles every rail. The second half is the first half in reverse, point-reflected so that
	/// index n equals p[n-1] and index 2n-1 equals p[0]: q = p[n-1] + p[0] - p.
	/// </summary>
	private static void attachReversedRails()
	{
		// Needs a non-empty centre rail, because index lenF-1 is read.
		int lenF = me.mForward_rail.Length;

		Vector3[] forward = new Vector3[lenF*2];
		Vector3[] left = new Vector3[lenF*2];
		Vector3[] right = new Vector3[lenF*2];
		Vector3[] down = new Vector3[lenF*2];
		Vector3[] up = new Vector3[lenF*2];
		
		me.mForward_rail.CopyTo(forward, 0);
		me.mLeft_rail.CopyTo(left, 0);
		me.mRight_rail.CopyTo(right, 0);
		me.mDown_rail.CopyTo(down, 0);
		me.mUp_rail.CopyTo(up, 0);

		// A fresh recording starts at GyroControl's position, not at the origin.
		Vector3 lastPos = me.mForward_rail[lenF - 1];
		Vector3 offset = lastPos + me.mForward_rail[0];

		for (int i = 0; i < lenF; ++i)
		{
			forward[lenF*2 - i-1] = me.mForward_rail[lenF - 1 - i] - offset;
			left[lenF*2 - i-1] = me.mLeft_rail[lenF - 1 - i] - offset;
			right[lenF*2 - i-1] = me.mRight_rail[lenF - 1 - i] - offset;
			// The point reflection negates every offset from the centre, so the reflected up
			// points lie below the reflected centre; storing them in down, and down in up, keeps
			// each on its side.
			down[lenF*2 - i-1] = me.mUp_rail[lenF - 1 - i] - offset;
			up[lenF*2 - i-1] = me.mDown_rail[lenF - 1 - i] - offset;


			forward[lenF*2 - i-1] *= -1;
			left[lenF*2 - i-1] *= -1;
			right[lenF*2 - i-1] *= -1;
			down[lenF*2 - i-1] *= -1;
			up[lenF*2 - i-1] *= -1;

		}

		me.mForward_rail = forward;
		me.mLeft_rail = left;
		me.mRight_rail = right;
		me.mDown_rail = down;
		me.mUp_rail = up;
	}
	
	
	
	/// <summary>
	/// 0 until a smoothed centre rail exists, so callers can test for a built path.
	/// </summary>
	public static int GetNumSegmentsY()
	{
		if( me.mForward_railcat == null )
			return 0;
		return me.numSegmentsY;
	}
	
	
	
	// Interpolation: Chordinal Suite
	private Vector3 interpolatedPosition( Vector3 P0, Vector3 P1, Vector3 P2, Vector3 P3, float u, bool _swapAxis)
	{
		
		if(_swapAxis)
		{
			P0 = swapAxis(P0);
			P1 = swapAxis(P1);
			P2 = swapAxis(P2);
			P3 = swapAxis(P3);
		}
		
		float uu = u * u;
		float uuu = uu * u;
		
		
		
		float factorA = -0.5f * uuu + 1.0f * uu - 0.5f * u;
		float factorB =  1.5f * uuu - 2.5f * uu + 1.0f;
		float factorC = -1.5f * uuu + 2.0f * uu + 0.5f * u;
		float factorD =  0.5f * uuu - 0.5f * uu;
		
		
		
		
		float x =   	P0.x * factorA +
			P1.x * factorB +
			P2.x * factorC +
			P3.x * factorD;
		
		float y =   	P0.y * factorA +
			P1.y * factorB +
			P2.y * factorC +
			P3.y * factorD;
		
		float z =   	P0.z * factorA +
			P1.z * factorB +
			P2.z * factorC +
			P3.z * factorD;
		
		return new Vector3(x, y, z);
	}
	
	
	private Vector3 swapAxis(Vector3 v)
	{
		// Maps (x, y, z) to (x, -z, y), a 90-degree turn about x.
		return new Vector3(v.x, v.z*-1, v.y);
	}
	
	private Vector3[] reducePath(Vector3[] _path)
	{
		// Keeps the even indices. An odd length drops the last point: 7 points keep indices 0, 2
		// and 4.
		Vector3[] path = new Vector3[Mathf.FloorToInt(_path.Length / 2 )];
		for (int i = 0; i < path.Length; i++)
		{
			path[i] = _path[i*2];
		}
		return path;
	}
	
	
	
	
	public static Vector3[] GetSmoothedPath(List<Vector3> path, float precision)
	{
		return me.savePathCatmullRom(path, precision, false, false);
	}
	
	/// <summary>
	/// Emits 1/precision samples per raw point, at j = 0, 0.2, 0.4, 0.6 and 0.8 by default, into an
	/// array of round(n/precision). The ends are clamped, so the first segment uses P0 = P1, and
	/// the segment after the last point has no further point to head for, so its samples stay near
	/// the end point.
	/// </summary>
	public Vector3[] savePathCatmullRom(Vector3[] path, float precision, bool doReducePath, bool _swapAxis)
	{
		if(doReducePath)
		{
			path = reducePath(path);
		}
		Vector3[] roundPath = new Vector3[Mathf.RoundToInt(path.Length * (1f / precision))];
		if(path == null) {
			return roundPath;
		}
		
		
		// Allocation:
		
		int count = 0;
		
		int pathLen = path.Length;
		
		// Creation:
		
		for( int i = 0; i < pathLen; i++ )
		{
			int indexRM = i - 1;
			int index0 = i;
			int indexA = i + 1;
			int indexAA = i + 2;
			
			if(closeSpline)
			{
				if(indexRM < 0 ) indexRM += pathLen;
				if(index0 < 0 ) index0 += pathLen;
				if(indexA < 0 ) indexA += pathLen;
				if(indexAA < 0 ) indexAA += pathLen;
				
				if(indexRM > pathLen-1)  indexRM -= pathLen;
				if(index0 > pathLen-1)  index0 -= pathLen;
				if(indexA > pathLen-1)  indexA -= pathLen;
				if(indexAA > pathLen-1) indexAA -= pathLen;
			}
			else
			{
				if(indexRM <0) indexRM = 0;
				if(index0 < 0) index0 = 0;
				if(indexA < 0) indexA = 0;
				if(indexAA < 0) indexAA = 0;
				
				if(indexRM > pathLen-1) indexRM = pathLen-1;
				if(index0 > pathLen-1) index0 = pathLen-1;
				if(indexA > pathLen-1) indexA = pathLen-1;
				if(indexAA > pathLen-1)indexAA = pathLen-1;
			}
			
			
			for( float j = 0; j < 1.0f; j+=precision )
			{
				roundPath[count] = interpolatedPosition( path[indexRM], path[index0], path[indexA], path[indexAA], j, _swapAxis) ; 
				count++;
			}
		}
		
		return roundPath;
	}
	
	/// <summary>
	/// Same smoothing as the array version, but any sample past the allocated length is skipped and
	/// "missing element" is printed.
	/// </summary>
	public Vector3[] savePathCatmullRom(List<Vector3> path, float precision, bool doReducePath, bool _swapAxis)
	{
		
		Vector3[] roundPath = new Vector3[Mathf.RoundToInt(path.Count * (1f / precision))];
		
		
		if(path == null) {
			return roundPath;
		}
		// Allocation:
		
		int count = 0;
		
		
		
		int pathLen = path.Count;
		
		// Creation:
		
		for( int i = 0; i < pathLen; i++ )
		{
			int indexRM = i - 1;
			int index0 = i;
			int indexA = i + 1;
			int indexAA = i + 2;
			
			if(closeSpline)
			{
				if(indexRM < 0 ) indexRM += pathLen;
				if(index0 < 0 ) index0 += pathLen;
				if(indexA < 0 ) indexA += pathLen;
				if(indexAA < 0 ) indexAA += pathLen;
				
				if(indexRM > pathLen-1)  indexRM -= pathLen;
				if(index0 > pathLen-1)  index0 -= pathLen;
				if(indexA > pathLen-1)  indexA -= pathLen;
				if(indexAA > pathLen-1) indexAA -= pathLen;
			}
			else
			{
				if(indexRM <0) indexRM = 0;
				if(index0 < 0) index0 = 0;
				if(indexA < 0) indexA = 0;
				if(indexAA < 0) indexAA = 0;
				
				if(indexRM > pathLen-1) indexRM = pathLen-1;
				if(index0 > pathLen-1) index0 = pathLen-1;
				if(indexA > pathLen-1) indexA = pathLen-1;
				if(indexAA > pathLen-1)indexAA = pathLen-1;
			}
			
			
			for( float j = 0; j < 1.0f; j+=precision )
			{
				if(count < roundPath.Length)
				{
					roundPath[count] = interpolatedPosition( path[indexRM], path[index0], path[indexA], path[indexAA], j, _swapAxis) ; 
				}
				else
				{
					print("missing element");
				}
				count++;
				
			}
		}
		
		return roundPath;
	}
	
	
	
	
	/// <summary>
	/// Draws the given rail with every fourth segment black, then a cross-section every
	/// floor(4/pathPrecision) smoothed points (20 by default): white from each border to the up
	/// rail and magenta to the down rail.
	/// </summary>
	void drawDebugLines(Vector3[] posArray, Color col)
	{
		for( int i = 1; i < posArray.Length; i++ )
		{
			if( i % 4 == 0 )
				Debug.DrawLine(posArray[i-1], posArray[i], Color.black);
			if( i % 4 != 0 )
				Debug.DrawLine(posArray[i-1], posArray[i], col);
		}
		if(closeSpline)
			Debug.DrawLine(posArray[posArray.Length-1], posArray[0], Color.black);
		
		
		
		for (int i = 0; i < mLeft_railcat.Length; i += Mathf.FloorToInt(1 / pathPrecision * 4))
		{
			Debug.DrawLine(mLeft_railcat[i], mUp_railcat[i], Color.white);
			Debug.DrawLine(mRight_railcat[i], mUp_railcat[i], Color.white);
			
			Debug.DrawLine(mLeft_railcat[i], mDown_railcat[i], Color.magenta);
			Debug.DrawLine(mRight_railcat[i], mDown_railcat[i], Color.magenta);
		}
	}
}
