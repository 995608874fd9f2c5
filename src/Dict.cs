/*
 * Builds one static lookup table of the app's display strings in code and serves them through
 * getters that each prefix a number to form the key. Awake fills the table once through
 * initLanguages. setLangJSON can only overwrite entries that already exist, so it has an effect
 * only after that fill. The string getters for a single prefix fall back to the key text when an
 * entry is missing or empty, and in debug mode they put the key in front of the result so it can
 * be identified on screen. Button and head texts come back uppercased, and labels do outside debug
 * mode.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Static string table of every on-screen text, keyed by a type prefix plus a number ("btn"+1 gives
/// "btn1"). The table is static and filled in the first Awake; a second Dict instance keeps it as
/// it is.
/// </summary>
public class Dict : MonoBehaviour
{
	/// <summary>
	/// Every entry sits under a key made of a prefix (btn, head, copy, label, file, url, check,
	/// view, section or divider) followed by a decimal number. The same number may appear under
	/// several prefixes, so head395 and copy395 are distinct keys. Being static, the table is
	/// shared by every Dict instance.
	/// </summary>
	static private Dictionary<string,string> buttonDictEN = new Dictionary<string,string>();
	/// <summary>
	/// Numeric format pattern exposed as a public static; setLangJSON assigns it each time a
	/// language JSON is applied.
	/// </summary>
	public static string NumberSep                = "##,#";//##.#

	/// <summary>
	/// Ids of table entries for the challenge and car info views (the same ids VRace uses).
	/// </summary>
	public const int	H_CHALLENGES					= 300;
	/// <summary>
	/// The letters before the underscore match the getter that reads the id: H_ goes with GetHead,
	/// C_ with GetCopy, L_ with GetLabel and URL_ with GetURL. For example, GetHead(H_RACE_READY)
	/// looks up head19 and returns GET READY! RACE FAST.
	/// </summary>
	public const int	H_CHALLENGES_COMPONENT_LOGIN	= 392;
	public const int	C_CHALLENGES_COMPONENT_LOGIN	= 391;
	public const int	H_NO_CHALLENGES_COMPONENT		= 394;
	public const int	C_NO_CHALLENGES_COMPONENT		= 393;
	/// <summary>
	/// Won and lost reuse one number for both constants because the prefixes keep the keys apart:
	/// 395 reads head395 through GetHead and copy395, the won message, through GetCopy.
	/// </summary>
	public const int	H_CHALLENGES_WON				= 395;
	public const int	C_CHALLENGE_WON					= 395;
	public const int	H_CHALLENGES_LOST				= 396;
	public const int	C_CHALLENGE_LOST				= 396;
	public const int	H_DOWNLOAD						= 3017;
	public const int	H_FB_LOGIN						= 3018;
	public const int	H_MENU							= 940;
	public const int	H_MENU_BACK_TO_START			= 943;
	public const int	H_RACE_READY					= 19;
	public const int	L_DIST							= 319;
	public const int	L_YOUR_TIME						= 312;
	public const int	L_MY_BEST						= 311;
	public const int	H_CAR_INFO						= 1100;
	public const int	L_CAR_INFO						= 1101;
	/// <summary>
	/// 1103 holds both url1103 for GetURL and btn1103 for GetButton, so this id also works with
	/// GetButton for the link's caption.
	/// </summary>
	public const int	URL_APP_STORE					= 1103;

	/// <summary>
	/// Dictionary.Add throws ArgumentException on a key that is already present, so initLanguages
	/// may run only while the table is empty; the Count test makes every later Awake skip it.
	/// </summary>
	void Awake(){
		if(buttonDictEN.Count == 0)
			initLanguages();
	}

	/// <summary>
	/// Expects a JSON array of objects whose id field is a full table key (prefix plus number, such
	/// as btn3) and whose value field is the new text. For example, an item with id btn3 and value
	/// Duels makes GetButton(3) return DUELS. Ids not in the table are skipped, so a document never
	/// adds entries, and if it is applied before Awake has filled the table it changes nothing.
	/// </summary>
	public static void setLangJSON(string json){
		if(Storage.isInternationalVersion()){
			NumberSep	= "##,#";
		}
		else{
			NumberSep	= "##,#";
		}
		
		print("Dict.setLangJSON.");
		// Items are visited in array order and each overwrites the last, so when an id appears
		// twice the later item wins.
		SimpleJSON.JSONNode root	= SimpleJSON.JSON.Parse (json);
		for(int i=0; i<root.Count; i++)
		{
			
			
			SimpleJSON.JSONNode item= root[i];
			// All five fields are read, but only _id and _value affect the table.
			string _id				= (string)item["id"];
			string _label			= (string)item["label"];
			string _desc			= (string)item["desc"];
			string _type			= (string)item["type"];
			string _value			= (string)item["value"];
			
			// Assigning through the indexer would add a missing key; this check keeps the key set
			// fixed to what initLanguages created.
			if(buttonDictEN.ContainsKey(_id)){
				buttonDictEN[ _id ]	= _value;
			}
		}
	}

	/// <summary>
	/// Fills the table with Add calls in a fixed order. Every prefix-plus-number key must be unique
	/// across the whole method: a repeated key makes Add throw ArgumentException at that line, and
	/// every entry after it is left out. Reusing a number under another prefix is fine, as with
	/// btn31 and label31 or btn621 and label621.
	/// </summary>
	void initLanguages()
	{
		// section numbers both the section and divider marker keys, one value per marker. They
		// read section0, divider1, divider2, divider3, divider4, section5 and so on, so they never
		// clash. No getter reads these markers.
		int section	= 0;
		int divider	= 0;
		
		/*          SECTION */
		buttonDictEN.Add("section"+section++,"HOME / KEYVISUAL");
		/*          DIVIDER */
		buttonDictEN.Add("divider"+section++,"MAIN NAVIGATION");
		// These keys are read through GetButton, so the texts show uppercased; GetButton(667)
		// returns TERMS & CONDITIONS.
		buttonDictEN.Add("btn"+1000,"Home");
		buttonDictEN.Add("btn"+2,"Create Tracks");
		buttonDictEN.Add("btn"+1,"Race tracks");
		buttonDictEN.Add("btn"+3,"Challenges");
		buttonDictEN.Add("btn"+4,"Highscore");
		buttonDictEN.Add("btn"+5,"How to Play");
		buttonDictEN.Add("btn"+7,"Prizes");
		buttonDictEN.Add("btn"+667,"Terms & conditions");
		buttonDictEN.Add("btn"+0,"Back");
		
		/*          DIVIDER */
		buttonDictEN.Add("divider"+section++,"CAR_INFO");
		
		// head1100 backs H_CAR_INFO through GetHead; the text next to it is stored as copy1101 and
		// is read with GetCopy(1101).
		buttonDictEN.Add("head"+1100,"The Zentemex pro_cee'd GT. Top gear, hot temper.");
		buttonDictEN.Add("copy"+1101,"Well-toned. Quick-witted. Hot-tempered: \nThe Zentemex pro_cee'd GT is dedicated to high-pleasure driving, and will thrill you all the way to your destination.");
		// GetURL(1103) returns this address exactly as stored, with no uppercasing.
		buttonDictEN.Add("url"+1103,"http://www.carbrand.example/micro");
		buttonDictEN.Add("btn"+1103,"Visit Website");
		
		/*          DIVIDER */
		buttonDictEN.Add("divider"+section++,"HOW TO PLAY Mobile");
		
		
		// Mobile and web how-to pages use parallel numbers: head50 and head51 are the titles, and
		// the third digit numbers the page, 5011 to 5051 for mobile and 5111 to 5151 for web.
		buttonDictEN.Add("head"+50,"How to play gt ride");
		
		buttonDictEN.Add("head"+5011,"How to create a track (1/2)");
		buttonDictEN.Add("head"+5013,"Hold your device in one hand.");
		// An empty copy counts as missing in GetCopy, so GetCopy(5012) returns the key text
		// copy5012 rather than an empty string, and GetAny(5012) does the same.
		buttonDictEN.Add("copy"+5012,"");
		
		buttonDictEN.Add("head"+5021,"How to create a track (2/2)");
		buttonDictEN.Add("head"+5023,"Move it freely through the air.");
		buttonDictEN.Add("copy"+5022,"");
		
		buttonDictEN.Add("head"+5031,"Racing a track");
		buttonDictEN.Add("head"+5033,"Tilt your device to the left and right to steer your car.");
		buttonDictEN.Add("copy"+5032,"Speed boost it by driving over the blue road markings. \n\n Watch out: Driving to close to the side rails decelerates your speed and you will lose time. ");
		
		buttonDictEN.Add("head"+5041,"Challenging friends.");
		buttonDictEN.Add("head"+5043,"Race against any of your Facebook friends!");
		buttonDictEN.Add("copy"+5042,"Simply connect via Facebook to fully enjoy GT RIDE.\n\n Your benefits: Publish tracks, share your scores, invite and challenge friends to earn points.");
		
		buttonDictEN.Add("head"+5051,"Earning points");
		buttonDictEN.Add("copy"+5052,"For your first ten published tracks you will get from 1000 points (1st track) down to 100 points (10th track). \n\n Each won challenge is rewarded with 100 points.\n\nEach finished race by someone else on one of your tracks is rewarded with 50 points.\n\nEach finished race by you on someone else's track is rewarded with 30 points.");
		
		/*          DIVIDER */
		buttonDictEN.Add("divider"+section++,"HOW TO PLAY Web");
		
		
		buttonDictEN.Add("head"+51,"How to play gt ride");
		
		buttonDictEN.Add("head"+5111,"How to create tracks");
		// On the web pages 5113 and 5123 are stored as copy, where the mobile pages store 5013 and
		// 5023 as head, so these are read with GetCopy.
		buttonDictEN.Add("copy"+5113,"Hold your device like this");
		buttonDictEN.Add("copy"+5112,"");
		
		buttonDictEN.Add("head"+5121,"How to create tracks");
		buttonDictEN.Add("copy"+5123,"and move it freely.");
		buttonDictEN.Add("copy"+5122,"");
		
		buttonDictEN.Add("head"+5131,"Racing a track");
		buttonDictEN.Add("head"+5133,"Use your left or right keys on your Keyboard to steer your car.");
		buttonDictEN.Add("copy"+5132,"Speed boost it by driving over the blue road markings. Watch out: Driving to close to the side rails decelerates your speed and you will lose time. ");
		
		
		buttonDictEN.Add("head"+5141,"Challenging friends.");
		buttonDictEN.Add("head"+5143,"Race against any of your Facebook friends!");
		buttonDictEN.Add("copy"+5142,"Simply connect via Facebook to fully enjoy GT RIDE.\n\nYour benefits: Publish tracks, share your scores, invite and challenge friends to earn points.");
		
		buttonDictEN.Add("head"+5151,"Earning points");
		buttonDictEN.Add("copy"+5152,"For your first ten published tracks you will get from 1000 points (1st track) down to 100 points (10th track). \n\nEach won challenge is rewarded with 100 points.\n\nEach finished race by someone else on one of your tracks is rewarded with 50 points.\n\nEach finished race by you on someone else's track is rewarded with 30 points.");
		
		/*          SECTION*/
		buttonDictEN.Add("section"+section++,"01_CREATE");
		
		/*          DIVIDER */
		buttonDictEN.Add("divider"+section++,"MAIN_NAVIGATION");
		
		// btn21 repeats the Back text of btn0 under its own key, so both can be changed apart by
		// setLangJSON.
		buttonDictEN.Add("btn"+21,"Back");
		buttonDictEN.Add("btn"+22,"Create");
		buttonDictEN.Add("btn"+23,"Race this Track");
		buttonDictEN.Add("btn"+24,"Save Track");
		buttonDictEN.Add("btn"+28,"Save Your Track");
		buttonDictEN.Add("head"+240,"Saving your Track");
		buttonDictEN.Add("btn"+29,"Create More");
		buttonDictEN.Add("btn"+30,"View My Tracks");
		
		
		/*          DIVIDER */
		buttonDictEN.Add("divider"+section++,"HOW TO MINI");
		
		buttonDictEN.Add("head"+203,"Hold your Device like this");
		buttonDictEN.Add("head"+204,"and move it freely.");
		buttonDictEN.Add("head"+205,"move your mouse while pressed");
		buttonDictEN.Add("head"+206,"and be a good guy.");
		
		
		
		
		buttonDictEN.Add("head"+201,"Step into the marked area.");
		buttonDictEN.Add("head"+202,"Move your hand into the circle to start.");
		buttonDictEN.Add("head"+207,"Create in");
		// 207 and 208 each carry a head and a copy. GetAny(207) returns the copy text, because it
		// checks copy before head.
		buttonDictEN.Add("copy"+207,"Move your device through the air to create your track.");
		buttonDictEN.Add("head"+208,"You're in creation mode.");
		buttonDictEN.Add("copy"+208,"Move your device through the air to create your track.");
		
		
		
		buttonDictEN.Add("copy"+221,"Your track is ready");
		buttonDictEN.Add("head"+220,"Hit 'Race this track' for a test drive");
		// label31 shares its number with btn31 (Open Challenges), which is added further down.
		// GetAny(31) therefore returns the button text OPEN CHALLENGES and never reaches this
		// label.
		buttonDictEN.Add("label"+31,"Your Track");
		
		
		buttonDictEN.Add("copy"+231,"Congratulations.");
		buttonDictEN.Add("head"+230,"Hit 'Save track' to publish it now and earn points");
		
		buttonDictEN.Add("head"+261,"Log-in with Facebook");
		buttonDictEN.Add("copy"+262,"To save, publish and share your tracks you need to log-in with your Facebook account.");
		
		buttonDictEN.Add("head"+250,"Your track is now public");
		buttonDictEN.Add("copy"+251,"Create more tracks or invite friends to your track to earn more points.");
		buttonDictEN.Add("head"+2400,"Publish your track");
		buttonDictEN.Add("copy"+2401,"Give your track a name and publish it.");
		buttonDictEN.Add("btn"+2403,"Save without name");
		buttonDictEN.Add("btn"+2404,"Publish");
		
		/*          SECTION*/
		buttonDictEN.Add("section"+section++,"Race Tracks");
		
		buttonDictEN.Add("head"+18,"Race Tracks");
		
		buttonDictEN.Add("btn"+9091,"Popular tracks");
		buttonDictEN.Add("btn"+9092,"Your tracks");
		
		buttonDictEN.Add("head"+192,"Please log-in with Facebook");
		buttonDictEN.Add("copy"+191,"To see your tracks and invite friends to races please log-in with your Facebook account.");
		
		buttonDictEN.Add("head"+194,"You haven't created any tracks yet");
		buttonDictEN.Add("copy"+193,"Hit 'CREATE' in the main menu to start creating your own tracks. \nHint: Earn up to 5.500 points for your first ten tracks!");
		
		
		//OpenTracksv360_30_282_196_39
		/*          DIVIDER */
		buttonDictEN.Add("divider"+section++,"Track Detail");
		buttonDictEN.Add("btn"+620,"Race this track");
		buttonDictEN.Add("btn"+621,"Race your track");
		buttonDictEN.Add("btn"+914,"Race Again");
		
		buttonDictEN.Add("btn"+371,"Share this track");
		buttonDictEN.Add("btn"+368,"Send as challenge");
		buttonDictEN.Add("btn"+372,"Post this Result");
		buttonDictEN.Add("btn"+373,"Track ranking");
		
		
		
		buttonDictEN.Add("label"+462,"Your rank on this track");
		buttonDictEN.Add("label"+463,"Your best time ");
		
		/*        NEW2_03_Race_Tracks_v360_30_282_196_41*/
		buttonDictEN.Add("head"+120,"Your Time:");
		// The earned points are written into the text itself; no code in this class fills them in.
		buttonDictEN.Add("copy"+121,"Good job. You finished your race! Earned points: 30");
		
		buttonDictEN.Add("head"+122,"Your Time:");
		buttonDictEN.Add("copy"+123,"Good job.");
		buttonDictEN.Add("copy"+124,"Connect with Facebook now to save your score and win the Zentemex pro_cee'd GT and more prizes!");
		
		/*          SECTION*/
		buttonDictEN.Add("section"+section++,"03_Challenges");
		
		buttonDictEN.Add("head"+300,"Challenges");
		
		buttonDictEN.Add("btn"+31,"Open Challenges");
		buttonDictEN.Add("btn"+32,"Past Challenges");
		
		
		
		/*          DIVIDER */
		buttonDictEN.Add("divider"+section++,"RESULTS");
		
		//OpenTracksv360_30_282_196_38
		buttonDictEN.Add("head"+392,"Please login with facebook");
		// head392 and copy391 back H_CHALLENGES_COMPONENT_LOGIN and C_CHALLENGES_COMPONENT_LOGIN;
		// head394 and copy393 below back the no-challenges pair.
		buttonDictEN.Add("copy"+391,"In order to see challenges from your facebook friends please log in with your facebook account");
		buttonDictEN.Add("head"+394,"YOU HAVE NO OPEN CHALLENGES YET.");
		buttonDictEN.Add("copy"+393,"INVITE SOME FACEBOOK FRIENDS to GT Ride.\nTHE MORE TRACKS YOUR FRIENDS CREATE, THE MORE CHALLENGES YOU WILL RECEIVE.");
		
		
		/*          NEW3_04_Challenges_v360_30_282_196_45*/
		buttonDictEN.Add("head"+395,"Your Time:");
		// copy395 and copy396 are also what GetAny returns for 395 and 396, since copy is checked
		// before head.
		buttonDictEN.Add("copy"+395,"Good job! You won this challenge.\nEarned points: 100");
		
		buttonDictEN.Add("head"+396,"Your Time:");
		buttonDictEN.Add("copy"+396,"Sorry! You lost this challenge.\nPoints your opponent earns: 100");
		
		/*          DIVIDER */
		buttonDictEN.Add("divider"+section++,"Track Detail");
		
		// btn622 and btn623 share numbers with label622 and label623 of the register form; the
		// prefixes keep the keys apart.
		buttonDictEN.Add("btn"+622,"Challenge now");
		buttonDictEN.Add("btn"+623,"Challenge again");
		
		buttonDictEN.Add("btn"+33,"Back to Challenges");
		
		
		
		
		/*          DIVIDER */
		buttonDictEN.Add("divider"+section++,"Heads and Labels");
		// head19 backs H_RACE_READY. label311, label312 and label319 back L_MY_BEST, L_YOUR_TIME
		// and L_DIST, so GetLabel(L_DIST) returns SPEED.
		buttonDictEN.Add("head"+19,"Get ready! Race fast.");
		buttonDictEN.Add("label"+311,"Time to beat");
		buttonDictEN.Add("label"+312,"Your time");
		buttonDictEN.Add("label"+3122,"Time");
		buttonDictEN.Add("label"+313,"Oponnent's time");
		buttonDictEN.Add("label"+301,"Challenge");
		buttonDictEN.Add("label"+314,"Race now");
		buttonDictEN.Add("label"+315,"Race again");
		buttonDictEN.Add("label"+316,"Trackname");
		buttonDictEN.Add("label"+317,"Best Time");
		buttonDictEN.Add("label"+318,"Total races");
		buttonDictEN.Add("label"+319,"Speed");
		
		
		/*          DIVIDER*/
		buttonDictEN.Add("divider"+section++,"ENGINE PAUSED COMMON");
		
		//NEW4_CONFIRM_QUIT_GAME
		buttonDictEN.Add("btn"+917,"Pause");
		// head940 and head943 back H_MENU and H_MENU_BACK_TO_START.
		buttonDictEN.Add("head"+940,"Race paused");
		buttonDictEN.Add("btn"+941,"Quit");
		buttonDictEN.Add("btn"+942,"Continue");
		buttonDictEN.Add("head"+943,"Are you Sure?");
		buttonDictEN.Add("btn"+944,"No");
		buttonDictEN.Add("btn"+945,"Yes");
		
		/*          SECTION*/
		buttonDictEN.Add("section"+section++,"Highscore / Ranking");
		
		buttonDictEN.Add("head"+40,"Highscore");
		
		buttonDictEN.Add("btn"+41,"International");
		buttonDictEN.Add("btn"+42,"National");
		buttonDictEN.Add("btn"+43,"Your Points");
		
		// Trailing spaces are kept as stored. GetLabel uppercases but does not trim, so label47
		// comes back as POINTS followed by a space.
		buttonDictEN.Add("label"+47,"points ");
		buttonDictEN.Add("label"+45,"rank ");
		
		buttonDictEN.Add("label"+48,"Your Points ");
		buttonDictEN.Add("label"+46,"Your rank ");
		
		//OpenTracksv360_30_282_196_39
		buttonDictEN.Add("head"+441,"Please login with facebook");
		buttonDictEN.Add("copy"+442,"In order to see your score please log in with your facebook account");
		buttonDictEN.Add("label"+4311,"Your published tracks ");
		buttonDictEN.Add("label"+4321,"Races on your tracks");
		buttonDictEN.Add("label"+4341,"Driven Races");
		buttonDictEN.Add("label"+4331,"Won challenges ");
		buttonDictEN.Add("label"+434,"Your national rank ");
		buttonDictEN.Add("label"+435,"Your international rank");
		
		/*        NEW5_04_Highscore_v360_30_282_196_45*/
		buttonDictEN.Add("copy"+4312,"The first 10 tracks are awarded with a total of 5.500 points.");
		buttonDictEN.Add("copy"+4322,"The creator of a track receives 50 points for each race driven on his track.");
		buttonDictEN.Add("copy"+4342,"Each race on another player's track is rewarded with 30 points.");
		buttonDictEN.Add("copy"+4332,"Every won challenge is rewarded with 100 points.");
		
		
		/*          SECTION*/
		buttonDictEN.Add("section"+section++,"FACEBOOK MISC");
		
		
		buttonDictEN.Add("btn"+366,"Login with Facebook");
		
		/*          DIVIDER*/
		buttonDictEN.Add("divider"+section++,"Automatic Wallpost On Create");
		
		buttonDictEN.Add("head"+42014,"silent track post headline");
		buttonDictEN.Add("head"+42012,"silent track post caption");
		buttonDictEN.Add("copy"+42013,"silent track post describtion");
		
		/*          DIVIDER*/
		buttonDictEN.Add("divider"+section++,"User Wallpost Track Preview");
		
		// Bracketed tokens such as [trackname], [username2] and [Username] are stored literally;
		// no method in this class replaces them.
		buttonDictEN.Add("head"+42004,"Race my track [trackname] in GT RIDE.");
		buttonDictEN.Add("copy"+42003,"I've created a track in GT RIDE. Race it now and try to beat my best time.You don't have GT RIDE yet? Get the app now to create and race tracks with your mobile device.");
		
		/*          DIVIDER*/
		buttonDictEN.Add("divider"+section++,"User Wallpost On Race Complete");
		
		buttonDictEN.Add("head"+42024,"I've raced the track [trackname] in GT RIDE.");
		buttonDictEN.Add("copy"+42023,"Race it now and try to beat my best time. You don't have GT RIDE yet? Get the app now to create and race tracks with your mobile device.");
		
		
		/*          DIVIDER*/
		buttonDictEN.Add("divider"+section++,"User Wallpost On Challenge Complete");
		
		buttonDictEN.Add("head"+42034,"I beat [username2] in GT RIDE.");
		buttonDictEN.Add("copy"+42033,"I've won a challenge against [username2] on the track [trackname]. Can you do better? Try it now! You don't have GT RIDE yet? Get the app now to create and race tracks with your mobile device.");
		
		
		/*          DIVIDER*/
		buttonDictEN.Add("divider"+section++,"Friend Invite Track Preview");
		
		//NEW OpenTrackslink_01_Login
		buttonDictEN.Add("head"+42100,"Invite your friends to a challenge.");
		buttonDictEN.Add("copy"+42101,"[Username] challenges you in GT RIDE. Look into your challenges now. You don't have GT RIDE yet? Get the app now to create and race tracks with your mobile device.");
		
		buttonDictEN.Add("divider"+section++,"Friend Invite No Challenges");
		
		buttonDictEN.Add("head"+42110,"GT RIDE - The one-of-a-kind racing app.");
		buttonDictEN.Add("copy"+42111,"Create tracks by moving your device through the air. Race and share them to challenge your friends! Get the App now.");
		
		
		/*          DIVIDER*/
		buttonDictEN.Add("divider"+section++,"Automatic Notification Challenge Result");
		
		buttonDictEN.Add("head"+42201,"notification won challenge text");
		buttonDictEN.Add("head"+42211,"notification lost challenge text");
		
		
		/*          DIVIDER*/
		buttonDictEN.Add("divider"+section++,"SERVER CONNECTION");
		
		
		// head3017 and head3018 back H_DOWNLOAD and H_FB_LOGIN; 3019 to 3022 hold the head, copy
		// and two buttons shown after a failed connection.
		buttonDictEN.Add("head"+3017,"Connecting to server");
		buttonDictEN.Add("head"+3018,"Connecting to facebook");
		buttonDictEN.Add("head"+3019,"Sorry!");
		buttonDictEN.Add("copy"+3020,"Server connection failed. Please try again.");
		buttonDictEN.Add("btn"+3021,"Cancel");
		buttonDictEN.Add("btn"+3022,"Retry");
		
		/*          DIVIDER*/
		buttonDictEN.Add("divider"+section++,"Prices");
		// check entries hold the strings true or false and are read only through GetCheckbox. It
		// treats anything but exactly true as false, so check800 reads false while check801 and
		// check802 read true.
		buttonDictEN.Add("head"+80,"Prices");
		//PRIZE 11
		buttonDictEN.Add("check"+800,"false");
		buttonDictEN.Add("check"+801,"true");
		buttonDictEN.Add("head"+80111,"1st prize");
		buttonDictEN.Add("head"+80112,"The Zentemex pro_cee'd GT 1st Edition");
		
		buttonDictEN.Add("copy"+8012,"Top gear, hot temper. The new Zentemex pro_cee'd GT is dedicated to high-pleasure driving, and will thrill you all the way to your destination.\n\nJust get the GT Ride App and create a track. With a little luck you'll be drawn from all international participants. This raffle ends 01.02.2014.");
		// file entries are read by GetFile, which keeps their case. GetAny also reaches them, but
		// only after every other prefix.
		buttonDictEN.Add("file"+8013,"http://www.studio.example/dev/gtride/admin/_storage/game/prize_one_320x280.png");
		
		//PRIZE 21
		buttonDictEN.Add("check"+802,"true");
		buttonDictEN.Add("head"+80121,"2nd prizes");
		buttonDictEN.Add("head"+80122,"5 x iPad 4 (64 GB) ");
		
		buttonDictEN.Add("copy"+8022,"All those who aren't lucky enough to win the Zentemex pro_cee'd GT 1st Edition can still win one of five new iPad 4 (64 GB) to play GT RIDE wherever and whenever.\nWinners will be drawn from all those who make it into the Top 10 of our national highscore.\nThis raffle ends 01.03.2014.");
		buttonDictEN.Add("file"+8023,"http://www.studio.example/dev/gtride/admin/_storage/game/prize_two_320x280.png");
		
		// A single space is not string.Empty, so GetButton(8011) returns the space instead of
		// falling back to BTN8011.
		buttonDictEN.Add("btn"+8011," ");
		buttonDictEN.Add("btn"+8021," ");
		
		
		/*          DIVIDER*/
		buttonDictEN.Add("divider"+section++,"Register Form");
		
		//REGISTER
		
		buttonDictEN.Add("head"+6001,"Register to win the\nZentemex_Pro cee'd and more prices.");
		
		// Register form field labels; GetLabel returns them uppercased, such as E-MAIL for
		// label621.
		buttonDictEN.Add("label"+621,"E-Mail");
		buttonDictEN.Add("label"+622,"First name");
		buttonDictEN.Add("label"+623,"Last name");
		
		buttonDictEN.Add("label"+624,"I have read and agreed to the terms and conditions");
		buttonDictEN.Add("label"+626,"I have read and agreed to the privacy policy");
		
		buttonDictEN.Add("label"+625,"Send me the latest Zentemex product informations by e-mail.");
		
		buttonDictEN.Add("btn"+61,"Cancel");
		//NEW7_Legals
		buttonDictEN.Add("btn"+63,"Terms & Conditions");
		//NEW8_Policies
		buttonDictEN.Add("btn"+64,"Privacy Policy");
		
		buttonDictEN.Add("btn"+62,"Take Part");
		
		
		
		//NEW7_Legals
		/*          DIVIDER*/
		buttonDictEN.Add("divider"+section++,"Privacy Policy");
		buttonDictEN.Add("head"+6006,"Privacy Policy");
		// Resources.Load returns null when no asset named privacy exists in a Resources folder,
		// and the as cast gives null for a non-text asset. In either case copy6006 is not added
		// and GetCopy(6006) returns copy6006.
		TextAsset _pp				= Resources.Load("privacy") as TextAsset;
		if(_pp != null){
			buttonDictEN.Add("copy"+6006,_pp.text);
		}
		
		
		/*          DIVIDER*/
		buttonDictEN.Add("divider"+section++,"Terms And Conditions");
		//NEW7_Legals
		buttonDictEN.Add("head"+6002,"Terms & Conditions");
		// The terms text is stored under copy8024, next to head6002, so it is read with
		// GetCopy(8024). Without the tandc asset that call returns copy8024.
		TextAsset _tac				= Resources.Load("tandc") as TextAsset;
		if(_tac != null){
			buttonDictEN.Add("copy"+8024,_tac.text);
		}
		
		
		/*          DIVIDER*/
		buttonDictEN.Add("divider"+section++,"DEBUG");
		
		// Debug captions are read through GetButton like any other button; the language ids are
		// not in the order of the listed codes, so NL is 10006 and PL is 10004.
		buttonDictEN.Add("btn"+10001,"EN");
		buttonDictEN.Add("btn"+10002,"AT");
		buttonDictEN.Add("btn"+10003,"FR");
		buttonDictEN.Add("btn"+10006,"NL");
		buttonDictEN.Add("btn"+10004,"PL");
		buttonDictEN.Add("btn"+10005,"ES");
		buttonDictEN.Add("btn"+10007,"IT");
		
		buttonDictEN.Add("btn"+665,"Settings");
		buttonDictEN.Add("btn"+367,"FB Logout");
		buttonDictEN.Add("btn"+370,"Unregister");
		buttonDictEN.Add("btn"+9,"Localization");
		buttonDictEN.Add("btn"+99954,"SweepStake");
		buttonDictEN.Add("btn"+111112,"Quickstart");
		buttonDictEN.Add("btn"+111113,"Engine");
		buttonDictEN.Add("btn"+1111131,"Q.LOW");
		buttonDictEN.Add("btn"+1111132,"Q.MED");
		buttonDictEN.Add("btn"+1111133,"Q.HIGH");
		
		buttonDictEN.Add("btn"+913,"Skip");
		
		
		// view entries map a number to a screen name for GetView. Number 6 has no entry, so
		// GetView(6) returns view6, while GetView(3) returns challenges, or VIEW3.challenges in
		// debug mode.
		buttonDictEN.Add("view"+0,"home");	
		buttonDictEN.Add("view"+1,"race_tracks");	
		buttonDictEN.Add("view"+2,"create");	
		buttonDictEN.Add("view"+3,"challenges");	
		buttonDictEN.Add("view"+4,"high_score");	
		buttonDictEN.Add("view"+5,"how_to_play");	
		
		buttonDictEN.Add("view"+7,"prices");	
		buttonDictEN.Add("view"+8,"product");	
		buttonDictEN.Add("view"+101,"Terms");	
	}

	/// <summary>
	/// Tries the prefixes in the fixed order btn, copy, head, label, file and hands off to the
	/// first one whose key exists, so casing and debug marking follow that getter. url, view and
	/// check entries are never found here, and a number with no match returns UNSET KEY instead of
	/// a key name. Example: 1103 finds btn1103 first and returns VISIT WEBSITE, never the url1103
	/// text.
	/// </summary>
	public static string GetAny(int _key)
	{
		if(buttonDictEN.ContainsKey("btn"+_key))	return GetButton(_key);
		if(buttonDictEN.ContainsKey("copy"+_key))	return GetCopy(_key);
		if(buttonDictEN.ContainsKey("head"+_key))	return GetHead(_key);
		if(buttonDictEN.ContainsKey("label"+_key))	return GetLabel(_key);
		if(buttonDictEN.ContainsKey("file"+_key))	return GetFile(_key);
		return "UNSET KEY";
	}


	public static string GetView(int _key)
	{
		string _ref					= string.Empty;
		// TryGetValue sets _ref to null when the key is missing, so the next test covers both an
		// absent and an empty entry.
		buttonDictEN.TryGetValue("view"+_key, out _ref); 
		if(_ref == string.Empty || _ref == null){ _ref 	= "view"+_key; }
		// In debug mode the key is put in front, so GetView(0) returns VIEW0.home.
		if(Settings.isDebug){	return "VIEW"+_key+"."+_ref;	}
		return _ref;
	}
	/// <summary>
	/// Same lookup as GetView under the url prefix. The text keeps its case, and debug mode puts
	/// URL, the number and a dot in front of it.
	/// </summary>
	public static string GetURL(int _key)
	{
		string _ref					= string.Empty;
		buttonDictEN.TryGetValue("url"+_key, out _ref); 
		if(_ref == string.Empty || _ref == null){ _ref 	= "url"+_key; }
		if(Settings.isDebug){	return "URL"+_key+"."+_ref;	}
		return _ref;
	}
	/// <summary>
	/// Debug output here uses a lowercase file marker, so 8013 comes back as file8013 followed by a
	/// dot and the stored text.
	/// </summary>
	public static string GetFile(int _key)
	{
		string _ref					= string.Empty;
		buttonDictEN.TryGetValue("file"+_key, out _ref); 
		if(_ref == string.Empty || _ref == null){ _ref 	= "file"+_key; }
		if(Settings.isDebug){	return "file"+_key+"."+_ref;	}
		return _ref;
	}
	/// <summary>
	/// ToUpper also applies to the fallback key, so a missing btn12 shows as BTN12, and as
	/// BTN12.BTN12 in debug mode.
	/// </summary>
	public static string GetButton(int _key)
	{
		string _ref					= string.Empty;
		buttonDictEN.TryGetValue("btn"+_key, out _ref); 
		if(_ref == string.Empty || _ref == null){ _ref 	= "btn"+_key; }
		if(Settings.isDebug){	return "BTN"+_key+"."+_ref.ToUpper();	}
		return _ref.ToUpper();
	}
	/// <summary>
	/// GetHead(19) returns GET READY! RACE FAST., and HEAD19.GET READY! RACE FAST. in debug mode.
	/// </summary>
	public static string GetHead(int _key)
	{
		string _ref					= string.Empty;
		buttonDictEN.TryGetValue("head"+_key, out _ref);
		if(_ref == string.Empty || _ref == null){ _ref 	= "head"+_key; }
		if(Settings.isDebug){	return "HEAD"+_key+"."+_ref.ToUpper();	}
		return _ref.ToUpper();
	}
	/// <summary>
	/// Same lookup and fallback as GetHead but keeps the stored case, so GetHeadUnCap(19) returns
	/// Get ready! Race fast.
	/// </summary>
	public static string GetHeadUnCap(int _key)
	{
		string _ref					= string.Empty;
		buttonDictEN.TryGetValue("head"+_key, out _ref);
		if(_ref == string.Empty || _ref == null){ _ref 	= "head"+_key; }
		if(Settings.isDebug){	return "HEAD"+_key+"."+_ref;	}
		return _ref;
	}
	
	/// <summary>
	/// No fallback or debug marking. A missing key leaves _ref null; null and false both differ
	/// from true, so the result is false.
	/// </summary>
	public static bool GetCheckbox(int _key)
	{
		string _ref					= string.Empty;
		buttonDictEN.TryGetValue("check"+_key, out _ref);
		return (_ref == "true");
	}
	
	
	/// <summary>
	/// Copy keeps its case and line breaks; debug mode gives COPY5012.copy5012 for the empty entry
	/// 5012.
	/// </summary>
	public static string GetCopy(int _key)
	{
		string _ref					= string.Empty;
		buttonDictEN.TryGetValue("copy"+_key, out _ref);
		if(_ref == string.Empty || _ref == null){ _ref 	= "copy"+_key; }
		if(Settings.isDebug){	return "COPY"+_key+"."+_ref;	}
		return _ref;
	}
	/// <summary>
	/// Uppercases only outside debug mode. The debug branch keeps the stored case, giving
	/// LABEL319.Speed, while normal mode gives SPEED.
	/// </summary>
	public static string GetLabel(int _key)
	{
		string _ref					= string.Empty;
		buttonDictEN.TryGetValue("label"+_key, out _ref); 
		if(_ref == string.Empty || _ref == null){ _ref	= "label"+_key; }
		if(Settings.isDebug){	return "LABEL"+_key+"."+_ref;	}
		return _ref.ToUpper();
	}
	
	// Use this for initialization
	void Start ()
	{
	}
	
	/// <summary>
	/// Builds one tab-indented object with the same five field names that setLangJSON reads, ending
	/// in a comma and a newline so that several results can be joined into an array body. Line
	/// breaks become the two characters backslash and n, which a JSON parser reads back as a line
	/// break. A desc longer than 48 characters is cut to its first 48 plus " ...", so a
	/// 60-character text becomes 52 characters.
	/// </summary>
	private string AddJsonField(string _id, string _label, string _desc, string _type, string _value)
	{
		string _json				= string.Empty;
		_label						= _label.Replace("\n", "\\n");
		_value						= _value.Replace("\n", "\\n");
		_desc						= _value.Replace("\n", "\\n");
		if(_desc.Length > 48){
			_desc					= _desc.Substring(0, 48) + " ...";
		}
		_json						+= "\t{\n";
		_json						= _json + "\t\t\"id\" \t: \"" + _id + "\",\n";
		_json						= _json + "\t\t\"label\" : \"" + _label + "\",\n";
		_json						= _json + "\t\t\"desc\" : \"" + _desc + "\",\n";
		_json						= _json + "\t\t\"type\"  : \"" + _type + "\",\n";
		_json						= _json + "\t\t\"value\"  : \"" + _value + "\"\n";
		_json						+= "\t},\n";
		return _json;
	}
	
	/// <summary>
	/// Returns an empty object. Appended after entries that each end in a comma, it gives that last
	/// comma an element to follow.
	/// </summary>
	private string AddJsonEOF()
	{
		string _json				= string.Empty;
		_json						+= "{}";
		return _json;
	}
}
