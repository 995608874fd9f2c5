// Job 14 from the start in setup Real (a Kinect hand over OSC creates a track) and the rules it rests on.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

public class FairTests {
	// The start in setup Real, fed step by step while the test sends OSC to the game's port 9017 as a tracker and a second station would,
	// and listens where the Arduino lamps are (port 9001).
	sealed class Fair : Session {
		readonly UdpClient lamps = new UdpClient(new IPEndPoint(IPAddress.Loopback, 9001));

		public Fair(Server server) : base(server, "SETUP", "Real", "OSC_HOST", "127.0.0.1", "DEVICE_LOCALE", "fr_FR") { Do("wait 1"); }

		public void Send(string address, params object[] args) { Play.Osc(address, args); }

		public void Hand(float x, float y, float z) { Send("kinectHand", x, y, z); }

		// The lamp commands ("/arduino" with one string) that arrived since the last call.
		public string Lamps() {
			Thread.Sleep(30);
			string seen = "";
			IPEndPoint from = null;
			while (lamps.Available > 0) {
				byte[] m = lamps.Receive(ref from);
				seen += Encoding.ASCII.GetString(m, 16, Array.IndexOf(m, (byte)0, 16) - 16);
			}
			return seen;
		}

		public override void Dispose() {
			base.Dispose();
			lamps.Dispose();
		}
	}

	// Boot with the hand away, then a second station's click opens Create (2), which idles at step 1.
	static Fair OpenCreate(Server server) {
		Fair fair = new Fair(server);
		fair.Hand(0f, 0f, 0.3f);
		fair.Do("waits 6");
		fair.Send("RemoteBtnClick", 2);
		Assert.Contains("label \"STEP 1\"", fair.Do("waits 3\nscreen"));
		return fair;
	}

	[Fact]
	public void AHandDrawsATrackThatIsSavedWithItsKinectPointsAndTestDriven() {
		using (Server server = new Server())
		using (Fair fair = OpenCreate(server)) {
			// In the area over the countdown field: step 2, then the countdown with its lamps.
			fair.Hand(0f, 0.15f, -0.3f);
			Assert.Contains("label \"CREATE IN", fair.Do("waits 1.5\nscreen"));
			string log = fair.Do("waits 2.5");
			Assert.Equal("redup;white;redup;redup;", fair.Lamps());
			// Ten seconds of a hand drawing a loop, then the road from its points.
			for (int i = 0; i < 22; i++) {
				float t = i * 0.5f;
				fair.Hand(0.45f * MathF.Sin(t * 0.6f), 0.1f + 0.25f * MathF.Sin(t * 1.2f), -0.3f - 0.1f * MathF.Sin(t * 0.9f));
				log += fair.Do("waits 0.5");
			}
			log += fair.Do("waits 1\nscreen");
			Assert.Contains("timer>maxRecordingTime", log);
			Assert.Contains("VCreate.onTrackSaved.newTrackID1", log);
			Assert.Contains("label \"YOUR TRACK IS READY\"", Play.LastScreen(log));
			Assert.Matches(@"io saveTrack fbid=-1 name=Kinect Track desc=numLines: 0 attiSList= kinectRawSList=\(0, [0-9.]+, -[0-9.]+\);\(", server.Log);
			// The test drive (23): a tab on the wheel's left leaves it running, one on both sides skips it; the score goes to the new track.
			fair.Send("RemoteBtnClick", 23);
			log += fair.Do("waits 12\nwheel left\nwaits 3\nscreen");
			Assert.Contains("label \"YOUR TRACK.\"", Play.LastScreen(log));
			log += fair.Do("wheel both\nwaits 3");
			Assert.Matches("io saveScore fbid=-1 accesstoken= score=\\d+ trackID=1 ", server.Log);
			Assert.DoesNotContain("Exception", log);
		}
	}

	// 15 fixed steps in a row inside (z < 0) enter the area, 15 outside leave it; shorter dips do neither, right after a leave too.
	[Fact]
	public void TheAreaIsEnteredAndLeftOnlyAfterFifteenStepsInARow() {
		using (Server server = new Server())
		using (Fair fair = OpenCreate(server)) {
			for (int i = 0; i < 2; i++) {
				fair.Hand(0f, 0f, -0.3f);
				fair.Do("wait 8");
				fair.Hand(0f, 0f, 0.3f);
				fair.Do("wait 8");
			}
			Assert.Equal("", fair.Lamps());
			fair.Hand(0f, 0f, -0.3f);
			Assert.Contains("label \"STEP 2\"", fair.Do("wait 25\nscreen"));
			// Two dips out, 16 steps together, with steps inside between them: still inside.
			for (int i = 0; i < 2; i++) {
				fair.Hand(0f, 0f, 0.3f);
				fair.Do("wait 8");
				fair.Hand(0f, 0f, -0.3f);
				fair.Do("wait 8");
			}
			Assert.Equal("redup;", fair.Lamps());
			fair.Hand(0f, 0f, 0.3f);
			fair.Do("wait 25");
			Assert.Equal("whiteup;", fair.Lamps());
			// Back in at the step that leaves (z 0.2 is out from the third step on), for 8 steps only: not entered again.
			fair.Hand(0f, 0f, -0.3f);
			fair.Do("wait 25");
			fair.Hand(0f, 0f, 0.2f);
			fair.Do("wait 16");
			fair.Hand(0f, 0f, -0.3f);
			fair.Do("wait 8");
			Assert.Equal("redup;whiteup;", fair.Lamps());
		}
	}

	// Leaving during the countdown stops it (lamp red) and goes back to idle instead of recording.
	[Fact]
	public void LeavingDuringTheCountdownGoesBackToIdle() {
		using (Server server = new Server())
		using (Fair fair = OpenCreate(server)) {
			fair.Hand(0f, 0.15f, -0.3f);
			Assert.Contains("label \"CREATE IN", fair.Do("waits 1.5\nscreen"));
			fair.Hand(0f, 0.15f, 0.3f);
			string screen = fair.Do("waits 4\nscreen");
			Assert.EndsWith("whiteup;red;", fair.Lamps());
			Assert.Contains("label \"STEP 1\"", screen);
			Assert.DoesNotContain("CREATE YOUR TRACK NOW", screen);
		}
	}

	// A click goes out to the stations and acts when it comes back in; so does VCreate's command, as "CreateCommand".
	[Fact]
	public void ClicksAndCreateCommandsActWhenTheyComeBackOverOsc() {
		using (Server server = new Server())
		using (Fair fair = OpenCreate(server)) {
			// Save track (24) sends CreateCommand 4, which opens the publish step: the step 1 head goes.
			string output = fair.Do("click 702 714\nwaits 2\nscreen");
			Assert.Contains("VCreate.onNaviClick.24", output);
			Assert.DoesNotContain("label \"STEP 1\"", Play.LastScreen(output));
			fair.Send("CreateCommand", "7", "Anna");
			string publish = fair.Do("waits 3\nscreen");
			Assert.Contains("setPublishTrackDialogFieldValRemote.Anna", publish);
			// The publish dialog: its head, the name field filled in by the command, and its buttons.
			Assert.Contains("label \"PUBLIEZ VOTRE CIRCUIT\"", publish);
			Assert.Contains("textfield \"Anna\"", publish);
			Assert.Contains("button \"PUBLIER\"", publish);
			fair.Send("RemoteBtnClick", 25);
			string back = fair.Do("waits 2\nscreen");
			Assert.Contains("label \"STEP 1\"", back);
			Assert.DoesNotContain("textfield", back);
		}
	}
}
