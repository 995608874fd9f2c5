/*
 * Gives a list view one interface over five kinds of server-backed lists. Each Init method sets
 * listType and starts an asynchronous load of the first 100 entries. GetObjectAtId and GetLength
 * then dispatch on listType to the list that was loaded. Before any Init call, listType is None,
 * so lookups return null and the length is 0.
 */
using UnityEngine;

public class FlexibleList
{
    public ChallengeList openChallengeList;
    public ChallengeList pastChallengeList;
    public TrackList trackList;
    public ScoreList scoreList;
    public ScoreList trackScoreList;

    public ListType listType;

    public enum ListType {
        None,
        Highscore,
        OpenChallenges,
        PastChallenges,
        Tracks,
        TrackHighscore
    };

    public void InitWithTrackHighscore(int _trackId)
    {
        listType = ListType.TrackHighscore;
        trackScoreList = new ScoreList();
        trackScoreList.loadTrackRange(_trackId, 0, 100);
    }

    public void InitWithScoreList(bool international)
    {
        listType = ListType.Highscore;
        scoreList = new ScoreList();
        scoreList.loadRange(0, 100, international);
    }

    public void InitWithTrackList(bool mineOnly)
    {
        listType = ListType.Tracks;
        trackList = new TrackList();
        trackList.loadRange(0, 100, mineOnly);
    }

    /// <summary>
    /// The challenge lists are reused when they already exist, while the score and track lists are
    /// replaced by new objects on every Init call.
    /// </summary>
    public void InitWithOpenChallengeList()
    {
        listType = ListType.OpenChallenges;

        if (openChallengeList == null)
        {
            openChallengeList = new ChallengeList();
        }

        openChallengeList.loadRange(0, 100, true);
    }

    public void InitWithPastChallengeList()
    {
        listType = ListType.PastChallenges;

        if (pastChallengeList == null)
        {
            pastChallengeList = new ChallengeList();
        }

        pastChallengeList.loadRange(0, 100, false);
    }

    /// <summary>
    /// Out-of-range ids give a fresh Track or Score for those list types, but null for the
    /// challenge types.
    /// </summary>
    public object GetObjectAtId(int _id)
    {
        switch (listType)
        {
            case ListType.Tracks:
                return trackList.getTrack(_id);
            case ListType.Highscore:
                return scoreList.getScore(_id);
            case ListType.TrackHighscore:
                return trackScoreList.getScore(_id);
            case ListType.OpenChallenges:
                return openChallengeList.getChallenge(_id);
            case ListType.PastChallenges:
                return pastChallengeList.getChallenge(_id);
            default:
                return null;
        }
    }

    /// <summary>
    /// ChallengeList and TrackList report -1 while loading, and that value is passed through
    /// unchanged, so callers see -1 until the data arrives.
    /// </summary>
    public int GetLength()
    {
        switch (listType)
        {
            case ListType.Tracks:
                return trackList.Length();
            case ListType.TrackHighscore:
                if(trackScoreList == null) return 0;
                return trackScoreList.Length();
            case ListType.Highscore:
                return scoreList.Length();
            case ListType.OpenChallenges:
                return openChallengeList.Length();
            case ListType.PastChallenges:
                return pastChallengeList.Length();
            default:
                return 0;
        }
    }

}
