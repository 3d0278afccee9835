/*
 * Plays music clip i through the AudioSource on the scene's AudioManager, which Awake records as
 * instance before PlayMusic can use it.
 */
using UnityEngine;

[RequireComponent (typeof (AudioSource))]
public class AudioManager : MonoBehaviour {
	public AudioClip[] music;

	// The scene's AudioManager, set in Awake.
	private static AudioManager instance;

	void Awake () {
		instance = this;
	}

	public static void PlayMusic (int i) {
		AudioSource source = instance.GetComponent<AudioSource> ();
		source.clip = instance.music [i];
		source.Play ();
	}
}
