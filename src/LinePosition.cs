/// <summary>
/// The edge of a rect that Graphix.DrawLine draws on.
/// </summary>
public enum LinePosition
{
	TOP,
	BOTTOM,
	LEFT,
	RIGHT
}
