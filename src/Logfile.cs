/*
 * Log ignores its message; DumpLog prints every line of a reader to the console.
 */
using System;
using System.IO;

internal class Logfile {

	public static void Log(string logMessage) {
	}

	public static void DumpLog(StreamReader r) {
		string line;
		while ((line = r.ReadLine()) != null) {
			Console.WriteLine(line);
		}
	}
}
