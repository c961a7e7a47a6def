/*
 * Plays sounds[id] as a one-shot on its AudioSource unless GameMem has sound off. Stop halts the
 * source.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharSounds : MonoBehaviour
{
	public List<AudioClip> sounds;
	AudioSource _audio;

	void Awake()
	{
		_audio = GetComponent<AudioSource>();
	}

	public void PlayOnce(int id)
	{
		if (GameMem._GM.soundOn == false) return;
		_audio.PlayOneShot(sounds[id]);
	}

	public void Stop()
	{
		_audio.Stop();
	}
}
