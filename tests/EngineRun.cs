using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

// A fresh engine in this process, its printed lines kept; for the public calls no scene makes.
public sealed class EngineRun : IDisposable {
	public readonly List<string> lines = new List<string>();

	public EngineRun () {
		Engine.Reset();
		Engine.output = lines.Add;
		Application.persistentDataPath = PlayerRun.NewDataFolder();
		Application.isEditor = false;
		Application.offline = false;
	}

	public string Output {
		get { return string.Join("\n", lines); }
	}

	// Runs frames, waiting on real time too, until the condition holds.
	public void Until (Func<bool> done, int frames = 2000) {
		for (int i = 0; i < frames && !done(); i++) {
			Engine.Frame();
			Thread.Sleep(5);
		}
		Xunit.Assert.True(done(), "timed out:\n" + Output);
	}

	public void Frames (int count) {
		for (int i = 0; i < count; i++) {
			Engine.Frame();
		}
	}

	public void Dispose () {
		Engine.output = Console.WriteLine;
		Application.isEditor = false;
		Application.offline = false;
	}
}

// The local server that stands in for the app's website: serves a folder on 127.0.0.1:80.
public sealed class LocalServer : IDisposable {
	public readonly string root = PlayerRun.NewDataFolder();
	private readonly Process server;

	public LocalServer () {
		server = Process.Start(new ProcessStartInfo("python3", "-m http.server 80 --bind 127.0.0.1 --directory \"" + root + "\"") {
			RedirectStandardError = true,
			RedirectStandardOutput = true,
		});
		server.ErrorDataReceived += (s, e) => { };
		server.BeginErrorReadLine();
		for (int i = 0; i < 100; i++) {
			try {
				using (new TcpClient("127.0.0.1", 80)) {
					return;
				}
			} catch (SocketException) {
				Thread.Sleep(50);
			}
		}
		throw new Exception("the local server did not start");
	}

	public void Put (string path, string content) {
		string file = Path.Combine(root, path);
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		File.WriteAllText(file, content);
	}

	public void Dispose () {
		server.Kill();
		server.WaitForExit();
	}
}
