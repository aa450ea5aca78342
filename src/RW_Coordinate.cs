/*
 * Stores a position as latitude and longitude in degrees and converts it to and from cells of a
 * 64-column grid whose rows follow the Mercator projection. It also computes areas, bearings,
 * display text and great-circle distance. Coordinate exposes the pair as a Vector2 with longitude
 * in x, the order the math below reads.
 */
using System;
using UnityEngine;

[Serializable]
public class RW_Coordinate {

    public float Latitude;
    public float Longitude;

    public RW_Coordinate () {
    }

    public RW_Coordinate (Vector2 coordinate) {
        Coordinate = coordinate;
    }

    public RW_Coordinate (float _Longitude, float _Latitude) {
        Longitude = _Longitude;    
        Latitude = _Latitude;
    }

    /// <summary>
    /// Inverts QuadroX and QuadroY with asin(tanh) at the row boundary quadroY*256; cell 32,21
    /// gives longitude 0 and latitude 0.
    /// </summary>
    public RW_Coordinate (int quadroX, int quadroY) {
        Longitude = quadroX * 5.625f - 180.0f;
        double m = quadroY * 256;
        Latitude = Mathf.Asin( (float)System.Math.Tanh((m-5376d)/2607.594515054685d) ) * 180 / Mathf.PI;
    }

    public Vector2 Coordinate {
        get {
            return new Vector2 (Longitude, Latitude);    
        }
        set {
            Longitude = value.x;
            Latitude = value.y;    
        }
    }

    public override string ToString () {
        return string.Format("{0:0.0000},{1:0.0000}", Latitude, Longitude);
    }
    
    public string ToDecimalGradeString() {
        return string.Format ("{0:0.0000}, {1:0.0000}", Latitude, Longitude);    
    }
    
    /// <summary>
    /// 5.625 degrees per column, truncated: longitude 0 gives (0 + 180)/5.625 = 32.
    /// </summary>
    public int QuadroX
    {
        get { return (int)((Longitude + 180.0f) / 5.625f );}
    }
    
    /// <summary>
    /// Mercator height ln((1 + sin φ)/cos φ), scaled by 2607.5945, offset by 5376 and divided by
    /// 256; latitude 0 gives 5376/256 = 21.
    /// </summary>
    public int QuadroY
    {
        get { return (int)((5376.0f + 2607.5945f * Mathf.Log( (1+Mathf.Sin(Latitude*Mathf.Deg2Rad))/Mathf.Cos(Latitude*Mathf.Deg2Rad))) /256.0f );}
    }
    
    public float Distance {
        get {
            // Without a world manager a large fixed value replaces the distance.
            if (RW_WorldManager.instance == null) {
                return 100000f;    
            }
            return RW_Main.Distance (this.Latitude, this.Longitude, RW_WorldManager.instance.CurrentLatitude, RW_WorldManager.instance.CurrentLongitude);
        }   
    }
    
    /// <summary>
    /// Origin at the smaller longitude and latitude with absolute differences as size, so argument
    /// order does not matter.
    /// </summary>
    public static Rect GetArea (RW_Coordinate start, RW_Coordinate end)
    {
        var xDistance = Mathf.Abs (start.Longitude - end.Longitude);
        var yDistance = Mathf.Abs(start.Latitude - end.Latitude);
        return new Rect(Mathf.Min(start.Longitude, end.Longitude), Mathf.Min(start.Latitude, end.Latitude), xDistance, yDistance);
    }
    
    /// <summary>
    /// Heading between 2 points
    /// </summary>
    /// <returns>float Heading</returns>
    public static float TargetHeading (RW_Coordinate from, RW_Coordinate to)
    {
        // Initial great-circle bearing via atan2(sin Δλ·cos φ2, cos φ1·sin φ2 − sin φ1·cos φ2·cos
        // Δλ), in degrees from −180 to 180 with 0 toward north.
        var lat1 = from.Coordinate.y * Mathf.Deg2Rad;
        var lat2 = to.Coordinate.y * Mathf.Deg2Rad;
    
        var long1 = from.Coordinate.x * Mathf.Deg2Rad;
        var long2 = to.Coordinate.x * Mathf.Deg2Rad;
        var y = Mathf.Sin(long2 - long1) * Mathf.Cos(lat2);
        var x = Mathf.Cos(lat1) * Mathf.Sin(lat2) - Mathf.Sin(lat1) * Mathf.Cos(lat2) * Mathf.Cos(long2 - long1);
        var heading = Mathf.Atan2(y, x) * Mathf.Rad2Deg;
        return heading;
    }
    
    /// <summary>
    /// Format latitude and longitude with hemisphere letters
    /// </summary>
    /// <param name = "Latitude"> latitude</param>
    /// <param name = "Longitude"> longitude</param>
    /// <returns>Formatted coordinate</returns>
    public static string FormatCoordinate (float Latitude, float Longitude)
    {
        string lat;
        string lon;
        // Zero is not positive, so 0,0 prints as "0.0S 0.0W".
        if (Latitude > 0) {
            lat = string.Format (Master.SysCulture, "{0:0.0}N", Mathf.Abs (Latitude));
        }
        else {
            lat = string.Format (Master.SysCulture, "{0:0.0}S", Mathf.Abs (Latitude));
        }
        if (Longitude > 0) {
            lon = string.Format (Master.SysCulture, "{0:0.0}E", Mathf.Abs (Longitude));
        }
        else {
            lon = string.Format (Master.SysCulture, "{0:0.0}W", Mathf.Abs (Longitude));
        }
        return lat + " " + lon;
    }
    
    
    /// <summary>
    /// Distance defined geographic coordinates
    /// </summary>
    /// <param name = "start"> Starting Latitude and Longitude</param>
    /// <param name = "end"> destination Latitude and Longitude</param>
    /// <returns>Distance</returns>
    public static float operator - (RW_Coordinate start, RW_Coordinate end)
    {
        float R = 6371;//radius of the earth
        var lat1 = start.Coordinate.y * Mathf.Deg2Rad;
        var lat2 = end.Coordinate.y * Mathf.Deg2Rad;
        var dLat = (end.Coordinate.y - start.Coordinate.y) * Mathf.Deg2Rad;
        var dLon = (end.Coordinate.x - start.Coordinate.x) * Mathf.Deg2Rad;
        // Haversine: a is the squared half-chord, c the central angle in radians, and the result
        // is in the units of R.
        float a = Mathf.Sin(dLat / 2) * Mathf.Sin(dLat / 2) + Mathf.Cos(lat1) * Mathf.Cos(lat2) * Mathf.Sin(dLon / 2) * Mathf.Sin(dLon / 2);
        float c = 2 * Mathf.Atan2(Mathf.Sqrt(a), Mathf.Sqrt(1 - a));
        float d = R * c;
        return d;
    }

}
