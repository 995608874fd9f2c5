/*
 * Holds one track's recorded motion samples and metadata, and turns the server's text encoding
 * into vector lists. The set methods parse ';'-separated entries of parenthesised, comma-separated
 * numbers into Vector3 or Quaternion lists. The Kinect parser also scales z and sets difficulty to
 * the sample count. randomize builds a track of Perlin-noise rotations with zeroed sensor lists.
 * hasData, getSampleCount and getComplexity read the sizes of the attitude and Kinect lists.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class Track
{

    public List<Vector3> pointList = new List<Vector3>();
    public List<Vector3> rabbitOneList = new List<Vector3>();
    public List<Vector3> rabbitTwoList = new List<Vector3>();
    public List<Vector3> gyroList = new List<Vector3>();
    public List<Vector3> acceList = new List<Vector3>();
    public List<Vector3> gravList = new List<Vector3>();
    public List<Quaternion> attiList = new List<Quaternion>();
    public List<Vector3> kinectRawList = new List<Vector3>();


    public int trackID = -99;
    public string trackName = string.Empty;
    public string creatorName = "Sam T.";
    public string creatorFBID = "-1";
    public string deviceID = string.Empty;

    public int bestScore = 0;
    public int bestTime = 32168;

    public int playerTimeMS = 0;
    public bool isFreshCreated = false;
    public bool isKinectData = false;

    public int difficulty = 0;

    public string dna = string.Empty;
    public float dnaSeed = 1;

    public Vector3 firstPos = Vector3.zero;
    
    // Detila
    public int racesOnTrack = 0;
    public int popularityRank = 0;
    public int trackLengthUnits = 0;
    public string previewImage;
    public string hiresImage;
    public string creationDate;
    
    public int yourRank = 0;
    public string gyroDataRaw;
    public string acceDataRaw;
    public string attiDataRaw;
    public string gravDataRaw;
    
    public float rawLength = 0;
    public int numRaces = 0;
    
    public int playerID;
    public string playerName;

    public Track()
    {}

    public static void printTrackAsJSON(Track track){

        // The header fields are fixed text; only kinect_raw is filled, written in the same
        // "(x,y,z);" format that parseKinectRawStrings reads.
        string json = "{\"trackID\":\"152\",\"name\":\"\",\"desc\":null,\"gyro\":\"\",\"acce\":\"\",\"atti\":\"\",\"grav\":\"\",\"kinect_raw\":\"";
        for (int i = 0; i < track.kinectRawList.Count; i++)
        {
            json += "(" + track.kinectRawList[i].x + "," + track.kinectRawList[i].y + "," + track.kinectRawList[i].z + ");";
        }
        json += "\"}";
        MonoBehaviour.print(json);
    }

    public int getSampleCount()
    {
        // The sum of attitude and Kinect samples; for example, 0 and 300 give 300.
        return attiList.Count + kinectRawList.Count;
    }

    /// <summary>
    /// Fewer than 10 Kinect samples returns a fixed 279; for example, 5 samples give 279 and 40
    /// give 40.
    /// </summary>
    public int getComplexity()
    {
        if (kinectRawList.Count < 10)
            return 279;

        return kinectRawList.Count;
    }

    public bool hasData()
    {
        // A track counts as having data when either the attitude list or the Kinect list is
        // non-empty.
        if (attiList.Count == 0 && kinectRawList.Count == 0)
            return false;

        return true;
    }

    public void setGyroList(string rawData)
    {
        gyroList = parseVector3Strings(rawData);
    }

    public void setAcceList(string rawData)
    {
        acceList = parseVector3Strings(rawData);
    }

    public void setGravList(string rawData)
    {
        gravList = parseVector3Strings(rawData);
    }

    public void setAttiList(string rawData)
    {
        attiList = parseVector4Strings(rawData);
    }

    public void setKinectRawList(string rawData)
    {
        kinectRawList = parseKinectRawStrings(rawData);
    }

    public void detectKinectData()
    {
        if (kinectRawList.Count > 0)
            isKinectData = true;
        else
            isKinectData = false;
    }

    /// <summary>
    /// Drops the first two Kinect samples along with the first two entries of both rabbit lists;
    /// each rabbit list must hold at least two entries, or RemoveRange throws.
    /// </summary>
    public void cleanUp() {
        int offset = 2;
        if (kinectRawList.Count >= offset) {
            kinectRawList.RemoveRange(0, offset);
            rabbitOneList.RemoveRange(0, offset);
            rabbitTwoList.RemoveRange(0, offset);
        }
    }

    private static Perlin perlin = new Perlin();
    public void randomize()
    {
        List<Vector3> gyro = new List<Vector3>();
        List<Vector3> acce = new List<Vector3>();
        List<Quaternion> atti = new List<Quaternion>();
        List<Vector3> grav = new List<Vector3>();
        // With equal bounds the integer Random.Range returns 512, so every randomized track has
        // 512 samples.
        int ticks = UnityEngine.Random.Range(512, 512);
        float seed = Time.timeSinceLevelLoad;
        for (int i = 0; i < ticks; i++)
        {
            gyro.Add(Vector3.zero);
            acce.Add(Vector3.zero);
            grav.Add(Vector3.zero);
            Vector3 direction = Vector3.forward;
            // The x and y noise is multiplied by 0, so only the z angle varies, by up to 360 times
            // the noise value.
            direction.x = perlin.Noise(seed + i / 30.0f) * 0;
            direction.y = perlin.Noise(seed + i / 40.0f) * 0;
            direction.z = perlin.Noise(seed + i / 30.0f) * 360;
            atti.Add(Quaternion.Euler(direction));
        }

        // An existing non-negative trackID is kept; only the default -99 or another negative id is
        // replaced with a random one from 0 to 2047.
        if (trackID < 0)
        {
            trackID = UnityEngine.Random.Range(0, 2048);
        }

        trackName = "PerlinTrack#" + trackID;

        acceList = acce;
        gyroList = gyro;
        attiList = atti;
        gravList = grav;
    }

    public Vector3 getFirstPosition()
    {
        return firstPos;
    }

    public string getDNA()
    {
        if (dna == string.Empty)
        {
        
        }

        return dna;
    }

    /// <summary>
    /// Shares its format with parseVector3Strings, but multiplies z by 1.3 and stores the sample
    /// count in difficulty.
    /// </summary>
    List<Vector3> parseKinectRawStrings(string rawData)
    {
        List<Vector3> list = new List<Vector3>();

        if (rawData == string.Empty || rawData == null)
            return list;

        // The loop stops one short of the last segment, so the text must end in ';'; for example,
        // "(1,2,3);(4,5,6);" splits into three parts and yields two points.
        string[] entries = rawData.Split(';');

        for (int i = 0; i < entries.Length - 1; i++)
        {
            string v3 = entries[i];

            if (v3.Length > 0)
            {
                // Strips the opening parenthesis, and the closing one when more than two
                // characters remain, leaving "1,2,3".
                v3 = v3.Remove(0, 1);

                if (v3.Length > 2)
                    v3 = v3.Remove(v3.Length - 1, 1);

                Vector3 point = new Vector3();
                string[] data = v3.Split(',');

                // Entries with fewer than three numbers are skipped silently.
                if (data.Length < 3)
                    continue;

                // Track data is written with dot decimals whatever the device culture; malformed
                // numbers throw.
                point.x = float.Parse(data[0], CultureInfo.InvariantCulture);
                point.y = float.Parse(data[1], CultureInfo.InvariantCulture);
                point.z = float.Parse(data[2], CultureInfo.InvariantCulture) * 1.3f;

                list.Add(point);
            }

        }

        // difficulty is overwritten on every parse, including 0 for a string with no valid
        // entries.
        difficulty = list.Count;
        return list;
    }

    List<Vector3> parseVector3Strings(string rawData)
    {
        List<Vector3> list = new List<Vector3>();

        if (rawData == string.Empty || rawData == null)
            return list;

        string[] entries = rawData.Split(';');

        for (int i = 0; i < entries.Length - 1; i++)
        {
            string v3 = entries[i];

            if (v3.Length > 0)
            {
                v3 = v3.Remove(0, 1);

                if (v3.Length > 2)
                    v3 = v3.Remove(v3.Length - 1, 1);

                Vector3 point = new Vector3();
                string[] data = v3.Split(',');

                if (data.Length < 3)
                    continue;

                point.x = float.Parse(data[0], CultureInfo.InvariantCulture);
                point.y = float.Parse(data[1], CultureInfo.InvariantCulture);
                point.z = float.Parse(data[2], CultureInfo.InvariantCulture);

                list.Add(point);
            }

        }

        return list;
    }

    /// <summary>
    /// Like parseVector3Strings, but it reads four numbers per entry into the x, y, z and w
    /// components of a Quaternion without normalizing them.
    /// </summary>
    List<Quaternion> parseVector4Strings(string rawData)
    {
        List<Quaternion> list = new List<Quaternion>();

        if (rawData == null || rawData == string.Empty)
            return list;

        string[] entries = rawData.Split(';');

        for (int i = 0; i < entries.Length - 1; i++)
        {
            string v4 = entries[i];

            if (v4.Length > 0)
            {
                v4 = v4.Remove(0, 1);

                if (v4.Length > 2)
                    v4 = v4.Remove(v4.Length - 1, 1);

                Quaternion point = new Quaternion();
                string[] data = v4.Split(',');

                if (data.Length < 4)
                    continue;

                point.x = float.Parse(data[0], CultureInfo.InvariantCulture);
                point.y = float.Parse(data[1], CultureInfo.InvariantCulture);
                point.z = float.Parse(data[2], CultureInfo.InvariantCulture);
                point.w = float.Parse(data[3], CultureInfo.InvariantCulture);

                list.Add(point);
            }

        }
        return list;
    }

}
