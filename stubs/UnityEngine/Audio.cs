// Stand-in for the Unity engine (UnityEngine): plain .NET replacement, see README.
using System;

namespace UnityEngine
{
    /// <summary>Silent clip: length 0 unless created with samples.</summary>
    public sealed class AudioClip : Object
    {
        internal AudioClip() { }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;
        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        public bool isReadyToPlay => true;
        public AudioDataLoadState loadState => AudioDataLoadState.Loaded;
        public bool LoadAudioData() => true;
        public bool UnloadAudioData() => true;
        /// <summary>
        /// Leaves the buffer untouched and still reports success; Unity fills it with the clip's
        /// sample data from the given offset.
        /// </summary>
        public bool GetData(float[] data, int offsetSamples) => true;
        /// <summary>
        /// The samples are thrown away, so a later GetData gives nothing back; Unity stores them in
        /// the clip.
        /// </summary>
        public bool SetData(float[] data, int offsetSamples) => true;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
            => new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => Create(name, lengthSamples, channels, frequency, false, stream);
    }

    /// <summary>Holds the audio settings; plays nothing (isPlaying stays false).</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying => false;
        public float time { get; set; }
        public int timeSamples { get; set; }
        public int priority { get; set; } = 128;
        public float panLevel { get; set; } = 1f;
        public float pan { get; set; }
        public float spatialBlend { get; set; }
        public float panStereo { get; set; }
        public float spread { get; set; }
        public float dopplerLevel { get; set; } = 1f;
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; }
        public bool ignoreListenerVolume { get; set; }
        public bool ignoreListenerPause { get; set; }
        public bool bypassEffects { get; set; }
        public bool bypassListenerEffects { get; set; }
        public bool bypassReverbZones { get; set; }
        public void Play() { }
        public void Play(ulong delay) { }
        public void PlayDelayed(float delay) { }
        public void PlayScheduled(double time) { }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public void Stop() { }
        public void Pause() { }
        public void UnPause() { }
        /// <summary>
        /// Creates nothing; Unity spawns a temporary object with an AudioSource that plays the clip
        /// at that point and is destroyed afterwards.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
        public AudioVelocityUpdateMode velocityUpdateMode { get; set; }
    }
}
