// Jobs 18-21 from the start (challenges, ranking, Facebook, page tracking) and the rules they rest on.
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Text.RegularExpressions;
using SimpleJSON;
using UnityEngine;
using Xunit;

public class SocialTests {
	const string Anna = "101;Anna;Berger;anna@example.org", Marc = "202;Marc;Dupont;marc@example.org";
	// Home: Challenges (3), then the login panel's button (366).
	const string ChallengesLogin = "waits 6\nclick 638 714\nwaits 3\nclick 496 445\nwaits 3\n";

	// Marc (market at_de) publishes track 1, the demo track's recording, and drives it in 45.000: a challenge for everyone else.
	static void MarcsTrack(Server server) {
		string atti = JSON.Parse(File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Resources/demo/track152-json.txt")))["trackData"]["atti"];
		server.Post("{\"cmd\":\"savePlayerByToken\",\"market\":\"at_de\",\"accesstoken\":\"standin;" + Marc + "\"}");
		Assert.Equal("1", server.Post("{\"cmd\":\"saveTrack\",\"fbid\":\"202\",\"name\":\"Col de Marc\",\"desc\":\"numLines: 0\",\"attiSList\":\"" + atti + "\",\"kinectRawSList\":\"\"}"));
		server.Post("{\"cmd\":\"saveScore\",\"fbid\":\"202\",\"accesstoken\":\"standin;" + Marc + "\",\"score\":\"812\",\"trackID\":\"1\",\"timems\":\"45000\",\"uni\":\"5\"}");
	}

	// Logged out: the login panel; then the open list; Paul's 5:00 is beaten (quit, confirm: placed before the finish), the score saved and the win shared.
	[Fact]
	public void AChallengeIsPickedRacedWonAndSharedThenLeavesTheOpenList() {
		using (Server server = new Server()) {
			MarcsTrack(server);
			server.Post("{\"cmd\":\"savePlayerByToken\",\"market\":\"fr_fr\",\"accesstoken\":\"standin;404;Paul;Morel;paul@example.org\"}");
			server.Post("{\"cmd\":\"saveScore\",\"fbid\":\"404\",\"score\":\"100\",\"trackID\":\"1\",\"timems\":\"300000\",\"uni\":\"5\"}");
			string output = Play.Run(server, "waits 6\nclick 638 714\nwaits 3\nscreen\nclick 496 445\nwaits 3\nscreen\nclick 600 280\nwaits 6\nscreen\nclick 511 714\nwaits 7.5\n"
				+ "click 288 54\nwaits 1\nclick 447 714\nwaits 1\nclick 447 714\nwaits 3\nscreen\nclick 574 714\nwaits 1\nclick 447 714\nwaits 4\nscreen\nclick 320 714\nwaits 4\nscreen", "DEVICE_LOCALE", "fr_FR", "FB_USER", Anna);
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
			Assert.Matches("button \"DÉFIS\".*\\n.*\\nlabel \"1\"", s[6]);
		}
	}

	// National is the player's market (the locale), international everyone; the badge shows the rank of that list.
	[Fact]
	public void RankingListsNationalByMarketAndInternationalWithTheRankBadge() {
		using (Server server = new Server()) {
			MarcsTrack(server);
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
			Assert.Contains("Facebook stand-in: dialog apprequests {\"title\":\"Invite your friends to a challenge.\",\"message\":\"Lea Roux challenges you", output);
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
		}
	}

	[Fact]
	public void EachOpenedViewSendsOneHitPerTrackerOfTheLocale() {
		using (Server server = new Server()) {
			Play.Run(server, "waits 6\nclick 638 714\nwaits 3\nsend MainControl SetLocaleXCode at\nwaits 3\nclick 320 714\nwaits 4", "DEVICE_LOCALE", "fr_FR");
			string log = server.Log;
			Assert.Equal(2, Regex.Matches(log, "/collect\\?.*dp=challenges").Count);
			Assert.Contains("dp=challenges&t=pageview&tid=UA-FR-PLACEHOLDER", log);
			Assert.Contains("dp=home&t=pageview&tid=UA-AT-PLACEHOLDER", log);
			Assert.Equal(2, Regex.Matches(log, "tid=UA-FR-PLACEHOLDER").Count);
		}
	}

	[Fact]
	public void ALocaleChangeReplacesTheTrackers() {
		string logged = "";
		System.Action<string> log = Host.Log;
		Host.Log = line => logged += line + "\n";
		System.Func<string, string> rewrite = Host.RewriteUrl;
		Host.RewriteUrl = url => "http://127.0.0.1:9/";
		Storage.SetLocale("fr_fr");
		Storage.SetLocale("pl_pl");
		GoogleAnalytics.gtRide_track_page("home");
		Host.Log = log;
		Host.RewriteUrl = rewrite;
		Assert.Equal("GA page hit UA-GLOBAL-PLACEHOLDER home\nGA page hit UA-PL-PLACEHOLDER home\n", Regex.Replace(logged, "^(?!GA page hit).*\\n", "", RegexOptions.Multiline));
	}

	[Fact]
	public void ParserFillsThePlayerFromTheServersReply() {
		Storage.player = new Player();
		Parser.parseAndUpdatePlayer(JSON.Parse("{\"player\":{\"vorname\":\"Anna\",\"playerName\":\"Anna Berger\",\"fbid\":\"101\",\"market\":\"fr_fr\",\"tandc\":\"1\",\"newsletter\":0,\"trp\":900,\"wcp\":100,\"intrank\":7,\"rank\":2}}"));
		Player p = Storage.player;
		Assert.Equal(new object[] { "Anna", "Anna Berger", "101", "fr_fr", "fr_fr", true, false, 900, 100, 7, 2 },
			new object[] { p.vorname, p.playerName, p.facebookID, p.country, p.lang, p.isRegistered, p.wantsNewsletter, p.publishedTracksScore, p.wonChallengesScore, p.rankInternational, p.rankNational });
	}

	// Only a strictly lower race time than the challenger's wins; an equal time loses.
	[Theory]
	[InlineData(44.999f, true)]
	[InlineData(45f, false)]
	[InlineData(45.5f, false)]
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
