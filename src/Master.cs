using System.Globalization;

public enum eGameState
{
	PLAYING,
	GAMEOVER
}

public enum eMarket
{
	GOOGLE,
	APPLE,
	AMAZON
}

// Stato generale del gioco
public static class Master
{
	public static eGameState GameState = eGameState.PLAYING;
	public static bool Paused = false;
	public static bool Replay = false;

	// Versione lite: the free build, without the full version's features
	public static bool LiteVersion = true;

	// Store of this build; its lower-case name picks the remote config file
	public static eMarket Market = eMarket.GOOGLE;

	// Culture for coordinates
	public static CultureInfo SysCulture = CultureInfo.InvariantCulture;

	// The detailed map is a feature of the full version
	public static bool isDetailedMapAvailable()
	{
		return !LiteVersion;
	}
}
