/*
 * Plays the given clip on this object's AudioSource, replacing any clip it had.
 */
using UnityEngine;

public class SoundControll : MonoBehaviour
{
	public void Init(AudioClip clip)
	{
		AudioSource source = GetComponent<AudioSource>();
		source.clip = clip;
		source.Play();
	}
}
