using System;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example on a scene with fresh prefs and a fresh engine, runs its commands and
/// collects what it prints.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected GameTest()
    {
        Console.SetOut(output);
        UnityEngine.Random.InitState(1);
        Tutorial.timesTried = 0;
    }

    public void Dispose()
    {
        Console.SetOut(console);
        File.Delete(prefs);
    }

    /// <summary>
    /// A new start of the program on the scene; the prefs of earlier starts in this test stay.
    /// </summary>
    protected void Start(int scene)
    {
        Program.Start(scene, prefs);
    }

    /// <summary>
    /// A returning player's game: language chosen, tutorial done, the given hi-score saved.
    /// </summary>
    protected void StartGame(int hiScore = 0)
    {
        Start(3);
        PlayerPrefs.SetInt("SHOW_TUTORIAL", 0);
        PlayerPrefs.SetInt("HISCORE", hiScore);
        Start(3);
        Run("wait 0.02");
    }

    protected string Run(params string[] commands)
    {
        return Printed(() => Array.ForEach(commands, Program.Run));
    }

    protected string Printed(Action action)
    {
        int from = output.GetStringBuilder().Length;
        action();
        return output.ToString().Substring(from);
    }

    protected static GameObject Find(string name)
    {
        return Engine.objects.Find(o => o.name == name && o.activeInHierarchy);
    }

    /// <summary>
    /// The component on the named object, active or not.
    /// </summary>
    protected static T Find<T>(string name)
    {
        return Engine.objects.Find(o => o.name == name).GetComponent<T>();
    }

    protected static string Text(string name)
    {
        return Find<TextMeshProUGUI>(name).text;
    }

    /// <summary>
    /// Runs frame by frame until a block on screen is as asked.
    /// </summary>
    protected BlockMover WaitFor(Func<BlockMover, bool> wanted)
    {
        for (int frame = 0; frame < 6000; frame++)
        {
            BlockMover found = Engine.Live<BlockMover>().FirstOrDefault(wanted);
            if (found != null)
            {
                return found;
            }
            Run("wait 0.01");
        }
        throw new TimeoutException("no such block came");
    }

    protected string Tap(Component target)
    {
        Vector3 p = target.transform.position;
        return Run(string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", p.x, p.y));
    }

    /// <summary>
    /// Taps the wanted fruit in the click zone the given number of times.
    /// </summary>
    protected void Score(int taps)
    {
        for (int i = 0; i < taps; i++)
        {
            Tap(WaitFor(b => b.isClickable && b.idNumber == LevelManager.newFruit));
        }
    }
}
