// Stand-in for Unity's audio module (UnityEngine.AudioModule: AudioClip, AudioSource, UnityEngine.Audio.AudioMixer): not the module itself; only the members this game calls, written from its callers.
// Nothing is heard: a source keeps its playing state and playback position so a run or a test can read what happened.

using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        private float _length;

        public AudioClip() { }

        /// <summary>Length of the clip in seconds (0 for a blank placeholder).</summary>
        public float length => _length;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            var clip = new AudioClip();
            clip.name = name;
            clip._length = frequency > 0 ? (float)lengthSamples / frequency : 0f;
            return clip;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1f;
        public float volume = 1f;
        public bool loop;

        // Playback is runtime state: a clone starts stopped.
        [System.NonSerialized] private bool _playing;
        [System.NonSerialized] private bool _paused;
        [System.NonSerialized] private float _time;

        public bool isPlaying => _playing;

        public void Play()
        {
            _time = 0f;
            _paused = false;
            _playing = clip != null;
        }

        public void Stop()
        {
            _playing = false;
            _paused = false;
            _time = 0f;
        }

        public void Pause()
        {
            if (!_playing) return;
            _playing = false;
            _paused = true;
        }

        public void UnPause()
        {
            if (!_paused) return;
            _paused = false;
            _playing = clip != null;
        }

        // Audio runs on real time, as in Unity (Time.timeScale does not slow it).
        private void Update()
        {
            if (!_playing) return;
            if (clip == null)
            {
                Stop();
                return;
            }
            _time += Time.unscaledDeltaTime * Mathf.Abs(pitch);
            if (_time < clip.length) return;
            if (!loop) Stop();
            else _time = clip.length > 0f ? _time % clip.length : 0f;
        }

        // A disabled or deactivated source stops, as in Unity.
        private void OnDisable()
        {
            Stop();
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
        {
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            var source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
            Object.Destroy(go, clip != null ? clip.length : 0f);
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> _parameters = new Dictionary<string, float>();

        public AudioMixer() { }

        public bool SetFloat(string name, float value)
        {
            _parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return _parameters.TryGetValue(name, out value);
        }
    }
}
