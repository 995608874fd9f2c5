/*
 * Plain record for one leaderboard entry; ScoreList.getScore returns one with these placeholder
 * defaults for out-of-range indexes. randomize does nothing.
 */
using UnityEngine;

public class Score {

    public int                  score = 0;
    public int                  trackID = -99;
    public int                  timems = 0;
    public int                  rank = 0;
    public string               trackName = "Invisible";
    public string               playerName = "Say my name";
    public string               fbid = "-1";

    public Score(){}

	public void randomize(){
		
	}
}
