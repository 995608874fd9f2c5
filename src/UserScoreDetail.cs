/*
 * Shows the player's score breakdown as a panel on a grid of pattern columns and rows. There are
 * four category rows, each with a title, a count, the points earned and a detail text, and a
 * bottom row with the summed total and the national and international ranks. Start creates all 21
 * PushLabel sub-components on this GameObject and registers them through AddSubComponent.
 * onStartEnter and onStartLeave only rewrite each label's delay relative to this component's own
 * delay. OnGUICustomized reads Storage.player on every GUI pass and draws dark bands, then the
 * labels. Start must run before the transition hooks or the GUI pass, because those use label
 * fields that are null until Start assigns them.
 */
using UnityEngine;

/// <summary>
/// Component for cell-like
/// </summary>
public class UserScoreDetail : PushComponent
{
	/// <summary>
	/// Vertical shift, in grid rows, applied to every row of the panel: 0 by default, and 3 once
	/// Start detects an iPad. The first dark band grows by the same amount, so the rows at 3, 6, 9
	/// and 12 all move down by it.
	/// </summary>
	float offsetTop = 0;
	
	#region Private Fields
	
	/// <summary>
	/// Each category has four labels, named by the role OnGUICustomized gives them: sup draws the
	/// localized title, main the player's count, score the points earned followed by the localized
	/// points unit, and desc the longer localized detail text.
	/// </summary>
	PushLabel supPubTracks;
	PushLabel mainPubTracks;
	PushLabel scorePubTracks;
	PushLabel descPubTracks;	
	
	PushLabel supRaces;
	PushLabel mainRaces;
	PushLabel scoreRaces;
	PushLabel descRaces;
	
	PushLabel supDriven;
	PushLabel mainDriven;
	PushLabel scoreDriven;
	PushLabel descDriven;
		
	PushLabel supChallenges;
	PushLabel mainChallenges;
	PushLabel scoreChallenges;
	PushLabel descChallenges;
	
	/// <summary>
	/// Draws the sum of the four category scores, in green, on the bottom row at x 2.
	/// </summary>
	PushLabel scoreTotal;
	
	/// <summary>
	/// Rank pairs: sup holds the localized caption and main the rank value in green, both on the
	/// bottom row, national at x 0.3 and international at x 4.
	/// </summary>
	PushLabel supRankN;
	PushLabel mainRankN;
	
	PushLabel supRankI;
	PushLabel mainRankI;

	#endregion
		
	#region Start
		
	public void Start()
	{		
		// Checked only in Start, and offsetTop is private and set nowhere else, so the shift stays
		// fixed for the component's lifetime.
		if( Utils.isIpad() )
		{
			offsetTop = 3;
		}		
		
		// Every label is registered with the same pair of offsets, half a pattern column to the
		// right and half to the left; for example, a column width of 40 gives (20, 0) and (-20,
		// 0).
		float wUnit = GridControl.GetPatternColumnWidth();		
	
	    // Each call adds a new PushLabel component to this same GameObject and keeps the object
	    // AddSubComponent returns, cast back to PushLabel; sub-components are registered in the
	    // order of these 21 calls.
	    supPubTracks = (PushLabel)AddSubComponent(gameObject.AddComponent(typeof(PushLabel)) as PushLabel, new Vector2(wUnit * 0.5f, 0), new Vector2(-wUnit * 0.5f, 0));
		mainPubTracks = (PushLabel)AddSubComponent(gameObject.AddComponent(typeof(PushLabel)) as PushLabel, new Vector2(wUnit * 0.5f, 0), new Vector2(-wUnit * 0.5f, 0));
		scorePubTracks = (PushLabel)AddSubComponent(gameObject.AddComponent(typeof(PushLabel)) as PushLabel, new Vector2(wUnit * 0.5f, 0), new Vector2(-wUnit * 0.5f, 0));		
		descPubTracks = (PushLabel)AddSubComponent(gameObject.AddComponent(typeof(PushLabel)) as PushLabel, new Vector2(wUnit * 0.5f, 0), new Vector2(-wUnit * 0.5f, 0));		
		
		supRaces = (PushLabel)AddSubComponent(gameObject.AddComponent(typeof(PushLabel)) as PushLabel, new Vector2(wUnit * 0.5f, 0), new Vector2(-wUnit * 0.5f, 0));
		mainRaces = (PushLabel)AddSubComponent(gameObject.AddComponent(typeof(PushLabel)) as PushLabel, new Vector2(wUnit * 0.5f, 0), new Vector2(-wUnit * 0.5f, 0));
		scoreRaces = (PushLabel)AddSubComponent(gameObject.AddComponent(typeof(PushLabel)) as PushLabel, new Vector2(wUnit * 0.5f, 0), new Vector2(-wUnit * 0.5f, 0));		
		descRaces = (PushLabel)AddSubComponent(gameObject.AddComponent(typeof(PushLabel)) as PushLabel, new Vector2(wUnit * 0.5f, 0), new Vector2(-wUnit * 0.5f, 0));		
				
		supDriven = (PushLabel)AddSubComponent(gameObject.AddComponent(typeof(PushLabel)) as PushLabel, new Vector2(wUnit * 0.5f, 0), new Vector2(-wUnit * 0.5f, 0));
		mainDriven = (PushLabel)AddSubComponent(gameObject.AddComponent(typeof(PushLabel)) as PushLabel, new Vector2(wUnit * 0.5f, 0), new Vector2(-wUnit * 0.5f, 0));
		scoreDriven = (PushLabel)AddSubComponent(gameObject.AddComponent(typeof(PushLabel)) as PushLabel, new Vector2(wUnit * 0.5f, 0), new Vector2(-wUnit * 0.5f, 0));		
		descDriven = (PushLabel)AddSubComponent(gameObject.AddComponent(typeof(PushLabel)) as PushLabel, new Vector2(wUnit * 0.5f, 0), new Vector2(-wUnit * 0.5f, 0));
						
		supChallenges = (PushLabel)AddSubComponent(gameObject.AddComponent(typeof(PushLabel)) as PushLabel, new Vector2(wUnit * 0.5f, 0), new Vector2(-wUnit * 0.5f, 0));
		mainChallenges = (PushLabel)AddSubComponent(gameObject.AddComponent(typeof(PushLabel)) as PushLabel, new Vector2(wUnit * 0.5f, 0), new Vector2(-wUnit * 0.5f, 0));
		scoreChallenges = (PushLabel)AddSubComponent(gameObject.AddComponent(typeof(PushLabel)) as PushLabel, new Vector2(wUnit * 0.5f, 0), new Vector2(-wUnit * 0.5f, 0));		
		descChallenges = (PushLabel)AddSubComponent(gameObject.AddComponent(typeof(PushLabel)) as PushLabel, new Vector2(wUnit * 0.5f, 0), new Vector2(-wUnit * 0.5f, 0));		
				
		scoreTotal = (PushLabel)AddSubComponent(gameObject.AddComponent(typeof(PushLabel)) as PushLabel, new Vector2(wUnit * 0.5f, 0), new Vector2(-wUnit * 0.5f, 0));

		supRankN = (PushLabel)AddSubComponent(gameObject.AddComponent(typeof(PushLabel)) as PushLabel, new Vector2(wUnit * 0.5f, 0), new Vector2(-wUnit * 0.5f, 0));
		mainRankN = (PushLabel)AddSubComponent(gameObject.AddComponent(typeof(PushLabel)) as PushLabel, new Vector2(wUnit * 0.5f, 0), new Vector2(-wUnit * 0.5f, 0));
		
		supRankI = (PushLabel)AddSubComponent(gameObject.AddComponent(typeof(PushLabel)) as PushLabel, new Vector2(wUnit * 0.5f, 0), new Vector2(-wUnit * 0.5f, 0));
		mainRankI = (PushLabel)AddSubComponent(gameObject.AddComponent(typeof(PushLabel)) as PushLabel, new Vector2(wUnit * 0.5f, 0), new Vector2(-wUnit * 0.5f, 0));
	}
		
	#endregion
	
	#region In/Out Transitions
	
	public override void onStartEnter()
	{			
		// Within a group, delays step by 0.1, and lag falls by 0.1 per group, so each later group
		// starts 0.1 earlier. With this.delay 0.5: published tracks get 0.6 to 0.9, races 0.5 to
		// 0.8, driven 0.4 to 0.7 and challenges 0.3 to 0.6.
		float lag = 0;
		
		supPubTracks.delay = 0.1f + this.delay + lag;
		mainPubTracks.delay = 0.2f + this.delay + lag;
		scorePubTracks.delay = 0.3f + this.delay + lag;
		descPubTracks.delay = 0.4f + this.delay + lag;		
		
		lag += -0.1f;
		
		supRaces.delay = 0.1f + this.delay + lag;
		mainRaces.delay = 0.2f + this.delay + lag;
		scoreRaces.delay = 0.3f + this.delay + lag;
		descRaces.delay = 0.4f + this.delay + lag;		
		
		lag += -0.1f;
		
		supDriven.delay = 0.1f + this.delay + lag;
		mainDriven.delay = 0.2f + this.delay + lag;
		scoreDriven.delay = 0.3f + this.delay + lag;
		descDriven.delay = 0.4f + this.delay + lag;			

		lag += -0.1f;
		
		supChallenges.delay = 0.1f + this.delay + lag;
		mainChallenges.delay = 0.2f + this.delay + lag;
		scoreChallenges.delay = 0.3f + this.delay + lag;
		descChallenges.delay = 0.4f + this.delay + lag;			
				
		lag += -0.1f;
		
		// The last group runs at lag -0.4. scoreTotal and supRankN share the first slot
		// (this.delay - 0.3), then mainRankN, supRankI and mainRankI follow 0.1 apart, so with
		// this.delay 0 all of these are about zero or below.
		scoreTotal.delay = 0.1f + this.delay + lag;
		supRankN.delay = 0.1f + this.delay + lag;
		mainRankN.delay = 0.2f + this.delay + lag;
		supRankI.delay = 0.3f + this.delay + lag;
		mainRankI.delay = 0.4f + this.delay + lag;
	}
	
	public override void onStartLeave()
	{		
		// Leaving uses no group lag: each category's four labels get the same 0.1, 0.15, 0.2, 0.25
		// stagger after this.delay, so all rows move together.
		float lag = 0;
		
		supPubTracks.delay = 0.1f + this.delay + lag;
		mainPubTracks.delay = 0.15f + this.delay + lag;
		scorePubTracks.delay = 0.2f + this.delay + lag;
		descPubTracks.delay = 0.25f + this.delay + lag;
	
		supRaces.delay = 0.1f + this.delay + lag;
		mainRaces.delay = 0.15f + this.delay + lag;
		scoreRaces.delay = 0.2f + this.delay + lag;
		descRaces.delay = 0.25f + this.delay + lag;		
		
		supDriven.delay = 0.1f + this.delay + lag;
		mainDriven.delay = 0.15f + this.delay + lag;
		scoreDriven.delay = 0.2f + this.delay + lag;
		descDriven.delay = 0.25f + this.delay + lag;			
		
		supChallenges.delay = 0.1f + this.delay + lag;
		mainChallenges.delay = 0.15f + this.delay + lag;
		scoreChallenges.delay = 0.2f + this.delay + lag;
		descChallenges.delay = 0.25f + this.delay + lag;			
		
		// The bottom row uses the same steps, with scoreTotal and supRankN both at the first 0.1.
		scoreTotal.delay = 0.1f + this.delay + lag;
		supRankN.delay = 0.1f + this.delay + lag;
		mainRankN.delay = 0.15f + this.delay + lag;
		supRankI.delay = 0.2f + this.delay + lag;
		mainRankI.delay = 0.25f + this.delay + lag;
	}
	
	#endregion
	
	#region GUI
	
	public override void OnGUICustomized()
	{
		// Alpha is read once, so every band drawn below uses the same fade value for this pass.
		float _alpha = this.a;
		
		// Localized once per pass and appended after each points figure, including the total.
		string pointsUnit = Dict.GetLabel(Def.HIGHSCORE_COPY_POINTS);		
		
		// The first band covers rows 0 to 3+offsetTop, so on iPad it absorbs the extra top rows.
		// The next three bands are three rows each, starting at 3, 6 and 9 plus offsetTop.
		Graphix.DrawRect( Utils.clone( Utils.rectInRect( frame, new Rect(0,0, GridControl.GetNumColumns(), 3 + offsetTop) ), 0,0,0,-1 ), Constants.PLANE_DARK_PLANE, _alpha );		
		Graphix.DrawRect( Utils.clone( Utils.rectInRect( frame, new Rect(0,3 + offsetTop, GridControl.GetNumColumns(), 3) ), 0,0,0,-1 ), Constants.PLANE_DARK_PLANE, _alpha );
		Graphix.DrawRect( Utils.clone( Utils.rectInRect( frame, new Rect(0,6 + offsetTop, GridControl.GetNumColumns(), 3) ), 0,0,0,-1 ), Constants.PLANE_DARK_PLANE, _alpha );
		Graphix.DrawRect( Utils.clone( Utils.rectInRect( frame, new Rect(0,9 + offsetTop, GridControl.GetNumColumns(), 3) ), 0,0,0,-1 ), Constants.PLANE_DARK_PLANE, _alpha );
		// The bottom band is one row tall at 12+offsetTop. Where the other bands pass -1, it
		// passes the frame height left below 13+offsetTop pattern rows, rounded up; for example, a
		// frame height of 600 with rows 40 tall and offsetTop 0 gives 600 - 520 = 80.
		Graphix.DrawRect( Utils.clone( Utils.rectInRect( frame, new Rect(0,12 + offsetTop, GridControl.GetNumColumns(), 1) ), 0,0, 0, Mathf.Ceil( frame.height - GridControl.GetPatternColumnHeight()*(13+offsetTop) ) ), Constants.PLANE_DARK_PLANE, _alpha );	
	
		// Each row puts title and count at x 0.3, points at x 2 and detail text at x 4, all at the
		// row's y. From top to bottom the rows are published tracks, won challenges, races on the
		// player's tracks and races driven.
		supPubTracks.DrawLabel( Def.HIGHSCORE_COPY_YOUR_PUBLISHED_TRACKS, Utils.rectInRect( frame, new Rect(0.3f,0 + offsetTop,3,1) ), Constants.TEXTCOLOR_WHITE, FontSize.Sup, false, 0.0f, 0.5f, true);
		mainPubTracks.DrawLabel( Utils.formatScore(Storage.player.publishedTracks), Utils.rectInRect( frame, new Rect(0.3f,0 + offsetTop,1,1) ), Constants.TEXTCOLOR_WHITE, FontSize.HighscoreCell, true, 0.0f, 1.4f, true);
		descPubTracks.DrawLabel( Def.HIGHSCORE_COPY_YOUR_PUBLISHED_TRACKS_DETAIL, Utils.rectInRect( frame, new Rect(4,0 + offsetTop,3.5f,3) ), Constants.TEXTCOLOR_WHITE, FontSize.Custom, false, 0, 0.4f, false, 1, 18);
		scorePubTracks.DrawLabel( Utils.formatScore(Storage.player.publishedTracksScore) + " " + pointsUnit , Utils.rectInRect( frame, new Rect(2,0 + offsetTop,3,3) ), Constants.TEXTCOLOR_WHITE, FontSize.Custom, true, 0.0f, 1.4f, true, 1, 25);		
		
		supChallenges.DrawLabel( Def.HIGHSCORE_COPY_YOUR_WON_CHALLENGES, Utils.rectInRect( frame, new Rect(0.3f,3 + offsetTop,3,1) ), Constants.TEXTCOLOR_WHITE, FontSize.Sup, false, 0.0f, 0.5f, true);
		mainChallenges.DrawLabel( Utils.formatScore(Storage.player.wonChallenges), Utils.rectInRect( frame, new Rect(0.3f,3 + offsetTop,2,1) ), Constants.TEXTCOLOR_WHITE, FontSize.HighscoreCell, true, 0.0f, 1.4f, true);
		descChallenges.DrawLabel( Def.HIGHSCORE_COPY_YOUR_WON_CHALLENGES_DETAIL, Utils.rectInRect( frame, new Rect(4,3 + offsetTop,3.5f,3) ), Constants.TEXTCOLOR_WHITE, FontSize.Custom, false, 0, 0.4f, false, 1, 18);
		scoreChallenges.DrawLabel( Utils.formatScore(Storage.player.wonChallengesScore) + " " + pointsUnit , Utils.rectInRect( frame, new Rect(2,3 + offsetTop,3,3) ), Constants.TEXTCOLOR_WHITE, FontSize.Custom, true, 0.0f, 1.4f, true, 1, 25);		
		
		supRaces.DrawLabel( Def.HIGHSCORE_COPY_RACES_ON_YOUR_TRACKS, Utils.rectInRect( frame, new Rect(0.3f,6 + offsetTop,3,1) ), Constants.TEXTCOLOR_WHITE, FontSize.Sup, false, 0.0f, 0.5f, true);
		mainRaces.DrawLabel( Utils.formatScore(Storage.player.racesOnMyTracks), Utils.rectInRect( frame, new Rect(0.3f,6 + offsetTop,2,1) ), Constants.TEXTCOLOR_WHITE, FontSize.HighscoreCell, true, 0.0f, 1.4f, true);
		descRaces.DrawLabel( Def.HIGHSCORE_COPY_RACES_ON_YOUR_TRACKS_DETAIL, Utils.rectInRect( frame, new Rect(4,6 + offsetTop,3.5f,3) ), Constants.TEXTCOLOR_WHITE, FontSize.Custom, false, 0, 0.4f, false, 1, 18);
		scoreRaces.DrawLabel( Utils.formatScore(Storage.player.racesOnMyTracksScore) + " " + pointsUnit , Utils.rectInRect( frame, new Rect(2,6 + offsetTop,3,3) ), Constants.TEXTCOLOR_WHITE, FontSize.Custom, true, 0.0f, 1.4f, true, 1, 25);
		
		supDriven.DrawLabel( Def.HIGHSCORE_COPY_RACES_DRIVEN, Utils.rectInRect( frame, new Rect(0.3f,9 + offsetTop,3,1) ), Constants.TEXTCOLOR_WHITE, FontSize.Sup, false, 0.0f, 0.5f, true);
		// Unlike the other counts, races driven is shown with plain ToString rather than
		// Utils.formatScore.
		mainDriven.DrawLabel( Storage.player.drivenRaces.ToString(), Utils.rectInRect( frame, new Rect(0.3f,9 + offsetTop,2,1) ), Constants.TEXTCOLOR_WHITE, FontSize.HighscoreCell, true, 0.0f, 1.4f, true);
		descDriven.DrawLabel( Def.HIGHSCORE_COPY_RACES_DRIVEN_DETAIL, Utils.rectInRect( frame, new Rect(4,9 + offsetTop,3.5f,3) ), Constants.TEXTCOLOR_WHITE, FontSize.Custom, false, 0, 0.4f, false, 1, 18);
		scoreDriven.DrawLabel( Utils.formatScore(Storage.player.drivenRacesScore) + " " + pointsUnit , Utils.rectInRect( frame, new Rect(2,9 + offsetTop,3,3) ), Constants.TEXTCOLOR_WHITE, FontSize.Custom, true, 0.0f, 1.4f, true, 1, 25);
		
		// The total is recomputed on every GUI pass from the four stored category scores rather
		// than read from a stored total.
		int totalScore = 0;
		totalScore += Storage.player.publishedTracksScore;
		totalScore += Storage.player.racesOnMyTracksScore;
		totalScore += Storage.player.drivenRacesScore;
		totalScore += Storage.player.wonChallengesScore;		
		scoreTotal.DrawLabel( Utils.formatScore(totalScore) + " " + pointsUnit , Utils.rectInRect( frame, new Rect(2,12 + offsetTop,3,3) ), Constants.TEXTCOLOR_GREEN, FontSize.Custom, true, 0.0f, 1.4f, true, 1, 25);	
		
		supRankN.DrawLabel( Def.HIGHSCORE_COPY_YOUR_RANK_NATIONAL, Utils.rectInRect( frame, new Rect(0.3f,12 + offsetTop,3,1) ), Constants.TEXTCOLOR_WHITE, FontSize.Sup, false, 0.0f, 0.5f, true);
		mainRankN.DrawLabel( Utils.formatScore(Storage.player.rankNational), Utils.rectInRect( frame, new Rect(0.3f,12 + offsetTop,2,1) ), Constants.TEXTCOLOR_GREEN, FontSize.HighscoreCell, true, 0.0f, 1.4f, true);
			
		supRankI.DrawLabel( Def.HIGHSCORE_COPY_YOUR_RANK_INTERNATIONAL, Utils.rectInRect( frame, new Rect(4,12 + offsetTop,3,1) ), Constants.TEXTCOLOR_WHITE, FontSize.Sup, false, 0.0f, 0.5f, true);
		mainRankI.DrawLabel( Utils.formatScore(Storage.player.rankInternational), Utils.rectInRect( frame, new Rect(4,12 + offsetTop,2,1) ), Constants.TEXTCOLOR_GREEN, FontSize.HighscoreCell, true, 0.0f, 1.4f, true);

        // Sub-components are pushed only outside the IDLE state; while idle, this pass only draws.
        if(pushState != PushComponentState.IDLE)
           pushSubComponents();
	}
	
	#endregion
}
