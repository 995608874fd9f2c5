using Xunit;

public class BootTests {
	[Fact]
	public void BootsToHomeWithTheDeviceLocalesTexts() {
		using (Server server = new Server()) {
			string output = Play.Run(server, "waits 6\nscreen", "DEVICE_LOCALE", "fr_FR");
			string screen = Play.LastScreen(output);
			Assert.Contains("fr_fr.json", server.Log);
			Assert.Contains("fr_fr.ss.json", server.Log);
			Assert.Contains("button \"COURIR DES CIRCUITS\"", screen);
		}
	}
}
