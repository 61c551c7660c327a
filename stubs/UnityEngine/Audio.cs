// Stand-in for the Unity engine, not the engine itself: a microphone that records from the 16-bit
// mono WAV file named by the environment variable MICROPHONE (no device where it is unset), and
// playback of its clip in game time.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum FFTWindow { }

    public class AudioClip
    {
        internal float[] samples = new float[0];
        internal int frequency;
    }

    public static class Microphone
    {
        static Stopwatch recording;
        static int frequency;

        static string File => Environment.GetEnvironmentVariable("MICROPHONE") is string f && f != "" ? f : null;

        public static string[] devices => File == null ? new string[0] : new[] { File };

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            Microphone.frequency = frequency;
            // With no device nothing records and there is no clip.
            recording = File == null ? null : Stopwatch.StartNew();
            if (File == null) return null;
            var clip = new AudioClip { frequency = frequency };
            var b = System.IO.File.ReadAllBytes(File);
            // Walks the RIFF chunks: the rate in "fmt ", 16-bit samples in "data".
            for (int i = 12, size; i + 8 <= b.Length; i += 8 + size + (size & 1))
            {
                string id = Encoding.ASCII.GetString(b, i, 4);
                size = Math.Min(BitConverter.ToInt32(b, i + 4), b.Length - i - 8);
                if (id == "fmt ") clip.frequency = BitConverter.ToInt32(b, i + 12);
                if (id != "data") continue;
                clip.samples = new float[size / 2];
                for (int k = 0; k < clip.samples.Length; k++) clip.samples[k] = BitConverter.ToInt16(b, i + 8 + 2 * k) / 32768f;
            }
            return clip;
        }

        // Samples written so far, in real time.
        public static int GetPosition(string deviceName) => recording == null ? 0 : (int)(recording.Elapsed.TotalSeconds * frequency);

        public static bool IsRecording(string deviceName) => recording != null;
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool mute;
        float started;

        public void Play() => started = Host.time;

        // The samples just before the play position, which advances in game time; silence without a clip.
        public void GetOutputData(float[] samples, int channel)
        {
            var clip = this.clip ?? new AudioClip();
            int end = (int)((Host.time - started) * clip.frequency);
            for (int k = 0; k < samples.Length; k++)
            {
                int j = end - samples.Length + k;
                samples[k] = j >= 0 && j < clip.samples.Length ? clip.samples[j] : 0;
            }
        }
    }
}
