// Impostazioni di qualita'
public static class QualitySet
{
	// Unload unused assets after each world tile
	public static bool forceMemoryRelease = false;
}
