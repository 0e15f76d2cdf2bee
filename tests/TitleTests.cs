/*
 * Checks the Loader (build index 0), TitleScreen (1) and Language (2) scenes. Each is opened with
 * Start on the same temporary prefs, so a later Start in one test sees what an earlier one saved.
 * Run clicks buttons, slides sliders and waits, and the lines it returns reveal sounds, analytics
 * and opened addresses. Mixer levels are read from Scenes.mixer.floats and settings from
 * PlayerPrefs. The localization checks call LocalizationManager.Instance right after changing the
 * LANGUAGE pref, with no restart.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs of the Loader, Language and TitleScreen scenes.
/// </summary>
public class TitleTests : GameTest
{
    /// <summary>
    /// Every key must come back as something other than the key itself in both languages, 0 and 1.
    /// </summary>
    static readonly string[] keys = { "CHOOSE_LANGUAGE", "SAVE", "GOOD", "GREAT", "AWESOME", "YOU_GOT_THIS", "TRY_AGAIN", "HI_SCORE", "SCORE", "LEVEL", "DIFF_STRING", "DIFF_STRING_POSITIVE" };

    [Fact]
    public void FirstLaunchGoesToLanguageAndLaterLaunchesToTheTitle()
    {
        Start(0);
        Assert.Contains("analytics: Game_Launched", Run("wait 0.2"));
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        // Choosing Swedish marks the language as chosen, so the next launch skips to the title
        // screen.
        Run("click Swedish");
        Start(0);
        Run("wait 0.2");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void LoadLevelShowsProgressDropsTheMasterVolumeAndOpensTheScene()
    {
        Start(1);
        // Time is frozen first, so 1 after the click shows that Play restores it.
        Time.timeScale = 0f;
        Run("click Play");
        Assert.NotNull(Find("LoadPanel"));
        Assert.Equal(1f, Time.timeScale);
        // Read right after the click, before any frame; a higher value after one short wait shows
        // the slider follows the load.
        float progress = Find<Slider>("LoadSlider").value;
        Run("wait 0.02");
        Assert.True(Find<Slider>("LoadSlider").value > progress);
        Run("wait 0.05");
        // Once the main scene is active, the master volume sits at -80.
        Assert.Equal(-80f, Scenes.mixer.floats["masterVolume"]);
        Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void PickingALanguageEnablesSaveRelabelsAndIsShownNextTime()
    {
        Start(2);
        // Save before any choice stays disabled and the scene does not change.
        Run("wait 0.02", "click Save", "wait 0.2");
        Assert.False(Find<Button>("Save").interactable);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Run("click Swedish");
        Assert.Equal(1, PlayerPrefs.GetInt("LANGUAGE"));
        Assert.Equal(1, PlayerPrefs.GetInt("ISLANGUAGECHOOSEN"));
        Assert.Equal("Välj ditt språk", Text("ChooseLanguageText"));
        Assert.Equal("Spara", Text("SaveText"));
        Run("click Save", "wait 0.2");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        // The saved choice is shown as the selected toggle when the scene opens again.
        Start(2);
        Run("wait 0.02");
        Assert.True(Find<Toggle>("Swedish").isOn);
        Assert.False(Find<Toggle>("English").isOn);
    }

    [Fact]
    public void EveryKeyAnswersInTheSavedLanguage()
    {
        Start(0);
        foreach (int language in new[] { 0, 1 })
        {
            PlayerPrefs.SetInt("LANGUAGE", language);
            Assert.All(keys, key => Assert.NotEqual(key, LocalizationManager.Instance.GetText(key)));
        }
        Assert.Equal("Spara", LocalizationManager.Instance.GetText("SAVE"));
        // DIFF_STRING takes the point count as its {0} argument.
        Assert.Equal("Bara 5 poäng till för att slå ditt rekord!", string.Format(LocalizationManager.Instance.GetText("DIFF_STRING"), 5));
        PlayerPrefs.SetInt("LANGUAGE", 0);
        Assert.Equal("Save", LocalizationManager.Instance.GetText("SAVE"));
    }

    [Fact]
    public void TitleMusicPlaysTheMenuOpensAndClosesAndPlayStopsTheMusic()
    {
        Start(1);
        Assert.Contains("sound: Play TitleScreenMusic", Run("wait 0.02"));
        Run("click Menu");
        Assert.NotNull(Find("PauseCanvas"));
        Assert.NotNull(Find("AppVersionText"));
        Run("click Menu");
        Assert.Null(Find("AppVersionText"));
        Assert.Contains("sound: Stop TitleScreenMusic", Run("click Play"));
    }

    [Fact]
    public void FruitsDropFromAllowedZonesAndAreDestroyedAtTheFloor()
    {
        Start(1);
        var zones = new HashSet<float>();
        var dropped = new List<GameObject>();
        // One new falling fruit is taken each second; its x position shows which drop zone it
        // used.
        for (int i = 0; i < 8; i++)
        {
            Run("wait 1");
            GameObject newest = Engine.objects.Last(o => o.name == "FallingFruit(Clone)");
            zones.Add(newest.transform.position.x);
            Assert.NotNull(newest.GetComponent<SpriteRenderer>().sprite);
            dropped.Add(newest);
        }
        // Eight drops land in one or two distinct x positions.
        Assert.InRange(zones.Count, 1, 2);
        // The first fruit, dropped seconds earlier, has reached the floor and been destroyed; the
        // last one has not.
        Assert.True(dropped[0] == null);
        Assert.True(dropped[7] != null);
    }

    [Fact]
    public void VolumeSlidersAndMuteButtonsDriveTheMixerAndAreKept()
    {
        Start(1);
        Run("wait 0.02", "click Menu");
        Assert.Equal(0f, PlayerPrefs.GetFloat("SFXVOLUME"));
        Assert.True(PlayerPrefs.HasKey("MUSICVOLUME"));
        // -60 lies below the mute point, so the slide plays the test sound and sets both mixer and
        // prefs to -80.
        Assert.Contains("sound: Play TestAudioVolume", Run("slide SfxSlider -60"));
        Assert.Equal(-80f, Scenes.mixer.floats["sfxVolume"]);
        Assert.Equal(-80f, PlayerPrefs.GetFloat("SFXVOLUME"));
        Run("slide MusicSlider -20", "click MusicMute");
        Assert.Equal(-80f, Scenes.mixer.floats["musicVolume"]);
        Assert.Equal("Mute", Find<Button>("MusicMute").image.sprite.name);
        Run("click MusicMute");
        // Unmuting music restores the slider's -20, not 0.
        Assert.Equal(-20f, Scenes.mixer.floats["musicVolume"]);
        Start(1);
        Run("wait 0.02");
        // After a restart, the kept -80 comes back to the slider, the mixer and the mute sprite.
        Assert.Equal(-80f, Find<Slider>("SfxSlider").value);
        Assert.Equal(-80f, Scenes.mixer.floats["sfxVolume"]);
        Assert.Equal(-20f, Scenes.mixer.floats["musicVolume"]);
        Assert.Equal("Mute", Find<Button>("SfxMute").image.sprite.name);
        Run("click Menu", "click SfxMute");
        // Unmuting SFX whose saved level is -80 gives 0.
        Assert.Equal(0f, Scenes.mixer.floats["sfxVolume"]);
        Assert.Equal("Unmute", Find<Button>("SfxMute").image.sprite.name);
    }

    [Fact]
    public void DragAtMinus50SilencesAndReleaseAtMinus49Mutes()
    {
        Start(1);
        Run("wait 0.02", "click Menu");
        Slider sfx = Find<Slider>("SfxSlider");
        // Set directly, the value reaches the mixer through onValueChanged alone: -49.9 passes
        // unchanged, while -50 gives -80.
        sfx.value = -49.9f;
        Assert.Equal(-49.9f, Scenes.mixer.floats["sfxVolume"]);
        sfx.value = -50f;
        Assert.Equal(-80f, Scenes.mixer.floats["sfxVolume"]);
        Run("slide SfxSlider -48.9");
        Assert.Equal(-48.9f, PlayerPrefs.GetFloat("SFXVOLUME"));
        Assert.Equal("Unmute", Find<Button>("SfxMute").image.sprite.name);
        // At -49 a slide snaps the slider itself to -80 and saves -80, while -48.9 stays as it is.
        Run("slide SfxSlider -49");
        Assert.Equal(-80f, sfx.value);
        Assert.Equal(-80f, PlayerPrefs.GetFloat("SFXVOLUME"));
        Assert.Equal("Mute", Find<Button>("SfxMute").image.sprite.name);
    }

    [Fact]
    public void SoundsPlayWithTheirPitchAndAnUnknownNameOnlyWarns()
    {
        Start(3);
        Run("wait 0.02");
        AudioManager audio = Find<AudioManager>("AudioManager");
        string printed = Printed(() => audio.Play("LevelUp"));
        Assert.Contains("sound: Play LevelUp pitch 1", printed);
        var pitches = new HashSet<float>();
        // With the seeded random from GameTest, ten FruitSplat plays stay within 0.9 to 1.1 and
        // vary; sounds[0] is read as the FruitSplat source.
        for (int i = 0; i < 10; i++)
        {
            audio.Play("FruitSplat");
            Assert.InRange(audio.sounds[0].source.pitch, 0.9f, 1.1f);
            pitches.Add(audio.sounds[0].source.pitch);
        }
        Assert.True(pitches.Count > 1);
        Assert.Contains("sound: Play X2 pitch 1.5", Printed(() => audio.PlayPitch("X2", 1.5f)));
        // The ramp's end pitch appears in the scene listing printed by show.
        audio.RampDownPitch("MainSceneMusic", 0.8f);
        Assert.Contains("playing MainSceneMusic pitch 0.8", Run("show"));
        Assert.Contains("sound: PlayOneShot ScoreUp pitch 1.2", Printed(() => audio.PlayOneShot("ScoreUp", 1.2f)));
        Assert.Contains("sound: Pause MainSceneMusic", Printed(() => audio.Pause("MainSceneMusic")));
        Assert.Contains("sound: Stop MainSceneMusic", Printed(() => audio.Stop("MainSceneMusic")));
        // An unknown name prints only the warning line and plays nothing.
        Assert.Equal("warning: Sound: Nope not found", Printed(() => audio.Play("Nope")).Trim());
    }

    [Fact]
    public void RateAndSiteOpenTheirAddresses()
    {
        Start(1);
        // Only the start of each address is checked.
        Assert.Contains("url: market://details?id=", Run("click Rate"));
        Assert.Contains("url: https://example.com", Run("click Site"));
    }
}
