// Jobs 1-8 from the start (boot, home, how-to, prizes, car info, terms, settings, idle) and the rules they rest on.
using System.Diagnostics;
using System.Text;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// Each test but the first starts the game against a fresh Server through Play.Run, then checks its
/// screens and the server's request log; in Screens, index 0 is the log before the first screen and
/// index 1 is the first screen.
/// </summary>
public class MenuTests {

	// Reads the start's output until it has printed n screens.
	static string ReadScreens(Process game, int n) {
		StringBuilder sb = new StringBuilder();
		string line;
		// Stops after the n-th `--- end ---` line or when the output closes; anything the game
		// prints later stays in the pipe, and the boot test reads it afterwards with ReadToEnd.
		while (n > 0 && (line = game.StandardOutput.ReadLine()) != null) {
			sb.AppendLine(line);
			if (line == "--- end ---") n--;
		}
		return sb.ToString();
	}

	[Fact]
	public void BootWithTheServerDownShowsProgressThenTheFailureDialogAndRetrySucceedsOnceItIsUp() {
		int port = Play.FreePort();
		// Play.Start is used instead of Run because the input goes in two parts with the server
		// started between them; Run would send quit and close the input straight away.
		Process game = Play.Start("Start.dll", "", "GAME_SERVER", "http://127.0.0.1:" + port, "DEVICE_LOCALE", "fr_FR");
		// Progress two frames into the language load; then Race tracks (1) asks the server for its list.
		game.StandardInput.Write("waits 2\nwait 2\nscreen\nwaits 4\nclick 511 714\nwaits 3\nscreen\n");
		game.StandardInput.Flush();
		// Reads only the two screens of the first part, which leaves the game running on its
		// failure dialog while the server is started.
		string[] down = Play.Screens(ReadScreens(game, 2));
		Assert.Contains("label \"CONNECTING TO SERVER\"", down[1]);
		Assert.Contains("label \"SERVER CONNECTION FAILED. PLEASE TRY AGAIN.\"", down[2]);
		Assert.Contains("button \"CANCEL\"", down[2]);
		Process server = Play.Start("GameServer.dll", "--port " + port);
		server.StandardOutput.ReadLine();
		// Retry (3022).
		game.StandardInput.Write("click 574 716\nwaits 3\nscreen\nquit\n");
		// Closing the input after quit lets ReadToEnd return once the game has exited.
		game.StandardInput.Close();
		string up = game.StandardOutput.ReadToEnd();
		// The server is killed before its output is read, because ReadToEnd only returns when that
		// output closes, and it closes when the process exits.
		server.Kill();
		Assert.Contains("RETRY REQUEST", up);
		Assert.Contains("button \"POPULAR TRACKS\"", Play.LastScreen(up));
		// The last screen shows no RETRY, so the failure dialog has gone once the retried request
		// succeeded.
		Assert.DoesNotContain("RETRY", Play.LastScreen(up));
		Assert.Contains("loadTrackList", server.StandardOutput.ReadToEnd());
	}

	[Fact]
	public void HomeShowsItsButtonsAndChallengesOpensItsViewAndHomeReturns() {
		using (Server server = new Server()) {
			string output = Play.Run(server, "waits 6\nscreen\nclick 638 714\nwaits 3\nscreen\nclick 320 714\nwaits 4\nscreen\nwheel left\nwaits 8", "DEVICE_LOCALE", "fr_FR");
			string[] s = Play.Screens(output);
			// With DEVICE_LOCALE fr_FR, the home buttons carry the French texts.
			foreach (string b in new string[] { "COMMENT JOUER", "PRIX", "CRÉER DES CIRCUITS", "COURIR DES CIRCUITS", "DÉFIS", "MEILLEURS SCORES" }) Assert.Contains("button \"" + b + "\"", s[1]);
			Assert.Contains("label \"CONDITIONS GÉNÉRALES\"", s[1]);
			Assert.Contains("label \"CHALLENGES\"", s[2]);
			Assert.Contains("button \"DÉFIS\"", s[3]);
			// The fair's wheel: a left tab on home opens the attract mode (6) and its demo track.
			Assert.Contains("dp=view6", server.Log);
			Assert.Contains("Storage.LoadDemoTrack.152", output);
		}
	}

	[Fact]
	public void HowToMovesBySwipeArrowsAndPagerDots() {
		using (Server server = new Server()) {
			// Swipe left, right arrow, pager dots (next), left arrow.
			string[] s = Play.Screens(Play.Run(server, "waits 6\nclick 299 714\nwaits 3\npress 800 400\nwait 2\nmove 600 400\nwait 2\nmove 400 400\nwait 2\nrelease\nwaits 2\nscreen\nclick 733 365\nwaits 2\nscreen\nclick 500 702\nwaits 2\nscreen\nclick 288 365\nwaits 2\nscreen", "DEVICE_LOCALE", "fr_FR"));
			// s[1] is taken after the swipe alone, and each later screen follows one more control.
			Assert.Contains("\"HOW TO CREATE A TRACK (2/2)\"", s[1]);
			Assert.Contains("label \"DÉPLACEZ-LE DANS L'AIR POUR TRACER VOTRE CIRCUIT.\"", s[1]);
			Assert.Contains("\"RACING A TRACK\"", s[2]);
			Assert.Contains("\"CHALLENGING FRIENDS.\"", s[3]);
			Assert.Contains("\"RACING A TRACK\"", s[4]);
			Assert.Contains("texture temp/whitedot (498,695", s[4]);
		}
	}

	[Fact]
	public void PrizesShowTheSweepstakePagesAndTheirTermsLinkComesBackToThem() {
		using (Server server = new Server()) {
			// de_AT gives the German prize pages; s[3] comes after the terms link (701 714) and
			// the back button (288 50).
			string[] s = Play.Screens(Play.Run(server, "waits 6\nclick 383 714\nwaits 3\nscreen\nclick 733 365\nwaits 2\nscreen\nclick 701 714\nwaits 3\nclick 288 50\nwaits 3\nscreen", "DEVICE_LOCALE", "de_AT"));
			Assert.Contains("label \"1. PREIS\"", s[1]);
			Assert.Contains("label \"EIN WOCHENENDE AUF DER RENNSTRECKE\"", s[1]);
			Assert.Contains("label \"2. PREISE\"", s[2]);
			Assert.Contains("texture temp/whitedot (512,695", s[2]);
			// The pager dot sits at the same x 512 as in s[2], so coming back from the terms lands
			// on the second prize page again.
			Assert.Contains("texture temp/whitedot (512,695", s[3]);
			Assert.Contains("GET /connect/admin/_storage/game/prize.png -> 200", server.Log);
		}
	}

	[Fact]
	public void CarInfoShowsImageAndTextAndItsStoreButtonOpensTheUrl() {
		using (Server server = new Server()) {
			// 790 286 opens car info and 542 714 is its store button, whose URL shows up as an
			// OpenURL line in the output.
			string output = Play.Run(server, "waits 6\nclick 790 286\nwaits 3\nscreen\nclick 542 714\nwaits 1", "DEVICE_LOCALE", "fr_FR");
			Assert.Contains("texture views/CarInfoNew", Play.LastScreen(output));
			Assert.Contains("label \"THE ZENTEMEX PRO_CEE'D GT. TOP GEAR, HOT TEMPER.\"", Play.LastScreen(output));
			Assert.Contains("OpenURL http://www.carbrand.example/micro", output);
		}
	}

	[Fact]
	public void TermsShowTheResourceTextScrollWhileDraggedAndBackReturnsHome() {
		using (Server server = new Server()) {
			// The screen taken between the last move and the release catches the text while it is
			// still being dragged.
			string[] s = Play.Screens(Play.Run(server, "waits 6\nclick 670 28\nwaits 3\nscreen\npress 500 300\nwait 2\nmove 500 250\nwait 2\nmove 500 150\nwait 2\nscreen\nrelease\nclick 288 50\nwaits 3\nscreen", "DEVICE_LOCALE", "fr_FR"));
			Assert.Contains("label \"Terms & Conditions (placeholder)", s[1]);
			Assert.Contains(" (339,145 371x", s[1]);
			// The text follows the finger: dragged up 150 px, it sits 150 px higher.
			Assert.Contains(" (339,-5 371x", s[2]);
			Assert.Contains("button \"COMMENT JOUER\"", s[3]);
		}
	}

	[Fact]
	public void SettingsShowPlayerAndRegistrationLoginUnregisterLogoutAndTheLanguagePanel() {
		using (Server server = new Server()) {
			// Anna has accepted the terms on the server.
			server.Post("{\"cmd\":\"savePlayerByToken\",\"market\":\"fr_fr\",\"accesstoken\":\"standin;" + Anna + "\"}");
			server.Post("{\"cmd\":\"saveTCandN\",\"fbid\":\"101\",\"tandc\":\"1\",\"newsletter\":\"0\"}");
			// The debug engine's outro button (665) opens the settings: 366, 370, 367, then language 9, AT 10002, EN 10001.
			string[] s = Play.Screens(Play.Run(server, "waits 12\nclick 447 714\nwaits 3\nclick 320 714\nwaits 3\nscreen\nclick 415 714\nwaits 2\nscreen\nclick 478 714\nwaits 2\nscreen\nclick 415 714\nwaits 2\nscreen\nclick 574 714\nwaits 2\nclick 542 714\nwaits 2\nscreen\nclick 352 714\nwaits 2\nscreen", "START", "Engine", "DEVICE_LOCALE", "fr_FR", "FB_USER", Anna));
			// Before the login there is no player; after it (s[2]) the terms saved above make her
			// registered, the unregister button clears that (s[3]), and logout leaves N.N. (s[4]).
			Assert.Contains("label \"NOPLAYER\\nREGISTERED: FALSE\"", s[1]);
			Assert.Contains("label \"ANNA BERGER\\nREGISTERED: TRUE\"", s[2]);
			Assert.Contains("button \"FB LOGOUT\"", s[2]);
			Assert.Contains("label \"ANNA BERGER\\nREGISTERED: FALSE\"", s[3]);
			Assert.Contains("label \"N.N.\\nREGISTERED: FALSE\"", s[4]);
			Assert.Contains("label \"AT_DE\"", s[5]);
			Assert.Contains("button \"ZURÜCK\"", s[5]);
			Assert.Contains("button \"BACK\"", s[6]);
			// The unregister step reached the server as delTCandN.
			Assert.Contains("io delTCandN", server.Log);
		}
	}

	[Fact]
	public void ThePagesPauseCallOpensIdleAndHomeLeavesIt() {
		using (Server server = new Server()) {
			// The page's pause call arrives as a send to FacebookMobileConnector; the idle view
			// then replaces home's buttons with ACCUEIL.
			string[] s = Play.Screens(Play.Run(server, "waits 6\nsend FacebookMobileConnector js_pause_player true\nwaits 3\nscreen\nclick 320 714\nwaits 3\nscreen", "DEVICE_LOCALE", "fr_FR"));
			Assert.DoesNotContain("button \"PRIX\"", s[1]);
			Assert.Contains("button \"ACCUEIL\"", s[1]);
			Assert.Contains("button \"PRIX\"", s[2]);
		}
	}

	[Fact]
	public void TheDeviceLocaleWinsOverThePageAddressAndALaterCodeReloadsTheTexts() {
		using (Server server = new Server()) {
			// de_DE is not mapped (only the country "at" is): English, without a sweepstake.
			string[] s = Play.Screens(Play.Run(server, "waits 6\nscreen\nsend MainControl SetLocaleXCode at\nwaits 2\nscreen", "DEVICE_LOCALE", "de_DE", "PAGE_URL", "http://game.example/play?country=pl_pl"));
			Assert.Contains("button \"RACE TRACKS\"", s[1]);
			Assert.DoesNotContain("PRIZES", s[1]);
			Assert.Contains("button \"STRECKEN FAHREN\"", s[2]);
			Assert.Contains("button \"PREISE\"", s[2]);
			string log = server.Log;
			// The page address's pl_pl is never requested, because the device locale decides.
			Assert.DoesNotContain("pl_pl", log);
			// The English texts load before the at_de texts that SetLocaleXCode at asked for.
			Assert.True(log.IndexOf("en_en.ss.json") < log.IndexOf("at_de.json"));
			// In a web page there is no Android bridge: the page address sets the locale.
			Assert.Contains("button \"COURIR DES CIRCUITS\"", Play.LastScreen(Play.Run(server, "waits 6\nscreen", "DEVICE_LOCALE", "none", "PAGE_URL", "http://game.example/play?country=fr_fr")));
		}
	}
}
