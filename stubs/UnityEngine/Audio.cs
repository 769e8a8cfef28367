// Stand-in for the Unity engine: audio is not heard. AudioSource prints what it plays and stays
// playing for the clip's length.
using System;
using System.Globalization;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        [NonSerialized] float endsAt = -1;

        public bool isPlaying { get { return endsAt >= 0 && (loop || Time.realtimeSinceStartup < endsAt); } }

        public void Play()
        {
            if (clip == null) return;
            endsAt = Time.realtimeSinceStartup + clip.length;
            Console.WriteLine("sound: " + clip.name + " " + volume.ToString("0.##", CultureInfo.InvariantCulture));
        }

        public void Stop() { endsAt = -1; }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>
    /// Empty here, unlike Unity's AudioMixer, which has members such as SetFloat and GetFloat.
    /// </summary>
    public class AudioMixer : Object { }
}
