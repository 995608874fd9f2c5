/// <summary>
/// Plain data record for one challenge: track, challenger and times.
/// </summary>
public class Challenge
{

    public int myTimeInMs = 0;
    public int trackID = 99;
    public string trackName = "Unnamed track";
    public string challengerName = "Anonymus";
    public string fbid = string.Empty;
    public int timems = 129723;

}
