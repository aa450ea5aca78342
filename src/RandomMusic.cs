/*
 * Picks a random entry from ClipResources, loads it with Resources.Load as an AudioClip and plays
 * it; Play must run first because it fetches the AudioSource.
 */
using UnityEngine;

public class RandomMusic : MonoBehaviour
{
	public string[] ClipResources;
	int index = 0;
	AudioSource audioSource;

	public void PlayClip(int _index)
	{
		index = _index;

		audioSource.clip = Resources.Load(ClipResources[index]) as AudioClip;

		audioSource.Play();
	}

	public void Play()
	{
		audioSource = transform.GetComponent<AudioSource>();

		if(ClipResources.Length > 0)
		{
			PlayClip(Random.Range(0, ClipResources.Length));
		}
	}
}
