/// <summary>
/// Text sizes, one per DesignFactory.Get*FontSize (Graphix.GetFontSize); Custom takes points.
/// </summary>
public enum FontSize
{
	Custom,
	HighscoreCell,
	Headline,
	SubHeadline,
	Copytext,
	GameHud,
	GameHudBig,
	Caption,
	Sup,
	MainButton,
	FormButton,
	SideButton
}
