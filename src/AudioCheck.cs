/*
 * Mutes or unmutes this object's AudioSource on Awake so it matches the audio setting read from
 * the object named Settings.
 */
using UnityEngine;

public class AudioCheck : MonoBehaviour 
{

	AudioSource source;
	PlayerSettings settings;

	void Awake () 
	{
		source = GetComponent<AudioSource> ();
		settings = GameObject.Find ("Settings").GetComponent<PlayerSettings> ();

		InitialiseAudio ();
	}
	
	public void InitialiseAudio () 
	{
		if (settings.AudioMuted ()) 
		{
			source.mute = true;
		} 
		else if (!settings.AudioMuted ()) 
		{
			source.mute = false;
		}
	}
}
