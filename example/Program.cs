/*
 * Runs the game from text commands. Main may set the screen size from its second argument. It then
 * starts the scene given by the first argument, or 0, with prefs kept in playerprefs.txt, and
 * hands each line of standard input to Run. Run turns a command into one of three things: input
 * state (touches and keys), a direct call of a handler that Scenes registered for a click or a
 * slider release, or a count of Engine.Frame calls. The show command prints the scene instead.
 * Engine.Frame clears touches and pressed keys, so a tap or key press lasts exactly one frame.
 * Start must run first, because it registers the scenes and their handler tables.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part: starts the engine stand-in on scene 0, or on the scene given first, then
/// reads commands from standard input, one a line, until the input ends. A second argument
/// WIDTHxHEIGHT sets the screen.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        if (args.Length > 1)
        {
            // An argument like 1080x1920 splits into 1080 and 1920. Text without an x fails at
            // size[1], and anything that is not a number fails in int.Parse.
            string[] size = args[1].Split('x');
            Screen.width = int.Parse(size[0]);
            Screen.height = int.Parse(size[1]);
        }
        Start(args.Length > 0 ? int.Parse(args[0]) : 0, "playerprefs.txt");
        string line;
        // ReadLine returns null only at the end of input, which ends the program.
        while ((line = Console.ReadLine()) != null)
        {
            Run(line);
        }
    }

    /// <summary>
    /// A fresh engine with the prefs kept at prefsPath, on the given scene.
    /// </summary>
    public static void Start(int scene, string prefsPath)
    {
        Engine.Reset(prefsPath);
        Scenes.Register();
        SceneManager.LoadScene(scene);
    }

    /// <summary>
    /// wait SECONDS, tap X Y (a touch at that world point), key NAME [SECONDS], click NAME,
    /// slide NAME VALUE (drag, then let go), show.
    /// </summary>
    public static void Run(string line)
    {
        // RemoveEmptyEntries lets repeated spaces separate words. It also turns a blank line into
        // an empty array, which the switch sends to the empty case.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.Length == 0 ? "" : words[0])
        {
            case "wait":
                Frames(Number(words[1]));
                break;
            case "tap":
                // Touches are in screen pixels, so the world point is converted through the main
                // camera first; "tap 0 -3" touches wherever world point (0, -3) lands on screen.
                Vector3 point = Camera.main.WorldToScreenPoint(new Vector3(Number(words[1]), Number(words[2])));
                Input.touches.Add(new Touch { position = point, phase = TouchPhase.Began });
                Engine.Frame();
                break;
            case "key":
                // An unknown key name throws here. The key counts as pressed for the first frame
                // only, and as held until the wait ends; the default wait is one frame.
                KeyCode key = Enum.Parse<KeyCode>(words[1]);
                Input.keysDown.Add(key);
                Input.keysHeld.Add(key);
                Frames(words.Length > 2 ? Number(words[2]) : Engine.frameTime);
                Input.keysHeld.Remove(key);
                break;
            case "click":
                GameObject clicked = Find(words[1]);
                Button button = clicked?.GetComponent<Button>();
                // Only the first active object with that name is used. A Button that is not
                // interactable swallows the click, while objects without a Button, such as the
                // language toggles, always run their handler. A frame runs afterward even when
                // nothing matched.
                if (clicked != null && Scenes.clicks.TryGetValue(clicked, out Action click) && (button == null || button.interactable))
                {
                    click();
                }
                Engine.Frame();
                break;
            case "slide":
                Slider slider = Find(words[1])?.GetComponent<Slider>();
                if (slider != null)
                {
                    // The value is set before the release handler, as when a drag ends, so the
                    // handler sees the new value. A slider with no entry in releases, such as
                    // LoadSlider, makes the indexer throw.
                    slider.value = Number(words[2]);
                    Scenes.releases[slider]();
                }
                Engine.Frame();
                break;
            case "show":
                Show();
                break;
            case "":
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
    }

    static void Frames(float seconds)
    {
        // At least one frame always runs, so "wait 0" still advances once. Seconds round to whole
        // frames: 0.1 s at 1/60 s a frame gives 6 frames.
        for (int i = Math.Max(1, (int)Math.Round(seconds / Engine.frameTime)); i > 0; i--)
        {
            Engine.Frame();
        }
    }

    static float Number(string word)
    {
        // The invariant culture makes "0.5" parse the same whatever the machine's locale.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    static GameObject Find(string name)
    {
        // Searches in creation order and skips objects that are inactive themselves or under an
        // inactive parent, such as buttons inside a hidden menu.
        return Engine.objects.Find(o => o.name == name && o.activeInHierarchy);
    }

    /// <summary>
    /// Prints the active scene, each active object with what it shows, and the mixer's floats.
    /// </summary>
    static void Show()
    {
        Scene scene = SceneManager.GetActiveScene();
        Console.WriteLine("scene " + scene.buildIndex + " " + scene.name);
        foreach (GameObject o in Engine.objects.Where(o => o.activeInHierarchy))
        {
            var parts = new List<string> { o.name + " " + (Vector2)o.transform.position };
            TextMeshProUGUI text = o.GetComponent<TextMeshProUGUI>();
            Image image = o.GetComponent<Image>();
            Slider slider = o.GetComponent<Slider>();
            Toggle toggle = o.GetComponent<Toggle>();
            Button button = o.GetComponent<Button>();
            Renderer renderer = o.GetComponent<Renderer>();
            Camera cam = o.GetComponent<Camera>();
            if (text != null && text.enabled)
            {
                // Newlines are escaped so each object stays on one output line.
                parts.Add("text \"" + text.text.Replace("\n", "\\n") + "\"");
            }
            if (image != null && image.enabled)
            {
                parts.Add("image " + SpriteName(image.sprite) + Format(" fill {0:0.00}", image.fillAmount));
            }
            if (slider != null)
            {
                parts.Add(Format("slider {0:0.##}", slider.value));
            }
            if (toggle != null)
            {
                parts.Add("toggle " + (toggle.isOn ? "on" : "off"));
            }
            if (button != null)
            {
                parts.Add(button.interactable ? "button" : "button disabled");
            }
            if (renderer is SpriteRenderer sprite)
            {
                parts.Add("sprite " + SpriteName(sprite.sprite));
            }
            else if (renderer?.material != null)
            {
                parts.Add("material " + renderer.material.name + string.Concat(renderer.material.floats.Select(f => Format(" {0}={1:0.###}", f.Key, f.Value))));
            }
            if (cam != null)
            {
                parts.Add(Format("size {0:0.##}", cam.orthographicSize));
            }
            // Only sources flagged as playing appear. Play leaves a non-looping source unflagged,
            // so in practice only looping music shows here.
            foreach (AudioSource source in Engine.Live<AudioSource>().Where(s => s.gameObject == o && s.isPlaying))
            {
                parts.Add("playing " + source.clip.name + Format(" pitch {0:0.##}", source.pitch));
            }
            Console.WriteLine("  " + string.Join(", ", parts));
        }
        Console.WriteLine("mixer:" + string.Concat(Scenes.mixer.floats.Select(f => Format(" {0}={1:0.##}", f.Key, f.Value))));
    }

    static string SpriteName(Sprite sprite)
    {
        // A sprite with a texture prints its rect size instead of its name, e.g. a 540 by 960 rect
        // prints "capture 540x960".
        return sprite == null ? "none" : sprite.texture != null ? Format("capture {0}x{1}", sprite.rect.width, sprite.rect.height) : sprite.name;
    }

    static string Format(string format, params object[] values)
    {
        // The invariant culture keeps a dot as the decimal mark in every line printed.
        return string.Format(CultureInfo.InvariantCulture, format, values);
    }
}
