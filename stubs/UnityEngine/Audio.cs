// Stand-in for Unity: audio sources that print what they play, and one mixer that keeps the
// floats set on it.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public AudioMixerGroup outputAudioMixerGroup;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool isPlaying;

        public void Play()
        {
            // A blank clip has no length, so only a looping one goes on playing.
            isPlaying = loop;
            Print("Play", clip);
        }

        public void Pause()
        {
            isPlaying = false;
            Print("Pause", clip);
        }

        public void Stop()
        {
            isPlaying = false;
            Print("Stop", clip);
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            Print("PlayOneShot", oneShot);
        }

        void Print(string what, AudioClip played)
        {
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "sound: {0} {1} pitch {2:0.###}", what, played?.name, pitch));
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        public Dictionary<string, float> floats = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            floats[name] = value;
            return true;
        }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer;
    }
}
