// The start: plays Unity's part. Settings from the environment or arguments, the scene, then the frame loop driven by typed commands.
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

public static class Program {

	public static void Main(string[] args) {
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Configure(args);
		Scene.Build(Parse<MainControl.Setup>(Setting(args, "SETUP", "Mobile")), Parse<MainControl.StartEvent>(Setting(args, "START", "Home")));
		Run(Console.In, Console.Out);
	}

	/// <summary>
	/// `--name value` wins over the environment variable NAME (dashes and case do not matter: --game-server, --GAME_SERVER).
	/// </summary>
	public static string Setting(string[] args, string name, string fallback) {
		for (int i = 0; i + 1 < args.Length; i++) {
			if (args[i].StartsWith("--") && string.Equals(args[i].Substring(2).Replace('-', '_'), name, StringComparison.OrdinalIgnoreCase)) return args[i + 1];
		}
		string env = Environment.GetEnvironmentVariable(name);
		return string.IsNullOrEmpty(env) ? fallback : env;
	}

	static T Parse<T>(string s) where T : struct { return (T)Enum.Parse(typeof(T), s, true); }

	/// <summary>
	/// Points every http(s) host at the game server stand-in and hands the other settings to the engine, the Facebook stand-in and Settings.
	/// </summary>
	public static void Configure(string[] args) {
		string server = Setting(args, "GAME_SERVER", "http://127.0.0.1:5080").TrimEnd('/');
		Host.RewriteUrl = url => Regex.Replace(url, "^https?://[^/?#]*", server, RegexOptions.IgnoreCase);
		Host.DeviceLocale = Setting(args, "DEVICE_LOCALE", Host.DeviceLocale);
		Host.AbsoluteURL = Setting(args, "PAGE_URL", Host.AbsoluteURL);
		Host.DataPath = Setting(args, "DATA_DIR", Host.DataPath);
		Directory.CreateDirectory(Host.DataPath);
		Prime31.FacebookStandIn.User = Setting(args, "FB_USER", null);
		Settings.oscHost = Setting(args, "OSC_HOST", "127.0.0.1");
	}

	/// <summary>
	/// Reads one command per line until `quit` or the end of the input; the log and `screen` go to output.
	/// Time passes only through wait, waits, click and key.
	/// </summary>
	public static void Run(TextReader input, TextWriter output) {
		Host.Log = line => output.WriteLine(line);
		string line;
		while ((line = input.ReadLine()) != null) {
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			string[] w = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			string rest = line.Substring(w[0].Length).Trim();
			try {
				switch (w[0].ToLowerInvariant()) {
				case "quit": return;
				case "click": Host.MouseMove(F(w[1]), F(w[2])); Host.MouseDown(); Host.Step(); Host.MouseUp(); Host.Step(); break;
				case "press": Host.MouseMove(F(w[1]), F(w[2])); Host.MouseDown(); break;
				case "move": Host.MouseMove(F(w[1]), F(w[2])); break;
				case "release": Host.MouseUp(); break;
				case "key": Host.KeyDown(Key(w[1])); Host.Step(); Host.KeyUp(Key(w[1])); Host.Step(); break;
				case "keydown": Host.KeyDown(Key(w[1])); break;
				case "keyup": Host.KeyUp(Key(w[1])); break;
				case "tilt": Host.Acceleration = V(w); break;
				case "gyro": Host.GyroAttitude = new Quaternion(F(w[1]), F(w[2]), F(w[3]), F(w[4])); break;
				case "gravity": Host.GyroGravity = V(w); break;
				case "rate": Host.GyroRotationRate = V(w); break;
				case "wheel": Action tab = w[1] == "left" ? NaviControl.OnWheelLeftTabEvent : w[1] == "right" ? NaviControl.OnWheelRightTabEvent : NaviControl.OnWheelDoubleTabEvent; if (tab != null) tab(); break;
				case "type": Host.TypeText(rest.Replace("\\b", "\b").Replace("\\n", "\n")); break;
				case "send": Send(line.Split(new char[] { ' ', '\t' }, 4, StringSplitOptions.RemoveEmptyEntries)); break;
				case "wait": Host.Run(int.Parse(w[1])); break;
				case "waits": Host.RunSeconds(F(w[1])); break;
				case "screen": output.WriteLine("--- screen ---"); output.Write(Host.ScreenText()); output.WriteLine("--- end ---"); break;
				default: output.WriteLine("Unknown command: " + line); break;
				}
			} catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException) {
				output.WriteLine("Bad command: " + line);
			}
		}
	}

	// The web page's calls into the game: GameObject.Find(name).SendMessage(method[, arg]).
	static void Send(string[] w) {
		GameObject go = GameObject.Find(w[1]);
		if (go == null) Host.Log("send: no object " + w[1]);
		else if (w.Length < 4) go.SendMessage(w[2]);
		else go.SendMessage(w[2], w[3].Trim());
	}

	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static Vector3 V(string[] w) { return new Vector3(F(w[1]), F(w[2]), F(w[3])); }

	// Key names as KeyCode spells them, any case; a single digit is its AlphaN key.
	static KeyCode Key(string s) { return (KeyCode)Enum.Parse(typeof(KeyCode), s.Length == 1 && char.IsDigit(s[0]) ? "Alpha" + s : s, true); }
}
