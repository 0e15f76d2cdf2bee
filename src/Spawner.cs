/*
 * Runs the spawning loop for the play field: Start picks either the tutorial chain or the regular
 * timed loop. Each coroutine waits gameTickTime, spawns pooled objects at spawn points, raises the
 * static gameTick flag for one frame and then starts itself again. While the tutorial is shown,
 * TutorialSpawn repeats until Tutorial.timesTried reaches 3 and then hands over to
 * HeartTutorialSpawn. HeartTutorialSpawn repeats until GameManager.showTutorial turns false and
 * then starts MoveTimer.
 */
using System.Collections;
using UnityEngine;
using EZ_Pooling;
using TMPro;

public class Spawner : MonoBehaviour
{
    public GameObject[] spawnPoints;
    public Transform tutArrow;
    public Transform[] block;
    public Transform[] powerUps;
    public static GameObject tutorialFruit;
    public static GameObject tutorialHeart;

    /// <summary>
    /// Spawn chances in percent, compared against Random.Range(0, 99), which yields 0 to 98.
    /// </summary>
    public static int spawnPercent;
    public static int spawnRightFruitPercent;
    public static int howManyRightFruits;

    public static bool gameTick;
    /// <summary>
    /// Delay between ticks in seconds; when it is 0, MoveTimer keeps ticking every frame but spawns
    /// nothing.
    /// </summary>
    public static float gameTickTime = 0.9f;

    /// <summary>
    /// Per-tick counters, reset at the start of every MoveTimer pass.
    /// </summary>
    private int rightFruitsTotal = 0;
    private int onlyOnePowerUp = 0;

    /// <summary>
    /// These flags stop the tutorial from spawning a new fruit and arrow on every tick; they are
    /// cleared once the tutorial fruit is gone.
    /// </summary>
    private bool wait;
    private bool arrowWait;

    private void Start()
    {
        // Statics outlive this component, so the defaults are set again on every Start.
        spawnPercent = 24;
        spawnRightFruitPercent = 58;
        howManyRightFruits = 1;

        if (GameManager.showTutorial)
        {
            StartCoroutine(TutorialSpawn());
        }
        else
        {
            StartCoroutine(MoveTimer());
        }
    }

    public IEnumerator MoveTimer()
    {
        yield return new WaitForSeconds(gameTickTime);

        rightFruitsTotal = 0;
        onlyOnePowerUp = 0;

        // Spawn fruits across all spawn points
        foreach (GameObject spawnPoint in spawnPoints)
        {
            // Each roll is 0 to 98; with spawnPercent 24, a spawn point gets an object in 24 of 99
            // cases.
            int spawnFruit = Random.Range(0, 99);
            int spawnPowerUp = Random.Range(0, 99);
            int spawnRightFruit = Random.Range(0, 99);

            if (spawnFruit < spawnPercent && gameTickTime != 0)
            {
                // A power-up needs a roll of 0 to 2 (3 in 99) and none yet this tick, so a tick
                // has at most one.
                if (spawnPowerUp <= 2 && onlyOnePowerUp == 0)
                {
                    // Spawn a power-up
                    onlyOnePowerUp++;
                    int powerUpIndex = Random.Range(0, powerUps.Length);
                    EZ_PoolManager.Spawn(powerUps[powerUpIndex], spawnPoint.transform.position, Quaternion.identity);
                }
                else if (rightFruitsTotal < howManyRightFruits && spawnRightFruit < spawnRightFruitPercent)
                {
                    // Spawn the correct fruit
                    rightFruitsTotal++;
                    // Capped at howManyRightFruits per tick; with 1 and 58 percent, the first
                    // eligible point has a 58 in 99 chance, and later points get random wrong
                    // fruits.
                    EZ_PoolManager.Spawn(block[LevelManager.newFruit], spawnPoint.transform.position, Quaternion.identity);
                }
                else
                {
                    // Spawn a random fruit
                    EZ_PoolManager.Spawn(block[RandomFruit(LevelManager.newFruit)], spawnPoint.transform.position, Quaternion.identity);
                }
            }
        }

        // gameTick reads true for exactly one frame per tick: set, yield one frame, clear.
        gameTick = true;
        yield return null;
        gameTick = false;

        // Each pass starts a new coroutine instead of looping inside this one.
        StartCoroutine(MoveTimer());
    }

    private int RandomFruit(int notThisFruit)
    {
        // Redraws until the index in 0 to 4 differs from notThisFruit, so block needs at least
        // five entries; if notThisFruit is outside 0 to 4, the first draw is kept.
        int randomNum = Random.Range(0, 5);
        while (randomNum == notThisFruit)
        {
            randomNum = Random.Range(0, 5);
        }
        return randomNum;
    }

    public IEnumerator TutorialSpawn()
    {
        yield return new WaitForSeconds(gameTickTime);

        // Spawn tutorial fruit
        if (!wait && Tutorial.timesTried <= 3)
        {
            // Fixed indices 1 and 2 here need at least three spawn points.
            EZ_PoolManager.Spawn(block[LevelManager.newFruit], spawnPoints[1].transform.position, Quaternion.identity);
            wait = true;
        }

        // Returns any active object tagged Fruit, not necessarily the one just spawned.
        tutorialFruit = GameObject.FindGameObjectWithTag("Fruit");
        if (tutorialFruit != null && !arrowWait)
        {
            // The arrow is parented to the fruit so it moves with it.
            Instantiate(tutArrow, spawnPoints[2].transform.position, Quaternion.identity, tutorialFruit.transform);
            arrowWait = true;
        }

        gameTick = true;
        yield return null;
        gameTick = false;

        // Once no active fruit is found, both flags clear so the next pass spawns a fresh fruit
        // and arrow.
        if (tutorialFruit == null)
        {
            wait = false;
            arrowWait = false;
        }

        // Continue tutorial spawn or switch to heart tutorial
        if (GameManager.showTutorial && Tutorial.timesTried <= 2)
        {
            // Repeats while timesTried is 0 to 2; at 3 or more it moves to the heart step; if
            // showTutorial is false, neither branch runs and the chain ends.
            StartCoroutine(TutorialSpawn());
        }
        else if (GameManager.showTutorial && Tutorial.timesTried >= 3)
        {
            StartCoroutine(HeartTutorialSpawn());
        }
    }

    public IEnumerator HeartTutorialSpawn()
    {
        yield return new WaitForSeconds(gameTickTime);

        Debug.Log("HeartTutSpawn");

        // Spawn tutorial heart power-up
        if (!wait)
        {
            EZ_PoolManager.Spawn(powerUps[0], spawnPoints[1].transform.position, Quaternion.identity);
            wait = true;
        }

        Debug.Log("GameManager.showTutorial = " + GameManager.showTutorial);

        gameTick = true;
        yield return null;
        gameTick = false;

        // Repeats until showTutorial is cleared, then hands over to the regular MoveTimer loop.
        if (GameManager.showTutorial)
        {
            StartCoroutine(HeartTutorialSpawn());
        }
        else
        {
            StartCoroutine(MoveTimer());
        }
    }
}
