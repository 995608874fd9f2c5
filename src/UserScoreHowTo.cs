/*
 * Draws a static explanation of the four scoring categories, each with a light gray title, a fixed
 * sample point value and a detail text. The rows and localization keys match UserScoreDetail, but
 * there are no background bands, totals or ranks. Start creates the twelve PushLabel
 * sub-components, the transition hooks set their delays, and OnGUICustomized draws them. Start
 * must run before the hooks or the GUI pass, since the label fields are null until then.
 */
using UnityEngine;

/// <summary>
/// Component for cell-like
/// </summary>
public class UserScoreHowTo : PushComponent
{
	#region Private Fields
	
	/// <summary>
	/// Three labels per category, named by the role they get when drawn: sup is the title, main a
	/// sample points figure with the localized points unit, and desc the detail text. Unlike
	/// UserScoreDetail, there is no separate score label.
	/// </summary>
	PushLabel supPubTracks;
	PushLabel mainPubTracks;
	PushLabel descPubTracks;	
	
	PushLabel supRaces;
	PushLabel mainRaces;
	PushLabel descRaces;
	
	PushLabel supDriven;
	PushLabel mainDriven;
	PushLabel descDriven;
		
	PushLabel supChallenges;
	PushLabel mainChallenges;
	PushLabel descChallenges;

	#endregion
		
	#region Start
		
	/// <summary>
	/// There is no iPad offset here: rows sit at fixed y 0, 3, 6 and 9, and nothing is drawn below
	/// them.
	/// </summary>
	public void Start()
	{			
		// All twelve labels get the same offset pair, half a pattern column to the right and half
		// to the left, as in UserScoreDetail.
		float wUnit = GridControl.GetPatternColumnWidth();		
	
	    // Each call adds a new PushLabel to this GameObject and keeps the object AddSubComponent
	    // returns, cast back to PushLabel.
	    supPubTracks = (PushLabel)AddSubComponent(gameObject.AddComponent(typeof(PushLabel)) as PushLabel, new Vector2(wUnit * 0.5f, 0), new Vector2(-wUnit * 0.5f, 0));
		mainPubTracks = (PushLabel)AddSubComponent(gameObject.AddComponent(typeof(PushLabel)) as PushLabel, new Vector2(wUnit * 0.5f, 0), new Vector2(-wUnit * 0.5f, 0));
		descPubTracks = (PushLabel)AddSubComponent(gameObject.AddComponent(typeof(PushLabel)) as PushLabel, new Vector2(wUnit * 0.5f, 0), new Vector2(-wUnit * 0.5f, 0));		
		
		supRaces = (PushLabel)AddSubComponent(gameObject.AddComponent(typeof(PushLabel)) as PushLabel, new Vector2(wUnit * 0.5f, 0), new Vector2(-wUnit * 0.5f, 0));
		mainRaces = (PushLabel)AddSubComponent(gameObject.AddComponent(typeof(PushLabel)) as PushLabel, new Vector2(wUnit * 0.5f, 0), new Vector2(-wUnit * 0.5f, 0));
		descRaces = (PushLabel)AddSubComponent(gameObject.AddComponent(typeof(PushLabel)) as PushLabel, new Vector2(wUnit * 0.5f, 0), new Vector2(-wUnit * 0.5f, 0));		
				
		supDriven = (PushLabel)AddSubComponent(gameObject.AddComponent(typeof(PushLabel)) as PushLabel, new Vector2(wUnit * 0.5f, 0), new Vector2(-wUnit * 0.5f, 0));
		mainDriven = (PushLabel)AddSubComponent(gameObject.AddComponent(typeof(PushLabel)) as PushLabel, new Vector2(wUnit * 0.5f, 0), new Vector2(-wUnit * 0.5f, 0));
		descDriven = (PushLabel)AddSubComponent(gameObject.AddComponent(typeof(PushLabel)) as PushLabel, new Vector2(wUnit * 0.5f, 0), new Vector2(-wUnit * 0.5f, 0));		
						
		supChallenges = (PushLabel)AddSubComponent(gameObject.AddComponent(typeof(PushLabel)) as PushLabel, new Vector2(wUnit * 0.5f, 0), new Vector2(-wUnit * 0.5f, 0));
		mainChallenges = (PushLabel)AddSubComponent(gameObject.AddComponent(typeof(PushLabel)) as PushLabel, new Vector2(wUnit * 0.5f, 0), new Vector2(-wUnit * 0.5f, 0));
		descChallenges = (PushLabel)AddSubComponent(gameObject.AddComponent(typeof(PushLabel)) as PushLabel, new Vector2(wUnit * 0.5f, 0), new Vector2(-wUnit * 0.5f, 0));			
	}
		
	#endregion
	
	#region In/Out Transitions
	
	public override void onStartEnter()
	{			
		float lag = 0;
		
		// Within a group, delays step by 0.1, and lag falls by 0.1 per group. With this.delay 0.5:
		// published tracks get 0.6 to 0.8, races 0.5 to 0.7, driven 0.4 to 0.6 and challenges 0.3
		// to 0.5.
		supPubTracks.delay = 0.1f + this.delay + lag;
		mainPubTracks.delay = 0.2f + this.delay + lag;
		descPubTracks.delay = 0.3f + this.delay + lag;		
		
		lag += -0.1f;
		
		supRaces.delay = 0.1f + this.delay + lag;
		mainRaces.delay = 0.2f + this.delay + lag;
		descRaces.delay = 0.3f + this.delay + lag;		
		
		lag += -0.1f;
		
		supDriven.delay = 0.1f + this.delay + lag;
		mainDriven.delay = 0.2f + this.delay + lag;
		descDriven.delay = 0.3f + this.delay + lag;			

		lag += -0.1f;
		
		supChallenges.delay = 0.1f + this.delay + lag;
		mainChallenges.delay = 0.2f + this.delay + lag;
		descChallenges.delay = 0.3f + this.delay + lag;			
		lag += -0.1f;
	}
	
	public override void onStartLeave()
	{		
		float lag = 0;
		
		// Leaving uses no group lag, so each category staggers by 0.1, 0.15 and 0.25 after
		// this.delay, and all rows move together.
		supPubTracks.delay = 0.1f + this.delay + lag;
		mainPubTracks.delay = 0.15f + this.delay + lag;
		descPubTracks.delay = 0.25f + this.delay + lag;
	
		supRaces.delay = 0.1f + this.delay + lag;
		mainRaces.delay = 0.15f + this.delay + lag;
		descRaces.delay = 0.25f + this.delay + lag;		
		
		supDriven.delay = 0.1f + this.delay + lag;
		mainDriven.delay = 0.15f + this.delay + lag;
		descDriven.delay = 0.25f + this.delay + lag;			
		
		supChallenges.delay = 0.1f + this.delay + lag;
		mainChallenges.delay = 0.15f + this.delay + lag;
		descChallenges.delay = 0.25f + this.delay + lag;			
	}
	
	#endregion
	
	#region GUI
	
	public override void OnGUICustomized()
	{
		float _alpha = this.a;		
	
		supPubTracks.DrawLabel( Def.HIGHSCORE_COPY_YOUR_PUBLISHED_TRACKS, Utils.rectInRect( frame, new Rect(0.3f,0,3,1) ), Constants.TEXTCOLOR_LIGHTGRAY, FontSize.Sup, false, 0.0f, 0.5f, true);
		// The point values shown are fixed: 5500 is passed through Utils.formatScore, while 100,
		// 50 and 30 below are literal strings, so none of them come from Storage.player.
		mainPubTracks.DrawLabel( Utils.formatScore(5500) + " " + Dict.GetLabel(Def.HIGHSCORE_COPY_POINTS), Utils.rectInRect( frame, new Rect(0.3f,0,4,1) ), Constants.TEXTCOLOR_WHITE, FontSize.HighscoreCell, true, 0.0f, 1.5f, true);	
		descPubTracks.DrawLabel( Def.HIGHSCORE_COPY_YOUR_PUBLISHED_TRACKS_DETAIL, Utils.rectInRect( frame, new Rect(4,0,3.5f,3) ), Constants.TEXTCOLOR_LIGHTGRAY, FontSize.Custom, false, 0, 0.4f, false, 1, 18);

		// Rows follow the same vertical order as UserScoreDetail: published tracks at 0, won
		// challenges at 3, races on the player's tracks at 6 and races driven at 9.
		supChallenges.DrawLabel( Def.HIGHSCORE_COPY_YOUR_WON_CHALLENGES, Utils.rectInRect( frame, new Rect(0.3f,3,3,1) ), Constants.TEXTCOLOR_LIGHTGRAY, FontSize.Sup, false, 0.0f, 0.5f, true);
		mainChallenges.DrawLabel( "100" + " " + Dict.GetLabel(Def.HIGHSCORE_COPY_POINTS), Utils.rectInRect( frame, new Rect(0.3f,3,2,1) ), Constants.TEXTCOLOR_WHITE, FontSize.HighscoreCell, true, 0.0f, 1.5f, true);		
		descChallenges.DrawLabel( Def.HIGHSCORE_COPY_YOUR_WON_CHALLENGES_DETAIL, Utils.rectInRect( frame, new Rect(4,3,3.5f,3) ), Constants.TEXTCOLOR_LIGHTGRAY, FontSize.Custom, false, 0, 0.4f, false, 1, 18);
		
		supRaces.DrawLabel( Def.HIGHSCORE_COPY_RACES_ON_YOUR_TRACKS, Utils.rectInRect( frame, new Rect(0.3f,6,3,1) ), Constants.TEXTCOLOR_LIGHTGRAY, FontSize.Sup, false, 0.0f, 0.5f, true);
		mainRaces.DrawLabel( "50" + " " + Dict.GetLabel(Def.HIGHSCORE_COPY_POINTS), Utils.rectInRect( frame, new Rect(0.3f,6,2,1) ), Constants.TEXTCOLOR_WHITE, FontSize.HighscoreCell, true, 0.0f, 1.5f, true);	
		descRaces.DrawLabel( Def.HIGHSCORE_COPY_RACES_ON_YOUR_TRACKS_DETAIL, Utils.rectInRect( frame, new Rect(4,6,3.5f,3) ), Constants.TEXTCOLOR_LIGHTGRAY, FontSize.Custom, false, 0, 0.4f, false, 1, 18);
		
		supDriven.DrawLabel( Def.HIGHSCORE_COPY_RACES_DRIVEN, Utils.rectInRect( frame, new Rect(0.3f,9,3,1) ), Constants.TEXTCOLOR_LIGHTGRAY, FontSize.Sup, false, 0.0f, 0.5f, true);
		mainDriven.DrawLabel( "30" + " " + Dict.GetLabel(Def.HIGHSCORE_COPY_POINTS), Utils.rectInRect( frame, new Rect(0.3f,9,2,1) ), Constants.TEXTCOLOR_WHITE, FontSize.HighscoreCell, true, 0.0f, 1.5f, true);	
		descDriven.DrawLabel( Def.HIGHSCORE_COPY_RACES_DRIVEN_DETAIL, Utils.rectInRect( frame, new Rect(4,9,3.5f,3) ), Constants.TEXTCOLOR_LIGHTGRAY, FontSize.Custom, false, 0, 0.4f, false, 1, 18);			
			
        // As in UserScoreDetail, sub-components are pushed only when the state is not IDLE.
        if(pushState != PushComponentState.IDLE)
           pushSubComponents();
	}
	
	#endregion
}
