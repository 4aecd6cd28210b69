using UnityEngine;
using System.Collections;

/// <summary>
/// Cross-fades the music between the clips of MusicStates.
/// </summary>
public class MusicTransition : MonoBehaviour {

    public AudioSource musicSource;

    /// <summary>
    /// One clip per MusicStates.States, in the enum's order: Default, Bonus, UnlockSequence.
    /// </summary>
    public AudioClip[] stateClips;

    /// <summary>
    /// Seconds for each half: the fade out and the fade in.
    /// </summary>
    public float fadeTime = 0.5f;

    float startVolume;

    void Awake()
    {
        // Taken once, so a fade that starts while another runs still returns to full volume.
        startVolume = musicSource.volume;
    }

    public IEnumerator FadeMusic(MusicStates.States state)
    {
        // Both fades end by time rather than by volume, so two overlapping fades cannot hold
        // each other up.
        float lerpTime = 0f;
        while (lerpTime < 1f)
        {
            lerpTime += Time.deltaTime / fadeTime;
            musicSource.volume = Mathf.Lerp(startVolume, 0f, lerpTime);
            yield return null;
        }

        musicSource.clip = stateClips[(int)state];
        musicSource.Play();

        lerpTime = 0f;
        while (lerpTime < 1f)
        {
            lerpTime += Time.deltaTime / fadeTime;
            musicSource.volume = Mathf.Lerp(0f, startVolume, lerpTime);
            yield return null;
        }

        MusicStates.curState = state;
    }

}
