/*
 * Runs one round of a tap-the-right-fruit game. Update turns each new touch into a 2D raycast, and
 * ClickOnThings sorts the hit into target fruit, power-up, wrong fruit or a fruit that can't be
 * tapped yet, changing score, lives and Spawner's static spawn settings. HasLivesChanged watches
 * lives every frame, redraws the hearts and starts GameOver at zero. Game over either offers a
 * rewarded ad once per scene load, which refills lives or leads on to GameOverForReal, or goes
 * straight to the final screen. Timed effects run as coroutines that share score, hiScore and the
 * pace fields, and the best score is saved in PlayerPrefs under "HISCORE".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using EZ_Pooling;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;

public class LevelManager : MonoBehaviour
{
    [Header("Text")]
    public TextMeshProUGUI scoreText;
    public TextMeshProUGUI hiScoreText;
    public TextMeshProUGUI levelText;
    public TextMeshProUGUI gameOverScoreText;
    public TextMeshProUGUI gameOverHiScoreText;
    public TextMeshProUGUI newLevelText;
    public TextMeshProUGUI nextLevelBonusScoreText;
    public TextMeshProUGUI scoreMultiplierText;
    public TextMeshProUGUI diffText;
    public TextMeshProUGUI diffTextGameOverForReal;


    [Header("Canvas")]
    public GameObject[] hearts;
    public GameObject gameOverCanvas;
    public GameObject newLevelCanvas;
    public GameObject pauseCanvas;
    public GameObject pauseGreyCanvas;
    public GameObject adButton;
    public GameObject adDescriptionPanel;
    public GameObject scoreTextPanel;
    public GameObject hiScoreBeatenCanvas;
    public GameObject screenshotPreview;
    public GameObject snapShotCanvas;
    public GameObject x2CountDown;
    public GameObject slowCountDown;
    public RectTransform snapShotUIPanel;
    public Sprite[] newLevelSprite;
    public Image topFruitImage;
    public Image x2CountDownImage;
    public Image slowCountDownImage;

    /// <summary>
    /// Index 0–4 of the fruit the player must tap now, read here as LevelManager.newFruit. Being
    /// static, it keeps its value across scene reloads, and RandomFruit avoids repeating it.
    /// </summary>
    public static int newFruit;
    /// <summary>
    /// Static life count: wrong taps lower it, a 1UP raises it to at most 10, and Start and
    /// AfterAdDelay set it to 3. HasLivesChanged reacts to any change.
    /// </summary>
    public static int lives;  
    public Camera m_camera;
    public Animator gameOverCanvasAnim;
    public AudioManager audioManager;
    public Transform[] splatter;
    /// <summary>
    /// Sampled at gamePaceTick, which grows by 0.05 per level-up, to set Spawner.gameTickTime in
    /// NewLevel.
    /// </summary>
    public AnimationCurve gamePace;
    public ParticleSystem confetti;
    public Tutorial tutorialScript;
    public Transform X2badge;

    #region Private variables
    private Vector2 worldPoint;
    private RaycastHit2D hit;
    private float gamePaceTick;
    /// <summary>
    /// Last lives value drawn. It starts at 0 while lives starts at 3, so the first Update draws
    /// the hearts.
    /// </summary>
    private int oldLives;
    /// <summary>
    /// Points per correct tap: 1 normally, 2 while the multiplier power-up runs.
    /// </summary>
    private int scoreMultiplier;
    private int score;
    private int hiScore;
    /// <summary>
    /// Best score at round start, used to report how far this round went past it.
    /// </summary>
    private int oldHiScore;
    private int diffScore;
    /// <summary>
    /// Running total of correct taps at which the next level starts. It is compared against
    /// nextLevelCounter, which is never reset during a round.
    /// </summary>
    private int nextTreshold;
    private int nextLevelCounter;
    private int level;
    /// <summary>
    /// Pace saved at game over so AdWatched can bring it back.
    /// </summary>
    private float oldGameTickTime;
    private bool isGameOver;
    /// <summary>
    /// Seconds of Time.realtimeSinceStartup after which game over may offer an ad.
    /// </summary>
    public float adTimer;
    private bool adReady;
    private bool hasAdBeenShown;
    private bool isHiscoreBeaten;
    /// <summary>
    /// True only when the saved best was above 10 at round start. It gates mid-round saving, the
    /// celebration and the diff messages.
    /// </summary>
    private bool moreThan10Points;
    private bool emitParticlesOnce;
    private bool isSlowRunning;
    private bool multiplierActive;
    private bool isPaused;
    private Scene activeScene;

    //SortingLayer
    public static int splatSortingOrder;

    //Strings
    string scoreString;
    string hiScoreString;
    string levelString;
    string diffString;
    #endregion

    private void Awake()
    {
        // Time.timeScale is global and survives scene loads, so a reload made while paused or
        // during an ad would otherwise start frozen.
        Time.timeScale = 1;
        isPaused = false;
        // Ads are initialized once per app run, and later scene loads skip this.
        if (!Advertisement.isInitialized)
        {
            Advertisement.Initialize("YOUR_GAME_ID", testMode: false);
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        //Level start variables
        level = 1;
        lives = 3;
        // Loads the saved best before hiScore is shown or compared.
        HiScore();
        oldLives = 0;
        score = 0;
        nextLevelCounter = 0;
        NewFruit();
        nextTreshold = 10;
        activeScene = SceneManager.GetActiveScene();
        Analytics.CustomEvent(activeScene.name + "_Start");
        // Spawner's statics keep the previous round's values after a reload, so the pace is reset
        // here.
        Spawner.gameTickTime = 0.6f;
        isGameOver = false;
        scoreMultiplier = 1;
        adTimer = 30.0f;
        adReady = false;
        hasAdBeenShown = false;
        splatSortingOrder = 0;

        // The localized prefixes must be cached before any of the texts below are built from them.
        AllTheStrings();

        scoreText.text = ScoreText(true, score);


        hiScoreText.text = hiScoreString + hiScore;
        levelText.text = levelString + level;
        audioManager.Play("MainSceneMusic");
        gamePaceTick = 0;
        emitParticlesOnce = false;
        isHiscoreBeaten = false;
        hiScoreBeatenCanvas.SetActive(false);

        // Example: a saved best of 8 hides the label and leaves moreThan10Points false. Beating 8
        // this round then marks isHiscoreBeaten but skips the mid-round save and confetti.
        if (hiScore <= 10)
        {
            hiScoreText.enabled = false;
        }
        else
        {
            moreThan10Points = true;
        }
        oldHiScore = hiScore;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.touchCount > 0)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                // Only the Began phase counts, so a held or moving finger taps once, and each
                // finger is handled separately.
                if (Input.GetTouch(i).phase == TouchPhase.Began)
                {
                    worldPoint = m_camera.ScreenToWorldPoint(Input.GetTouch(i).position);
                    // A ray with zero direction reports the collider lying under the touch point.
                    ClickOnThings(Physics2D.Raycast(worldPoint, Vector2.zero, 100f));
                }
            }
        }
        // Runs after the taps, so a wrong tap updates hearts and game over in the same frame.
        HasLivesChanged();
    }
    #region HandlingObjectClicks

    /// <summary>
    /// When the key is missing it stores 0 and hiScore keeps its default of 0.
    /// </summary>
    private void HiScore()
    {
        //Hämtar hiscore eller lägger till nytt om finns inte
        if (!PlayerPrefs.HasKey("HISCORE"))
        {
            PlayerPrefs.SetInt("HISCORE", 0);
        }
        else
        {
            hiScore = PlayerPrefs.GetInt("HISCORE");            
        }
    }
    /// <summary>
    /// Ignores hits without a BlockMover and every tap during game over or pause. Branches are
    /// tried in order: target id, id 10 (power-ups), any other clickable id, then not clickable.
    /// </summary>
    private void ClickOnThings(RaycastHit2D hit)
    {
        if (hit.collider != null && hit.collider.GetComponent<BlockMover>() != null && !isGameOver && !isPaused)
        {
            if (hit.collider.GetComponent<BlockMover>().isClickable && hit.collider.GetComponent<BlockMover>().idNumber == LevelManager.newFruit)
            {                
                EZ_PoolManager.Spawn(hit.collider.GetComponent<BlockMover>().particles, hit.collider.transform.position, Quaternion.identity);
                // Splat at the exact touch point with a random rotation, tinted with the fruit's
                // colour.
                Transform fruitDeath = EZ_PoolManager.Spawn(splatter[0], hit.point, Quaternion.Euler(0, 0, Random.Range(0, 360)));
                fruitDeath.GetComponent<SpriteRenderer>().color = hit.collider.GetComponent<BlockMover>().fruitColor;
                // The fruit goes back to its pool, and its position is still read below for the
                // badge.
                EZ_PoolManager.Despawn(hit.collider.transform);
                audioManager.Play("FruitSplat");

                if (multiplierActive)
                {
                    EZ_PoolManager.Spawn(X2badge, hit.collider.transform.position, Quaternion.identity); 
                }

                // Example: with the multiplier active a tap gives +2 points, but the level counter
                // still rises by 1, so levels count taps, not points.
                score += scoreMultiplier; //Tillför poäng
                nextLevelCounter++; // om nextTreshold är nått så spawnar ny nivå
                scoreText.text = ScoreText(true, score);
                if (newLevelCanvas)
                {
                    newLevelCanvas.SetActive(false);
                }
                #region Hi-Score
                //Hi-Score logik
                if (score > hiScore)
                {
                    // Set even below the 10-point bar, so Difftext and ScoreTicker treat the round
                    // as a new best.
                    isHiscoreBeaten = true;
                    //Only active if you have more than 10 points, don't want to celebrat the first few times.
                    if (moreThan10Points)
                    {
                        hiScore = score;
                        PlayerPrefs.SetInt("HISCORE", hiScore);
                        ScoreText(true, score);
                        hiScoreBeatenCanvas.SetActive(true);
                        hiScoreText.text = hiScoreString + hiScore;
                        scoreTextPanel.SetActive(false);                       
                        // Later taps keep raising the saved best, but the confetti plays once per
                        // round.
                        if (!emitParticlesOnce)
                        {
                            audioManager.Play("ConfettiPop");
                            confetti.Play(true);
                            emitParticlesOnce = true;
                        }
                    }
                }
                #endregion

                #region Tutorial
                //Kollar om tutorial-fingret finns i närheten av spelplanen. Ska bara aktiveras om man klickat på rätt frukt!
                if (GameManager.showTutorial)
                {
                    Tutorial.timesTried++;
                    // During the tutorial the target changes after every correct tap.
                    NewFruit();
                    tutorialScript.StartFromOutSide();
                }
                #endregion

                //Kollar om score är lika med nextLevelTreshold
                if (nextLevelCounter == nextTreshold && Spawner.gameTickTime > 0.1f) //Har nått nästa level!
                {
                    // Thresholds run 10, 22, 36, 52…, so level 2 needs 10 correct taps and level 3
                    // needs 12 more. If the pace is at or below 0.1 s when the counter equals the
                    // threshold, no level-up happens, and the counter then moves past that
                    // threshold.
                    NewLevel(); //Starta en ny level här!
                }
            }
            else if (hit.collider.GetComponent<BlockMover>().isClickable && hit.collider.GetComponent<BlockMover>().idNumber == 10) //It's a 1UP!
            {
                // Id 10 covers every power-up; PowerUps tells them apart by tag.
                PowerUps(hit);
                #region Tutorial
                if (GameManager.showTutorial)
                {
                    Debug.Log("1UP är tagen");
                    Tutorial.timesTried++;
                    tutorialScript.StartFromOutSide();                        
                }
                #endregion
            }
            else if (hit.collider.GetComponent<BlockMover>().isClickable && hit.collider.GetComponent<BlockMover>().idNumber != LevelManager.newFruit && hit.collider.GetComponent<BlockMover>().idNumber != 10)
            {
                // A wrong fruit shakes the camera, leaves a brown splat and costs a life. Game
                // over itself comes from HasLivesChanged.
                StartCoroutine(CamShake());
                Transform badFruitDeath = EZ_PoolManager.Spawn(splatter[0], hit.point, Quaternion.Euler(0, 0, Random.Range(0, 360)));
                badFruitDeath.GetComponent<SpriteRenderer>().color = new Color(0.4f, 0.2f, 0.1f, 1f);
                EZ_PoolManager.Spawn(hit.collider.GetComponent<BlockMover>().badParticles, hit.collider.transform.position, Quaternion.identity);
                EZ_PoolManager.Despawn(hit.collider.transform);
                lives--;
                
                audioManager.Play("FruitSplatBAD");
                audioManager.Play("WrongFruit");
            }
            else if (!hit.collider.GetComponent<BlockMover>().isClickable)
            {
                // A fruit that can't be tapped yet only shows its red cross and costs nothing.
                hit.collider.GetComponent<BlockMover>().redcross.SetActive(true);
                
                Debug.Log("Not Clickable yet!");
            }

        }


    }
    #endregion

    /// <summary>
    /// Acts only when lives differ from the last value drawn, and starts GameOver at zero or below
    /// unless the round is already over.
    /// </summary>
    private void HasLivesChanged() //Kollar om liv-nummer har ändrats
    {
        if (oldLives != lives)
        {
            if (lives <= 0 && !isGameOver)
            {
                StartCoroutine(GameOver());
            }
            StartCoroutine(HeartController());
            oldLives = lives;
        }
    }

    //Hjärtans loop som sköter dess funktionalitet
    public IEnumerator HeartController()
    {
        // Hearts switch one after another, 0.2 s apart in scaled time. Example: 2 lives with 3
        // hearts lights the first two and turns off the third.
        for (int i = 0; i < hearts.Length; i++)
        {
            if (i < lives)
            {
                hearts[i].SetActive(true);
            }
            else
            {
                hearts[i].SetActive(false);
            }
            yield return new WaitForSeconds(0.2f);
        }
    }

    public IEnumerator CamShake()
    {
        // Over three frames the camera is moved by one random amount in x, y and z rotation, with
        // z fixed at -10. It is put back after each frame and again at the end.
        Vector3 oldCamPos = m_camera.transform.position;
        Quaternion oldRot = m_camera.transform.rotation;
        for (int i = 0; i < 3; i++)
        {
            float random = Random.Range(-0.4f, 0.4f);
            m_camera.transform.position = new Vector3(m_camera.transform.position.x + random, m_camera.transform.position.y + random, -10f);
            m_camera.transform.rotation = new Quaternion(0, 0, m_camera.transform.rotation.z + random, 1);
            yield return null;
            m_camera.transform.position = oldCamPos;
            m_camera.transform.rotation = oldRot;
            
        }
        m_camera.transform.position = oldCamPos;
        m_camera.transform.rotation = oldRot;
    }

    #region GameOverStuff
    IEnumerator GameOver()
    {
        // Saves the pace before GameOverForReal zeroes it, so an ad can restore play at the same
        // speed.
        oldGameTickTime = Spawner.gameTickTime;
        Difftext(diffText);
        yield return new WaitForSeconds(0.01f);
        isGameOver = true;
        // Example: with adTimer 30, an ad is offered only after 30 s since app start, and
        // hasAdBeenShown limits it to once per scene load.
        if (Time.realtimeSinceStartup > adTimer)
        {
            adReady = true;
        }
        audioManager.Pause("MainSceneMusic");

        if (adReady && !hasAdBeenShown)
        {
            StartCoroutine(ShowAdButton());
        }
        else
        {
            GameOverForReal();
        }


    }

    /// <summary>
    /// Picks one of four messages. Example: best 50 and score 42 gives diffScore 9, the points
    /// needed to pass it. With a new best, an old best of 30 and best 45 gives 15 new points.
    /// </summary>
    void Difftext(TextMeshProUGUI diffTextVersion)
    {
        if (!isHiscoreBeaten && moreThan10Points)
        {
            diffScore = hiScore - score + 1;
            // The number is wrapped in a TextMeshPro colour tag and placed in the localized
            // format's slot.
            diffString = string.Format(LocalizationManager.Instance.GetText("DIFF_STRING"), "<#EEE927FF>" + diffScore + "</color>");            
            diffTextVersion.text = diffString;
        }
        else if (isHiscoreBeaten && moreThan10Points)
        {
            int newPointsThisRound = hiScore - oldHiScore;
            diffString = string.Format(LocalizationManager.Instance.GetText("DIFF_STRING_POSITIVE"), "<#EEE927FF>" + newPointsThisRound + "</color>");    
            diffTextVersion.text = diffString;
        }
        else if (!moreThan10Points && score > 0)
        {
            diffTextVersion.text = LocalizationManager.Instance.GetText("AWESOME");
        }
        else
        {
            diffTextVersion.text = LocalizationManager.Instance.GetText("TRY_AGAIN");
        }
        
    }    

    /// <summary>
    /// Shows the final screen, stops Spawner's pace and tick flag, and sends level, score and best
    /// to analytics.
    /// </summary>
    public void GameOverForReal()
    {
        audioManager.Play("GameOver");
        // A score of 0 skips the ticker, which divides its time by the score.
        if (score > 0)
        {
            StartCoroutine(ScoreTicker());
        }        
        gameOverCanvas.SetActive(true);
        gameOverScoreText.text = ScoreText(false, score);
        // Hidden until ScoreTicker finishes counting, then refilled by Difftext.
        diffTextGameOverForReal.enabled = false;

        if (!moreThan10Points)
        {
            gameOverHiScoreText.enabled = false;
        }

        gameOverHiScoreText.text = hiScoreString + hiScore;
        Spawner.gameTickTime = 0;
        Spawner.gameTick = false;
        Dictionary<string, object> eventValues = new Dictionary<string, object>
    {
        {"level", level },
        {"Score", score },
        {"HiScore", hiScore}
    };
        Analytics.CustomEvent("GameOver", eventValues);
    }

    /// <summary>
    /// Counts the shown score up from 0. The duration is 1 s plus 0.01 s per started block of 20.
    /// Example: score 45 checks i = 0, 20 and 40, giving 1.03 s, or about 0.023 s per step over 46
    /// steps, each with a slightly higher-pitched sound.
    /// </summary>
    IEnumerator ScoreTicker()
    {
        float pitchUp = 1;
        yield return new WaitForSeconds(0.1f);
        var timeToDivide = 1.0f;
        for (int i = 0; i < score; i++)
        {
            if (i % 20 == 0)
            {
                timeToDivide += 0.01f;                
            }            
        }
        var time = timeToDivide / (score);
        
        for (int i = 0; i <= score; i++)
        {            
            gameOverScoreText.text = ScoreText(false, i);            
            gameOverCanvasAnim.SetTrigger("ScoreBounce");
            audioManager.PlayOneShot("ScoreUp", pitchUp);
            pitchUp += 0.001f;
            yield return new WaitForSeconds(time);
        }
        diffTextGameOverForReal.enabled = true;
        Difftext(diffTextGameOverForReal);
        gameOverCanvasAnim.SetTrigger("ScoreDance");
        // The best is saved here as well, which covers rounds under the 10-point bar where the
        // mid-round save was skipped.
        if (isHiscoreBeaten)
        {
            audioManager.PlayOneShot("ConfettiPop", 1f);
            gameOverHiScoreText.enabled = false;
            gameOverScoreText.text = hiScoreString + score;
            hiScore = score;
            PlayerPrefs.SetInt("HISCORE", hiScore);
        }
    }

    /// <summary>
    /// Opens the ad offer panel; the round stays in game-over state until HandleShowResult decides
    /// what follows.
    /// </summary>
    IEnumerator ShowAdButton()
    {
        Analytics.CustomEvent("Ad_is_offered");
        yield return new WaitForSeconds(0.01f);
        adDescriptionPanel.SetActive(true);
    }


    #endregion
    /// <summary>
    /// With lineChange the number goes under the label, as used by the in-game panel; without it,
    /// the number follows on the same line, as used by the game-over text.
    /// </summary>
    private string ScoreText(bool lineChange, int _score)
    {
        string theText;
        if (lineChange)
        {
             theText = scoreString + "\n" + _score;
        }
        else
        {
             theText = scoreString + _score;
        }

        return theText;
    }
    /// <summary>
    /// Re-reads the localized prefixes and refreshes the hi-score label. diffString here is
    /// replaced later by Difftext.
    /// </summary>
    public void AllTheStrings()
    {
        diffString = string.Format(LocalizationManager.Instance.GetText("DIFF_STRING"), diffScore);
        hiScoreString = LocalizationManager.Instance.GetText("HI_SCORE");
        scoreString = LocalizationManager.Instance.GetText("SCORE");
        levelString = LocalizationManager.Instance.GetText("LEVEL");
        hiScoreText.text = hiScoreString + hiScore;
    }

    #region Images
    /// <summary>
    /// After 0.6 s it blinks three times at 0.2 s per cycle, then three times at 0.1 s, and ends
    /// visible, about 1.5 s in all.
    /// </summary>
    IEnumerator FlashSprite()
    {
        yield return new WaitForSeconds(0.6f);
        for (int i = 0; i < 3; i++)
        {
            topFruitImage.enabled = true;
            yield return new WaitForSeconds(0.1f);
            topFruitImage.enabled = false;
            yield return new WaitForSeconds(0.1f);
        }
        for (int i = 0; i < 3; i++)
        {
            topFruitImage.enabled = true;
            yield return new WaitForSeconds(0.05f);
            topFruitImage.enabled = false;
            yield return new WaitForSeconds(0.05f);
        }


        topFruitImage.enabled = true;
    }
    #endregion

    #region LevelFunctions
    void NewFruit()
    {
        // Passing the current target means the same fruit never comes twice in a row.
        newFruit = RandomFruit(newFruit);
        // The sprite array is indexed by fruit id, so it needs at least five entries.
        topFruitImage.sprite = newLevelSprite[newFruit];
        StartCoroutine(FlashSprite());
    }

    int RandomFruit(int notThisFruit)
    {
        // The integer overload excludes the maximum, giving 0–4. Each redraw has a 4 in 5 chance
        // of ending the loop.
        int fruit = Random.Range(0, 5);
        while (fruit == notThisFruit) //Enda anledningen till denna 'loop' är den simpla metoden med random, lättare att bara göra denna så att den inte kan bli samma igen, innan man klickar
        {
            fruit = Random.Range(0, 5);
        }
        return fruit;
    }

    /// <summary>
    /// Advances one level: new target, bonus points, harder pace and spawn settings, and a
    /// staggered clearing of the fruit on screen.
    /// </summary>
    void NewLevel()
    {
        NewFruit();
        newLevelCanvas.SetActive(true);
        audioManager.Play("LevelUp");
        // Uses the level before the increment. Level 1 moves the threshold from 10 to 22, and
        // level 2 from 22 to 36.
        nextTreshold += 10 + (level * 2); //Hanseritkonstant! Ökar med hur många nivåer du har
        // The coroutine body runs to its first yield at once, so the bonus uses the old level:
        // leaving level 1 pays 4 points.
        StartCoroutine(MoneyTick());
        level++;
        levelText.text = levelString + level;
        newLevelText.text = levelString + level;

        //DescendingSpawntick
        gamePaceTick += 0.05f;
        // Example: the third level-up samples the curve at 0.15.
        Spawner.gameTickTime = gamePace.Evaluate(gamePaceTick);



        // Snapshot of the fruit on screen at level-up, which FruitDestroyer clears one by one.
        GameObject[] destroyFruit = GameObject.FindGameObjectsWithTag("Fruit"); //Allokering!!


        // Keyed on the new level. For example, reaching level 10 raises both percentages by 3, and
        // level 13 sets howManyRightFruits to 2.
        switch (level) //ny frukt i nivå x!
        {
            case 3:
                Spawner.spawnPercent += 1;
                break;
            case 5:
                Spawner.spawnPercent += 1;
                break;
            case 7:
                Spawner.spawnPercent += 2;
                break;
            case 10:
                Spawner.spawnPercent += 3;
                Spawner.spawnRightFruitPercent += 3;
                break;
            case 13:
                Spawner.howManyRightFruits = 2;
                break;
            case 15:
                Spawner.spawnRightFruitPercent += 3;
                break;
            default:
                break;

        }
        StartCoroutine(FruitDestroyer(destroyFruit));
    }


    /// <summary>
    /// Clears one fruit every 0.05 s with particles, alternating between two splat sounds at a
    /// random pitch.
    /// </summary>
    IEnumerator FruitDestroyer(GameObject[] destroyFruit)
    {
        var even = true;
        foreach (GameObject gameobject in destroyFruit) //För varje i den listan gör nedanstående
        {
            float randomPitch = Random.Range(0.9f, 1.1f);
            yield return new WaitForSeconds(0.05f);
            // A fruit tapped since the level-up is already back in its pool.
            if (!gameobject.activeSelf)
            {
                continue;
            }
            EZ_PoolManager.Spawn(gameobject.GetComponent<BlockMover>().particles, gameobject.transform.position, Quaternion.identity);
            EZ_PoolManager.Despawn(gameobject.transform);
            if (even)
            {
                even = false;
                audioManager.PlayOneShot("FruitSplat", randomPitch);
            }
            else
            {
                even = true;
                audioManager.PlayOneShot("FruitSplatVariant", randomPitch);
            }

        }
    }

    /// <summary>
    /// A 1UP adds a life only while lives are 9 or less, so the cap is 10. A Slow picked while one
    /// runs stays on screen with its red cross. A Multiplier gives x2 for 5 s.
    /// </summary>
    private void PowerUps(RaycastHit2D hit)
    {
        Transform particle = hit.collider.GetComponent<BlockMover>().particles;

        switch (hit.collider.tag)
        {
            case "1UP":
                EZ_PoolManager.Spawn(particle, hit.collider.transform.position, Quaternion.identity);
                EZ_PoolManager.Despawn(hit.collider.transform);
                if (lives <= 9)
                {
                    audioManager.Play("HeartTingle");
                    lives++;
                }
                break;
            case "Slow":
                if (!isSlowRunning)
                {
                    audioManager.Play("PitchDown");
                    audioManager.RampDownPitch("MainSceneMusic", 0.8f);
                    EZ_PoolManager.Spawn(particle, hit.collider.transform.position, Quaternion.identity);
                    EZ_PoolManager.Despawn(hit.collider.transform);
                    StartCoroutine(Slow(5));
                }
                else if(isSlowRunning)
                {
                    hit.collider.GetComponent<BlockMover>().redcross.SetActive(true);
                }
                break;
            case "Multiplier":
                audioManager.Play("X2");
                EZ_PoolManager.Spawn(particle, hit.collider.transform.position, Quaternion.identity);
                EZ_PoolManager.Despawn(hit.collider.transform);
                StartCoroutine(ScoreMultiplier(5, 2));
                break;
            default:
                Debug.Log("Not an assigned PowerUp");
                break;
        }
    }

    #endregion
    #region Misc
    /// <summary>
    /// The toggle direction comes from timeScale, not isPaused, and the call does nothing after
    /// game over.
    /// </summary>
    public void PauseGame()
    {
        if (!isGameOver)
        {
            if (Time.timeScale != 0)
            {
                isPaused = true;
                Time.timeScale = 0f;
                pauseCanvas.gameObject.SetActive(true);
                pauseGreyCanvas.gameObject.SetActive(true);
                audioManager.Pause("MainSceneMusic");
                Analytics.CustomEvent("PauseMenu");
            }
            else
            {
                isPaused = false;
                Time.timeScale = 1f;
                pauseCanvas.gameObject.SetActive(false);
                pauseGreyCanvas.gameObject.SetActive(false);
                audioManager.Play("MainSceneMusic");

            }
        }

    }

    public void RestartScene()
    {
        // Reloads the scene by the build index captured in Start.
        SceneManager.LoadSceneAsync(activeScene.buildIndex);
        Analytics.CustomEvent("MainScene_PlayAgain");
    }
    #endregion

    #region Ad
    /// <summary>
    /// Example: at 120 s real time with adTimer 30, the next ad is due at 200. Pace comes back from
    /// the GameOver snapshot, the field is emptied, and play resumes after AfterAdDelay.
    /// </summary>
    public void AdWatched()
    {
        audioManager.Stop("MainSceneMusic");
        Time.timeScale = 1f;
        Analytics.CustomEvent("AD_Watched");
        adTimer = Time.realtimeSinceStartup + adTimer + 50;//Kollar när nästa reklam ska visas, nu ska man vänta minst 50 sekunder.
        Debug.Log("Nästa reklam: " + adTimer);
        adReady = false;
        hasAdBeenShown = true;
        adButton.SetActive(false);
        adDescriptionPanel.SetActive(false);
        Spawner.gameTickTime = oldGameTickTime;
        GameObject[] destroyFruit = GameObject.FindGameObjectsWithTag("Fruit"); //Destroy all the Fruits
        foreach (GameObject gameobject in destroyFruit) //För varje i den listan gör nedanstående
        {
            EZ_PoolManager.Despawn(gameobject.transform);
        }
        StartCoroutine(AfterAdDelay());
    }

    IEnumerator AfterAdDelay() //Lite paus efter reklamen.
    {
        yield return new WaitForSeconds(1f);
        // lives and isGameOver only change after the delay, so a tap meanwhile cannot start a
        // second game over. HasLivesChanged then redraws the hearts.
        lives = 3;
        isGameOver = false;
        audioManager.Play("MainSceneMusic");
    }


    /// <summary>
    /// Doubles the pace value for timeDelay seconds in 100 steps. With 5 s each step waits 0.05 s
    /// and lowers the countdown fill by 0.01.
    /// </summary>
    public IEnumerator Slow(float timeDelay)
    {
        isSlowRunning = true;
        slowCountDown.SetActive(true);
        slowCountDownImage.fillAmount = 1f;
        var oldTickTime = Spawner.gameTickTime;
        Spawner.gameTickTime *= 2;
        float timeSegments = timeDelay * 0.01f;

        while (timeDelay > 0)
        {
            slowCountDownImage.fillAmount -= 0.01f;
            yield return new WaitForSeconds(timeSegments);
            timeDelay -= timeSegments;
        }
        // Restored only while the doubled pace is still in place, so a level-up or game over
        // meanwhile keeps its own pace.
        if (Spawner.gameTickTime == oldTickTime * 2)
        {
            Spawner.gameTickTime = oldTickTime;
        }
        audioManager.Play("PitchUp");
        audioManager.RampDownPitch("MainSceneMusic", 1f);
        isSlowRunning = false;
        slowCountDown.SetActive(false);
    }

    /// <summary>
    /// Works like Slow: 100 steps of timeDelay/100, with the countdown image emptying by 0.01 per
    /// step before scoring returns to 1.
    /// </summary>
    public IEnumerator ScoreMultiplier(float timeDelay, int multiply)
    {
        x2CountDown.SetActive(true);
        x2CountDownImage.fillAmount = 1f;
        multiplierActive = true;
        scoreMultiplierText.gameObject.SetActive(true);
        scoreMultiplier = multiply;
        float timeSegments = timeDelay * 0.01f;

        while (timeDelay > 0)
        {
            x2CountDownImage.fillAmount -= 0.01f;
            yield return new WaitForSeconds(timeSegments);
            timeDelay -= timeSegments;
        }
        scoreMultiplierText.gameObject.SetActive(false);
        x2CountDown.SetActive(false);
        multiplierActive = false;
        scoreMultiplier = 1;
    }

    /// <summary>
    /// Pays level × 4 points one at a time over 0.7 s after a 0.6 s wait. Example: level 2 pays 8
    /// points, 0.0875 s apart. Each point can raise and save the best directly, without the
    /// 10-point bar.
    /// </summary>
    public IEnumerator MoneyTick()
    {
        int getMoney = level * 4;
        var timeToDivide = 0.7f;
        var time = timeToDivide / (getMoney);
        nextLevelBonusScoreText.text = "+" + getMoney;

        float pitchUp = 1;
        yield return new WaitForSeconds(0.6f);
        for (int i = 0; i < getMoney; i++)
        {

            yield return new WaitForSeconds(time);
            audioManager.PlayOneShot("ScoreUp", pitchUp);
            pitchUp += 0.001f;
            score++;
            scoreText.text = ScoreText(true, score);
            if (score > hiScore)
            {
                isHiscoreBeaten = true;
                hiScore = score;
                hiScoreText.text = hiScoreString + hiScore;
                PlayerPrefs.SetInt("HISCORE", hiScore);
            }
        }
    }
    #endregion

    #region Button Events
    /// <summary>
    /// If no rewarded ad is ready, the call only logs, and the offer screen stays as it is.
    /// </summary>
    public void ShowRewardedAd()
    {
        // Play stays frozen while the ad shows. The result handler sets it back to 1.
        if (Advertisement.IsReady("rewardedVideo"))
        {
            Time.timeScale = 0;
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
        else
        {
            Debug.Log("Ad not ready! Sorry, Sam :(");
        }

    }

    /// <summary>
    /// A finished ad goes to AdWatched, which restores time itself; a skipped or failed ad restores
    /// time and goes to the final screen.
    /// </summary>
    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                AdWatched();
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                Time.timeScale = 1f;
                GameOverForReal();
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                Time.timeScale = 1f;
                GameOverForReal();
                break;
        }

    }

    /// <summary>
    /// Clears the stored best and reloads the scene.
    /// </summary>
    public void ResetHiScore()
    {
        Debug.Log("----RESET HIGHSCORE----");
        PlayerPrefs.SetInt("HISCORE", 0);
        hiScore = 0;
        RestartScene();
    }

    /// <summary>
    /// Resets the stored language choice, tutorial flag and best score, plus the static tutorial
    /// counter, then reloads the scene.
    /// </summary>
    public void ResetEverything()
    {
        Debug.Log("----RESET EVERTHING----");
        PlayerPrefs.SetInt("ISLANGUAGECHOOSEN", 0);
        PlayerPrefs.SetInt("LANGUAGE", 0);
        PlayerPrefs.SetInt("SHOW_TUTORIAL", 1);
        PlayerPrefs.SetInt("HISCORE", 0);
        Tutorial.timesTried = 0;
        RestartScene();
    }

    #endregion
}
