/// <summary>
/// The kind of cell a FlexibleScrollList fills its rows with.
/// </summary>
public enum CellType
{
	HIGHSCORE,
	TRACK_HIGHSCORE,
	OPEN_CHALLENGE,
	PAST_CHALLENGE
}
