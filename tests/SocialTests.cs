// Jobs 18-21 from the start (challenges, ranking, Facebook, page tracking) and the rules they rest on.
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Text.RegularExpressions;
using SimpleJSON;
using UnityEngine;
using Xunit;
using static Play;

public class SocialTests {
	// Home: Challenges (3), then the login panel's button (366).
	const string ChallengesLogin = "waits 6\nclick 638 714\nwaits 3\nclick 496 445\nwaits 3\n";

	// Logged out: the login panel; then the open list; Paul's 5:00 is beaten (quit, confirm: placed before the finish), the score saved and the win shared.
	// Marc's challenge right after: its race starts afresh, and is lost.
	[Fact]
	public void AChallengeIsPickedRacedWonAndSharedThenLeavesTheOpenList() {
		using (Server server = new Server()) {
			MarcsTracks(server, "Col de Marc");
			server.Post("{\"cmd\":\"savePlayerByToken\",\"market\":\"fr_fr\",\"accesstoken\":\"standin;404;Paul;Morel;paul@example.org\"}");
			server.Post("{\"cmd\":\"saveScore\",\"fbid\":\"404\",\"score\":\"100\",\"trackID\":\"1\",\"timems\":\"300000\",\"uni\":\"5\"}");
			string output = Play.Run(server, "waits 6\nclick 638 714\nwaits 3\nscreen\nclick 496 445\nwaits 3\nscreen\nclick 600 280\nwaits 6\nscreen\nclick 511 714\nwaits 7.5\n"
				+ "click 288 54\nwaits 1\nclick 447 714\nwaits 1\nclick 447 714\nwaits 3\nscreen\nclick 574 714\nwaits 1\nclick 447 714\nwaits 4\nscreen\nclick 500 190\nwaits 4\nclick 511 714\nwaits 12\nscreen\nclick 288 54\nwaits 1\nclick 447 714\nwaits 1\nclick 447 714\nwaits 5\nclick 447 714\nwaits 4\nclick 320 714\nwaits 4\nscreen", "DEVICE_LOCALE", "fr_FR", "FB_USER", Anna);
			string[] s = Play.Screens(output);
			Assert.Contains("label \"PLEASE LOGIN WITH FACEBOOK\"", s[1]);
			Assert.Contains("io loadChallenges fbid=101 start=0 count=100 type=open", server.Log);
			Assert.Contains("label \"MARC DUPONT\"", s[2]);
			Assert.Contains("label \"05.00.00\"", s[2]);
			Assert.Contains("label \"PAUL MOREL\"", s[3]);
			Assert.Contains("button \"CHALLENGE NOW\"", s[3]);
			Assert.Contains("GOOD JOB! YOU WON THIS CHALLENGE.", s[4]);
			Assert.Contains("io saveScore fbid=101", server.Log);
			Assert.Contains("Facebook stand-in: dialog stream.publish {\"name\":\"I beat", output);
			Assert.Contains("on the track Col de Marc.", output);
			Assert.Contains("label \"MARC DUPONT\"", s[5]);
			Assert.DoesNotContain("PAUL MOREL", s[5]);
			// Marc's challenge picked 8 s after the last race: the new race leaves its intro (no boost carried over).
			Assert.Contains("label \"YOUR TIME\"", s[6]);
			Assert.Matches("button \"DÉFIS\".*\\n.*\\nlabel \"1\"", s[7]);
		}
	}

	// A past challenge lost (50.000 against Marc's 45.000): the preview marks Marc's time as the faster one (green), not the player's.
	[Fact]
	public void APastChallengePreviewMarksTheFasterTime() {
		using (Server server = new Server()) {
			MarcsTracks(server, "Col de Marc");
			server.Post("{\"cmd\":\"savePlayerByToken\",\"market\":\"fr_fr\",\"accesstoken\":\"standin;" + Anna + "\"}");
			server.Post("{\"cmd\":\"saveScore\",\"fbid\":\"101\",\"score\":\"900\",\"trackID\":\"1\",\"timems\":\"50000\",\"uni\":\"5\"}");
			string screen = Play.LastScreen(Play.Run(server, ChallengesLogin + "click 660 714\nwaits 3\nclick 500 190\nwaits 6\nscreen", "DEVICE_LOCALE", "fr_FR", "FB_USER", Anna));
			Assert.Contains("label \"OPONNENT'S TIME\" (673,135 128x111) depth 0 tint 0.55,0.85,0.1,1\n", screen);
			Assert.Contains("label \"YOUR TIME\" (673,245 128x111) depth 0\n", screen);
		}
	}

	// National is the player's market (the locale), international everyone; the badge shows the rank of that list.
	[Fact]
	public void RankingListsNationalByMarketAndInternationalWithTheRankBadge() {
		using (Server server = new Server()) {
			MarcsTracks(server, "Col de Marc");
			string[] s = Play.Screens(Play.Run(server, "waits 6\nclick 723 714\nwaits 4\nclick 701 714\nwaits 3\nclick 496 445\nwaits 4\nscreen\nclick 574 714\nwaits 4\nscreen\nclick 447 714\nwaits 4\nscreen", "DEVICE_LOCALE", "fr_FR", "FB_USER", Anna));
			Assert.Contains("label \"YOUR INTERNATIONAL RANK\"", s[1]);
			Assert.Contains("io loadScore start=0 count=100 type=fr_fr", server.Log);
			Assert.Contains("io loadScore start=0 count=100 type=international", server.Log);
			Assert.Contains("label \"ANNA BERGER\"", s[2]);
			Assert.DoesNotContain("MARC DUPONT", s[2]);
			Assert.Matches("label \"YOUR RANK \".*\\nlabel \"1\"", s[2]);
			Assert.Contains("label \"MARC DUPONT\"", s[3]);
			Assert.Contains("label \"1.000\"", s[3]);
			Assert.Matches("label \"YOUR RANK \".*\\nlabel \"2\"", s[3]);
		}
	}

	[Fact]
	public void FacebookLoginFillsThePlayerAndTheInviteDialogHasItsTexts() {
		using (Server server = new Server()) {
			string output = Play.Run(server, ChallengesLogin + "screen\nclick 497 454\nwait 2", "DEVICE_LOCALE", "fr_FR", "FB_USER", "303;Lea;Roux;lea@example.org");
			Assert.Contains("io savePlayerByToken market=fr_fr accesstoken=standin;303;Lea;Roux;lea@example.org", server.Log);
			Assert.Contains("onPlayerSaved(): Lea Roux fbid: 303", output);
			Assert.Contains("label \"YOU HAVE NO OPEN CHALLENGES YET.\"", Play.Screens(output)[1]);
			// The panel is centred with the headline's measured height, from its first draw on.
			Assert.Contains("label \"SEND AS CHALLENGE\" (411,406 ", Play.Screens(output)[1]);
			Assert.Contains("Facebook stand-in: dialog apprequests {\"title\":\"Invite your friends to a challenge.\",\"message\":\"Lea Roux challenges you", output);
		}
	}

	// Logged out, the demo track's creator id is the logged-out id "-1": its preview offers invite (368) and share (371), which log in
	// first and then show their dialog once, with the player's name and the track's picture.
	[Theory]
	[InlineData("447", "apprequests {\"title\":\"Invite your friends to a challenge.\",\"message\":\"Anna Berger challenges")]
	[InlineData("574", "stream.publish {\"name\":\"Race my track Demo Track in GT RIDE.\"")]
	public void InviteAndShareWhileLoggedOutLogInThenShowTheirDialogOnce(string x, string dialog) {
		using (Server server = new Server()) {
			string output = Play.Run(server, "waits 6\nclick 550 700\nwaits 4\nclick 342 200\nwaits 8\nclick " + x + " 714\nwaits 3", "FB_USER", Anna);
			Assert.Single(Regex.Matches(output, "Facebook stand-in: dialog "));
			Assert.Contains("Facebook stand-in: dialog " + dialog, output);
			Assert.DoesNotContain("tracks/-1.jpg", output);
		}
	}

	// The web page logs in on its own and hands the game its token; the player is saved with that token.
	[Fact]
	public void ThePageTokenLogsThePlayerIn() {
		using (Server server = new Server()) {
			string output = Play.Run(server, "waits 6\nsend FacebookMobileConnector js_fb_login_response_token standin;" + Marc + "\nwaits 2", "DEVICE_LOCALE", "none");
			Assert.Contains("io savePlayerByToken market=en_en accesstoken=standin;" + Marc, server.Log);
			Assert.Contains("onPlayerSaved(): Marc Dupont fbid: 202", output);
		}
	}

	[Fact]
	public void AFailedLoginLeavesTheChallengesViewUsable() {
		using (Server server = new Server()) {
			string output = Play.Run(server, ChallengesLogin + "click 660 714\nwaits 2\nscreen", "DEVICE_LOCALE", "fr_FR");
			Assert.Contains("FBmobileconnector.loginFailedHandler called!", output);
			Assert.DoesNotContain("savePlayerByToken", server.Log);
			Assert.Contains("VChallenge.onNaviClick.32", output);
			Assert.Contains("label \"PLEASE LOGIN WITH FACEBOOK\"", Play.LastScreen(output));
			Assert.Contains("label \"LOGIN WITH FACEBOOK\" (403,398 ", Play.LastScreen(output));
		}
	}

	[Fact]
	public void EachOpenedViewSendsOneHitPerTrackerOfTheLocale() {
		using (Server server = new Server()) {
			Play.Run(server, "waits 6\nclick 638 714\nwaits 3\nsend MainControl SetLocaleXCode at\nwaits 3\nclick 320 714\nwaits 4", "DEVICE_LOCALE", "fr_FR");
			string log = server.Log;
			Assert.Equal(2, Regex.Matches(log, "/collect\\?.*dp=challenges").Count);
			Assert.Contains("dp=challenges&t=pageview&tid=UA-FR-PLACEHOLDER&v=1 -> 200", log);
			Assert.Contains("dp=home&t=pageview&tid=UA-AT-PLACEHOLDER", log);
			Assert.Equal(2, Regex.Matches(log, "tid=UA-FR-PLACEHOLDER").Count);
		}
	}

	// Only a strictly lower race time than the challenger's wins; an equal time loses.
	[Theory]
	[InlineData(44.999f, true)]
	[InlineData(45f, false)]
	public void AChallengeIsWonOnlyWhenStrictlyFaster(float raceSeconds, bool won) {
		Storage.player = new Player();
		CarDriveControl car = new GameObject("car").AddComponent<CarDriveControl>();
		typeof(CarDriveControl).GetField("me", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, car);
		car.raceTime = raceSeconds;
		VChallenge view = new GameObject("VChallenge").AddComponent<VChallenge>();
		view.tempChallengeObject = new Challenge { timems = 45000 };
		typeof(VChallenge).GetMethod("showRaceResultAndNextSteps", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view, null);
		Assert.Equal(won, typeof(VChallenge).GetField("wonChallenge", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(view));
	}
}
