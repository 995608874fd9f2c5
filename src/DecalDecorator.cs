/*
 * Lays speed-up and slow-down stripes along a generated track and tells the car when it drives
 * over them. When PathCreator reports a new path, stripe entries between the start and finish
 * lines are planned into four parallel lists, and their world positions go into two more lists.
 * LateUpdate prints one planned entry per frame as decals, and during a race Update checks the car
 * against the stored positions. Planning only appends, so the path-destroyed handler must clear
 * everything before the next path is planned.
 */
using UnityEngine;
using System.Collections.Generic;


public class DecalDecorator : MonoBehaviour {


    public int startPos = 0;


    /// <summary>
    /// Sum of the layout settings, taken once in Start.
    /// </summary>
    private float checksum;



	Transform trans;
	int numSegmentsY;
	int stopPos;
	public int cnt;
	
	
	public int length = -1;
	public int gaps = 10;
	public Vector3 posOffset = Vector3.zero;
	public Vector3 rotOffset = Vector3.zero;
	public float scaling = 1.0f;


    /// <summary>
    /// World positions of the planned stripes, used by the proximity test in Update.
    /// </summary>
    private List<Vector3> speedUpList = new List<Vector3>();
    private List<Vector3> speedDownList = new List<Vector3>();

	private bool doAnimateIn = false;
	
	public int animator = 0; 

    void Start()
    {

        bool tISLO;

        if (Settings.isiOS == true)
        {
            tISLO = Settings.isLoPerformance;
        }
        else
        {
            tISLO = false;
        }


        trans = transform;


        checksum = getCheckSum();

        PathCreator.OnRomeCreatedEvent += onRomeCreated;
        PathCreator.OnPathDestroyedEvent += onPathDestroyed;
    }



    /// <summary>
    /// Alternates between fast and slow groups; it is set true at the start of each layout, so the
    /// first group speeds the car up.
    /// </summary>
    private bool swapper = true;




    void Update()
    {

        if (CarDriveControl.IsRacing() == false)
        {
            return;
        }

 
        Vector3 carPos = CarDriveControl.GetInstance().transform.position;

        bool tTouch = false;
		bool tTouchAnti = false;
		
		// The car counts as on a stripe within 2 units of any stored position. The flags are
		// rebuilt every frame, so they stay true only while the car is near.
		float dist = 2.0f;
		
        for (int i = 0; i < speedUpList.Count; i++)
        {

			if( Vector3.Distance(speedUpList[i], carPos) < dist)
            {

                tTouch = true;

            }
        }


		for (int i = 0; i < speedDownList.Count; i++)
        {
			
			if( Vector3.Distance(speedDownList[i], carPos) < dist)
            {
                tTouchAnti = true;
            }
        }


        CarDriveControl.touchSpeedStripe = tTouch;
        CarDriveControl.touchAntiSpeedStripe = tTouchAnti;

    }





    #region methods //______________________________________________________________________


    float getCheckSum()
    {
        return startPos + gaps + posOffset.magnitude + rotOffset.magnitude + scaling + length;
    }


    void onRomeCreated()
    {
        swapper = true;

        numSegmentsY = PathCreator.GetNumSegmentsY();

        // With gaps at 0, cnt would never advance and the loop below would not end.
        if (gaps < 1) gaps = 1;


        // Stripes start 10 path positions after the start line and, by default, stop 10 before the
        // finish line.
        startPos = PathCreator.startLinePathPos + 10;


        stopPos = PathCreator.finishLinePathPos - 10;


        // A negative length runs to the end of the path instead, clamped below to the last
        // segment; for example, with 200 segments, stopPos becomes 199.
        if (length < 0)
        {
            stopPos = numSegmentsY;
        }


		if(stopPos > (numSegmentsY - 1) )
		{
			stopPos = (numSegmentsY - 1);
		}


		cnt = startPos;



		cnt = startPos;

        
		while(cnt < stopPos)
		{
            bool tSlower = !swapper;


            // The integer Random.Range excludes its upper bound, so the factor is -1, 0 or 1. This
            // puts lane1 at -6, -2 or 2 units sideways, and lane2 is 4 units to its right.
            Vector3 lane1 = Vector3.right * (UnityEngine.Random.Range(-1, 2) * 4 - 2);

			Vector3 lane2 = lane1 + Vector3.right * 4;

            addSpeedAbstract(cnt, tSlower, lane1, lane2);

            swapper = !swapper;

            // For example, with startPos 30 and gaps 10, groups begin at 30, 40, 50 and so on
            // while below stopPos.
            cnt += gaps;
		}



        doAnimateIn = true;

        animator = 0;


	}




    List<int> pathPosList = new List<int>();
    List<Vector3> lane1transList = new List<Vector3>();
    List<Vector3> lane2transList = new List<Vector3>();
    List<bool> isSlowList = new List<bool>();



	void LateUpdate()
	{
        // Printing one entry per frame spreads the decal work over frames.
        if (doAnimateIn == true && animator < pathPosList.Count)
		{
			printSpeed(animator++);
		}
	}




	void printSpeed(int entry)
	{
        // The four lists are parallel, so index entry refers to the same stripe in each.
        bool isSlow = isSlowList[entry];
        int pathPos = pathPosList[entry];

        Vector3 lane1tr = lane1transList[entry];
        Vector3 lane2tr = lane2transList[entry];

        if (isSlow == true)
        {
            PathCreator.SetHelperTransform(trans, pathPos);
            trans.Translate(lane1tr);
            
			// Only even entries print. Slow groups add four entries, so their decals land at the
			// group's first position and 4 positions further on.
			if(entry % 2 == 0)
				DecalControl.PrintSpeedDown(trans);
		}
		else
		{
            PathCreator.SetHelperTransform(trans, pathPos);
            trans.Translate(lane1tr);

			// Speed-up entries come in lane1/lane2 pairs, and each even entry is the first of a
			// pair. It prints both lanes at its path position, and its odd partner prints nothing.
			if(entry % 2 == 0)
				DecalControl.PrintSpeedUp(trans);


            PathCreator.SetHelperTransform(trans, pathPos);
            trans.Translate(lane2tr);

			if(entry % 2 == 0)
				DecalControl.PrintSpeedUp(trans);



		}

        }


    /// <summary>
    /// A slow group adds 4 entries on lane1 at pathPos, +2, +4 and +6. A fast group adds 16
    /// entries, one per lane for each position from pathPos to pathPos + 14 in steps of 2. Each
    /// entry appends to all four parallel lists and stores the world position found by placing
    /// trans on the path and shifting it sideways.
    /// </summary>
    void addSpeedAbstract(int pathPos, bool isSlow, Vector3 laneTranslation1, Vector3 laneTranslation2)
    {
        if(isSlow == true)
        {


            for (int i = 0; i < 4; i++)
            {
                PathCreator.SetHelperTransform(trans, pathPos + i*2 );
                trans.Translate(laneTranslation1);

                isSlowList.Add(isSlow);
                pathPosList.Add(pathPos + i * 2);
                lane1transList.Add(laneTranslation1);
                lane2transList.Add(laneTranslation2);
                speedDownList.Add(trans.position);


            }
        }
        else
        {
            for (int i = 0; i < 8; i++)
            {
                

                PathCreator.SetHelperTransform(trans, pathPos + i*2);
                trans.Translate(laneTranslation1);
                isSlowList.Add(isSlow);
                pathPosList.Add(pathPos + i * 2);
                lane1transList.Add(laneTranslation1);
                lane2transList.Add(laneTranslation2);
                speedUpList.Add(trans.position);

                
                

                PathCreator.SetHelperTransform(trans, pathPos + i*2);
                trans.Translate(laneTranslation2);
                isSlowList.Add(isSlow);
                pathPosList.Add(pathPos + i * 2);
                lane1transList.Add(laneTranslation1);
                lane2transList.Add(laneTranslation2);
                speedUpList.Add(trans.position);

            }

        }
    }

    /// <summary>
    /// Empties every list and stops the print loop so the next layout starts fresh, then removes
    /// all decals through DecalControl.
    /// </summary>
    void onPathDestroyed()
    {

        speedUpList.Clear();
        speedDownList.Clear();

        lane1transList.Clear();
        lane2transList.Clear();
        isSlowList.Clear();
        pathPosList.Clear();


        doAnimateIn = false;

        DecalControl.RemoveAll();

    }



    void killAllReplicants()
    {
 

    }



    #endregion


}
