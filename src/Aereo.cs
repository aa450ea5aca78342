using System.Collections.Generic;
using UnityEngine;

public enum eAereoState
{
	IN_VOLO,
	ATERRA,
	CRASHLAND,
	COLLISIONETERRA,
	ESPLOSO
}

// Aereo: its state as the scripts read it; the flight model is not part of this
public class Aereo : MonoBehaviour
{
	public eAereoState Stato;
	public float Velocita;
	public bool Agganciato;

	// Gancio per il cavo
	public Transform Wire;

	// Superfici sotto l'aereo, by instance id, and the one that counts
	public Dictionary<int, Collider> AircraftOverList = new Dictionary<int, Collider>();
	public Collider AircraftOver;

	// Contatto lento col terreno
	public void CollisioneTerra()
	{
		Velocita = 0.0f;
		Stato = eAereoState.COLLISIONETERRA;
	}

	// Schianto
	public void Collisione(string name)
	{
		Debug.Log("Collisione " + name);
		Stato = eAereoState.ESPLOSO;
		Master.GameState = eGameState.GAMEOVER;
	}
}
