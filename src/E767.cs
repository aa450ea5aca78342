/*
 * Moves the object forward along its local Z at Speed units per second while playing and unpaused.
 */
using UnityEngine;


// E-767

public class E767 : ReplayObject
{
	// Velocita'
	public float Speed = 150.0f;

	void FixedUpdate()
	{
		if (Master.GameState == eGameState.PLAYING && Master.Paused == false)
		{
			// Movimento
			transform.Translate(new Vector3(0.0f, 0.0f, Speed * Time.deltaTime), Space.Self);
		}
	}
}
