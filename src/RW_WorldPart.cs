/*
 * Loads one 256x256 grid cell of the world: its height tile is copied into the manager's shared
 * World texture, its geographic bounds are derived from pixel positions, and the airports,
 * buildings and weather entries inside those bounds are appended to the manager's lists. Texture
 * set and area name come from the manager's settings texture. Waypoints are loaded only on the
 * first GetWaypoints call after a load.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class RW_WorldPart {

    /// <summary>
    /// LoadWorldPart clears this flag, so the next GetWaypoints call reloads the waypoint list for
    /// the new cell.
    /// </summary>
    [HideInInspector]
    protected bool waypointLoaded=false;

    public void LoadWorldPart(int quadro_x, int quadro_y)
    {
     	QuadroX = quadro_x;
      	QuadroY = quadro_y;
        waypointLoaded = false;
        Waypoints = new List<RW_Waypoint>();

        // X wraps around the grid (64 becomes 0, -1 becomes 63), but only by one step. Y is never
        // wrapped. QuadroX/QuadroY keep the unwrapped values, for the texture offset and GetWaypoints.
        if (quadro_x > 63)
        {
            quadro_x = 0;
        }
        else if (quadro_x < 0)
        {
            quadro_x = 63;
        }
        // The asset name pads both indices to two digits, so wrapped x 5 and y 12 give
        // heightdata_05_12. When no such asset exists, the shared heightdata_0 tile is used.
        TextAsset heightAsset = BundleCache.LoadFromResourcesOrBundle("rworld/heights", string.Format("heightdata_{0:00}_{1:00}", quadro_x, quadro_y), "scene6resources") as TextAsset;
        if (heightAsset == null)
        {
            heightAsset = BundleCache.LoadFromResourcesOrBundle("rworld/heights", "heightdata_0", "scene6resources") as TextAsset;
        }
        // The asset bytes are decoded as an image into a temporary texture, whose pixels are
        // copied into World before it is destroyed. Apply is called once, after the copy.
        Texture2D tile = new Texture2D(256, 256, TextureFormat.RGB24, false);
        tile.LoadImage(heightAsset.bytes);

        // The tile goes in at its absolute pixel offset minus the manager's start pixel. For
        // example, with QuadroX 5 and PxAbsQuadroStartX 1024, it lands at x 256.
        RW_WorldManager.instance.World.SetPixels(256 * QuadroX - RW_WorldManager.instance.PxAbsQuadroStartX, 256 * quadro_y - RW_WorldManager.instance.PxAbsQuadroStartY, 256, 256, tile.GetPixels());
        UnityEngine.Object.Destroy(tile);
        RW_WorldManager.instance.World.Apply();

        TextureSet = 1;

        // Adding 128 pixels, half a tile, places the centre in the middle of the cell.
        QuadroCenterLatitude = RW_WorldManager.CalculateLatitudeFromPixel((quadro_y * 256) + 128f);
        QuadroCenterLongitude = RW_WorldManager.CalculateLongitudeFromPixel(quadro_x * 256 + 128f);

	    // The rect holds longitude on x and latitude on y, matching the Vector2(longitude,
	    // latitude) points tested with Contains below.
	    QuadroCoords.xMin = RW_WorldManager.CalculateLongitudeFromPixel(quadro_x* 256f);
        QuadroCoords.xMax = RW_WorldManager.CalculateLongitudeFromPixel(quadro_x * 256f + 256f);
        QuadroCoords.yMin = RW_WorldManager.CalculateLatitudeFromPixel(quadro_y * 256f);
        QuadroCoords.yMax = RW_WorldManager.CalculateLatitudeFromPixel(quadro_y * 256f + 256f);

        LongitudeWidth=LatitudeHeight = Mathf.Cos(Mathf.Abs(QuadroCenterLatitude) * Mathf.Deg2Rad) * 39103f;
       
        // The settings texture is read at the wrapped cell index. The red channel gives the
        // texture set, and the green channel gives the area code. For example, a green of 6/256
        // rounds to 6, which maps to "Europe".
        Color c = RW_WorldManager.instance.settings.GetPixel(quadro_x, quadro_y);

        TextureSet = Mathf.RoundToInt(c.r * 256f);
        WorldArea = GetWorldArea(Mathf.RoundToInt(c.g * 256));

        // Each airport is added to both the manager's Airports and Waypoints lists. Nothing here
        // checks for entries already present, so loading the same cell twice adds them twice.
        List<RW_Airport> airports_in_quadro = (from a in RW_Main.Airports where QuadroCoords.Contains(a.Coordinate) select a).ToList();
      
     	foreach (RW_Airport airport in airports_in_quadro)
        {
            RW_WorldManager.instance.Airports.Add(airport);
            RW_WorldManager.instance.Waypoints.Add(airport);
        }

		RW_WorldManager.instance.Buildings.AddRange((from a in RW_Main.Buildings where QuadroCoords.Contains(a.Coordinate) select a).ToList());

        // This test must run after QuadroCoords is filled in, because IsCurrent reads those
        // bounds.
        if (IsCurrent)
        {
            RW_WorldManager.instance.CurrentWorldPart = this;
        }

       
        foreach (RW_Weather w in RW_Main.Weathers)
        {
            if (QuadroCoords.Contains(new Vector2(w.Longitude, w.Latitude)))
                RW_WorldManager.instance.Weathers.Add(w);
        }

        if (QualitySet.forceMemoryRelease)
        {
            Resources.UnloadUnusedAssets();
        }
    }

    /// <summary>
    /// Rect.Contains counts points on the min edges and excludes points on the max edges.
    /// </summary>
    public bool IsCurrent
    {
        get
        {
            return QuadroCoords.Contains(new Vector2(RW_WorldManager.instance.CurrentLongitude, RW_WorldManager.instance.CurrentLatitude));
        }
    }

    public float LongitudeWidth;
    public float LatitudeHeight;
    public float M_per_deg_lat;
    public float M_per_deg_lon;

    public float QuadroCenterLongitude;
    public float QuadroCenterLatitude;

    public int TextureSet=1;
    public string WorldArea = "Europe";
    public int QuadroX,QuadroY;
	public Rect QuadroCoords;
    public List<RW_Waypoint> Waypoints= new List<RW_Waypoint>();

    public RW_WorldPart()
    {
    }

    /// <summary>
    /// Loads straight away. The parameterless constructor leaves a zero rect and an empty waypoint
    /// list.
    /// </summary>
    public RW_WorldPart(int quadro_x,int quadro_y)
    {
        LoadWorldPart(quadro_x,quadro_y);
    }

    /// <summary>
    /// Codes 0 to 9 map to names. Any other code returns an empty string.
    /// </summary>
    public static string GetWorldArea(int WorldAreaCode)
    {
        string t=String.Empty;
        switch (WorldAreaCode)
        {
            case 0:
                t = "Artic";
                break;

            case 1:
                t = "Pacific Ocean";
                break;

            case 2:
                t = "Antartica";
                break;

            case 3:
                t = "Atlantic Ocean";
                break;

            case 4:
                t = "Indian Ocean";
                break;

            case 5:
                t = "America";
                break;

            case 6:
                t = "Europe";
                break;

            case 7:
                t = "Asia";
                break;

            case 8:
                t = "Australia";
                break;

            case 9:
                t = "Africa";
                break;
        }
        return t;
    }

    public List<RW_Waypoint> GetWaypoints()
    {
        if (!waypointLoaded)
        {
            // The load uses the unwrapped QuadroX/QuadroY, not the wrapped x used for the tile.
            Waypoints = RW_Main.LoadWaypoints(QuadroX, QuadroY);
            waypointLoaded = true;
        }
    return Waypoints;
    }
}
