// Job 13 from the start (create a track on the phone: record the gyro, build the road, test drive, save, upload) and the rules it rests on.
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static Play;

public class CreateTests {
	// The phone's attitude in the three phases of the recording: level, turned 20° right, turned 20° left and 5° up.
	static readonly Quaternion Level = new Quaternion(-0.5f, -0.5f, 0.5f, 0.5f), Right = new Quaternion(-0.5792f, -0.4056f, 0.4056f, 0.5792f),
		LeftUp = new Quaternion(-0.4305f, -0.5610f, 0.5964f, 0.3799f);

	// Home: Create (2); the phone held level, CREATE (22): 3 s countdown, then 10 s recording while the phone turns; the road is built.
	const string Record = "waits 6\nclick 468 714\nwaits 3\ngyro -0.5 -0.5 0.5 0.5\ntilt 0 -1 0\ngravity 0 -1 0\nclick 447 714\nwaits 6\n"
		+ "gyro -0.5792 -0.4056 0.4056 0.5792\ntilt 0.34 -0.94 0\ngravity 0.34 -0.94 0\nrate 0 0.3 0\nwaits 3\n"
		+ "gyro -0.4305 -0.5610 0.5964 0.3799\ntilt -0.34 -0.93 0.09\ngravity -0.34 -0.93 0.09\nrate 0 -0.3 0.05\nwaits 2\n"
		+ "gyro -0.5 -0.5 0.5 0.5\ntilt 0 -1 0\ngravity 0 -1 0\nrate 0 0 0\nwaits 5\nscreen\n";
	// RACE THIS TRACK (23) and the test drive to the finish, brought back right of the middle by taps on the arrows whenever the curve pushes the
	// car off (R, L; numbers wait frames).
	static readonly string TestDrive = "click 574 714\n" + string.Concat(("200 R R R R R R 933 L 85 R 8 L 965 L L 6 R R R R R R").Split(' ').Select(t => t == "R" ? "key RightArrow\n" : t == "L" ? "key LeftArrow\n" : "wait " + t + "\n")) + "waits 10\nscreen\n";

	// GyroControl's pose: its parent turned (90,90,0) times the phone's attitude times the fix (0,0,1,0), the world rotation the road follows.
	static Quaternion Pose(Quaternion phone) { return Quaternion.Euler(90f, 90f, 0f) * phone * new Quaternion(0f, 0f, 1f, 0f); }

	static string Phase(Quaternion sample, Quaternion phone, string name) { return Quaternion.Angle(sample, Pose(phone)) < 2f ? name : null; }

	// Logged out, SAVE TRACK asks for the login first; logged in and registered through the sweepstake's form, the recording is saved with
	// its score and screenshot, listed under my tracks and loaded back: 300 samples, one a frame for 10 s, each the phone's pose in that frame.
	[Fact]
	public void ARecordedTrackIsBuiltSavedWithItsPictureAndListedUnderMyTracks() {
		using (Server server = new Server()) {
			string output = Play.Run(server, Record + TestDrive + "click 701 714\nwaits 2\nscreen\nclick 500 439\nwaits 3\nscreen\nclick 307 433\nwait 3\nclick 307 506\nwait 3\n"
				+ "click 574 714\nwaits 5\nscreen\nclick 701 714\nwaits 5\nscreen\nclick 342 200\nwaits 5\nscreen", "DEVICE_LOCALE", "fr_FR", "FB_USER", Anna);
			string[] s = Play.Screens(output);
			Assert.Contains("label \"YOUR TRACK IS READY\"", s[1]);
			Assert.Contains("label \"CONGRATULATIONS.\"", s[2]);
			Assert.Contains("label \"LOG-IN WITH FACEBOOK\"", s[3]);
			Assert.Contains("textfield \"Anna\"", s[4]);
			Assert.Contains("io saveTCandN market=fr_fr fbid=101", server.Log);
			Assert.Matches("io saveTrack fbid=101 name=Berger .* => 1\\n", server.Log);
			Assert.Contains("io saveScore fbid=101 accesstoken=standin;" + Anna + " score=", server.Log);
			Assert.Matches("io saveTrackImage trackID=1 ck=\\d+ fileUpload=\\[\\d+ bytes\\] => OK", server.Log);
			Assert.Contains("label \"YOUR TRACK IS NOW PUBLIC\"", s[5]);
			Assert.Contains("io loadTrackListByUser start=0 count=100 fbid=101", server.Log);
			Assert.Contains("texture http://game-server.example/connect/tracks/1.jpg", s[6]);
			Assert.Contains("label \"BERGER\"", s[7]);
			using (HttpClient http = new HttpClient()) {
				byte[] png = http.GetByteArrayAsync(server.Url + "/connect/tracks/1.jpg").Result;
				Assert.Equal(320, png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19]);
				Assert.Equal(214, png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23]);
			}
			Track track = new Track();
			track.setAttiList(Regex.Match(output, "\"atti\":\"([^\"]*)\"").Groups[1].Value);
			// Level until the turn 3 s into the recording, 90 samples turned right (3 s), 60 left and up (2 s), level to the end.
			string phases = string.Concat(track.attiList.Select(q => Phase(q, Level, "L") ?? Phase(q, Right, "R") ?? Phase(q, LeftUp, "U") ?? "?"));
			Assert.Equal(new string('L', 89) + new string('R', 90) + new string('U', 60) + new string('L', 61), phases);
		}
	}

	// P in the create view builds a random track instead of a recording, ready for the test drive; in the drive a single tab on the
	// wheel's left leaves it running, a tab on both sides skips it to the result.
	[Fact]
	public void PBuildsARandomTrackWhoseTestDriveOnlyADoubleWheelTabSkips() {
		using (Server server = new Server()) {
			string[] s = Play.Screens(Play.Run(server, "waits 6\nclick 468 714\nwaits 3\nkey P\nwaits 3\nscreen\nclick 574 714\nwaits 12\nwheel left\nwaits 3\nscreen\n"
				+ "wheel both\nwaits 3\nscreen", "DEVICE_LOCALE", "fr_FR"));
			Assert.Contains("label \"YOUR TRACK IS READY\"", s[1]);
			Assert.Contains("button \"RACE THIS TRACK\"", s[1]);
			Assert.Contains("label \"YOUR TIME\"", s[2]);
			Assert.Contains("label \"CONGRATULATIONS.\"", s[3]);
		}
	}

	// The phone held level for the whole recording builds a straight road: its curve value is nil, so the unsteered test drive keeps to the
	// middle and its speed (pushed off course, it would drift onto the slow-down stripes).
	[Fact]
	public void ALevelRecordingBuildsAStraightRoadThatLeavesAnUnsteeredCarInItsLane() {
		using (Server server = new Server()) {
			string screen = Play.LastScreen(Play.Run(server, "waits 6\nclick 468 714\nwaits 3\ngyro -0.5 -0.5 0.5 0.5\ntilt 0 -1 0\ngravity 0 -1 0\nclick 447 714\nwaits 16\n"
				+ "click 574 714\nwaits 24\nscreen", "DEVICE_LOCALE", "fr_FR"));
			Assert.True(int.Parse(Regex.Match(screen, "label \"(\\d+)\\.\\d KM/H\"").Groups[1].Value) > 150, screen);
		}
	}

	// The saved and loaded sample string: "(x, y, z, w);" per sample as G5 writes it (exponents too); a sample with fewer than four numbers
	// and the text after the last ';' are skipped.
	[Fact]
	public void SavedAttitudeStringsParseBackToTheirSamples() {
		Track track = new Track();
		track.setAttiList("(0.1736, 0, 0.9848, 0);(3.4331E-08, 1.5006E-15, 1, -4.3711E-08);(1, 2, 3);(0, 0, 0, 1)");
		Assert.Equal(2, track.attiList.Count);
		Assert.Equal(0.1736f, track.attiList[0].x);
		Assert.Equal(0.9848f, track.attiList[0].z);
		Assert.Equal(3.4331E-08f, track.attiList[1].x);
		Assert.Equal(-4.3711E-08f, track.attiList[1].w);
	}
}
