// Stand-in for Animator, AudioSource, AudioClip and ParticleSystem: they play nothing here and record what
// they were told (parameters, triggers, clip, playing) for a run to read.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Animator : Behaviour
    {
        PropertyTable parameters = new PropertyTable();
        /// <summary>Every trigger set, in order (host reads it).</summary>
        public List<string> Triggers { get; private set; } = new List<string>();

        public void SetBool(string name, bool value) => parameters.Set(name, value);
        public bool GetBool(string name) => parameters.Get(name, false);
        public void SetTrigger(string name) { parameters.Set(name, true); Triggers.Add(name); }
    }

    public partial class AudioClip : Object
    {
        AudioClip() { }
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    public partial class AudioSource : Behaviour
    {
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public float spatialBlend { get; set; }
        /// <summary>Clips given to PlayOneShot, in order (host reads it).</summary>
        public List<AudioClip> OneShots { get; private set; } = new List<AudioClip>();
        public void PlayOneShot(AudioClip clip) => OneShots.Add(clip);
    }

    public partial class ParticleSystem : Component
    {
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying { get; private set; }
        void OnEnable() { if (playOnAwake) isPlaying = true; }
        void OnDisable() => isPlaying = false;
    }
}
