/*
 * Keeps a named list of sounds, plus the settings UI for two mixer volumes: effects and music.
 * Awake gives each Sound its own AudioSource on this object, and every playback method afterwards
 * finds a Sound by name and drives that source. The sliders hold mixer levels in decibels. Start
 * loads them from PlayerPrefs, and AudioVolume pushes a slider to its exposed mixer parameter. The
 * save, mute and toggle handlers write back under the same two keys. Levels below about -49 count
 * as muted for the button icons, and -80 is used as the silent level.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;


public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Filled in the Inspector. Names are matched exactly, and with duplicate names the lookups
    /// only ever find the first entry.
    /// </summary>
    public Sound[] sounds;

    public static float sfxVolume;
    /// <summary>
    /// Only the audioMixer of each group is used here, to reach its exposed parameter, sfxVolume or
    /// musicVolume.
    /// </summary>
    public AudioMixerGroup sfxMixerGroup;
    public AudioMixerGroup musicMixerGroup;
    /// <summary>
    /// Either slider may be null, and Start then skips it. The handlers compare the slider they are
    /// given against these references to tell which channel a call is for.
    /// </summary>
    public Slider publicSfxSlider;
    public Slider publicMusicSlider;
    public Button publicSfxButton;
    public Button publicMusicButton;

    /// <summary>
    /// Button icons: mute is shown while a level sits at the silent end, unmute otherwise.
    /// </summary>
    public Sprite mute;
    public Sprite unmute;

    private void Awake()
    {
        // This runs in Awake so that each source exists before a Start or a later call reaches
        // Play, which uses s.source without a check.
        foreach (Sound s in sounds)
        {
            s.source = gameObject.AddComponent<AudioSource>();
            s.source.outputAudioMixerGroup = s.output;
            s.source.clip = s.clip;
            s.source.volume = s.volume;
            s.source.loop = s.loop;
        }


    }

    void Start()
    {
        if (publicSfxSlider != null)
        {
            // With no saved level, 0 dB is stored and sent to the mixer, while the slider and icon
            // keep whatever the scene set.
            if (!PlayerPrefs.HasKey("SFXVOLUME"))
            {

                Debug.Log("No SFXVOLUME pref");
                PlayerPrefs.SetFloat("SFXVOLUME", 0.0f);
                sfxMixerGroup.audioMixer.SetFloat("sfxVolume", 0.0f);

            }
            else
            {

                // The slider is set first and then applied, so the mixer matches the stored level.
                // For example, a saved -80 gives -80 dB and the mute icon.
                publicSfxSlider.value = PlayerPrefs.GetFloat("SFXVOLUME");
                AudioVolume(publicSfxSlider);

                if (publicSfxSlider.value < -49f)
                {
                    publicSfxButton.image.sprite = mute;
                }
                else
                {
                    publicSfxButton.image.sprite = unmute;
                }
            }
        }

        if (publicMusicSlider != null)
        {
            if (!PlayerPrefs.HasKey("MUSICVOLUME"))
            {
                Debug.Log("No MUSICVOLUME pref");
                PlayerPrefs.SetFloat("MUSICVOLUME", 0.0f);
                musicMixerGroup.audioMixer.SetFloat("musicVolume", 0.0f);

            }
            else
            {
                publicMusicSlider.value = PlayerPrefs.GetFloat("MUSICVOLUME");
                AudioVolume(publicMusicSlider);

                if (publicMusicSlider.value < -49f)
                {
                    publicMusicButton.image.sprite = mute;
                }
                else
                {
                    publicMusicButton.image.sprite = unmute;
                }

            }
        }
    }

    public void AudioVolume(Slider slider)
    {
       
        // Any slider other than the effects one is treated as music, so a null or unrelated slider
        // changes the music level.
        if (slider == publicSfxSlider)
        {
            sfxMixerGroup.audioMixer.SetFloat("sfxVolume", slider.value);

            // The low end of the slider is pushed down to -80 dB so the channel goes silent. A
            // value of -50 becomes -80, while -49.5 is sent as it is.
            if (slider.value <= -50f)
            {
                sfxMixerGroup.audioMixer.SetFloat("sfxVolume", -80f);
            }
        }
        else
        {
            

            musicMixerGroup.audioMixer.SetFloat("musicVolume", slider.value);

            if (slider.value <= -50f)
            {
                musicMixerGroup.audioMixer.SetFloat("musicVolume", -80f);
            }
        }
            
    }

    public void SliderRelease(Slider slider)
    {
        // Stores the level and plays TestAudioVolume as a sample. The same sound is used for both
        // channels, so its own output group decides which volume the sample reflects.
        if (slider == publicSfxSlider)
        {
            PlayerPrefs.SetFloat("SFXVOLUME", slider.value);
            Play("TestAudioVolume");
            Debug.Log("SliderRelease");
        }
        else
        {
            PlayerPrefs.SetFloat("MUSICVOLUME", slider.value);
            Play("TestAudioVolume");
            Debug.Log("SliderRelease");
        }
          
        



    }

    public void MuteBySlider(Slider slider)
    {
        
        // Above -49, the slider is set back to the saved level and shows the unmute icon, and with
        // no saved level yet, 0 is stored and the slider is left alone. At -49 or below, the
        // slider is forced to -80, which is also saved, and the mute icon is shown.
        if (slider == publicSfxSlider)
        {

            if (slider.value > -49f)
            {
               
                
                if (!PlayerPrefs.HasKey("SFXVOLUME"))
                {
                    PlayerPrefs.SetFloat("SFXVOLUME", 0.0f);
                    Debug.Log("PLayerPrefs finns inte");
                }
                else
                {
                    slider.value = PlayerPrefs.GetFloat("SFXVOLUME");
                    Debug.Log("Slider -80 ska bli 0: " + slider.value);

                    publicSfxButton.image.sprite = unmute;
                }


            }
            else
            {
                slider.value = -80f;
                // Saving -80 here means a later Start shows this channel muted.
                PlayerPrefs.SetFloat("SFXVOLUME", slider.value);
                Debug.Log("Slider 0 ska bli -80: " + slider.value);
                publicSfxButton.image.sprite = mute;
            }

        }
        else
        {
            if (slider.value > -49f)
            {
                            
                if (!PlayerPrefs.HasKey("MUSICVOLUME"))
                {
                    PlayerPrefs.SetFloat("MUSICVOLUME", 0.0f);
                    Debug.Log("PLayerPrefs finns inte");
                }
                else
                {
                    slider.value = PlayerPrefs.GetFloat("MUSICVOLUME");
                    Debug.Log("Slider -80 ska bli 0: " + slider.value);

                    publicMusicButton.image.sprite = unmute;
                }


            }
            else
            {
                
                slider.value = -80f;
                PlayerPrefs.SetFloat("MUSICVOLUME", slider.value);
                Debug.Log("Slider 0 ska bli -80: " + slider.value);
                publicMusicButton.image.sprite = mute;
            }
        }
    }

    /// <summary>
    /// Works as a toggle. The current level is saved before muting so that unmuting restores it, or
    /// 0 dB when the saved level is itself muted. Since -80 is below -49, the next press takes the
    /// restore branch.
    /// </summary>
    public void MuteButton(Slider slider)
    {
        if (slider == publicSfxSlider)
        {

            if (slider.value > -49f)
            {
                PlayerPrefs.SetFloat("SFXVOLUME", slider.value);
                slider.value = -80f;
                publicSfxButton.image.sprite = mute;

            }
            else
            {
                // A level saved at the mute end has nothing to bring back, so 0 dB is restored.
                if (PlayerPrefs.GetFloat("SFXVOLUME") <= -49f)
                {
                    PlayerPrefs.SetFloat("SFXVOLUME", 0.0f);
                }
                // For example, muting from -12 saves -12 and the next press restores -12, while a
                // saved -80 from MuteBySlider is first replaced by 0.
                slider.value = PlayerPrefs.GetFloat("SFXVOLUME");
                publicSfxButton.image.sprite = unmute;
            }

        }
        else
        {
            if (slider.value > -49f)
            {
                PlayerPrefs.SetFloat("MUSICVOLUME", slider.value);
                slider.value = -80f;
                publicMusicButton.image.sprite = mute;

            }
            else
            {
                // A level saved at the mute end has nothing to bring back, so 0 dB is restored.
                if (PlayerPrefs.GetFloat("MUSICVOLUME") <= -49f)
                {
                    PlayerPrefs.SetFloat("MUSICVOLUME", 0.0f);
                }
                slider.value = PlayerPrefs.GetFloat("MUSICVOLUME");
                publicMusicButton.image.sprite = unmute;
            }
        }

    }

    public void Play(string name)
    {
        // Array.Find returns the first Sound with exactly this name, or null, which is logged and
        // ignored.
        Sound s = Array.Find(sounds, sound => sound.name == name);
        
        if (s == null)
        {
            Debug.LogWarning("Sound: " + name + " not found");
            return;
        }
        // Pitch is set again on each play: the fixed value, or with randomPitch a new float
        // between randomPitchMin and randomPitchMax, both included.
        if (s.randomPitch == false)
        {
            s.source.pitch = s.pitch;
        }else if (s.randomPitch == true)
        {
            s.source.pitch = UnityEngine.Random.Range(s.randomPitchMin, s.randomPitchMax);
        }
        
        s.source.Play();
    }

    public void PlayPitch(string name, float pitch)
    {
        Sound s = Array.Find(sounds, sound => sound.name == name);

        if (s == null)
        {
            Debug.LogWarning("Sound: " + name + " not found");
            return;
        }

        // This pitch stays on the source until another call sets it, for example the next Play.
        s.source.pitch = pitch;
        s.source.Play();
        
        
    }

    public void RampDownPitch(string name, float pitch)
    {
        Sound s = Array.Find(sounds, sound => sound.name == name);

        if (s == null)
        {
            Debug.LogWarning("Sound: " + name + " not found");
            return;
        }

        // Only changes the pitch without starting the source, so it affects playback already in
        // progress. Each play method here sets the pitch again before it starts.
        s.source.pitch = pitch;
        

    }

    public void Pause(string name)
    {
        Sound s = Array.Find(sounds, sound => sound.name == name);

        if (s == null)
        {
            Debug.LogWarning("Sound: " + name + " not found");
            return;
        }
        s.source.Pause();
    }
  
    public void Stop(string name)
    {
        
        Sound s = Array.Find(sounds, sound => sound.name == name);

        if (s == null)
        {
            Debug.LogWarning("Sound: " + name + " not found");
            return;
        }
        s.source.Stop();
    }





    public void PlayOneShot(string name, float pitch)
    {

        Sound s = Array.Find(sounds, sound => sound.name == name);
        if (s == null)
        {
            Debug.LogWarning("Sound: " + name + " not found");
            return;
        }

        s.source.pitch = pitch;
        // PlayOneShot layers the clip over whatever the source is already playing instead of
        // restarting it, and does not loop. The pitch set just above also applies to anything
        // already playing on this source.
        s.source.PlayOneShot(s.clip);
    }




}
