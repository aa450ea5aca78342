using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Dati del mondo: points read from Resources/rworld, one "latitude,longitude" a line
public static class RW_Main
{
	/// <summary>
	/// These lists load once, when the class is first used. A missing text asset makes that first
	/// use throw.
	/// </summary>
	public static List<RW_Airport> Airports = LoadPoints<RW_Airport>("rworld/airports");
	public static List<RW_Waypoint> Buildings = LoadPoints<RW_Waypoint>("rworld/buildings");
	public static List<RW_Weather> Weathers = LoadPoints<RW_Weather>("rworld/weathers");

	// Distanza in km
	public static float Distance(float lat1, float lon1, float lat2, float lon2)
	{
		// RW_Coordinate takes longitude first. The difference is in km, about 477 from Rome to
		// Milan in the tests.
		return new RW_Coordinate(lon1, lat1) - new RW_Coordinate(lon2, lat2);
	}

	// Waypoints of one tile
	public static List<RW_Waypoint> LoadWaypoints(int quadroX, int quadroY)
	{
		// Each call reads and parses the whole waypoints file again.
		return LoadPoints<RW_Waypoint>("rworld/waypoints").Where(w => w.QuadroX == quadroX && w.QuadroY == quadroY).ToList();
	}

	private static List<T> LoadPoints<T>(string path) where T : RW_Coordinate, new()
	{
		List<T> points = new List<T>();
		TextAsset asset = Resources.Load(path) as TextAsset;
		foreach (string line in asset.text.Split('\n'))
		{
			string[] values = line.Split(',');
			// Lines without exactly two fields, such as a blank last line, are skipped. A field
			// that isn't a number throws.
			if (values.Length == 2)
			{
				T point = new T();
				point.Latitude = float.Parse(values[0], Master.SysCulture);
				point.Longitude = float.Parse(values[1], Master.SysCulture);
				points.Add(point);
			}
		}
		return points;
	}
}
