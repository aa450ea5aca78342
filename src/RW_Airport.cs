// Aeroporto
public class RW_Airport : RW_Waypoint
{
}
