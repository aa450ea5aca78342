using UnityEngine;


// Movimento della cabina
public class CockpitMove : MonoBehaviour
{
	// Rotazione in X target
	protected float xtarget;


	// Apertura
	public void Open()
	{
		// Open and Close only set the target angle and wake the component; Update does the motion
		// and disables itself at the end.
		xtarget = 30.0f;
		enabled = true;
		GetComponent<AudioSource>().Play();
	}

	// Chiusura
	public void Close()
	{
		xtarget = 0.0f;
		enabled = true;
		GetComponent<AudioSource>().Play();
	}

	// Set per setup aereo
	public void SetOpen()
	{
		// These set the pose at once, with no sound and no animation, for aircraft setup.
		transform.localEulerAngles = new Vector3(30.0f, 0.0f, 0.0f);
	}

	public void SetClose()
	{
		transform.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
	}

	// Movimento
	void Update()
	{
		if (Master.GameState == eGameState.PLAYING && Master.Paused == false)
		{
			// Se il suono non e' in riproduzione lo riprendo
			if (GetComponent<AudioSource>().isPlaying == false)
			{
				GetComponent<AudioSource>().UnPause();
			}

			// Chiusura
			if (xtarget == 0.0f)
			{
				// Moves 15 degrees a second, so a full swing of 30 degrees takes about 2 seconds.
				transform.localEulerAngles = new Vector3(transform.localEulerAngles.x - (Time.deltaTime * 15.0f), 0.0f, 0.0f);
				// localEulerAngles reads back in 0..360, so a step below zero would wrap near 360;
				// the 1-degree margin snaps to 0 before that step.
				if (transform.localEulerAngles.x < 1.0f)
				{
					transform.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
					enabled = false;
				}
			}
			else
			{
				// Apertura
				transform.localEulerAngles = new Vector3(transform.localEulerAngles.x + (Time.deltaTime * 15.0f), 0.0f, 0.0f);
				if (transform.localEulerAngles.x > 29.0f)
				{
					transform.localEulerAngles = new Vector3(30.0f, 0.0f, 0.0f);
					enabled = false;
				}
			}
		}
		else
		{
			// Se il suono e' in riproduzione lo blocco
			if (GetComponent<AudioSource>().isPlaying)
			{
				// While not playing or paused, the sound is paused and the canopy stays still
				// until play resumes.
				GetComponent<AudioSource>().Pause();
			}
		}
	}
}
