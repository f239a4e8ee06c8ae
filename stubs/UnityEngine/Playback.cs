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
        /// <summary>The state last started with Play (host reads it).</summary>
        public string PlayedState { get; private set; }
        public float speed { get; set; } = 1f;

        public void SetBool(string name, bool value) => parameters.Set(name, value);
        public bool GetBool(string name) => parameters.Get(name, false);
        public void SetFloat(string name, float value) => parameters.Set(name, value);
        public float GetFloat(string name) => parameters.Get(name, 0f);
        public void SetInteger(string name, int value) => parameters.Set(name, value);
        public int GetInteger(string name) => parameters.Get(name, 0);
        public void SetTrigger(string name) { parameters.Set(name, true); Triggers.Add(name); }
        public void ResetTrigger(string name) => parameters.Set(name, false);
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) => PlayedState = stateName;
    }

    public partial class AudioClip : Object
    {
        AudioClip() { }
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    public partial class AudioSource : Behaviour
    {
        bool playing;
        float startedAt;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public float spatialBlend { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        /// <summary>Clips given to PlayOneShot, in order (host reads it).</summary>
        public List<AudioClip> OneShots { get; private set; } = new List<AudioClip>();
        /// <summary>True from Play until Stop, or until a non-looping clip of known length has run out at this pitch.</summary>
        public bool isPlaying => playing && (loop || clip == null || clip.length <= 0 || Time.time - startedAt < clip.length / Mathf.Max(Mathf.Abs(pitch), 1e-4f));
        public void Play() { playing = true; startedAt = Time.time; }
        public void Stop() => playing = false;
        public void PlayOneShot(AudioClip clip) => OneShots.Add(clip);
        public void PlayOneShot(AudioClip clip, float volumeScale) => OneShots.Add(clip);
        void OnEnable() { if (playOnAwake && clip != null) Play(); }
        void OnDisable() => playing = false;
    }

    public partial class ParticleSystem : Component
    {
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying { get; private set; }
        public bool isStopped => !isPlaying;
        public void Play(bool withChildren = true) { foreach (var p in Systems(withChildren)) p.isPlaying = true; }
        public void Stop(bool withChildren = true) { foreach (var p in Systems(withChildren)) p.isPlaying = false; }
        IEnumerable<ParticleSystem> Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        void OnEnable() { if (playOnAwake) isPlaying = true; }
        void OnDisable() => isPlaying = false;
    }
}
