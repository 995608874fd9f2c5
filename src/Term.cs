/// <summary>
/// Label ids (Dict keys) of the track and score badges.
/// </summary>
public class Term
{
	/// <summary>
	/// Each term is the Def id itself, so Dict returns the same text for the badge as for anything
	/// else that uses that id.
	/// </summary>
	public const int	RACE_TRACK_SELECTED			= Def.LABEL_TRACKNAME;
	public const int	RACE_BESTTIME				= Def.LABEL_BEST_TIME;
	public const int	RACE_PLAYS					= Def.LABEL_NUM_OF_PLAYS;
	/// <summary>
	/// Same value as the popularity button's id, so this badge label and that button share one Dict
	/// entry.
	/// </summary>
	public const int	RACE_POPULARITY				= Def.BTN_ENGINE_RACE_POPULARITY_OF_THIS_TRACK;
	public const int	SCORE_YOUR_RANK				= Def.HIGHSCORE_COPY_YOUR_RANK;
	public const int	SCORE_YOUR_SCORE			= Def.HIGHSCORE_COPY_YOUR_POINTS;
	public const int	SCORE_YOUR_TRACK_RANK		= Def.HIGHSCORE_COPY_YOUR_RANK_ON_TRACK;
	public const int	SCORE_YOUR_TIME				= Def.HIGHSCORE_COPY_YOUR_TIME_ON_TRACK;
}
