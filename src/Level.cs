using UnityEngine;

// Livello in corso
public class Level : MonoBehaviour
{
	public static Level ActiveLevel;

	// Aereo del giocatore, set in the scene
	public Aereo ActiveAircraft;

	void Awake()
	{
		ActiveLevel = this;
	}
}
