// Stand-in for Unity's animation, audio and particle components: they only hold state; nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animation : Behaviour
    {
        // Name of the clip last started; "" when Play() started the default clip.
        public string lastPlayed;
        public bool isPlaying { get; private set; }

        public bool Play() { isPlaying = true; lastPlayed = ""; return true; }
        public bool Play(string animation) { isPlaying = true; lastPlayed = animation; return true; }
        public void Stop() { isPlaying = false; }
        public void Stop(string name) { isPlaying = false; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) { parameters[name] = value; }
    }

    public class AudioClip : Object
    {
        public AudioClip() { }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool mute { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        // Fast-forwards and leaves the system paused, as Unity does.
        public void Simulate(float t) { isPlaying = false; }
    }
}
