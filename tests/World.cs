// Test helpers: a fresh scene from the host's SceneBuilder with its own data folder, the frame
// pump, and the studio-server files served over HTTP on a free loopback port.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class World
{
	/// <summary>
	/// Destroys the last scene, points PlayerPrefs at the given folder (a new temporary one when
	/// null), seeds Random, builds the scene and plays its first frames (Start, the first map).
	/// </summary>
	public static Scene Start(string dataDir = null, int seed = 1)
	{
		Stop();
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataDir ?? NewDataDir());
		UnityEngine.Random.InitState(seed);
		Scene scene = SceneBuilder.Build();
		Frames(5);
		return scene;
	}

	public static string DataDir { get { return Environment.GetEnvironmentVariable("GAME_DATA_PATH"); } }

	public static string NewDataDir()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	public static void Stop()
	{
		foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
			if (go.transform.parent == null)
				UnityEngine.Object.Destroy(go);
		Application.RunFrame(0f);
	}

	public static void Frames(int count, float dt = 0.02f)
	{
		for (int i = 0; i < count; i++)
			Application.RunFrame(dt);
	}

	/// <summary>
	/// Lets game time pass in frames of 0.1 s.
	/// </summary>
	public static void Wait(float seconds)
	{
		Frames(Mathf.RoundToInt(seconds / 0.1f), 0.1f);
	}

	/// <summary>
	/// Plays frames (with a little real time) until the condition holds, for downloads.
	/// </summary>
	public static bool Until(Func<bool> condition, float seconds = 10f)
	{
		DateTime end = DateTime.Now.AddSeconds(seconds);
		while (!condition())
		{
			if (DateTime.Now > end) return false;
			Application.RunFrame(0.02f);
			Thread.Sleep(5);
		}
		return true;
	}
}

/// <summary>
/// Serves a folder (default stubs/server) on 127.0.0.1 at a free port and points GAME_SERVER_URL at it.
/// </summary>
public sealed class FileServer : IDisposable
{
	readonly HttpListener listener = new HttpListener();
	public readonly string Folder;
	public readonly string Url;

	public FileServer(string folder = null)
	{
		Folder = folder ?? Path.Combine(RepoRoot(), "stubs", "server");
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Url = "http://127.0.0.1:" + port + "/";
		listener.Prefixes.Add(Url);
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", Url);
	}

	void Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try { context = listener.GetContext(); } catch { return; }
			try
			{
				string path = Path.Combine(Folder, Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/'));
				if (File.Exists(path))
				{
					byte[] body = File.ReadAllBytes(path);
					context.Response.OutputStream.Write(body, 0, body.Length);
				}
				else
				{
					context.Response.StatusCode = 404;
				}
				context.Response.Close();
			}
			catch (Exception) { } // the server was stopped while answering
		}
	}

	public static string RepoRoot([System.Runtime.CompilerServices.CallerFilePath] string thisFile = "")
	{
		return Path.GetDirectoryName(Path.GetDirectoryName(thisFile));
	}

	public void Dispose()
	{
		listener.Stop();
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
	}
}
