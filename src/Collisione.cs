/*
 * Routes an aircraft part's trigger contacts to the active aircraft. Contacts whose name contains
 * "over_" are surface zones: their colliders are kept in AircraftOverList keyed by instance ID.
 * After each entry or exit, AircraftOver is recomputed with the priority over_stradahangar, then
 * over_runway, then over_street or over_ponte. Any other contact while playing calls
 * CollisioneTerra when the aircraft is not in CRASHLAND and is below speed 30, or Collisione with
 * the object's name otherwise. Contacts tagged Trajectory or Radar, names found in
 * IgnoreColliders, and an aircraft already ESPLOSO or COLLISIONETERRA are skipped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


// Collisione dell'aereo
// Gestisco i colliders sulle singole parti

public class Collisione : MonoBehaviour
{
	/// <summary>
	/// A name counts as listed when it appears anywhere inside this string, e.g. a collider named
	/// "deck" is ignored if the field reads "deck_light".
	/// </summary>
	public string IgnoreColliders = string.Empty;

	// Rotte sulla terra / portaerei
	void OnTriggerEnter(Collider other)
    {
		if (other.tag != "Trajectory" && other.tag != "Radar")
        {
			if (IgnoreColliders.Contains(other.name))
            {
				return;
            }
			
			Debug.Log(other.tag);
			Debug.Log(other.name);
			
            // Se sono gia' esploso evito il check
            if (Level.ActiveLevel.ActiveAircraft.Stato != eAereoState.ESPLOSO &&
                Level.ActiveLevel.ActiveAircraft.Stato != eAereoState.COLLISIONETERRA)
            {
                // Over terra
                if (other.name.Contains("over_"))
                {
					// The instance-ID key keeps a zone that fires enter twice from being added
					// twice; a repeated entry also skips the recompute.
					if (Level.ActiveLevel.ActiveAircraft.AircraftOverList.ContainsKey(other.gameObject.GetInstanceID()) == false)
					{
						Level.ActiveLevel.ActiveAircraft.AircraftOverList.Add(other.gameObject.GetInstanceID(), other);

						// Recomputed from scratch over every zone still touched, so the result
						// does not depend on entry order.
						Level.ActiveLevel.ActiveAircraft.AircraftOver = null;
						foreach (Collider c in Level.ActiveLevel.ActiveAircraft.AircraftOverList.Values)
						{
							switch (c.gameObject.name)
							{
								// The hangar road wins unconditionally, e.g. touching over_runway
								// and over_stradahangar yields the hangar road whichever is
								// iterated first.
								case "over_stradahangar":
									Level.ActiveLevel.ActiveAircraft.AircraftOver = c;
									break;

								// The runway replaces anything except the hangar road.
								case "over_runway":
									if (Level.ActiveLevel.ActiveAircraft.AircraftOver == null ||
										Level.ActiveLevel.ActiveAircraft.AircraftOver.gameObject.name != "over_stradahangar")
									{
										Level.ActiveLevel.ActiveAircraft.AircraftOver = c;
									}
									break;

								// These take the slot only when nothing of higher priority is set;
								// between two of them, the later one in iteration wins.
								case "over_street":
								case "over_ponte":
									if (Level.ActiveLevel.ActiveAircraft.AircraftOver == null ||
										(Level.ActiveLevel.ActiveAircraft.AircraftOver.gameObject.name != "over_runway" &&
										 Level.ActiveLevel.ActiveAircraft.AircraftOver.gameObject.name != "over_stradahangar"))
									{
										Level.ActiveLevel.ActiveAircraft.AircraftOver = c;
									}
									break;
							}
						}
					}
                }
                else
                {
                    // Outside PLAYING, non-zone contacts are ignored, while zone tracking above
                    // still runs.
                    if (Master.GameState == eGameState.PLAYING)
                    {
                        // Tolgo velocita'
                        if (Level.ActiveLevel.ActiveAircraft.Stato != eAereoState.CRASHLAND &&
                            Level.ActiveLevel.ActiveAircraft.Velocita < 30.0f)
                        {
                            // Solo se sono in volo altrimenti tolgo velocita ad ogni collisione
                            // (le parti basse dell'aereo collideva anche con helipad etc...)
                            Level.ActiveLevel.ActiveAircraft.CollisioneTerra();
                        }
                        else
                        {
                            // Rotta
                            Debug.Log(other.gameObject);
                            Level.ActiveLevel.ActiveAircraft.Collisione(other.gameObject.name);
                        }
                    }
                }
            }
        }
    }

	void OnTriggerExit(Collider other)
	{
		// Unlike entry, exits are also ignored once the game is over, so the zone list is not
		// updated then.
		if (other.tag != "Trajectory" && other.tag != "Radar" && Master.GameState != eGameState.GAMEOVER)
        {
			if (IgnoreColliders.Contains(other.name))
			{
				return;
			}
			
            // Se sono gia' esploso evito il check
            if (Level.ActiveLevel.ActiveAircraft.Stato != eAereoState.ESPLOSO &&
                Level.ActiveLevel.ActiveAircraft.Stato != eAereoState.COLLISIONETERRA)
            {
                // Over terra
                if (other.name.Contains("over_"))
                {
					// Remove on a missing key does nothing, so exits from zones never recorded
					// leave the list unchanged.
					Level.ActiveLevel.ActiveAircraft.AircraftOverList.Remove(other.gameObject.GetInstanceID());
					
					// Same priority pass as on entry; with the list empty, AircraftOver stays
					// null.
					Level.ActiveLevel.ActiveAircraft.AircraftOver = null;
					foreach (Collider c in Level.ActiveLevel.ActiveAircraft.AircraftOverList.Values)
					{
						switch (c.gameObject.name)
						{
							case "over_stradahangar":
								Level.ActiveLevel.ActiveAircraft.AircraftOver = c;
								break;

							case "over_runway":
								if (Level.ActiveLevel.ActiveAircraft.AircraftOver == null ||
									Level.ActiveLevel.ActiveAircraft.AircraftOver.gameObject.name != "over_stradahangar")
								{
									Level.ActiveLevel.ActiveAircraft.AircraftOver = c;
								}
								break;

							case "over_street":
							case "over_ponte":
								if (Level.ActiveLevel.ActiveAircraft.AircraftOver == null ||
									(Level.ActiveLevel.ActiveAircraft.AircraftOver.gameObject.name != "over_runway" &&
									 Level.ActiveLevel.ActiveAircraft.AircraftOver.gameObject.name != "over_stradahangar"))
								{
									Level.ActiveLevel.ActiveAircraft.AircraftOver = c;
								}
								break;
						}
					}
                }
            }
        }
	}
}
