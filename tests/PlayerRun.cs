using System;
using System.Diagnostics;
using System.IO;

// Runs the player as a person would: a fresh process, typed commands, its printed output.
public static class PlayerRun {
	public static string NewDataFolder () {
		string dir = Path.Combine(Path.GetTempPath(), "player-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	public static string Run (string commands, string args = "", string data = null) {
		ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Player.dll") + "\" " + args + " --data \"" + (data ?? NewDataFolder()) + "\"") {
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			WorkingDirectory = AppContext.BaseDirectory,
		};
		using (Process p = Process.Start(info)) {
			p.StandardInput.Write(commands.Replace("; ", "\n") + "\n");
			p.StandardInput.Close();
			string output = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			return output;
		}
	}

	// What each run of the given command printed, in order.
	public static string[] Each (this string output, string command) {
		System.Collections.Generic.List<string> found = new System.Collections.Generic.List<string>();
		foreach (string part in ("\n" + output).Split("\n> ")) {
			if (part == command || part.StartsWith(command + "\n", StringComparison.Ordinal)) {
				found.Add(part);
			}
		}
		return found.ToArray();
	}

	// What the last run of the given command printed, up to the next command.
	public static string After (this string output, string command) {
		int at = output.LastIndexOf("> " + command + "\n", StringComparison.Ordinal);
		if (at < 0) {
			return "";
		}
		int end = output.IndexOf("\n> ", at + 2, StringComparison.Ordinal);
		return end < 0 ? output.Substring(at) : output.Substring(at, end - at);
	}
}
