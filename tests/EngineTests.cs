// Jobs 15-17 from the start (attract mode, debug engine, engine starts).
using System.Text.RegularExpressions;
using Xunit;

public class EngineTests {
	// The attract mode plays the demo track and its looping animation: titles, camera cuts, the jump to the finish, then the intro again 45 s later.
	[Fact]
	public void TheAttractModeRacesTheDemoTrackAgainAndAgainWithCameraCuts() {
		using (Server server = new Server()) {
			string output = Play.Run(server, "waits 8.7\nscreen\nwaits 45\nscreen", "START", "Demo");
			string[] s = Play.Screens(output);
			Assert.Single(Regex.Matches(output, "Storage.LoadDemoTrack.152\n"));
			Assert.Contains("Parser.ParseTrack: Name: Demo Track ID: 152", output);
			Assert.Contains("texture demo/Messe_trailer_0003_04 starring", s[1]);
			Assert.Contains("texture demo/Messe_trailer_0003_04 starring", s[2]);
			Assert.Equal(4, Regex.Matches(output, "ASetRandomCam").Count);
			Assert.Contains("AShowClip01.0", output);
		}
	}

	// At the fair a second station clicks over OSC (RemoteBtnClick to port 9017): random tracks (62), skip (913: the race ends and the next
	// random track follows), the set track (61).
	[Fact]
	public void RemoteClicksSwitchTheAttractModeToRandomTracksSkipAndBack() {
		using (Server server = new Server())
		using (Session start = new Session(server, "SETUP", "Real", "START", "Demo", "OSC_HOST", "127.0.0.1")) {
			string[] step = new string[4];
			step[0] = start.Do("waits 15");
			int k = 0;
			foreach (int id in new[] { 62, 913, 61 }) {
				Play.Osc("RemoteBtnClick", id);
				step[++k] = start.Do("waits " + (id == 913 ? 12 : 8));
			}
			// Random mode races newly randomized tracks (no list is loaded here), not the demo track again.
			Assert.DoesNotContain("Storage.LoadDemoTrack", step[1] + step[2]);
			Assert.Contains("ASetRandomCam", step[1]);
			Assert.Matches("VPauseMode.onNaviClick.61\n(.*\n)*Storage.LoadDemoTrack.152\n", step[3]);
		}
	}

	// Debug engine: the auto-steered race with debug values on the HUD, the pause menu's quality buttons (the one in use is filled), skip, the outro.
	[Fact]
	public void TheDebugEngineRacesWithDebugValuesPausesForQualityAndEndsWithTheOutro() {
		using (Server server = new Server()) {
			string output = Play.Run(server, "waits 60\nscreen\nclick 574 714\nwaits 3\nscreen\nclick 351 714\nwait 2\nscreen\nclick 574 714\nwaits 2\nclick 447 714\nwaits 15\nscreen",
				"START", "Engine");
			string[] s = Play.Screens(output);
			Assert.Contains("Storage.LoadDemoTrack.152", output);
			Assert.Contains("label \"MOUNTAINVAL\"", s[1]);
			// Auto-steered, the car is still on the road after 60 s (unsteered it sticks at the guard rail).
			Assert.Contains("label \"ROAD\"", s[1]);
			Assert.Matches("label \"DEBUG\\.-?\\d+\\.\\d+\"", s[1]);
			Assert.Contains("button \"SKIP\"", s[1]);
			Assert.Contains("texture 1x1_white (384,659 63x110) depth -10 tint 0,0,0,0.5\nbutton \"Q.MED\"", s[2]);
			Assert.Contains("VDebugEngine.onNaviClick.1111131", output);
			Assert.Contains("texture 1x1_white (320,659 63x110) depth -10 tint 0,0,0,0.5\nbutton \"Q.LOW\"", s[3]);
			Assert.Contains("VDebugEngine.onNaviClick.913", output);
			Assert.Contains("label \"YOUR SCORE\"", s[4]);
			Assert.Matches("label \"\\d+ POINTS\"", s[4]);
			Assert.Contains("button \"RACE AGAIN\"", s[4]);
		}
	}

	// QuickStart previews the demo track 152 that the server holds from the start (its samples build the road, none are made up);
	// Keyvisual the track from the C4D path's hundred children.
	[Fact]
	public void TheEngineStartsPreviewTrack152FromTheServerAndTheC4DPath() {
		using (Server server = new Server()) {
			string output = Play.Run(server, "waits 12", "START", "QuickStart");
			Assert.Contains("io loadTrack trackID=152 fbid=-1 => {\"trackData\":{\"trackID\":152,\"name\":\"Demo Track\"", server.Log);
			Assert.Contains("VEngine.onTrackDataLoaded.Demo Track", output);
			Assert.DoesNotContain("NO TRACKDATA", output);
			output = Play.Run(server, "waits 12", "START", "Keyvisual");
			Assert.Contains("99 : (", output);
			Assert.Contains("VEngine.onOpenComplete", output);
		}
	}
}
