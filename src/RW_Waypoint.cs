// Punto di navigazione
public class RW_Waypoint : RW_Coordinate
{
}
