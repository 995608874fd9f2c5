/*
 * Holds scores fetched from Storage, either overall or for one track. Each load subscribes to a
 * static Storage event, and the handler unsubscribes on its first call and takes over the loaded
 * list. Any ScoreList subscribed at that moment receives the same result. No loading flag is kept,
 * so Length reports the previous count until the callback runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScoreList
{
    public List<Score> scoreList = new List<Score>();
    
    public ScoreList(){
		
	}

    public Score getScore(int id)
    {
        // Past the end, a new default Score is returned instead of null.
        if (id >= scoreList.Count) return new Score();
        else return scoreList[id];
    }

    public void AddScore(Score score)
    {
        scoreList.Add(score);
    }

    public int Length()
    {
        return scoreList.Count;
    }
    
    public void loadRange(int _start, int _range, bool international){
        Storage.OnScoreListLoadedEvent += this.onStorageScoreListLoaded;
        Storage.LoadScores(_start, _range, international);
    }
    
    void onStorageScoreListLoaded(ScoreList _scoreList){
        Storage.OnScoreListLoadedEvent -= this.onStorageScoreListLoaded;
        scoreList = _scoreList.scoreList;
        
    }
    
    public void loadTrackRange(int trackID, int _start, int _range){
        Storage.OnTrackScoreListLoadedEvent += this.onStorageTrackScoreListLoaded;
        Storage.LoadTrackScores(trackID, _start, _range);
    }
    
    void onStorageTrackScoreListLoaded(ScoreList _scoreList){
        Storage.OnTrackScoreListLoadedEvent -= this.onStorageTrackScoreListLoaded;
        scoreList = _scoreList.scoreList;
    }
}
