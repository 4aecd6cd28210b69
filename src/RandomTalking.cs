using UnityEngine;

/// <summary>
/// Plays a random voice clip when an object passes the ball.
/// </summary>
public class RandomTalking : MonoBehaviour {

    public AudioSource source;
    public AudioClip[] clips;

    public void PlayRandomTalkingSFX()
    {
        source.PlayOneShot(clips[Random.Range(0, clips.Length)]);
    }

}
