/// <summary>
/// Holds the integer IDs the UI shares. View IDs are matched by ViewControl.ShowView against each
/// registered View's viewID. The other groups are navigation states, button IDs and keys for
/// headline and copy texts, which are looked up by ID, as MainControl does by passing
/// HEAD_SERVER_CONNECT to Dict.GetHead. Every member is a compile-time int constant, so callers
/// embed the values and a changed value needs a rebuild of every user. Values repeat across groups
/// and sometimes within one, so an ID only has meaning together with the lookup or handler it is
/// passed to.
/// </summary>
public class Def {
	/******** VIEWS *********/
	public const int 	VIEW_0_HOME						= 0;
	/// <summary>
	/// ViewControl compares view IDs for equality and treats -1 and below as no view open, so every
	/// view ID must stay zero or above; VIEW_0_HOME, which is 0, still counts as an open view.
	/// </summary>
	public const int 	VIEW_1_RACE						= 1;
	public const int 	VIEW_2_CREATE					= 2;
	public const int 	VIEW_3_CHALLENGE				= 3;
	public const int 	VIEW_4_RANKING					= 4;
	public const int 	VIEW_5_HOWTO					= 5;
	public const int 	VIEW_6_PAUSEMODE				= 6;
	public const int 	VIEW_7_PRICES					= 7;
	public const int 	VIEW_8_CARINFO					= 8;
	/// <summary>
	/// MainControl opens this view for the QuickStart, QuickPreview and Keyvisual start events. Its
	/// value is 9, while VIEW_9_DEBUGENGINE is 10 and is the view opened for StartEvent.Engine, so
	/// the digit in a name does not always equal the value.
	/// </summary>
	public const int	VIEW_ENGINE						= 9;
	public const int	VIEW_9_DEBUGENGINE				= 10;
	/// <summary>
	/// From here the view IDs jump to 101 and up, which keeps them apart from the single-digit
	/// views above.
	/// </summary>
	public const int	VIEW_10_TERMS					= 101;
	public const int	VIEW_11_IDLE					= 102;
	public const int	VIEW_12_SETTINGS				= 103;
	/// <summary>
	/// 666 is also the value of BTN_X_BLANK; the two belong to different groups and are compared
	/// against different kinds of IDs.
	/// </summary>
	public const int	PANIC							= 666;

	/******** NAVI *********/
	public const int 	NAVI_X_PAD						= 6666;
	/// <summary>
	/// NAVI values 0 to 4 equal the VIEW values for the same sections, but 5 is settings here and
	/// how-to among the views, so the two sets cannot be swapped beyond 4.
	/// </summary>
	public const int 	NAVI_0_HOME						= 0;
	public const int 	NAVI_1_RACE						= 1;
	public const int 	NAVI_2_CREATE					= 2;
	public const int 	NAVI_3_CHALLENGE				= 3;
	public const int 	NAVI_4_RANKING					= 4;
	public const int 	NAVI_5_SETTINGS					= 5;
	public const int 	NAVI_6_PAUSEMODE				= 6;
	/// <summary>
	/// A sub-state takes two digits that start with its section's number: 21 belongs under create,
	/// which is 2.
	/// </summary>
	public const int 	NAVI_CREATE_PROGRESS			= 21;
	/// <summary>
	/// Engine states are 9 followed by a mode digit (1 race, 2 test drive, 3 challenge), and a
	/// trailing 0 marks completion, so race 91 becomes 910.
	/// </summary>
	public const int 	NAVI_ENGINE_RACE				= 91;
	public const int 	NAVI_ENGINE_TESTDRIVE			= 92;
	public const int 	NAVI_ENGINE_CHALLENGE			= 93;
	public const int 	NAVI_ENGINE_RACE_COMPLETE		= 910;
	public const int 	NAVI_ENGINE_TESTDRIVE_COMPLETE	= 920;
	public const int 	NAVI_ENGINE_CHALLENGE_COMPLETE	= 930;
	/// <summary>
	/// 921 starts with the test-drive prefix 92, so compare the whole value rather than decoding
	/// digits from it.
	/// </summary>
	public const int 	NAVI_ENGINE_RACE_PROGRESS		= 911;
	public const int 	NAVI_ENGINE_RACE_SCORE_PUBLISHED= 921;

	
	
	/******** CREATE *********/
	public const int 	HEADL_CREATE_101				= 201;
	/// <summary>
	/// Create headlines run from 201 to 210 in the order listed, and the mobile and web variants
	/// each get their own pair.
	/// </summary>
	public const int 	HEADL_CREATE_102				= 202;
	public const int 	HEADL_CREATE_MOBILE_101			= 203;
	public const int 	HEADL_CREATE_MOBILE_102			= 204;
	public const int 	HEADL_CREATE_WEB_101			= 205;
	public const int 	HEADL_CREATE_WEB_102			= 206;
	public const int 	HEADL_CREATE_COUNTDOWN			= 207;
	public const int 	HEADL_CREATE_RECORDING			= 208;
	public const int 	HEADL_CREATE_PUBLISH			= 209;
	public const int 	HEADL_CREATE_COMPLEXITY			= 210;
	/// <summary>
	/// The COPY constants reuse the numbers 207 to 210 of the matching HEADL constants, and
	/// HUD_TIME also takes 207. The same number therefore picks headline, copy or HUD text
	/// depending on which lookup receives it.
	/// </summary>
	public const int 	COPY_CREATE_COUNTDOWN			= 207;
	public const int 	COPY_CREATE_RECORDING			= 208;
	public const int 	COPY_CREATE_PUBLISH				= 209;
	public const int 	COPY_CREATE_COMPLEXITY			= 210;
	public const int	HUD_TIME						= 207;
	
	/// <summary>
	/// Most button IDs repeat the view digits 1 to 9. Home is 1000 instead, and 0 belongs to
	/// BTN_0_BACK further down.
	/// </summary>
	public const int 	BTN_0_HOME						= 1000;
	public const int 	BTN_1_RACE						= 1;
	public const int 	BTN_2_CREATE					= 2;
	public const int 	BTN_3_CHALLENGE					= 3;
	public const int 	BTN_4_RANKING					= 4;
	public const int 	BTN_5_HOWTO						= 5;
	public const int 	BTN_6_PAUSEMODE					= 6;
	public const int 	BTN_7_PRIZES					= 7;
	public const int 	BTN_8_CARINFO					= 8;
	public const int 	BTN_9_LANGUAGE					= 9;
	
	/// <summary>
	/// Hidden and settings buttons use long runs of 1s with a suffix. The quality buttons append 1,
	/// 2 or 3 to the settings value 111113, giving 1111131 to 1111133.
	/// </summary>
	public const int 	BTN_11_IDLE						= 111111;
	public const int 	BTN_12_DEBUGENGINE				= 111112;
	public const int 	BTN_13_ENGINESETTINGS			= 111113;
	public const int 	BTN_131_QUALITY_LO				= 1111131;
	public const int 	BTN_132_QUALITY_ME				= 1111132;
	public const int 	BTN_133_QUALITY_HI				= 1111133;
	
	public const int 	BTN_Y_SETTINGS					= 665;
	public const int 	BTN_X_BLANK						= 666;
	public const int 	BTN_TANDC 						= 667;
	
	/// <summary>
	/// The debug language buttons run from 10001 to 10007, seven in all, matching the seven
	/// outcomes of MainControl.SetLocaleXCode: at, fr, pl, es, nl, it and the en default.
	/// </summary>
	public const int 	BTN_DEBUG_EN					= 10001;
	public const int 	BTN_DEBUG_AT					= 10002;
	public const int 	BTN_DEBUG_FR					= 10003;
	public const int 	BTN_DEBUG_PL					= 10004;
	public const int 	BTN_DEBUG_ES					= 10005;
	public const int 	BTN_DEBUG_NL					= 10006;
	public const int 	BTN_DEBUG_IT					= 10007;
	
	/******** CAR INFO *********/
	public const int 	HEAD_CARINFO					= 1100;
	/// <summary>
	/// BTN_WEBSITE and URL_WEBSITE both equal 1103, so a handler that compares against one also
	/// matches the other.
	/// </summary>
	public const int 	COPY_CARINFO					= 1101;
	public const int 	LINK_CARINFO					= 1102;
	public const int 	BTN_WEBSITE						= 1103;
	public const int 	URL_WEBSITE						= 1103;


	/// <summary>
	/// 0 is also VIEW_0_HOME and NAVI_0_HOME, and it is not the home button, which is 1000.
	/// </summary>
	public const int 	BTN_0_BACK						= 0;

	/// <summary>
	/// Facebook account buttons take the consecutive IDs 366 to 370. The feed-post buttons follow
	/// at 371 and 372, then the track highscore button at 373.
	/// </summary>
	public const int 	BTN_FB_LOGIN					= 366;
	public const int 	BTN_FB_LOGOUT					= 367;
	public const int 	BTN_FB_INVITE					= 368;
	public const int 	BTN_FB_DEBUGTOGGLE				= 369;
	public const int 	BTN_FB_UNREGISTER				= 370;
	/// <summary>
	/// This take-part button stays apart from BTN_62_TAKE_PART, a separate constant whose value is
	/// 62.
	/// </summary>
	public const int 	BTN_TAKE_PART					= 99998888;
	
	// post on Facebook Feed the track name
	public const int 	BTN_POST_TRACK					= 371;
	// post on Facebook Feed the race result
	public const int 	BTN_POST_RESULT					= 372;
	public const int 	BTN_TRACK_HIGHSCORE				= 373;
	
	
	/// <summary>
	/// 61 and 62 are also the values of BTN_61_CANCEL and BTN_62_TAKE_PART in the home section.
	/// </summary>
	public const int 	BTN_IDLE_FIX					= 61;
	public const int 	BTN_IDLE_RND					= 62;
	
	/// <summary>
	/// The steering buttons follow home's 1000 as 1001 and 1002.
	/// </summary>
	public const int 	BTN_GAME_STEER_LEFT				= 1001;
	public const int 	BTN_GAME_STEER_RIGHT			= 1002;
	
	
	
	/******** RACE *********/
	public const int 	BTN_11_MOSTPLAYED				= 11;
	public const int 	BTN_12_RECENT					= 12;
	public const int 	BTN_13_MYTRACKS					= 13;
	public const int 	BTN_16_PAGE_NEXT				= 16;
	public const int 	BTN_17_PAGE_PREV				= 17;
	public const int	COPY_PLEASE_LOGIN_OWN_TRACKS		= 191;
	public const int	HEAD_PLEASE_LOGIN_OWN_TRACKS	= 192;
	public const int	COPY_NO_OWN_TRACKS				= 193;
	public const int	HEAD_NO_OWN_TRACKS				= 194;
	public const int	HEAD_TRACKS						= 18;
	public const int	HEAD_GETREADY					= 19;
	/// <summary>
	/// Result texts come in head-then-copy pairs: 120 and 121 for any track, 122 and 123 for the
	/// player's own track.
	/// </summary>
	public const int	RESULT_ANY_RACE_COMPLETE_HEAD	= 120;
	public const int	RESULT_ANY_RACE_COMPLETE_COPY	= 121;
	public const int	RESULT_YOUR_RACE_COMPLETE_HEAD	= 122;
	public const int	RESULT_YOUR_RACE_COMPLETE_COPY	= 123;
	public const int	COPY_SAVESCORE_FB				= 124;
	/// <summary>
	/// Gallery buttons add a fourth digit to 909 for each tab, giving 9091 to 9093.
	/// </summary>
	public const int 	BTN_ENGINE_GALLERY					= 909;
	public const int 	BTN_ENGINE_GALLERY_POPULAR_TRACKS	= 9091;
	public const int 	BTN_ENGINE_GALLERY_MY_TRACKS		= 9092;
	public const int 	BTN_ENGINE_RACE_POPULARITY_OF_THIS_TRACK = 9093;
	/// <summary>
	/// 910 and 911 equal NAVI_ENGINE_RACE_COMPLETE and NAVI_ENGINE_RACE_PROGRESS, and
	/// BTN_ENGINE_START_TESTDRIVE's 920 equals NAVI_ENGINE_TESTDRIVE_COMPLETE, so button and
	/// navigation values must be checked in separate comparisons.
	/// </summary>
	public const int 	BTN_ENGINE_START_RACE			= 910;
	public const int 	BTN_ENGINE_PREV_RACE			= 911;
	public const int 	BTN_ENGINE_NEXT_RACE			= 912;
	/// <summary>
	/// 621 to 623 here equal LABEL_EMAIL, LABEL_FIRSTNAME and LABEL_LASTNAME in the home section.
	/// </summary>
	public const int 	BTN_RACE_THIS_TRACK				= 620;
	public const int 	BTN_RACE_YOUR_TRACK				= 621;
	
	public const int 	BTN_CHALLENGE_THIS_TRACK		= 622;
	public const int 	BTN_CHALLENGE_AGAIN				= 623;
	
	public const int 	BTN_ENGINE_START_TESTDRIVE		= 920;
	
	// race mode
	public const int 	BTN_ENGINE_RACE_SKIP			= 913;
	public const int 	BTN_ENGINE_RACE_AGAIN			= 914;
	public const int 	BTN_ENGINE_RACE_SEND			= 915;
	public const int 	BTN_ENGINE_RACE_SAVE			= 916;
	public const int 	BTN_ENGINE_RACE_PAUSE			= 917;
	// test drive mode
	public const int 	BTN_ENGINE_TEST_AGAIN			= 921;
	public const int 	BTN_ENGINE_TEST_PUBLISH			= 922;
	
	// challenge mode
	public const int 	BTN_ENGINE_CHALLANGE_AGAIN			= 933;
	
	// pause mode
	public const int 	ENGINE_PAUSED_HEAD				= 940;
	public const int 	ENGINE_PAUSED_BTN_QUIT			= 941;
	public const int 	ENGINE_PAUSED_BTN_CONTINUE		= 942;
	
	public const int 	ENGINE_CONFIRM_QUIT				= 943;
	public const int 	ENGINE_CONFIRM_BTN_NO			= 944;
	public const int 	ENGINE_CONFIRM_BTN_YES			= 945;
	
	/******** CREATE *********/
	public const int 	BTN_20_CREATE					= 20;
	public const int 	BTN_21_BACK						= 21;
	public const int 	BTN_22_NEW_TRACK				= 22;
	public const int 	BTN_23_TESTDRIVE				= 23;
	public const int 	BTN_24_PUBLISH					= 24;
	public const int 	BTN_25_RECREATE					= 25;
	public const int 	BTN_26_RACETRACK				= 26;
	public const int 	BTN_27_RERACE					= 27;
	public const int 	BTN_28_SAVETRACK				= 28;
	public const int 	BTN_29_CREATEMORE				= 29;
	public const int 	BTN_30_VIEWMYTRACKS				= 30;
	/// <summary>
	/// 31 is also BTN_31_OPEN_CHALLENGES.
	/// </summary>
	public const int 	CREATE_LABEL_DEFAULT_TRACKNAME	= 31;
	/// <summary>
	/// Each create-flow headline sits on a round value and its copy one higher: 220/221, 230/231,
	/// 240/241, 250/251, and then 261/262 for login.
	/// </summary>
	public const int	HEAD_RECORDING_FINISHED			= 220;
	public const int	COPY_RECORDING_FINISHED			= 221;
	public const int	HEAD_TESTDRIVE_COMPLETE			= 230;
	public const int	COPY_TESTDRIVE_COMPLETE			= 231;
	public const int	HEAD_PUBLISH_PROGRESS			= 240;
	public const int	COPY_PUBLISH_PROGRESS			= 241;
	public const int	HEAD_PUBLISH_COMPLETE			= 250;
	public const int	COPY_PUBLISH_COMPLETE			= 251;
	public const int 	CREATE_HEAD_PLEASE_LOGIN 		= 261;
	public const int 	CREATE_COPY_PLEASE_LOGIN 		= 262;
	
	
	// trackname choice dialog
	public const int DIALOG_24_PUBLISH_HEAD 			= 2400;
	public const int DIALOG_24_PUBLISH_COPY 			= 2401;
	public const int DIALOG_24_PUBLISH_FORM 			= 2402;
	public const int DIALOG_24_PUBLISH_BTN1 			= 2403;
	public const int DIALOG_24_PUBLISH_BTN2 			= 2404;
	
	public const int DIALOG_25_PUBLISH_HEAD 			= 2500;
	public const int DIALOG_25_PUBLISH_COPY 			= 2501;
	public const int DIALOG_25_PUBLISH_FORM 			= 2502;
	public const int DIALOG_25_PUBLISH_BTN1 			= 2503;
	public const int DIALOG_25_PUBLISH_BTN2 			= 2504;
	
	
	/******** CHALLENGE *********/
	public const int 	HEAD_CHALLENGE					= 300;
	public const int 	BADGE_CHALLENGE					= 301;
	
	public const int 	BTN_31_OPEN_CHALLENGES			= 31;
	public const int 	BTN_32_PAST_CHALLENGES			= 32;
	public const int 	BTN_33_CHALLENGE_BACK				= 33;
	
	
	public const int 	LABEL_TIME_TO_BEAT				= 311;
	public const int 	LABEL_YOUR_TIME					= 312;
	/// <summary>
	/// 3122 lies outside the 311 to 319 label run.
	/// </summary>
	public const int 	LABEL_TIME						= 3122;
	public const int 	LABEL_OPONENT_TIME				= 313;
	public const int 	LABEL_RACE_NOW					= 314;
	public const int 	LABEL_RACE_AGAIN				= 315;
	public const int 	LABEL_TRACKNAME					= 316;
	public const int 	LABEL_BEST_TIME					= 317;
	public const int 	LABEL_NUM_OF_PLAYS				= 318;
	public const int 	LABEL_SPEED						= 319;
	public const int 	COPY_PLEASE_LOGIN_CHALLENGE		= 391;
	public const int 	HEAD_PLEASE_LOGIN_CHALLENGE		= 392;
	public const int 	COPY_NO_CHALLENGES				= 393;
	public const int 	HEAD_NO_CHALLENGES				= 394;
	/// <summary>
	/// Won and lost each use a single number for both head and copy (395 and 396), so only the
	/// lookup they are passed to can tell head from copy.
	/// </summary>
	public const int 	HEAD_WON_CHALLENGES				= 395;
	public const int 	COPY_WON_CHALLENGES				= 395;
	public const int 	HEAD_LOST_CHALLENGES			= 396;
	public const int 	COPY_LOST_CHALLENGES			= 396;
	
		
	/******** HIGHSCORE *********/
	public const int 	HEAD_HIGHSCORE					= 40;
	public const int 	BTN_41_OVERALL					= 41;
	public const int 	BTN_42_REGION					= 42;
	public const int 	BTN_43_PERSONAL					= 43;
	public const int 	HIGHSCORE_HEAD_PLEASE_LOGIN		= 441;
	public const int 	HIGHSCORE_COPY_PLEASE_LOGIN		= 442;
	public const int 	HIGHSCORE_COPY_RANK				= 45;
	public const int 	HIGHSCORE_COPY_YOUR_RANK		= 46;
	public const int 	HIGHSCORE_COPY_YOUR_RANK_ON_TRACK		= 462;
	public const int 	HIGHSCORE_COPY_YOUR_TIME_ON_TRACK		= 463;
	public const int 	HIGHSCORE_COPY_POINTS			= 47;
	public const int 	HIGHSCORE_COPY_YOUR_POINTS		= 48;
	/// <summary>
	/// Statistic summaries end in 1 (4311, 4321, 4331, 4341), and their detail texts below reuse
	/// each prefix ending in 2.
	/// </summary>
	public const int 	HIGHSCORE_COPY_YOUR_PUBLISHED_TRACKS			= 4311;
	public const int 	HIGHSCORE_COPY_RACES_ON_YOUR_TRACKS			= 4321;
	public const int 	HIGHSCORE_COPY_YOUR_WON_CHALLENGES			= 4331;
	public const int 	HIGHSCORE_COPY_RACES_DRIVEN			= 4341;
	public const int 	HIGHSCORE_COPY_YOUR_RANK_NATIONAL			= 434;
	public const int 	HIGHSCORE_COPY_YOUR_RANK_INTERNATIONAL			= 435;
	
	public const int 	HIGHSCORE_COPY_YOUR_PUBLISHED_TRACKS_DETAIL	= 4312;
	public const int 	HIGHSCORE_COPY_RACES_ON_YOUR_TRACKS_DETAIL	= 4322;
	public const int 	HIGHSCORE_COPY_YOUR_WON_CHALLENGES_DETAIL	= 4332;
	public const int 	HIGHSCORE_COPY_RACES_DRIVEN_DETAIL			= 4342;
	
	/******** HOW TO *********/
	public const int 	HEAD_HOWTO_MOB					= 50;
	public const int 	HEAD_HOWTO_WEB					= 51;
	public const int 	HOWTO_MOB_HEAD_PAGE1			= 5011;
	public const int 	HOWTO_MOB_COPY_PAGE1			= 5012;
	public const int 	HOWTO_MOB_SUBH_PAGE1			= 5013;
	public const int 	HOWTO_MOB_HEAD_PAGE2			= 5021;
	public const int 	HOWTO_MOB_COPY_PAGE2			= 5022;
	public const int 	HOWTO_MOB_SUBH_PAGE2			= 5023;
	public const int 	HOWTO_MOB_HEAD_PAGE3			= 5031;
	public const int 	HOWTO_MOB_COPY_PAGE3			= 5032;
	public const int 	HOWTO_MOB_SUBH_PAGE3			= 5033;
	public const int 	HOWTO_MOB_HEAD_PAGE4			= 5041;
	public const int 	HOWTO_MOB_COPY_PAGE4			= 5042;
	public const int 	HOWTO_MOB_SUBH_PAGE4			= 5043;
	public const int 	HOWTO_MOB_HEAD_PAGE5			= 5051;
	public const int 	HOWTO_MOB_COPY_PAGE5			= 5052;
	public const int 	HOWTO_MOB_SUBH_PAGE5			= 5053;
	public const int 	HOWTO_WEB_HEAD_PAGE1			= 5111;
	public const int 	HOWTO_WEB_COPY_PAGE1			= 5112;
	public const int 	HOWTO_WEB_SUBH_PAGE1			= 5113;
	public const int 	HOWTO_WEB_HEAD_PAGE2			= 5121;
	public const int 	HOWTO_WEB_COPY_PAGE2			= 5122;
	public const int 	HOWTO_WEB_SUBH_PAGE2			= 5123;
	public const int 	HOWTO_WEB_HEAD_PAGE3			= 5131;
	public const int 	HOWTO_WEB_COPY_PAGE3			= 5132;
	public const int 	HOWTO_WEB_SUBH_PAGE3			= 5133;
	public const int 	HOWTO_WEB_HEAD_PAGE4			= 5141;
	public const int 	HOWTO_WEB_COPY_PAGE4			= 5142;
	public const int 	HOWTO_WEB_SUBH_PAGE4			= 5143;
	public const int 	HOWTO_WEB_HEAD_PAGE5			= 5151;
	public const int 	HOWTO_WEB_COPY_PAGE5			= 5152;
	public const int 	HOWTO_WEB_SUBH_PAGE5			= 5153;
	
	/******** HOME *********/
	public const int 	HEADLINE_TAKEPART				= 6001;
	public const int 	HEADLINE_TERMSOFUSE				= 6002;
	public const int 	HEADLINE_PRIVACYPOLICY			= 6006;
	public const int 	COPY_TAKEPART					= 6003;
	public const int 	COPY_TERMSOFUSE					= 6004;
	public const int 	COPY_PRIVACYPOLICY				= 6006;
		
	public const int 	BTN_61_CANCEL					= 61;
	public const int 	BTN_62_TAKE_PART				= 62;
	public const int 	BTN_63_TERMSOFUSE				= 63;
	public const int 	BTN_64_PRIVACYPOL				= 64;
	
	public const int 	LABEL_EMAIL						= 621;
	public const int 	LABEL_FIRSTNAME					= 622;
	public const int 	LABEL_LASTNAME					= 623;
	public const int 	LABEL_TERMSOFUSE				= 624;
	public const int 	LABEL_NEWSLETTER				= 625;
	public const int 	LABEL_PRIVACY					= 626;
	
	/******** PRICES *********/
	public const int 	HEAD_PRICES						= 80;
	public const int 	CHECK_PRICES					= 800;
	public const int	CHECK_PRICES_PAGE_1				= 801;
	public const int	CHECK_PRICES_PAGE_2				= 802;
	public const int 	PRICES_HEADLINE1_PAGE1			= 80111;
	public const int 	PRICES_HEADLINE2_PAGE1			= 80112;
	public const int 	PRICES_COPY_PAGE1				= 8012;
	public const int 	FILE_PRICES_PAGE1				= 8013;
	public const int 	PRICES_HEADLINE1_PAGE2			= 80121;
	public const int 	PRICES_HEADLINE2_PAGE2			= 80122;
	public const int 	PRICES_COPY_PAGE2				= 8022;
	public const int 	FILE_PRICES_PAGE2				= 8023;
	public const int 	TOC_COPY						= 8024;

	public const int 	BTN_DOT_PAGE1					= 8011;
	public const int 	BTN_DOT_PAGE2					= 8021;
	
	/******** Service Connect *********/
	public const int 	HEAD_SERVER_CONNECT		= 3017;
	public const int 	HEAD_FACEBOOK_CONNECT	= 3018;
	public const int 	SERVER_ERROR_HEAD		= 3019;
	public const int 	SERVER_ERROR_COPY		= 3020;
	public const int	SERVER_ERROR_BTN_CANCEL	= 3021;
	public const int	SERVER_ERROR_BTN_RETRY	= 3022;
	
	/*********** Debug ***********/
	public const int BTN_51_LANGUAGE			= 99951;
	public const int BTN_52_QUALITY				= 99952;
	public const int BTN_53_DEBUG				= 99953;
	public const int BTN_54_SWEEPSTAKE			= 99954;
	
	/*********** Facebook ***********/
	public const int FB_TRACK_POST_FEED_PARAM_CAPTION 				= 42002;
	public const int FB_TRACK_POST_FEED_PARAM_DESCRIPTION 			= 42003;
	public const int FB_TRACK_POST_FEED_PARAM_NAME 					= 42004;
	
	public const int FB_SILENT_TRACK_POST_FEED_PARAM_CAPTION 		= 42012;
	public const int FB_SILENT_TRACK_POST_FEED_PARAM_DESCRIPTION 	= 42013;
	public const int FB_SILENT_TRACK_POST_FEED_PARAM_NAME 			= 42014;
	
	public const int FB_RACE_POST_FEED_PARAM_CAPTION 				= 42022;
	public const int FB_RACE_POST_FEED_PARAM_DESCRIPTION 			= 42023;
	public const int FB_RACE_POST_FEED_PARAM_NAME 					= 42024;
	

	public const int FB_CHALLENGE_POST_FEED_PARAM_CAPTION 			= 42032;
	public const int FB_CHALLENGE_POST_FEED_PARAM_DESCRIPTION 		= 42033;
	public const int FB_CHALLENGE_POST_FEED_PARAM_NAME 				= 42034;
	

	/// <summary>
	/// Invite texts continue in the 421xx range and notification templates in the 422xx range.
	/// </summary>
	public const int FB_INVITE_PARAM_TITLE 							= 42100;
	public const int FB_INVITE_PARAM_MESSAGE						= 42101;
	
	public const int FB_INVITE_CHALLENGE_PARAM_TITLE				= 42110;
	public const int FB_INVITE_CHALLENGE_PARAM_MESSAGE				= 42111;
	
	public const int FB_NOTIFICATION_WON_CHALLENGE_PARAM_TEMPLATE	= 42201;
	public const int FB_NOTIFICATION_LOST_CHALLENGE_PARAM_TEMPLATE	= 42211;
}
