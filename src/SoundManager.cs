/*
 * Plays the scene's audio source at a given index unless it is already playing, and can stop them
 * all; an index outside sounds throws.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	static SoundManager _instance;
	public static SoundManager Instance{
		get{
			if(_instance == null){
				_instance = FindObjectOfType<SoundManager>();
			}
			return _instance;
		}
	}

	[Header("Звуки: 1 мотор, 2 авария, 3 взмах, 4 удар")]
	public AudioSource[] sounds;

	public void Sound(int n)
	{
		if (!sounds[n].isPlaying)
		{
			sounds[n].Play();
		}
	}

	public void StopSound()
	{
		foreach (AudioSource s in sounds)
		{
			s.Stop();
		}
	}
}
