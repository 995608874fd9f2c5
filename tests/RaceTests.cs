// Jobs 9-12 from the start (track gallery, preview, race, registration after the race) and the rules they rest on.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.RegularExpressions;
using SimpleJSON;
using UnityEngine;
using Xunit;
using static Play;

public class RaceTests {
	const string NoMail = "101;Anna;Berger;";
	// Home: Race (1); the first track of the gallery; its preview.
	const string Preview = "waits 6\nclick 550 700\nwaits 4\nscreen\nclick 342 200\nwaits 8\nscreen\n";
	// The taps that bring the car back to lane 2 (x 6, right of the middle) whenever the road's curve pushes it out of lanes 1.7 to 2.3, on the
	// demo track from the start line to the finish: "82L" is `wait 82` then `key LeftArrow`.
	const string Taps = "1R R R R R R 420R 86L 86L 139R 122L 311L 240R 256L 141R R R R R R R R R R R R";

	static string Drive() {
		return string.Concat(Taps.Split(' ').Select(t => (t.Length > 1 ? "wait " + t.Substring(0, t.Length - 1) + "\n" : "") + "key " + (t.EndsWith("L") ? "LeftArrow" : "RightArrow") + "\n"));
	}

	// Popular tracks with their pictures; the preview shows name, races and best time; next (912) and previous (911); the ranking (373).
	[Fact]
	public void TheGalleryOpensAPreviewThatStepsToTheNextAndPreviousTrackAndShowsItsRanking() {
		using (Server server = new Server()) {
			MarcsTracks(server, "Col de Marc", "Pic de Marc");
			string output = Play.Run(server, Preview + "click 733 323\nwaits 8\nscreen\nclick 288 323\nwaits 8\nclick 701 714\nwaits 3\nscreen", "DEVICE_LOCALE", "fr_FR");
			string[] s = Play.Screens(output);
			Assert.Contains("texture http://game-server.example/connect/tracks/1.jpg (257,109 170x185)", s[1]);
			Assert.Contains("GET /connect/tracks/1.jpg -> 200", server.Log);
			Assert.Contains("label \"COL DE MARC\"", s[1]);
			Assert.Contains("label \"PIC DE MARC\"", s[1]);
			Assert.Contains("label \"COL DE MARC\" (340,55", s[2]);
			Assert.Contains("label \"1\" (545,55", s[2]);
			Assert.Contains("label \"00.45.00\" (673,55", s[2]);
			Assert.Contains("label \"PIC DE MARC\" (340,55", s[3]);
			Assert.Contains("label \"0\" (545,55", s[3]);
			Assert.Contains("io loadTrack trackID=2", server.Log);
			Assert.Contains("label \"MARC DUPONT\"", s[4]);
			Assert.Contains("label \"00.45.00\" (609,223", s[4]);
			Assert.Contains("io loadTrackScore start=0 count=100 track=1", server.Log);
		}
	}

	// Logged in without own tracks: my tracks show the "no tracks" panel, whose button opens Create.
	[Fact]
	public void MyTracksWithoutTracksOfferToCreateOne() {
		using (Server server = new Server()) {
			string[] s = Play.Screens(Play.Run(server, "waits 6\nclick 550 700\nwaits 4\nclick 670 714\nwaits 3\nclick 496 445\nwaits 5\nscreen\nclick 523 471\nwaits 4\nscreen",
				"DEVICE_LOCALE", "fr_FR", "FB_USER", Anna));
			Assert.Contains("io loadTrackListByUser start=0 count=100 fbid=101", server.Log);
			Assert.Contains("label \"YOU HAVEN'T CREATED ANY TRACKS YET\"", s[1]);
			// The panel is centred with the headline's measured height, from its first draw on.
			Assert.Contains("label \"CRÉER DES CIRCUITS\" (442,424 ", s[1]);
			Assert.Contains("label \"HOLD YOUR DEVICE LIKE THIS\"", s[2]);
		}
	}

	// Race: pause and continue, steer to the finish; not logged in, then logged in but not registered (sweepstake in fr_fr): the form.
	// An emptied field and the unticked boxes are marked and nothing is sent; filled in, saveTCandN, then saveScore and the rank; race again.
	[Fact]
	public void ARaceEndsWithPointsSavedAfterTheRegistrationAndTheRankFromTheServer() {
		using (Server server = new Server()) {
			MarcsTracks(server, "Col de Marc", "Pic de Marc");
			string output = Play.Run(server, Preview + "click 511 714\nwaits 12\nclick 288 54\nwaits 1\nscreen\nclick 574 740\n" + Drive() + "waits 2\nscreen\n"
				+ "click 496 445\nwaits 5\nclick 574 714\nwait 3\nscreen\nclick 393 335\ntype anna@example.org\nwait 1\nclick 307 433\nclick 307 506\nwait 3\n"
				+ "click 574 714\nwaits 5\nscreen\nclick 511 567\nwaits 12\nscreen", "DEVICE_LOCALE", "fr_FR", "FB_USER", NoMail);
			string[] s = Play.Screens(output);
			Assert.Contains("label \"RACE PAUSED\"", s[3]);
			Assert.Contains("button \"CONTINUE\"", s[3]);
			Assert.Contains("label \"PLEASE LOGIN WITH FACEBOOK\"", s[4]);
			Assert.Contains("texture 1x1_white (276,292 222x62) depth 0 tint 1,0,0,0.2", s[5]);
			Assert.Contains("texture 1x1_white (276,402 62x62) depth 0 tint 1,0,0,0.2", s[5]);
			Assert.Contains("texture 1x1_white (276,475 62x62) depth 0 tint 1,0,0,0.2", s[5]);
			Assert.Contains("texture 1x1_white (276,219 222x62) depth 0 tint 0,0,0,0.5", s[5]);
			Assert.Contains("textfield \"Anna\"", s[5]);
			Match score = Regex.Match(server.Log, "io saveScore fbid=101 accesstoken=standin;" + NoMail + " score=(\\d+) trackID=1 timems=(\\d+) ");
			Assert.Matches("io saveTCandN market=fr_fr fbid=101 .* user_first_name=Anna user_last_name=Berger user_email=anna@example.org tandc=1 newsletter=0 =>", server.Log);
			Assert.Single(Regex.Matches(server.Log, "io saveTCandN"));
			Assert.True(server.Log.IndexOf("io saveTCandN") < server.Log.IndexOf("io saveScore fbid=101"));
			int points = int.Parse(score.Groups[1].Value), ms = int.Parse(score.Groups[2].Value);
			Assert.True(points > 0 && points % 111 == 0);
			Assert.Contains("label \"YOUR RANK ON THIS TRACK\"", s[6]);
			Assert.Contains("label \"2\" (257,72", s[6]);
			Assert.Contains("label \"YOUR TIME: " + Utils.formatMS(ms) + "\"", s[6]);
			Assert.Contains("button \"PAUSE\"", s[7]);
			Assert.Contains("label \"YOUR TIME\"", s[7]);
		}
	}

	// Steered hard right: the lane goes to its limit (4 lanes, x 12), past the guard rail (10.5), which holds the car at 3.5 (16 km/h).
	[Fact]
	public void ACarSteeredIntoTheGuardRailCrawls() {
		using (Server server = new Server()) {
			MarcsTracks(server, "Col de Marc", "Pic de Marc");
			string screen = Play.LastScreen(Play.Run(server, Preview + "click 511 714\nwaits 12\nkeydown RightArrow\nwaits 2\nkeyup RightArrow\nwaits 46\nscreen"));
			Assert.Matches("label \"16\\.\\d KM/H\"", screen);
		}
	}

	// Points: the track's complexity times its length per second of race time, floored, in units of 111.
	[Fact]
	public void PointsAreComplexityTimesLengthPerSecondInUnitsOf111() {
		PathCreator path = new GameObject("PathCreator").AddComponent<PathCreator>();
		typeof(PathCreator).GetField("pathComplexity", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(path, 2.5f);
		typeof(PathCreator).GetField("mForward_railcat", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(path, new[] { Vector3.zero, new Vector3(0f, 0f, 100f), new Vector3(0f, 0f, 300f) });
		Assert.Equal(7 * 111, PathCreator.CalcPoints(100f));
		Assert.Equal(0, PathCreator.CalcPoints(800f));
		UnityEngine.Object.DestroyImmediate(path.gameObject);
	}
}
