// Stand-in for Unity: logging, random numbers, player preferences (kept in memory), the
// application's folders and network state, WWW as a real HTTP GET, and the script attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message)
		{
			// Writes to standard output, which the tests capture; Unity writes to its own log
			// instead.
			Console.WriteLine(message ?? "Null");
		}
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();

		public static int Range(int min, int max)
		{
			return random.Next(min, max);
		}
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, string> values = new Dictionary<string, string>();

		public static string GetString(string key, string defaultValue) { return values.GetValueOrDefault(key, defaultValue); }
		public static void SetString(string key, string value) { values[key] = value; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { values.Remove(key); }
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public static class Application
	{
		public static string persistentDataPath
		{
			get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Program"); }
		}

		public static NetworkReachability internetReachability
		{
			// Never reports the carrier data network, which Unity can; any available network
			// counts as local area.
			get { return NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
		}
	}

	// Dispose cancels a download still running and releases the request.
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		readonly Task<string> request;

		public WWW(string url)
		{
			request = client.GetStringAsync(url, cancel.Token);
		}

		public void Dispose()
		{
			cancel.Cancel();
			cancel.Dispose();
		}

		public bool isDone { get { return request.IsCompleted; } }
		public string error { get { return request.IsFaulted ? request.Exception.InnerException.Message : null; } }
		public string text { get { return request.IsCompletedSuccessfully ? request.Result : string.Empty; } }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditModeAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspectorAttribute : Attribute
	{
	}
}
