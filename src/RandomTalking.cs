using UnityEngine;

/// <summary>
/// Plays a random voice clip when an object passes the ball.
/// </summary>
public class RandomTalking : MonoBehaviour {

    public AudioSource source;
    public AudioClip[] clips;

    public void PlayRandomTalkingSFX()
    {
        // Every passing object calls this from its LateUpdate, so an empty list must not throw.
        if (clips.Length == 0)
        {
            return;
        }
        source.PlayOneShot(clips[Random.Range(0, clips.Length)]);
    }

}
