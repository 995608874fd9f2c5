// Runs the start program with a script of typed commands, as a user runs it, against a fresh game server stand-in.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Server : IDisposable {
	public readonly string Url;
	readonly Process process;
	readonly StringBuilder log = new StringBuilder();

	public Server() {
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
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

public static class Play {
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
		string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		string[] all = new string[env.Length + 4];
		env.CopyTo(all, 0);
		all[env.Length] = "GAME_SERVER"; all[env.Length + 1] = server.Url;
		all[env.Length + 2] = "DATA_DIR"; all[env.Length + 3] = data;
		Process p = Start("Start.dll", "", all);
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
