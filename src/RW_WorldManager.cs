using System.Collections.Generic;
using UnityEngine;

// Mondo: the 3x3 tiles around the current point
public class RW_WorldManager : MonoBehaviour
{
	public static RW_WorldManager instance;

	// Posizione corrente, set in the scene
	public float CurrentLatitude;
	public float CurrentLongitude;

	// One pixel a tile: red the texture set, green the region
	public Texture2D settings;

	// Heights of the nine tiles, 768x768
	public Texture2D World;

	// Absolute pixel of the lower-left tile
	public int PxAbsQuadroStartX;
	public int PxAbsQuadroStartY;

	public List<RW_Airport> Airports = new List<RW_Airport>();
	public List<RW_Waypoint> Waypoints = new List<RW_Waypoint>();
	public List<RW_Waypoint> Buildings = new List<RW_Waypoint>();
	public List<RW_Weather> Weathers = new List<RW_Weather>();
	public RW_WorldPart CurrentWorldPart;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		RW_Coordinate current = new RW_Coordinate(CurrentLongitude, CurrentLatitude);

		World = new Texture2D(768, 768, TextureFormat.RGB24, false);
		PxAbsQuadroStartX = 256 * (current.QuadroX - 1);
		PxAbsQuadroStartY = 256 * (current.QuadroY - 1);

		for (int x = current.QuadroX - 1; x <= current.QuadroX + 1; x++)
		{
			for (int y = current.QuadroY - 1; y <= current.QuadroY + 1; y++)
			{
				new RW_WorldPart(x, y);
			}
		}
	}

	// Inverse of RW_Coordinate.QuadroX on a pixel: 256 pixels a tile of 5.625 degrees
	public static float CalculateLongitudeFromPixel(float px)
	{
		return px * 5.625f / 256.0f - 180.0f;
	}

	// Inverse of RW_Coordinate.QuadroY on a pixel: the same Mercator as RW_Coordinate(int, int)
	public static float CalculateLatitudeFromPixel(float py)
	{
		return Mathf.Asin((float)System.Math.Tanh((py - 5376d) / 2607.594515054685d)) * 180 / Mathf.PI;
	}
}
