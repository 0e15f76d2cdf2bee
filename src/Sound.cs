using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// One sound that AudioManager plays by name. Awake gives it its own AudioSource.
/// </summary>
[System.Serializable]
public class Sound
{
    public string name;
    public AudioClip clip;
    public float volume;
    public float pitch;
    public bool loop;
    public AudioMixerGroup output;
    public bool randomPitch;
    public float randomPitchMin;
    public float randomPitchMax;
    public AudioSource source;
}
