/*
 * Builds every scene in code. Register creates a fresh mixer with Master, Music and SFX groups,
 * then registers five scene builders in a fixed order. Each builder, wrapped by Add, first empties
 * the shared clicks and releases tables and then creates its objects through the helpers below,
 * filling game scripts' public fields as a saved scene would. Button, VolumeSlider and the
 * language toggles record handlers keyed by object; the host's click and slide commands find an
 * object by name and look them up here. Objects created inactive are not woken when the scene
 * loads. Pooled and Block make inactive templates that get spawned later.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scenes in code, as the editor's scene files would: objects, components,
/// their fields, and the handlers of buttons, toggles and sliders. World objects are placed in
/// world units, UI in screen pixels. Art and audio clips are blank placeholders with names.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Keyed by the object itself, not its name, so two objects with the same name in different
    /// scenes never collide. Only objects of the current scene are present.
    /// </summary>
    public static Dictionary<GameObject, Action> clicks = new Dictionary<GameObject, Action>();
    /// <summary>
    /// Holds only the volume sliders that VolumeSlider makes; other sliders have no entry.
    /// </summary>
    public static Dictionary<Slider, Action> releases = new Dictionary<Slider, Action>();
    /// <summary>
    /// Public so the host's show command can print the floats set on it.
    /// </summary>
    public static AudioMixer mixer;
    static AudioMixerGroup master;
    static AudioMixerGroup music;
    static AudioMixerGroup sfx;
    /// <summary>
    /// The index of each name is the block id in MainScene (0 to 4). It also fixes the sprite order
    /// in FallingFruits and newLevelSprite.
    /// </summary>
    static readonly string[] fruitNames = { "Apple", "Banana", "Cherry", "Lemon", "Plum" };

    public static void Register()
    {
        mixer = new AudioMixer { name = "Mixer" };
        master = new AudioMixerGroup { name = "Master", audioMixer = mixer };
        music = new AudioMixerGroup { name = "Music", audioMixer = mixer };
        sfx = new AudioMixerGroup { name = "SFX", audioMixer = mixer };
        // Emptying the list first lets Register run again at each Start without doubling the
        // scenes. The order of the Add calls below is the order of the scene list.
        SceneManager.scenes.Clear();
        Add("Loader", Loader);
        Add("TitleScreen", TitleScreen);
        Add("Language", Language);
        Add("MainScene", MainScene);
        Add("Wheel", Wheel);
    }

    static void Add(string name, Action build)
    {
        SceneManager.scenes.Add((name, () =>
        {
            // Clearing before building drops the previous scene's handlers, so a click can never
            // reach an object the load has destroyed.
            clicks.Clear();
            releases.Clear();
            build();
        }));
    }

    /// <summary>
    /// The first scene: a camera, a loader with its hidden load panel, and the analytics script. It
    /// has no handlers.
    /// </summary>
    static void Loader()
    {
        MakeCamera();
        LevelLoaderIn(Make("Canvas").transform);
        Make("Analytics").AddComponent<FirstSceneAnalytics>();
    }

    static void Language()
    {
        MakeCamera();
        Transform canvas = Make("Canvas").transform;
        LevelLoader loader = LevelLoaderIn(canvas);
        LanguageChooser chooser = Make("LanguageChooser").AddComponent<LanguageChooser>();
        chooser.chooseLanguageText = Text("ChooseLanguageText", 540, 1500, canvas);
        // Save moves on through this scene's own loader, so the load panel and its slider belong
        // to this scene.
        chooser.saveButton = Button("Save", 540, 400, canvas, () => loader.LoadLevel(1));
        chooser.buttonText = Text("SaveText", 540, 400, chooser.saveButton.transform);
        string[] names = { "English", "Swedish" };
        var toggles = new Toggle[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            // A copy per pass is needed because the closures below would otherwise all share i and
            // see 2, its value after the loop.
            int language = i;
            // English sits at y 1100 and Swedish at y 900, one toggle each.
            GameObject o = Make(names[i], 540, 1100 - 200 * i, canvas);
            toggles[i] = o.AddComponent<Toggle>();
            o.AddComponent<ThisIsTheChoosenButton>().language = language;
            // A click turns its own toggle on and every other one off, then reports that
            // language's index (0 or 1) to the chooser.
            clicks[o] = () =>
            {
                foreach (Toggle t in toggles)
                {
                    t.isOn = t == toggles[language];
                }
                chooser.ChoosenLanguage(language);
            };
        }
    }

    static void TitleScreen()
    {
        MakeCamera();
        Transform canvas = Make("Canvas").transform;
        LevelLoader loader = LevelLoaderIn(canvas);
        // The pause menu starts inactive. It also parents the volume sliders and mute buttons that
        // Audio adds, so those are clickable only while the menu shows.
        GameObject menu = Make("PauseCanvas", 540, 960, canvas, false);
        LevelManagerTitleScreen title = Make("LevelManager").AddComponent<LevelManagerTitleScreen>();
        // The title music loops on the Music group; TestAudioVolume plays once on the SFX group.
        title.audioManager = Audio(menu.transform, Sound("TitleScreenMusic", music, true), Sound("TestAudioVolume", sfx));
        title.pauseCanvas = menu;
        title.pauseGreyCanvas = Make("PauseGreyCanvas", 540, 960, canvas, false);
        title.appVerisonText = Text("AppVersionText", 540, 100, canvas, "v1.0").gameObject;
        title.appVerisonText.SetActive(false);
        GoToSite site = Make("Links").AddComponent<GoToSite>();
        Button("Menu", 980, 1820, canvas, title.PauseMenu);
        // Music stops before the load so the title track does not keep sounding into the next
        // scene.
        Button("Play", 540, 700, canvas, () =>
        {
            title.StopMusic();
            loader.LoadLevel(3);
        });
        Button("Rate", 340, 300, canvas, site.RateUs);
        Button("Site", 740, 300, canvas, () => site.GoSite("https://example.com"));

        // An inactive root-level template with a sprite, collider and body. FruitDropper receives
        // it together with three drop zones at x -2, 0 and 2, y 6.
        GameObject fruit = Make("FallingFruit", 0, 0, null, false);
        fruit.AddComponent<SpriteRenderer>();
        fruit.AddComponent<FallingFruits>().fruits = Array.ConvertAll(fruitNames, Sprite);
        fruit.AddComponent<BoxCollider2D>();
        fruit.AddComponent<Rigidbody2D>();
        FruitDropper dropper = Make("FruitDropper").AddComponent<FruitDropper>();
        dropper.fruit = fruit;
        dropper.dropZone = new[] { Make("DropZone0", -2, 6), Make("DropZone1", 0, 6), Make("DropZone2", 2, 6) };
        // A trigger, 20 units wide at y -7, well below and wider than the drop zones, so fruit
        // falling from any of them passes through it.
        BoxCollider2D floor = Make("Floor", 0, -7).AddComponent<BoxCollider2D>();
        floor.isTrigger = true;
        floor.size = new Vector2(20, 1);
    }

    static void MainScene()
    {
        Camera cam = MakeCamera();
        cam.gameObject.AddComponent<CameraSize>();
        // Captured screenshots appear on ScreenshotDisplay at world (0, 2); SnapPanel sits at the
        // same point.
        ScreenCapture capture = cam.gameObject.AddComponent<ScreenCapture>();
        capture.m_Display = Make("ScreenshotDisplay", 0, 2).AddComponent<SpriteRenderer>();
        capture.snapPanel = Make("SnapPanel", 0, 2);
        Make("GameManager").AddComponent<GameManager>();
        Transform canvas = Make("Canvas").transform;
        LevelLoader loader = LevelLoaderIn(canvas);
        GameObject menu = Make("PauseCanvas", 540, 960, canvas, false);
        // All fifteen start on the SFX group without looping. The indexes matter below: 0 is
        // FruitSplat and 14 is MainSceneMusic.
        Sound[] sounds = Array.ConvertAll(new[] { "FruitSplat", "FruitSplatVariant", "FruitSplatBAD", "WrongFruit", "ConfettiPop", "HeartTingle", "HeartDisolve", "PitchDown", "PitchUp", "X2", "LevelUp", "ScoreUp", "GameOver", "TestAudioVolume", "MainSceneMusic" }, n => Sound(n, sfx));
        // Only FruitSplat varies in pitch, between 0.9 and 1.1.
        sounds[0].randomPitch = true;
        sounds[0].randomPitchMin = 0.9f;
        sounds[0].randomPitchMax = 1.1f;
        // Replaces the SFX copy of MainSceneMusic with one that loops and routes through the Music
        // group, keeping its name and index.
        sounds[14] = Sound("MainSceneMusic", music, true);
        AudioManager audio = Audio(menu.transform, sounds);

        Tutorial tutorial = Make("Tutorial").AddComponent<Tutorial>();
        // The panel and its arrows start hidden; the host can reach TryAgain only after the
        // tutorial script activates the panel.
        tutorial.tutorialPanel = Make("TutorialPanel", 540, 960, canvas, false);
        tutorial.topArrow = Make("TopArrow", 540, 1650, tutorial.tutorialPanel.transform, false);
        tutorial.matchText = Make("MatchText", 540, 1550, tutorial.tutorialPanel.transform, false);
        tutorial.bottomArrow = Make("BottomArrow", 540, 500, tutorial.tutorialPanel.transform, false);
        tutorial.signArrow = Make("SignArrow", 300, 500, tutorial.tutorialPanel.transform, false);
        tutorial.greatText = Text("GreatText", 540, 1200, canvas);
        tutorial.greatTextObject = tutorial.greatText.gameObject;
        tutorial.greatTextObject.SetActive(false);
        // The tutorial's two delays, 1 s and 3 s.
        tutorial.firstDelay = 1f;
        tutorial.secondDelay = 3f;
        Button("TryAgain", 540, 300, tutorial.tutorialPanel.transform, tutorial.TryAgain);

        LevelManager level = Make("LevelManager").AddComponent<LevelManager>();
        level.audioManager = audio;
        level.m_camera = cam;
        level.tutorialScript = tutorial;
        level.pauseCanvas = menu;
        level.pauseGreyCanvas = Make("PauseGreyCanvas", 540, 960, canvas, false);
        // The score text sits exactly on its panel at (200, 1800), as a child, so hiding the panel
        // hides the score too.
        level.scoreTextPanel = Make("ScoreTextPanel", 200, 1800, canvas);
        level.scoreText = Text("ScoreText", 200, 1800, level.scoreTextPanel.transform);
        level.hiScoreText = Text("HiScoreText", 540, 1860, canvas);
        level.levelText = Text("LevelText", 880, 1800, canvas);
        level.hiScoreBeatenCanvas = Make("HiScoreBeatenCanvas", 200, 1800, canvas);
        // Made visible with "x2" and then deactivated, so it keeps that text for whenever it is
        // shown.
        level.scoreMultiplierText = Text("ScoreMultiplierText", 200, 1700, canvas, "x2");
        level.scoreMultiplierText.gameObject.SetActive(false);
        level.x2CountDown = Make("X2CountDown", 100, 1580, canvas, false);
        // Each countdown image is a child of an inactive countdown object and shows only with it.
        level.x2CountDownImage = Make("X2CountDownImage", 100, 1580, level.x2CountDown.transform).AddComponent<Image>();
        level.slowCountDown = Make("SlowCountDown", 980, 1580, canvas, false);
        level.slowCountDownImage = Make("SlowCountDownImage", 980, 1580, level.slowCountDown.transform).AddComponent<Image>();
        level.topFruitImage = Make("TopFruitImage", 540, 1740, canvas).AddComponent<Image>();
        // One level-up sprite per fruit, in fruitNames order.
        level.newLevelSprite = Array.ConvertAll(fruitNames, Sprite);
        level.newLevelCanvas = Make("NewLevelCanvas", 540, 1200, canvas, false);
        level.newLevelText = Text("NewLevelText", 540, 1250, level.newLevelCanvas.transform);
        level.nextLevelBonusScoreText = Text("NextLevelBonusScoreText", 540, 1150, level.newLevelCanvas.transform);
        level.confetti = Make("Confetti", 0, 3).AddComponent<ParticleSystem>();
        // Splatter and the X2 badge are pooled templates that despawn themselves after 2 s and 1
        // s.
        level.splatter = new[] { Pooled("Splatter", 2f) };
        level.X2badge = Pooled("X2Badge", 1f);
        // Pace falls from 0.6 at 0 to 0.1 at 1.
        level.gamePace = new AnimationCurve(new Keyframe(0f, 0.6f), new Keyframe(1f, 0.1f));
        Transform heartParticles = Pooled("HeartParticles", 1f);
        // Three hearts at x 100, 220 and 340, y 1680. All share one HeartParticles template,
        // camera and audio manager for their burst when disabled.
        level.hearts = new GameObject[3];
        for (int i = 0; i < level.hearts.Length; i++)
        {
            level.hearts[i] = Make("Heart" + i, 100 + 120 * i, 1680, canvas);
            level.hearts[i].AddComponent<Image>().sprite = Sprite("Heart");
            SpawnOnDisable burst = level.hearts[i].AddComponent<SpawnOnDisable>();
            burst.particle = heartParticles;
            burst.m_camera = cam;
            burst.audioManager = audio;
        }
        Button("Pause", 980, 1820, canvas, level.PauseGame);
        // These four buttons live under the pause menu, so clicks reach them only while it is
        // active.
        Button("Restart", 540, 1300, menu.transform, level.RestartScene);
        Button("Home", 540, 1150, menu.transform, () => loader.LoadLevel(1));
        Button("ResetHiScore", 540, 300, menu.transform, level.ResetHiScore);
        Button("ResetEverything", 540, 150, menu.transform, level.ResetEverything);
        // The ad offer panel starts hidden. WatchAd leads to ShowRewardedAd and NoThanks to
        // GameOverForReal.
        level.adDescriptionPanel = Make("AdDescriptionPanel", 540, 960, canvas, false);
        level.diffText = Text("DiffText", 540, 1200, level.adDescriptionPanel.transform);
        level.adButton = Button("WatchAd", 540, 900, level.adDescriptionPanel.transform, level.ShowRewardedAd).gameObject;
        Button("NoThanks", 540, 700, level.adDescriptionPanel.transform, level.GameOverForReal);
        level.gameOverCanvas = Make("GameOverCanvas", 540, 960, canvas, false);
        level.gameOverCanvasAnim = level.gameOverCanvas.AddComponent<Animator>();
        Transform gameOver = level.gameOverCanvas.transform;
        level.gameOverScoreText = Text("GameOverScoreText", 540, 1300, gameOver);
        level.gameOverHiScoreText = Text("GameOverHiScoreText", 540, 1200, gameOver);
        level.diffTextGameOverForReal = Text("DiffTextGameOverForReal", 540, 1100, gameOver);
        Button("PlayAgain", 540, 800, gameOver, level.RestartScene);
        // The Close handler belongs to a DeactivateCanvas added right here to the game-over canvas
        // itself.
        Button("Close", 980, 1700, gameOver, level.gameOverCanvas.AddComponent<DeactivateCanvas>().DeactivateGameOverCanvas);

        Spawner spawner = Make("Spawner").AddComponent<Spawner>();
        // Five spawn points at x -2 to 2 (i - 2), y 4, one unit apart.
        spawner.spawnPoints = new GameObject[5];
        for (int i = 0; i < spawner.spawnPoints.Length; i++)
        {
            spawner.spawnPoints[i] = Make("SpawnPoint" + i, i - 2, 4);
        }
        Transform particles = Pooled("Particles", 1f);
        Transform badParticles = Pooled("BadParticles", 1f);
        // Fruits get ids 0 to 4 from their index. The three power-ups share id 10 and are told
        // apart by tag.
        spawner.block = new Transform[fruitNames.Length];
        for (int i = 0; i < fruitNames.Length; i++)
        {
            spawner.block[i] = Block(fruitNames[i], i, "Fruit", particles, badParticles);
        }
        spawner.powerUps = new[] { Block("1UP", 10, "1UP", particles, badParticles), Block("Slow", 10, "Slow", particles, badParticles), Block("Multiplier", 10, "Multiplier", particles, badParticles) };
        // Pooled with a 100 s lifetime, far longer than a block's 6.5 s.
        spawner.tutArrow = Pooled("TutArrow", 100f);
        spawner.tutArrow.tag = "TutArrow";
        // Two horizontal trigger bands: the click zone at y -3 and the monkey zone above it at y
        // -1.5.
        Zone("ClickZone", -3f);
        Zone("MonkeyZone", -1.5f);
    }

    static void Wheel()
    {
        MakeCamera();
        // Registered before the factory asks for the shader by the same name.
        Shader.Register("Hidden/Post FX/Wheel Motion");
        // The factory belongs to this scene; DisposeOnDestroy on the wheel disposes it when the
        // wheel is destroyed at unload.
        var factory = new MaterialFactory();
        GameObject wheel = Make("Wheel", 0, 0);
        wheel.AddComponent<Rigidbody>();
        Renderer renderer = wheel.AddComponent<Renderer>();
        renderer.material = factory.Get("Hidden/Post FX/Wheel Motion");
        ExampleWheelController controller = wheel.AddComponent<ExampleWheelController>();
        controller.acceleration = 20f;
        controller.motionVectorRenderer = renderer;
        wheel.AddComponent<DisposeOnDestroy>().factory = factory;
    }

    /// <summary>
    /// Disposes the wheel scene's material factory when the scene goes.
    /// </summary>
    class DisposeOnDestroy : MonoBehaviour
    {
        public MaterialFactory factory;

        void OnDestroy()
        {
            factory.Dispose();
        }
    }

    /// <summary>
    /// The parent is set before the position. World objects use world units, while UI uses screen
    /// pixels such as (540, 960). An object created inactive is not woken at load, because Load
    /// wakes only active objects.
    /// </summary>
    static GameObject Make(string name, float x = 0, float y = 0, Transform parent = null, bool active = true)
    {
        var o = new GameObject(name);
        o.transform.parent = parent;
        o.transform.position = new Vector3(x, y);
        o.SetActive(active);
        return o;
    }

    static Camera MakeCamera()
    {
        GameObject o = Make("Main Camera");
        // Sits at z -10, in front of the z 0 plane everything else uses. The MainCamera tag is
        // what Camera.main, used by the host's tap, looks for.
        o.transform.position = new Vector3(0, 0, -10);
        o.tag = "MainCamera";
        return o.AddComponent<Camera>();
    }

    static Sprite Sprite(string name)
    {
        // A sprite with only a name and no texture, so show prints the name.
        return new Sprite { name = name };
    }

    static TextMeshProUGUI Text(string name, float x, float y, Transform parent, string text = "")
    {
        TextMeshProUGUI t = Make(name, x, y, parent).AddComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    static Button Button(string name, float x, float y, Transform parent, Action click)
    {
        GameObject o = Make(name, x, y, parent);
        Button button = o.AddComponent<Button>();
        // Each button shows a blank sprite named after the button.
        button.image = o.AddComponent<Image>();
        button.image.sprite = Sprite(name);
        // Setting rather than adding means a second registration for the same object replaces the
        // first.
        clicks[o] = click;
        return button;
    }

    static LevelLoader LevelLoaderIn(Transform canvas)
    {
        LevelLoader loader = Make("LevelLoader").AddComponent<LevelLoader>();
        // The load panel starts hidden and holds the progress slider. The loader's output is the
        // Master group.
        loader.loadPanel = Make("LoadPanel", 540, 960, canvas, false);
        loader.slider = Make("LoadSlider", 540, 900, loader.loadPanel.transform).AddComponent<Slider>();
        loader.masterMixer = master;
        return loader;
    }

    static Sound Sound(string name, AudioMixerGroup output, bool loop = false)
    {
        // The clip takes the sound's name, which is what show prints for a playing source.
        return new Sound { name = name, clip = new AudioClip { name = name }, volume = 1f, pitch = 1f, loop = loop, output = output };
    }

    /// <summary>
    /// The AudioManager, with its two volume sliders (-80 to 0 dB) and mute buttons in the menu.
    /// </summary>
    static AudioManager Audio(Transform menu, params Sound[] sounds)
    {
        AudioManager audio = Make("AudioManager").AddComponent<AudioManager>();
        audio.sounds = sounds;
        audio.sfxMixerGroup = sfx;
        audio.musicMixerGroup = music;
        audio.mute = Sprite("Mute");
        audio.unmute = Sprite("Unmute");
        // SFX slider at y 700 and music slider at y 500. Their mute buttons sit on the same rows
        // at x 200.
        audio.publicSfxSlider = VolumeSlider("SfxSlider", 700, menu, audio);
        audio.publicMusicSlider = VolumeSlider("MusicSlider", 500, menu, audio);
        // The handlers read the slider fields at click time, so they use the sliders assigned just
        // above.
        audio.publicSfxButton = Button("SfxMute", 200, 700, menu, () => audio.MuteButton(audio.publicSfxSlider));
        audio.publicMusicButton = Button("MusicMute", 200, 500, menu, () => audio.MuteButton(audio.publicMusicSlider));
        // Both buttons start by showing the unmute sprite.
        audio.publicSfxButton.image.sprite = audio.unmute;
        audio.publicMusicButton.image.sprite = audio.unmute;
        return audio;
    }

    static Slider VolumeSlider(string name, float y, Transform menu, AudioManager audio)
    {
        Slider slider = Make(name, 600, y, menu).AddComponent<Slider>();
        // The slider runs from -80 to 0 dB, so its value can go straight to the mixer in decibels.
        slider.minValue = -80f;
        slider.maxValue = 0f;
        // Every change sets the volume. The release handler below runs only on the host's slide
        // command, after the value is set.
        slider.onValueChanged = value => audio.AudioVolume(slider);
        releases[slider] = () =>
        {
            audio.SliderRelease(slider);
            audio.MuteBySlider(slider);
        };
        return slider;
    }

    /// <summary>
    /// An inactive prefab with a placeholder sprite that despawns itself time seconds after each
    /// spawn.
    /// </summary>
    static Transform Pooled(string name, float time)
    {
        // Inactive and without a parent, so it neither wakes at load nor answers the host's click;
        // spawning makes usable copies.
        GameObject o = Make(name, 0, 0, null, false);
        o.AddComponent<SpriteRenderer>().sprite = Sprite(name);
        // Each spawned copy despawns itself time seconds later.
        o.AddComponent<DestroyGameObject>().time = time;
        return o.transform;
    }

    /// <summary>
    /// A falling block prefab: a fruit or a power-up, despawned when it passes the bottom.
    /// </summary>
    static Transform Block(string name, int id, string tag, Transform particles, Transform badParticles)
    {
        Transform block = Pooled(name, 6.5f);
        block.tag = tag;
        // A 0.9 square. Against a zone 1 unit high, the overlap test needs |dy| * 2 < 1 + 0.9, so
        // a block touches the click zone at y -3 only while its centre is between -3.95 and -2.05.
        block.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.9f, 0.9f);
        BlockMover mover = block.gameObject.AddComponent<BlockMover>();
        mover.idNumber = id;
        mover.particles = particles;
        mover.badParticles = badParticles;
        // Red rises with the id: fruits 0 to 4 give 0 to 0.8.
        mover.fruitColor = new Color(0.2f * id, 0.5f, 0.2f);
        // The monkey (0.6 above the block) and the red cross are hidden children that move with
        // the block.
        mover.monkey = Make("Monkey", 0, 0.6f, block, false);
        mover.redcross = Make("RedCross", 0, 0, block, false);
        return block;
    }

    static void Zone(string tag, float y)
    {
        GameObject zone = Make(tag, 0, y);
        zone.tag = tag;
        zone.layer = Physics2D.ignoreRaycastLayer;
        BoxCollider2D box = zone.AddComponent<BoxCollider2D>();
        // Zones are triggers, so overlap messages fire even though the blocks' own colliders are
        // not triggers.
        box.isTrigger = true;
        box.size = new Vector2(10, 1);
    }
}
