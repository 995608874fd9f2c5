/// <summary>
/// Plain record of one race: player, track, time and score.
/// </summary>
public class Race {

    public int playerID = 0;
    public int trackID = 0;
    public int time = 0;
    public int score = 0;

}
