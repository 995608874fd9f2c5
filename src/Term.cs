/// <summary>
/// Label ids (Dict keys) of the track and score badges.
/// </summary>
public class Term
{
	public const int	RACE_TRACK_SELECTED			= 316;
	public const int	RACE_BESTTIME				= 317;
	public const int	RACE_PLAYS					= 318;
	public const int	RACE_POPULARITY				= Def.BTN_ENGINE_RACE_POPULARITY_OF_THIS_TRACK;
	public const int	SCORE_YOUR_RANK				= 46;
	public const int	SCORE_YOUR_SCORE			= 48;
	public const int	SCORE_YOUR_TRACK_RANK		= 462;
	public const int	SCORE_YOUR_TIME				= 463;
}
