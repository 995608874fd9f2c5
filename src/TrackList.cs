/*
 * Holds tracks fetched from Storage and navigates between neighbouring ids. loadRange sets a
 * loading flag and subscribes to Storage's static event; the callback unsubscribes, adopts the
 * loaded list and records its count. Length returns -1 while loading and otherwise the count from
 * the last load.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrackList : MonoBehaviour {
    private int _count = 0;
    public List<Track> trackList = new List<Track>();
    
    private bool isLoading = false;
    
    public TrackList(){}

    public Track getTrack(int id)
    {
        // Past the end, a new default Track is returned instead of throwing.
        if (id > trackList.Count - 1) return new Track();
		return trackList[id];
    }

    /// <summary>
    /// getLastTrack and getFirstTrack index directly, so both throw on an empty list.
    /// </summary>
    public Track getLastTrack()
    {
        return trackList[trackList.Count - 1];
    }

    public Track getFirstTrack()
    {
        return trackList[0];
    }

    /// <summary>
    /// Returns the neighbouring id, clamped at the ends; for example, with ids [5,8,9], the
    /// previous id of 8 is 5, the previous id of 5 is 5, and the next id of 9 is 9. An id that is
    /// not found gives 0.
    /// </summary>
    public int findPrevTrackID(int trackID)
    {
        int i;
        for(i = 0; i < trackList.Count; i++)
        {
            if (trackList[i].trackID == trackID)
            {
                int left = Mathf.Max(i - 1, 0);
                int right = Mathf.Min(i + 1, trackList.Count - 1);
                return trackList[left].trackID;
            }
        }
        return 0;
    }

    public int findNextTrackID(int trackID)
    {
        int i;
        for (i = 0; i < trackList.Count; i++)
        {
            if (trackList[i].trackID == trackID)
            {
                int left = Mathf.Max(i - 1, 0);
                int right = Mathf.Min(i + 1, trackList.Count - 1);
                return trackList[right].trackID;
            }
        }
        return 0;
    }

    public void AddTrack(Track track)
    {
        trackList.Add(track);
    }

    public int Length()
    {
        if (isLoading) return -1;

        return _count; 
    }
    
    public void loadRange(int _start, int _range, bool myTracks){
        isLoading = true;        
        Storage.OnTrackListLoadedEvent += this.OnTrackListLoaded;
        Storage.LoadTrackList(_start, _range, myTracks);
    }
    
    void OnTrackListLoaded(TrackList _trackList){
        isLoading = false;
        Storage.OnTrackListLoadedEvent -= this.OnTrackListLoaded;
        trackList = _trackList.trackList;
        _count = trackList.Count;
    }
}
