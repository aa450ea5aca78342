/*
 * Tests the world map scripts: the detailed map texture and airspace meshes, tile coordinates, and
 * the world manager's tiles. Height tiles are written as one-colour PNGs, so a colour shows which
 * tile file filled which 256-pixel block; a tile with no file stays black. The map is driven by
 * moving its transform and changing the camera's orthographic size between frames.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MapTests : SceneTest
{
	// The map still on tile 28,19, with the camera at the given zoom
	static MapDetail Map(float zoom)
	{
		GameObject map = Create("Map");
		map.transform.localPosition = new Vector3(0.155f, 0.03f, 0f);
		GameObject detail = Create("Detail", map.transform);
		detail.AddComponent<Renderer>();
		MapDetail mapDetail = detail.AddComponent<MapDetail>();
		mapDetail.map = map.transform;
		mapDetail.cameraRef = Create("Camera", map.transform).AddComponent<Camera>();
		mapDetail.cameraRef.orthographicSize = zoom;
		mapDetail.emptyElevationMap = Resources.Load("rworld/heights/heightdata_0") as TextAsset;
		mapDetail.Airspace00 = Create("Airspace00", detail.transform).AddComponent<MeshFilter>();
		mapDetail.Airspace10 = Create("Airspace10", detail.transform).AddComponent<MeshFilter>();
		mapDetail.Airspace01 = Create("Airspace01", detail.transform).AddComponent<MeshFilter>();
		mapDetail.Airspace11 = Create("Airspace11", detail.transform).AddComponent<MeshFilter>();
		mapDetail.mapMove = map.AddComponent<MapMove>();
		mapDetail.mapMove.mapDetail = mapDetail;
		map.SetActive(true);
		return mapDetail;
	}

	static void AssertColor(float r, float g, Color pixel)
	{
		Assert.Equal(r, pixel.r);
		Assert.Equal(g, pixel.g);
	}

	[Fact]
	public void DetailedMap()
	{
		Master.LiteVersion = false;
		// Red from the build's Resources, green from the asset bundle folder.
		WriteFile("rworld/heights/heightdata_29_21.bytes", Tile(255, 0, 0));
		WriteFile("heightdata_31_20.bytes", Tile(0, 255, 0), true);
		WriteFile("rworld/menu/Airspaces/Airspaces_29_20.obj", new byte[] { (byte)'o' });
		MapDetail map = Map(0.05f);
		Renderer renderer = map.GetComponent<Renderer>();

		// Nothing loads while the map moves
		for (int i = 0; i < 60; i++)
		{
			map.map.localPosition += new Vector3(0.0001f, 0f, 0f);
			Frames(1);
		}
		Assert.False(renderer.enabled);
		Frames(120);

		Assert.True(renderer.enabled);
		Texture2D texture = renderer.material.GetTexture("_MainTex");
		// Blocks run from tile 28,19 at the lower left: column is X minus 28, row Y minus 19, so
		// 29,21 fills block (1, 2), 31,20 block (3, 1), and 28,19, with no file, stays black.
		AssertColor(1f, 0f, texture.GetPixel(256 + 5, 512 + 5));
		AssertColor(0f, 1f, texture.GetPixel(768 + 5, 256 + 5));
		AssertColor(0f, 0f, texture.GetPixel(5, 5));
		AssertNear(new Vector3(-2f / 64f, 0f, -0.01f), map.transform.localPosition);

		// Zoomed in far: the airspaces of the tile
		map.cameraRef.orthographicSize = 0.03f;
		// Zoomed in, only Airspace00 is expected to get a mesh, from the one airspace file
		// written.
		Frames(10);
		Assert.NotNull(map.Airspace00.sharedMesh);
		Assert.Null(map.Airspace10.sharedMesh);

		// Zoomed out: the airspaces go, and the detail hides when the map moves on
		map.cameraRef.orthographicSize = 0.2f;
		Frames(1);
		Assert.Null(map.Airspace00.sharedMesh);
		map.cameraRef.orthographicSize = 0.03f;
		Frames(1);
		map.cameraRef.orthographicSize = 0.2f;
		Frames(10);
		Assert.Null(map.Airspace00.sharedMesh);
		// 0.0625, a sixteenth, is one tile here, as in the shift test.
		map.map.localPosition += new Vector3(0f, 0.0625f, 0f);
		Frames(2);
		Assert.False(renderer.enabled);
	}

	[Fact]
	public void DetailedMapNeedsTheFullVersion()
	{
		MapDetail map = Map(0.05f);
		Frames(120);
		// LiteVersion, set by the base constructor, keeps the detail hidden and untextured.
		Assert.False(map.GetComponent<Renderer>().enabled);
		Assert.Null(map.GetComponent<Renderer>().material.GetTexture("_MainTex"));
	}

	[Fact]
	public void DetailedMapShiftsOnATileMoveAndReloadsOnAJump()
	{
		Master.LiteVersion = false;
		MapDetail map = Map(0.05f);
		Frames(120);
		// The shifts below are read through this reference, so they must change this texture in
		// place.
		Texture2D texture = map.GetComponent<Renderer>().material.GetTexture("_MainTex");
		Color marker = new Color(0f, 0f, 1f, 1f);

		// One row up: the upper three rows move down a tile
		texture.SetPixels(5, 300, 1, 1, new[] { marker });
		// Moving the map 0.0625 down in y shifts the blocks down a row: the marker at y 300, in
		// row 1, is expected 256 pixels lower.
		map.map.localPosition -= new Vector3(0f, 0.0625f, 0f);
		Frames(60);
		Assert.Equal(marker, texture.GetPixel(5, 300 - 256));

		// One column right: the right three columns move left a tile
		texture.SetPixels(300, 50, 1, 1, new[] { marker });
		map.map.localPosition -= new Vector3(0.0625f, 0f, 0f);
		Frames(60);
		Assert.Equal(marker, texture.GetPixel(300 - 256, 50));

		// Two rows: everything is loaded again
		map.map.localPosition -= new Vector3(0f, 0.125f, 0f);
		// A two-row jump reloads every block, writing over the marker, and shows the detail again.
		Frames(120);
		Assert.NotEqual(marker, texture.GetPixel(300 - 256, 50));
		Assert.True(map.GetComponent<Renderer>().enabled);
	}

	[Fact]
	public void Coordinates()
	{
		RW_Coordinate rome = new RW_Coordinate(12.4964f, 41.9028f);
		RW_Coordinate milan = new RW_Coordinate(9.19f, 45.4642f);
		// Tiles are 5.625 degrees of longitude from -180: (12.4964 + 180) / 5.625 is about 34.2,
		// tile 34, whose west edge is 34 * 5.625 - 180 = 11.25.
		Assert.Equal(34, rome.QuadroX);
		Assert.Equal(29, rome.QuadroY);
		// Row 21 starts at latitude 0; rows are uneven in latitude, as row 29 spans 40.98 to
		// 45.089.
		RW_Coordinate corner = new RW_Coordinate(34, 21);
		Assert.Equal(11.25f, corner.Longitude);
		Assert.Equal(0f, corner.Latitude);
		Assert.Equal("41.9028,12.4964", rome.ToString());

		// Subtracting gives the distance, 477 to the nearest unit here.
		Assert.Equal(477f, rome - milan, 0);
		Assert.Equal(-32.7f, RW_Coordinate.TargetHeading(rome, milan), 1);
		Rect area = RW_Coordinate.GetArea(rome, milan);
		Assert.Equal(9.19f, area.xMin);
		Assert.Equal(12.4964f, area.xMax, 3);
		Assert.Equal(41.9028f, area.yMin);
		Assert.Equal(45.4642f, area.yMax, 3);
		// One decimal with a hemisphere letter; latitude 0 gets S.
		Assert.Equal("41.9N 12.5E", RW_Coordinate.FormatCoordinate(41.9028f, 12.4964f));
		Assert.Equal("0.0S 73.8W", RW_Coordinate.FormatCoordinate(0f, -73.7789f));

		// Distance to the world's current point, far away without a world
		Assert.Equal(100000f, rome.Distance);
		// The base constructor clears the manager instance, so Distance falls back to 100000 until
		// this manager, set to Milan, is active.
		GameObject world = Create("World");
		RW_WorldManager manager = world.AddComponent<RW_WorldManager>();
		manager.CurrentLatitude = milan.Latitude;
		manager.CurrentLongitude = milan.Longitude;
		world.SetActive(true);
		Assert.Equal(477f, rome.Distance, 0);
	}

	static RW_WorldManager World(float latitude, float longitude)
	{
		GameObject world = Create("World");
		RW_WorldManager manager = world.AddComponent<RW_WorldManager>();
		manager.CurrentLatitude = latitude;
		manager.CurrentLongitude = longitude;
		// One pixel per tile; only tile 34,29 is set, and the test reads TextureSet and WorldArea
		// for that tile.
		manager.settings = new Texture2D(64, 42, TextureFormat.RGB24, false);
		manager.settings.SetPixels(34, 29, 1, 1, new[] { new Color(3f / 256f, 5f / 256f, 0f, 1f) });
		world.SetActive(true);
		Frames(1);
		return manager;
	}

	[Fact]
	public void WorldTiles()
	{
		WriteFile("rworld/heights/heightdata_34_29.bytes", Tile(255, 0, 0));
		WriteFile("heightdata_35_30.bytes", Tile(0, 255, 0), true);
		RW_WorldManager world = World(41.9028f, 12.4964f);

		// Three 256-pixel tiles a side: tile 34,29 in the centre block, 35,30 one column and row
		// higher, and missing 33,28 black at the lower left.
		Assert.Equal(768, world.World.width);
		AssertColor(1f, 0f, world.World.GetPixel(256 + 5, 256 + 5));
		AssertColor(0f, 1f, world.World.GetPixel(512 + 5, 512 + 5));
		AssertColor(0f, 0f, world.World.GetPixel(5, 5));

		RW_WorldPart part = world.CurrentWorldPart;
		Assert.Equal(34, part.QuadroX);
		Assert.Equal(29, part.QuadroY);
		Assert.Equal(3, part.TextureSet);
		Assert.Equal("America", part.WorldArea);
		Assert.Equal(11.25f, part.QuadroCoords.xMin, 3);
		Assert.Equal(16.875f, part.QuadroCoords.xMax, 3);
		Assert.Equal(40.98f, part.QuadroCoords.yMin, 2);
		Assert.Equal(45.089f, part.QuadroCoords.yMax, 3);
		Assert.Equal(14.0625f, part.QuadroCenterLongitude, 3);
		Assert.Equal(Mathf.Cos(part.QuadroCenterLatitude * Mathf.Deg2Rad) * 39103f, part.LongitudeWidth, 1);

		// The points of the nine tiles join the manager's lists
		Func<RW_Coordinate, bool> nearby = c => Math.Abs(c.QuadroX - 34) <= 1 && Math.Abs(c.QuadroY - 29) <= 1;
		Assert.Equal(RW_Main.Airports.Where(nearby).OrderBy(a => a.Latitude), world.Airports.OrderBy(a => a.Latitude));
		Assert.Equal(RW_Main.Buildings.Where(nearby).OrderBy(a => a.Latitude), world.Buildings.OrderBy(a => a.Latitude));
		Assert.Equal(RW_Main.Weathers.Where(nearby).OrderBy(a => a.Latitude), world.Weathers.OrderBy(a => a.Latitude));
		Assert.NotEmpty(world.Airports);
		// Waypoints equal the airports, and the count check shows airports outside the nine tiles
		// are left out.
		Assert.Equal(world.Airports, world.Waypoints);
		Assert.NotEqual(RW_Main.Airports.Count, world.Airports.Count);

		// The tile's own waypoints, loaded once
		Assert.Equal(4, part.GetWaypoints().Count);
		Assert.All(part.GetWaypoints(), w => Assert.Equal(29, w.QuadroY));
		Assert.Same(part.GetWaypoints(), part.GetWaypoints());
	}

	[Fact]
	public void WorldTilesWrapAtTheDateLine()
	{
		WriteFile("rworld/heights/heightdata_00_29.bytes", Tile(255, 0, 0));
		// 179.9 gives (179.9 + 180) / 5.625, about 63.98, tile 63; the tile east of it wraps to 0,
		// so the red tile 0,29 fills block (2, 1).
		RW_WorldManager world = World(41.9028f, 179.9f);
		Assert.Equal(63, world.CurrentWorldPart.QuadroX);
		AssertColor(1f, 0f, world.World.GetPixel(512 + 5, 256 + 5));
	}
}
