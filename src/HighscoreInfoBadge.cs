/*
 * Draws a shaded score strip with lines above and below and, for a logged-in player, rank figures.
 * ScoreType.Track shows the player's rank and time on View.currentTrack; other types show the
 * national or international rank and a summed score. Awake adds an FBLoginButton as a
 * subcomponent, which this class does not draw itself.
 */
using UnityEngine;
 
[AddComponentMenu("Scripts/HighscoreInfoBadge")]
public class HighscoreInfoBadge : PushComponent
{
    public FBLoginButton loginButton;
    public ScoreType scoreType;

    void Awake()
    {
        loginButton = gameObject.AddComponent(typeof(FBLoginButton)) as FBLoginButton;
        AddSubComponent(loginButton);
    }

    public override void OnGUICustomized()
    {
        Graphix.DrawLine(frame, Constants.PLANE_LIGHT_SHADOW, alpha, LinePosition.TOP, 0);
        Graphix.DrawRect(frame, Constants.PLANE_DARKER_PLANE, alpha);
        Graphix.DrawLine(frame, Constants.PLANE_DARKER_SHADOW, alpha, LinePosition.BOTTOM, 0);
        
		// A logged-out player sees only the strip.
		if(!Storage.player.isLoggedIn)
		{
        }
		else
		{
            if (scoreType == ScoreType.Track)
            {
                // Track rank and time appear only when yourRank is zero or more.
                if (View.currentTrack.yourRank >= 0)
                {
                    // Each caption and its number share one rect and differ only in font, colour
                    // and the offset arguments.
                    Graphix.DrawLabel(Term.SCORE_YOUR_TRACK_RANK, Utils.rectInRect(frame, new Rect(1.3f, 0, 3f, 1f)), Constants.TEXTCOLOR_LIGHTGRAY, alpha, FontSize.Sup, false, 0f, 0.3f, true, -1, 1, TextAnchor.UpperLeft, false);
                    Graphix.DrawLabel(Utils.formatScore(View.currentTrack.yourRank) + "", Utils.rectInRect(frame, new Rect(1.3f, 0, 2f, 1f)), Constants.TEXTCOLOR_WHITE, alpha, FontSize.Custom, true, 0, 1f, true, 24f, 1, TextAnchor.UpperLeft, false);
                    Graphix.DrawLabel(Term.SCORE_YOUR_TIME, Utils.rectInRect(frame, new Rect(GridControl.GetNumColumns() - 2.5f, 0, 2f, 1f)), Constants.TEXTCOLOR_LIGHTGRAY, alpha, FontSize.Sup, false, 0f, 0.3f, true, -1, 1, TextAnchor.UpperLeft, false);
                    Graphix.DrawLabel(Utils.formatMS(View.currentTrack.playerTimeMS), Utils.rectInRect(frame, new Rect(GridControl.GetNumColumns() - 2.5f, 0, 2f, 1f)), Constants.TEXTCOLOR_GREEN, alpha, FontSize.Custom, true, 0, 1f, true, 24f, 1, TextAnchor.UpperLeft, false);
                }
            }
            else
            {

                Graphix.DrawLabel(Term.SCORE_YOUR_RANK, Utils.rectInRect(frame, new Rect(1f, 0, 3f, 1f)), Constants.TEXTCOLOR_LIGHTGRAY, alpha, FontSize.Sup, false, 0f, 0.3f, true, -1, 1, TextAnchor.UpperLeft, false);
                // Only ScoreType.National uses the national rank; any other non-track type shows
                // the international rank.
                Graphix.DrawLabel(scoreType == ScoreType.National ? Utils.formatScore(Storage.player.rankNational) : Utils.formatScore(Storage.player.rankInternational), Utils.rectInRect(frame, new Rect(1f, 0f, 1f, 1f)), Constants.TEXTCOLOR_WHITE, alpha, FontSize.Custom, true, 0, 1f, true, 24f, 1, TextAnchor.UpperLeft, false);

                // The score is the sum of four parts, e.g. 100 + 50 + 30 + 20 gives 200.
                int total = 0;
                total += Storage.player.publishedTracksScore;
                total += Storage.player.racesOnMyTracksScore;
                total += Storage.player.drivenRacesScore;
                total += Storage.player.wonChallengesScore;

                Graphix.DrawLabel(Term.SCORE_YOUR_SCORE, Utils.rectInRect(frame, new Rect(6f, 0f, 1f, 1f)), Constants.TEXTCOLOR_LIGHTGRAY, alpha, FontSize.Sup, false, 0f, 0.3f, true, -1, 1, TextAnchor.UpperLeft, false);
                Graphix.DrawLabel(Utils.formatScore(total), Utils.rectInRect(frame, new Rect(6f, 0f, 1f, 1f)), Constants.TEXTCOLOR_GREEN, alpha, FontSize.Custom, true, 0, 1f, true, 24f, 1, TextAnchor.UpperLeft, false);
            }
        }
    }
}
