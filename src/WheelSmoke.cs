/*
 * Puffs smoke from a wheel for half a second when the active aircraft touches down after being in
 * flight. Each frame Update first runs the smoke timer, then, only while playing or replaying,
 * arms once the aircraft is IN_VOLO and fires on the next ATERRA state, disarming until flight
 * resumes.
 */
using UnityEngine;

public class WheelSmoke : MonoBehaviour
{
    WheelCollider wheelCollider;
    ParticleEmitter smokeParticleEmitter;
    /// <summary>
    /// Seconds of smoke left; set to 0.5 at touchdown and reduced by frame time.
    /// </summary>
    float timeLeft;
    bool armed;

    void Awake ()
    {
        smokeParticleEmitter = transform.GetComponentInChildren<ParticleEmitter>();
        wheelCollider = transform.GetComponent<WheelCollider>();
    }

    void Update()
    {
        // The countdown runs before the game-state check, so smoke that has started still stops
        // when the game is not playing.
        if (smokeParticleEmitter.emit)
        {
            if (timeLeft <= 0)
            {
                smokeParticleEmitter.emit = false; 
            }
            else
            {
                timeLeft = timeLeft - Time.deltaTime;
            }
        }
        
        if (Master.GameState != eGameState.PLAYING && !Master.Replay) return;

        if (!armed)
        {
            if (Level.ActiveLevel.ActiveAircraft.Stato == eAereoState.IN_VOLO)
            {
                armed = true;
            }
        }
        else
        {
            if (Master.Replay)
            {
                if (Level.ActiveLevel.ActiveAircraft.Stato == eAereoState.ATERRA)
                {
                    timeLeft = 0.5f;
                    smokeParticleEmitter.emit = true;
                    armed = false;
                    // In replays touchdown also disables the wheel collider, and nothing here
                    // turns it back on.
                    wheelCollider.enabled = false;
                }
                
            }
            else if (Level.ActiveLevel.ActiveAircraft.Stato == eAereoState.ATERRA)
            {
                timeLeft = 0.5f;
                smokeParticleEmitter.emit = true;
                armed = false;
            }
        }
    }
}
