// Punto meteo
public class RW_Weather : RW_Coordinate
{
}
