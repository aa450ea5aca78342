/*
 * Tests RemoteConfig against a local HTTP server: the config is fetched, its key=value lines go
 * into PlayerPrefs, a recent download is skipped, and a failed one stores nothing. ConfigServer
 * answers one path and records each request. RunConfig reads the stub's Debug.Log output from the
 * console and runs frames until an expected text appears.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class RemoteConfigTests : SceneTest
{
	// Serves one config file on 127.0.0.1 and notes every path asked for; anything else is 404.
	sealed class ConfigServer : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		public readonly List<string> Requests = new List<string>();
		public readonly string Prefix;

		public ConfigServer(string path, string body)
		{
			// Port 0 lets the system pick a free port, which is read and released for the HTTP
			// listener.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			Prefix = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			listener.Prefixes.Add(Prefix + "/");
			listener.Start();
			// Not awaited, so requests are served while the frames run.
			_ = Serve();

			// Ends with an exception, unobserved, when the listener is closed
			async Task Serve()
			{
				while (true)
				{
					HttpListenerContext context = await listener.GetContextAsync();
					Requests.Add(context.Request.Url.AbsolutePath);
					bool found = context.Request.Url.AbsolutePath == path;
					context.Response.StatusCode = found ? 200 : 404;
					context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(found ? body : string.Empty));
					context.Response.Close();
				}
			}
		}

		public void Dispose()
		{
			listener.Close();
		}
	}

	// Starts a RemoteConfig and runs frames until its log shows the text, for at most 30 s; returns the log
	static string RunConfig(string prefix, string until)
	{
		// The stub's Debug.Log writes to the console, so swapping Console.Out collects the log.
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		GameObject go = Create("RemoteConfig");
		go.AddComponent<RemoteConfig>().ConfigUrlPrefix = prefix;
		go.SetActive(true);
		// 3000 frames with 10 ms sleeps give the download about 30 s.
		for (int i = 0; i < 3000 && !log.ToString().Contains(until); i++)
		{
			Frames(1);
			Thread.Sleep(10);
		}
		Console.SetOut(console);
		return log.ToString();
	}

	[Fact]
	public void RemoteConfig()
	{
		using ConfigServer server = new ConfigServer("/f18/cfg_google.txt", "volume=7\nads=\nnote=a=b");
		PlayerPrefs.DeleteKey("LastDownloadConfig");
		PlayerPrefs.SetString("ads", "on");
		// Values are expected to split at the first equals sign, so note gets a=b, and the empty
		// ads value deletes that key.
		RunConfig(server.Prefix + "/f18", "note=a=b");

		Assert.Equal(new[] { "/f18/cfg_google.txt" }, server.Requests);
		Assert.Equal("7", PlayerPrefs.GetString("volume", null));
		Assert.Equal("a=b", PlayerPrefs.GetString("note", null));
		Assert.False(PlayerPrefs.HasKey("ads"));
	}

	[Fact]
	public void RemoteConfigSkipsWithinTheIntervalAndStoresNothingOnAFailure()
	{
		using ConfigServer server = new ConfigServer("/f18/cfg_google.txt", "volume=8");
		// A download 23 hours ago is within the interval: SKIP and no request.
		PlayerPrefs.SetString("LastDownloadConfig", DateTime.Now.AddHours(-23).Ticks.ToString());
		RunConfig(server.Prefix + "/f18", "SKIP");
		Assert.Empty(server.Requests);

		// The full version asks for its own file, which the server lacks
		PlayerPrefs.DeleteKey("LastDownloadConfig");
		PlayerPrefs.DeleteKey("volume");
		Master.LiteVersion = false;
		// The server has no pro file, so it answers 404 and nothing is stored.
		string log = RunConfig(server.Prefix + "/f18", ": 404");

		Assert.Equal(new[] { "/f18/cfg_pro_google.txt" }, server.Requests);
		Assert.Contains(": 404", log);
		Assert.False(PlayerPrefs.HasKey("volume"));
	}
}
