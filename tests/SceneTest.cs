using System;
using System.Collections.Generic;
using System.IO;
using StbImageWriteSharp;
using UnityEngine;
using Xunit;

// The scripts share static state (Master, the active level, the player loop): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds its scene as Unity loads one: roots inactive, fields set, then activated.
public abstract class SceneTest : IDisposable
{
	readonly List<string> files = new List<string>();

	protected SceneTest()
	{
		PlayerLoop.Clear();
		Master.GameState = eGameState.PLAYING;
		Master.Paused = false;
		Master.Replay = false;
		Master.LiteVersion = true;
		RW_WorldManager.instance = null;
	}

	// An inactive root, or an active child of parent
	protected static GameObject Create(string name, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent == null)
		{
			go.SetActive(false);
		}
		else
		{
			go.transform.SetParent(parent);
		}
		return go;
	}

	protected static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			PlayerLoop.RunFrame(1f / 60f);
		}
	}

	// The level with its aircraft at the origin
	protected static Aereo Aircraft()
	{
		GameObject level = Create("Level");
		GameObject aircraft = Create("F18", level.transform);
		Aereo aereo = aircraft.AddComponent<Aereo>();
		aereo.Wire = Create("Hook", aircraft.transform).transform;
		aereo.Wire.localPosition = new Vector3(0f, -1f, -5f);
		level.AddComponent<Level>().ActiveAircraft = aereo;
		level.SetActive(true);
		return aereo;
	}

	protected static void AssertNear(Vector3 expected, Vector3 actual)
	{
		Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected + ", got " + actual);
	}

	// A file of the build's Resources (or, with bundle, of the asset bundle folder), removed after the test
	protected void WriteFile(string path, byte[] data, bool bundle = false)
	{
		path = bundle ? Path.Combine(Application.persistentDataPath, "scene6resources", path) : Path.Combine(AppContext.BaseDirectory, "Resources", path);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllBytes(path, data);
		files.Add(path);
	}

	// A 256x256 height tile of one colour
	protected static byte[] Tile(byte r, byte g, byte b)
	{
		byte[] data = new byte[256 * 256 * 3];
		for (int i = 0; i < data.Length; i += 3)
		{
			data[i] = r;
			data[i + 1] = g;
			data[i + 2] = b;
		}
		MemoryStream png = new MemoryStream();
		new ImageWriter().WritePng(data, 256, 256, ColorComponents.RedGreenBlue, png);
		return png.ToArray();
	}

	public void Dispose()
	{
		files.ForEach(File.Delete);
	}
}
