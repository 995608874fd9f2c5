// Runs the start program with a script of typed commands, as a user runs it, against a fresh game server stand-in.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using SimpleJSON;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Server : IDisposable {
	public readonly string Url;
	readonly Process process;
	readonly StringBuilder log = new StringBuilder();

	public Server() {
		int port = Play.FreePort();
		Url = "http://127.0.0.1:" + port;
		process = Play.Start("GameServer.dll", "--port " + port);
		string first = process.StandardOutput.ReadLine();
		Assert.StartsWith("GameServer stand-in", first);
		new System.Threading.Thread(() => { string line; while ((line = process.StandardOutput.ReadLine()) != null) lock (log) log.AppendLine(line); }) { IsBackground = true }.Start();
	}

	// What the server logged so far, one request a line.
	public string Log { get { System.Threading.Thread.Sleep(100); lock (log) return log.ToString(); } }

	// A command as IOc sends it (form field c = IOc.doStuff(json)), with an uploaded file if given; returns the reply.
	public string Post(string json, byte[] file = null) {
		MultipartFormDataContent form = new MultipartFormDataContent();
		form.Add(new StringContent(IOc.doStuff(json)), "c");
		if (file != null) form.Add(new ByteArrayContent(file), "fileUpload", "screenShot.png");
		using (HttpClient http = new HttpClient()) return http.PostAsync(Url + "/connect/io.php", form).Result.Content.ReadAsStringAsync().Result;
	}

	public void Dispose() { process.Kill(); process.WaitForExit(); }
}

// The start kept running and fed step by step; a `send` to no object marks the end of each step's output.
public class Session : IDisposable {
	readonly Process p;
	int mark;

	public Session(Server server, params string[] env) { p = Play.Start("Start.dll", "", Play.Env(server, env)); }

	// Runs the start's commands and returns what they printed.
	public string Do(string commands) {
		string end = "send: no object MARK" + ++mark;
		p.StandardInput.Write(commands + "\nsend MARK" + mark + " x\n");
		p.StandardInput.Flush();
		StringBuilder output = new StringBuilder();
		string line;
		while ((line = p.StandardOutput.ReadLine()) != null && line != end) output.AppendLine(line);
		return output.ToString();
	}

	public virtual void Dispose() {
		p.StandardInput.Write("quit\n");
		p.StandardInput.Close();
		p.StandardOutput.ReadToEnd();
		p.WaitForExit();
	}
}

public static class Play {
	public const string Anna = "101;Anna;Berger;anna@example.org", Marc = "202;Marc;Dupont;marc@example.org";

	// Marc (market at_de) publishes the demo track's recording under each name (tracks 1, 2, ...), drives track 1 in 45.000 and gives it
	// his picture.
	public static void MarcsTracks(Server server, params string[] names) {
		string atti = JSON.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources/demo/track152-json.txt")))["trackData"]["atti"];
		server.Post("{\"cmd\":\"savePlayerByToken\",\"market\":\"at_de\",\"accesstoken\":\"standin;" + Marc + "\"}");
		foreach (string name in names)
			server.Post("{\"cmd\":\"saveTrack\",\"fbid\":\"202\",\"name\":\"" + name + "\",\"desc\":\"numLines: 0\",\"attiSList\":\"" + atti + "\",\"kinectRawSList\":\"\"}");
		server.Post("{\"cmd\":\"saveScore\",\"fbid\":\"202\",\"accesstoken\":\"standin;" + Marc + "\",\"score\":\"812\",\"trackID\":\"1\",\"timems\":\"45000\",\"uni\":\"5\"}");
		using (HttpClient http = new HttpClient())
			server.Post("{\"cmd\":\"saveTrackImage\",\"trackID\":\"1\",\"ck\":\"0\"}", http.GetByteArrayAsync(server.Url + "/202/picture").Result);
	}

	// One OSC 1.0 message to the game's port 9017, as a tracker or a second station sends it: address, type tags, big-endian
	// int32/float32 and padded strings; then time for the receive thread.
	public static void Osc(string address, params object[] args) {
		List<byte> b = new List<byte>(Pad(address));
		string tags = ",";
		List<byte> data = new List<byte>();
		foreach (object a in args) {
			tags += a is int ? "i" : a is float ? "f" : "s";
			byte[] word = a is int ? BitConverter.GetBytes((int)a) : a is float ? BitConverter.GetBytes((float)a) : Pad((string)a);
			if (!(a is string)) Array.Reverse(word);
			data.AddRange(word);
		}
		b.AddRange(Pad(tags));
		b.AddRange(data);
		using (UdpClient osc = new UdpClient()) osc.Send(b.ToArray(), b.Count, "127.0.0.1", 9017);
		System.Threading.Thread.Sleep(30);
	}

	static byte[] Pad(string s) {
		byte[] padded = new byte[(s.Length / 4 + 1) * 4];
		Encoding.ASCII.GetBytes(s).CopyTo(padded, 0);
		return padded;
	}

	// A loopback port that nothing listens on now.
	internal static int FreePort() {
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	// The env pairs with the server's address and a fresh data folder added.
	internal static string[] Env(Server server, string[] env) {
		string[] all = new string[env.Length + 4];
		env.CopyTo(all, 0);
		all[env.Length] = "GAME_SERVER"; all[env.Length + 1] = server.Url;
		all[env.Length + 2] = "DATA_DIR"; all[env.Length + 3] = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		return all;
	}

	internal static Process Start(string dll, string args, params string[] env) {
		ProcessStartInfo p = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, dll) + " " + args) {
			RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false
		};
		for (int i = 0; i + 1 < env.Length; i += 2) p.Environment[env[i]] = env[i + 1];
		return Process.Start(p);
	}

	// The script's lines go to the start's standard input; returns all it printed (log and screens).
	// env: NAME, value pairs (DEVICE_LOCALE, FB_USER, SETUP, START, ...).
	public static string Run(Server server, string script, params string[] env) {
		Process p = Start("Start.dll", "", Env(server, env));
		p.StandardInput.Write(script.Replace("\r", "") + "\nquit\n");
		p.StandardInput.Close();
		string output = p.StandardOutput.ReadToEnd();
		p.WaitForExit();
		return output;
	}

	// The output cut at each `--- screen ---`: [1] is the first screen.
	public static string[] Screens(string output) { return output.Split("--- screen ---"); }

	// The text between the last `--- screen ---` and its `--- end ---`.
	public static string LastScreen(string output) {
		int i = output.LastIndexOf("--- screen ---");
		Assert.True(i >= 0, "no screen in the output:\n" + output);
		int end = output.IndexOf("--- end ---", i);
		return output.Substring(i, end - i);
	}
}
