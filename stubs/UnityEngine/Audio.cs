// Stand-in for the Unity engine's audio: sources keep clip, flags and playing state (no sound is made); the microphone is a device the host feeds.
using System;
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
}

namespace UnityEngine
{
    public class AudioClip : Object
    {
        float[] data = new float[0];
        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        public float length { get { return frequency == 0 ? 0f : (float)samples / frequency; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
        }
        public bool GetData(float[] buffer, int offsetSamples)
        {
            for (int i = 0; i < buffer.Length && data.Length > 0; i++) buffer[i] = data[(offsetSamples * channels + i) % data.Length];
            return data.Length > 0;
        }
        public bool SetData(float[] buffer, int offsetSamples)
        {
            for (int i = 0; i < buffer.Length && data.Length > 0; i++) data[(offsetSamples * channels + i) % data.Length] = buffer[i];
            return data.Length > 0;
        }
    }

    public class AudioSource : Behaviour
    {
        bool playing;
        float startedAt;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }
        /// <summary>The clips given to PlayOneShot, in order.</summary>
        public readonly List<AudioClip> oneShots = new List<AudioClip>();

        public bool isPlaying
        {
            get { return playing && clip != null && (loop || Time.time - startedAt < clip.length || Time.time == startedAt); }
        }
        public void Play()
        {
            if (clip == null) return;
            playing = true;
            startedAt = Time.time;
        }
        public void Stop() { playing = false; }
        public void PlayOneShot(AudioClip oneShot) { oneShots.Add(oneShot); }
    }

    public static class Microphone
    {
        static AudioClip recording;
        static bool looping, running;
        static int position;

        /// <summary>
        /// This is always one device here, whatever is attached, unlike Unity, which lists the real
        /// devices.
        /// </summary>
        public static string[] devices { get { return new[] { "Microphone" }; } }

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            recording = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
            looping = loop;
            running = true;
            position = 0;
            return recording;
        }
        public static void End(string deviceName) { running = false; }
        public static bool IsRecording(string deviceName) { return running; }
        /// <summary>
        /// The position moves only when the host calls Feed, never with time as on a real device,
        /// so a script polling it sees new samples only after a feed.
        /// </summary>
        public static int GetPosition(string deviceName) { return running ? position : 0; }

        /// <summary>Host: the sound that reaches the device, written into the recording at its current position.</summary>
        public static void Feed(float[] sound)
        {
            if (!running) return;
            foreach (float sample in sound)
            {
                recording.SetData(new[] { sample }, position);
                position++;
                if (position < recording.samples) continue;
                if (!looping) { running = false; return; }
                position = 0;
            }
        }

        internal static void Reset() { recording = null; running = false; position = 0; }
    }
}
