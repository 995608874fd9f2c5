/// <summary>
/// Which ranking a HighscoreInfoBadge shows.
/// </summary>
public enum ScoreType
{
	Track,
	National,
	International
}
