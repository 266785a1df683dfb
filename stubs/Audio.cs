// Part of the stand-in for Unity: AudioClip (silent or host-made samples, read from .wav),
// AudioSource (playback state and time, no sound device) and the AudioMixer with its groups and
// exposed parameters (read from a .mixer file).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        float[] data = new float[0];
        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        public float length { get { return frequency == 0 ? 0 : (float)samples / frequency; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            // The clip starts silent, and stream is ignored.
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
        }

        public bool SetData(float[] values, int offsetSamples)
        {
            Array.Copy(values, 0, data, offsetSamples * channels, Math.Min(values.Length, data.Length - offsetSamples * channels));
            return true;
        }

        // Fills the array from offsetSamples on, wrapping around the clip's end.
        public bool GetData(float[] values, int offsetSamples)
        {
            for (int i = 0; i < values.Length; i++) values[i] = data.Length == 0 ? 0 : data[(offsetSamples * channels + i) % data.Length];
            return true;
        }

        // Reads the header of a PCM .wav: channels, rate and the size of its data chunk.
        internal static AudioClip FromWav(string file)
        {
            byte[] bytes = File.ReadAllBytes(file);
            int channels = BitConverter.ToInt16(bytes, 22);
            int rate = BitConverter.ToInt32(bytes, 24);
            int bits = BitConverter.ToInt16(bytes, 34);
            int pos = 12;
            int dataSize = 0;
            while (pos + 8 <= bytes.Length)
            {
                string id = System.Text.Encoding.ASCII.GetString(bytes, pos, 4);
                int size = BitConverter.ToInt32(bytes, pos + 4);
                if (id == "data") { dataSize = size; break; }
                pos += 8 + size;
            }
            int frames = dataSize / Math.Max(1, channels * bits / 8);
            // Only the frame count, channels and rate are kept; the samples stay zero rather than
            // holding the file's sound.
            return Create("", frames, channels, rate, false);
        }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip clipValue;
        [SerializeField] float volumeValue = 1;
        [SerializeField] bool loopValue;
        [SerializeField] bool playOnAwakeValue = true;
        [SerializeField] Audio.AudioMixerGroup outputGroup;
        float playTime;
        bool playing;

        public AudioClip clip { get { return clipValue; } set { clipValue = value; playing = false; playTime = 0; } }
        public float volume { get { return volumeValue; } set { volumeValue = Mathf.Clamp01(value); } }
        public bool loop { get { return loopValue; } set { loopValue = value; } }
        public bool playOnAwake { get { return playOnAwakeValue; } set { playOnAwakeValue = value; } }
        public Audio.AudioMixerGroup outputAudioMixerGroup { get { return outputGroup; } set { outputGroup = value; } }
        public bool isPlaying { get { return playing; } }
        public float time { get { return playTime; } set { playTime = clipValue == null ? 0 : Mathf.Clamp(value, 0, clipValue.length); } }
        public int timeSamples { get { return clipValue == null ? 0 : Mathf.Min((int)(playTime * clipValue.frequency), Math.Max(0, clipValue.samples - 1)); } }

        public void Play()
        {
            if (clipValue == null) return;
            playing = true;
            playTime = 0;
            // No sound is made here; the clip is only recorded in EngineHost.PlayedSounds, while
            // Unity plays it through the audio output.
            EngineHost.PlayedSounds.Add(new KeyValuePair<AudioSource, AudioClip>(this, clipValue));
        }
        public void Stop() { playing = false; playTime = 0; }
        public void PlayOneShot(AudioClip oneShot) { PlayOneShot(oneShot, 1); }
        /// <summary>
        /// volumeScale is ignored here; Unity scales the one-shot's volume by it.
        /// </summary>
        public void PlayOneShot(AudioClip oneShot, float volumeScale)
        {
            if (oneShot != null) EngineHost.PlayedSounds.Add(new KeyValuePair<AudioSource, AudioClip>(this, oneShot));
        }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1); }
        /// <summary>
        /// volume and position are ignored here and no object is made; Unity creates a temporary
        /// GameObject with an AudioSource at the position to play the clip.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            if (clip != null) EngineHost.PlayedSounds.Add(new KeyValuePair<AudioSource, AudioClip>(null, clip));
        }

        void Awake() { if (playOnAwakeValue && clipValue != null) Play(); }

        // Playback time moves with the frame; a looping clip wraps, another stops at its end.
        internal override void EngineUpdate()
        {
            if (!playing || clipValue == null) return;
            playTime += Time.deltaTime;
            if (playTime < clipValue.length) return;
            if (loopValue && clipValue.length > 0) playTime %= clipValue.length;
            else Stop();
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }

    public class AudioMixer : Object
    {
        readonly List<AudioMixerGroup> groups = new List<AudioMixerGroup>();
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        // Groups named by path, "Master" or "Master/FX"; every group whose name contains subPath.
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            return groups.Where(g => g.name.IndexOf(subPath, StringComparison.OrdinalIgnoreCase) >= 0).ToArray();
        }

        public bool SetFloat(string name, float value)
        {
            if (!parameters.ContainsKey(name)) return false;
            parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) { return parameters.TryGetValue(name, out value); }

        // A .mixer file: "group <name>" and "param <name> [<value>]" lines.
        internal static AudioMixer FromFile(string file)
        {
            AudioMixer m = new AudioMixer();
            foreach (string[] parts in File.ReadAllLines(file).Select(l => l.Trim().Split(' ')).Where(p => p.Length >= 2))
            {
                if (parts[0] == "group") m.groups.Add(new AudioMixerGroup { name = parts[1] });
                if (parts[0] == "param") m.parameters[parts[1]] = parts.Length > 2 ? float.Parse(parts[2], System.Globalization.CultureInfo.InvariantCulture) : 0;
            }
            return m;
        }
    }
}
