// Stand-in for Unity (UnityEngine): audio clips, audio sources and the microphone. Nothing is
// heard: sources record what they play, and the microphone writes what the host says it hears.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        internal float[] data;
        int clipFrequency;

        public int samples { get { return data.Length; } }
        public int frequency { get { return clipFrequency; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.data = new float[lengthSamples];
            clip.clipFrequency = frequency;
            return clip;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        bool playing;
        float playStart;

        /// <summary>Every clip played, by Play or PlayOneShot, in order; for the host to read.</summary>
        public readonly List<AudioClip> played = new List<AudioClip>();

        public void Play()
        {
            playing = true;
            playStart = Time.time;
            played.Add(clip);
        }

        public void Stop() { playing = false; }

        public void PlayOneShot(AudioClip oneShot) { played.Add(oneShot); }

        /// <summary>The last samples of the playing clip before its playhead, which advances with Time.</summary>
        public void GetOutputData(float[] samples, int channel)
        {
            Array.Clear(samples, 0, samples.Length);
            if (!playing || clip == null) return;
            long head = (long)((Time.time - playStart) * clip.frequency);
            if (!loop && head > clip.samples) return;
            for (int i = 0; i < samples.Length; i++)
            {
                long index = head - samples.Length + i;
                if (index >= 0) samples[i] = clip.data[index % clip.samples];
            }
        }
    }

    public static class Microphone
    {
        static Func<float, float> heard;
        static AudioClip recording;
        static bool looping;
        static float startTime;
        static long written;

        public static string[] devices { get { return new string[] { "Stand-in microphone" }; } }

        /// <summary>Host surface: what the device hears, a sample value for each moment of Time.time.</summary>
        public static void Hear(Func<float, float> signal) { heard = signal; }

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            recording = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
            looping = loop;
            startTime = Time.time;
            written = 0;
            Record();
            return recording;
        }

        public static int GetPosition(string deviceName)
        {
            return recording == null ? 0 : (int)(written % recording.samples);
        }

        internal static void Reset()
        {
            heard = null;
            recording = null;
        }

        /// <summary>Writes what the device heard up to the present Time into the recording.</summary>
        internal static void Record()
        {
            if (recording == null) return;
            long upTo = (long)((Time.time - startTime) * recording.frequency) + 1;
            if (!looping) upTo = Math.Min(upTo, recording.samples);
            for (; written < upTo; written++)
            {
                float t = startTime + written / (float)recording.frequency;
                recording.data[written % recording.samples] = heard == null ? 0f : heard(t);
            }
        }
    }
}
