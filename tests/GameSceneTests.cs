/*
 * Drives the main game scene through the GameTest helpers. StartGame opens scene 3 as a returning
 * player. WaitFor advances frames until a falling block matches. Tap sends a tap at a block's
 * world position. Run executes commands and returns what they printed, which is how sounds, ads
 * and analytics are checked. Assertions read the static LevelManager and Spawner fields and
 * PlayerPrefs directly, and several tests set LevelManager.lives themselves to force a loss.
 * Screen size is static, so the two tests that change it restore it in a finally block.
 */
using System.Linq;
using EZ_Pooling;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>
/// Jobs of the game scene, played through the example's taps, clicks and keys.
/// </summary>
public class GameSceneTests : GameTest
{
    [Fact]
    public void WantedFruitScoresEarlyTapCrossesAndWrongFruitCostsALife()
    {
        StartGame(12);
        Assert.Equal("Hi-score: 12", Text("HiScoreText"));
        // A block above y = 0 is taken as one not yet in the click zone; tapping it early only
        // shows its red cross.
        BlockMover early = WaitFor(b => b.transform.position.y > 0);
        Tap(early);
        Assert.True(early.redcross.activeSelf);
        // Tap returns the printed output, so the splat sound proves the wanted fruit was hit.
        Assert.Contains("sound: Play FruitSplat", Tap(WaitFor(b => b.isClickable && b.idNumber == LevelManager.newFruit)));
        Assert.Equal("Score: \n1", Text("ScoreText"));
        BlockMover wrong = WaitFor(b => b.isClickable && b.idNumber != LevelManager.newFruit && b.idNumber != 10);
        // Captured before the wrong tap, so a different position afterwards shows that the tap
        // moved the camera.
        Vector3 camera = Camera.main.transform.position;
        Assert.Contains("sound: Play WrongFruit", Tap(wrong));
        Assert.NotEqual(camera, Camera.main.transform.position);
        // Lives start at three, as the heart power-up test shows by reaching four, so one wrong
        // tap leaves two.
        Assert.Equal(2, LevelManager.lives);
    }

    [Fact]
    public void HiScoreAbove10IsCelebratedAndSavedInPlayBelowItStaysHidden()
    {
        StartGame(5);
        // A saved hi-score of 5, not above 10, keeps the hi-score text hidden.
        Assert.False(Find<TMPro.TextMeshProUGUI>("HiScoreText").enabled);
        Score(6);
        // Six points beat 5, yet the saved value stays 5 during play when the old hi-score is not
        // above 10.
        Assert.Equal(5, PlayerPrefs.GetInt("HISCORE"));
        Assert.False(Find<ParticleSystem>("Confetti").isPlaying);
        StartGame(11);
        Score(12);
        // With 11 saved, the new hi-score is written during play, so prefs match the number on the
        // score text's second line.
        Assert.Equal(PlayerPrefs.GetInt("HISCORE"), int.Parse(Text("ScoreText").Split('\n')[1]));
        Assert.True(Find<ParticleSystem>("Confetti").isPlaying);
        // Zero lives end the game, so the end text can be read after one short wait.
        LevelManager.lives = 0;
        Run("wait 0.1");
        Assert.StartsWith("You beat your hi-score by <#EEE927FF>", Text("DiffText"));
    }

    [Fact]
    public void TenCorrectTapsBringANewLevel()
    {
        StartGame();
        int wanted = LevelManager.newFruit;
        Score(9);
        // Fruits on screen other than the one about to be tapped; after the level-up each should
        // splat, hence at least this many one-shot splats.
        int onScreen = GameObject.FindGameObjectsWithTag("Fruit").Length - 1;
        Assert.Contains("sound: Play LevelUp", Tap(WaitFor(b => b.isClickable && b.idNumber == wanted)));
        Assert.NotEqual(wanted, LevelManager.newFruit);
        Assert.Equal("Level 2", Text("LevelText"));
        Assert.Equal("+4", Text("NextLevelBonusScoreText"));
        // The base tick is 0.6, as the ad and slow-down tests show, so level 2 shortens it by
        // 0.025 to 0.575.
        Assert.Equal(0.575f, Spawner.gameTickTime, 3);
        string printed = Run("wait 1.5");
        // Ten taps plus the +4 level bonus make 14 within the wait.
        Assert.Equal("Score: \n14", Text("ScoreText"));
        Assert.True(printed.Split('\n').Count(l => l.StartsWith("sound: PlayOneShot FruitSplat")) >= onScreen);
    }

    [Fact]
    public void LevelsComeAt10And22And36AndRaiseTheSpawnOdds()
    {
        StartGame();
        // Score counts taps of the wanted fruit. 21 taps stay at level 2 and the 22nd brings level
        // 3. Later, 35 taps stay at level 3 and the 36th brings level 4, so the gaps are 10, 12
        // and 14.
        Score(21);
        Assert.Equal("Level 2", Text("LevelText"));
        Assert.Equal(24, Spawner.spawnPercent);
        Score(1);
        Assert.Equal("Level 3", Text("LevelText"));
        // The spawn odds rise by one, from 24 at level 2 to 25 at level 3.
        Assert.Equal(25, Spawner.spawnPercent);
        Score(13);
        Assert.Equal("Level 3", Text("LevelText"));
        Score(1);
        Assert.Equal("Level 4", Text("LevelText"));
    }

    string TapPowerUp(int index)
    {
        // Spawns the chosen power-up prefab through the pool at (3, -3) and lets one short wait
        // pass before tapping it. Below, index 0 is the heart, 1 the slow-down and 2 the double
        // points.
        Transform powerUp = EZ_PoolManager.Spawn(Find<Spawner>("Spawner").powerUps[index], new Vector3(3, -3), Quaternion.identity);
        Run("wait 0.01");
        return Tap(powerUp);
    }

    [Fact]
    public void PowerUpsAddALifeUpTo10SlowThePaceAndDoubleThePoints()
    {
        StartGame();
        Assert.Contains("HeartTingle", TapPowerUp(0));
        Assert.Equal(4, LevelManager.lives);
        // Ten lives is the cap: a heart tapped there gives no tingle and no extra life.
        LevelManager.lives = 10;
        Assert.DoesNotContain("HeartTingle", TapPowerUp(0));
        Assert.Equal(10, LevelManager.lives);
        Assert.Contains("PitchDown", TapPowerUp(1));
        // The slow-down doubles the 0.6 tick to 1.2 and ramps the main music's pitch down to 0.8.
        Assert.Equal(1.2f, Spawner.gameTickTime, 3);
        Assert.Contains("playing MainSceneMusic pitch 0.8", Run("show"));
        Assert.DoesNotContain("PitchDown", TapPowerUp(1));
        // A second slow-down tapped while one runs plays no pitch change and is left crossed out.
        Assert.Contains(Engine.Live<BlockMover>(), b => b.tag == "Slow" && b.redcross.activeSelf);
        // Within 5.2 seconds the slow-down ends, the pitch ramps back up and the tick returns to
        // 0.6.
        Assert.Contains("PitchUp", Run("wait 5.2"));
        Assert.Equal(0.6f, Spawner.gameTickTime, 3);
        Assert.Contains("X2", TapPowerUp(2));
        Assert.NotNull(Find("ScoreMultiplierText"));
        Score(1);
        // Under the double, one tap scores 2.
        Assert.Equal("Score: \n2", Text("ScoreText"));
        Assert.NotNull(Find("X2Badge(Clone)"));
        Run("wait 5.2");
        // The multiplier text is gone after 5.2 seconds.
        Assert.Null(Find("ScoreMultiplierText"));
    }

    [Fact]
    public void ALostLifeBurstsItsHeart()
    {
        StartGame();
        // Lives are set directly, without a wrong tap; the hearts follow the value within 0.8
        // seconds.
        LevelManager.lives = 2;
        Assert.Contains("sound: Play HeartDisolve", Run("wait 0.8"));
        Assert.Null(Find("Heart2"));
        Assert.NotNull(Find("Heart1"));
        Assert.NotNull(Find("HeartParticles(Clone)"));
    }

    [Fact]
    public void NoLivesLeftEndsTheGameWithoutAnAdBefore30Seconds()
    {
        StartGame();
        Score(2);
        LevelManager.lives = 0;
        // Before 30 seconds of play no ad is offered, so losing the last life goes straight to the
        // game over canvas.
        string printed = Run("wait 2");
        Assert.Null(Find("AdDescriptionPanel"));
        Assert.NotNull(Find("GameOverCanvas"));
        Assert.Contains("sound: PlayOneShot ScoreUp", printed);
        Assert.Equal("Hi-score: 2", Text("GameOverScoreText"));
        Assert.Equal("Awesome!", Text("DiffTextGameOverForReal"));
        // Unlike during play, a new hi-score of 2, though not above 10, is saved once the game is
        // over.
        Assert.Equal(2, PlayerPrefs.GetInt("HISCORE"));
        Assert.Equal(0f, Spawner.gameTickTime);
        // The event carries the hi-score from before this game, 0, not the 2 now saved.
        Assert.Contains("analytics: GameOver level=1, Score=2, HiScore=0", printed);
    }

    [Fact]
    public void DiffTextTellsThePointsLeftOrToTryAgain()
    {
        StartGame(20);
        LevelManager.lives = 0;
        Run("wait 0.1");
        // With 20 saved and 0 scored, 21 more points are needed: 20 - 0 + 1.
        Assert.Equal("Only <#EEE927FF>21</color> more points to beat your hi-score!", Text("DiffText"));
        StartGame();
        LevelManager.lives = 0;
        Run("wait 0.1");
        // With nothing saved and nothing scored, the text asks to try again rather than giving a
        // count.
        Assert.Equal("Try again!", Text("DiffText"));
    }

    [Fact]
    public void AfterThirtySecondsAWatchedAdContinuesWithThreeLives()
    {
        StartGame();
        // Thirty seconds of play make the ad offer available, so the loss shows the offer instead
        // of the game over canvas.
        Run("wait 30");
        LevelManager.lives = 0;
        Assert.Contains("analytics: Ad_is_offered", Run("wait 0.1"));
        Assert.Null(Find("GameOverCanvas"));
        // A Finished ad continues the game: fruits cleared, time running and the tick back at 0.6.
        Assert.Contains("ad: rewardedVideo Finished", Run("click WatchAd"));
        Assert.Empty(GameObject.FindGameObjectsWithTag("Fruit"));
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0.6f, Spawner.gameTickTime, 3);
        // Lives come back to three within 1.5 seconds, with Heart2 shown again.
        Run("wait 1.5");
        Assert.Equal(3, LevelManager.lives);
        Assert.NotNull(Find("Heart2"));
        // A second loss reaches game over within 0.1 seconds, with no second offer.
        LevelManager.lives = 0;
        Run("wait 0.1");
        Assert.NotNull(Find("GameOverCanvas"));
    }

    [Fact]
    public void ASkippedOrFailedAdEndsTheGameAndAMissingOneFreezesNothing()
    {
        foreach (ShowResult result in new[] { ShowResult.Skipped, ShowResult.Failed })
        {
            StartGame();
            Score(1);
            Run("wait 30");
            LevelManager.lives = 0;
            Run("wait 0.1");
            // The result is set after the offer appears and before the click, so Show answers with
            // it.
            Advertisement.nextResult = result;
            Run("click WatchAd", "wait 3");
            Assert.NotNull(Find("GameOverCanvas"));
            // The one point, above the hi-score of 0, is saved when the game ends this way.
            Assert.Equal(1, PlayerPrefs.GetInt("HISCORE"));
        }
        StartGame();
        // Without initialisation IsReady is false in the stub; clicking WatchAd must then leave
        // time running rather than frozen.
        Advertisement.isInitialized = false;
        Run("wait 30");
        LevelManager.lives = 0;
        Run("wait 0.1", "click WatchAd");
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void PauseFreezesRestartReloadsAndResetsClearWhatTheyName()
    {
        StartGame(7);
        // Pause freezes time and pauses the music; a second click resumes both.
        Assert.Contains("sound: Pause MainSceneMusic", Run("click Pause"));
        Assert.Equal(0f, Time.timeScale);
        Assert.NotNull(Find("PauseCanvas"));
        Run("click Pause");
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(Find("PauseCanvas"));
        // Restart, clicked from the pause menu, reloads and logs PlayAgain, keeping the hi-score
        // of 7.
        Assert.Contains("analytics: MainScene_PlayAgain", Run("click Pause", "click Restart", "wait 0.1"));
        Assert.Null(Find("PauseCanvas"));
        Assert.Equal(7, PlayerPrefs.GetInt("HISCORE"));
        Run("click Pause", "click ResetHiScore", "wait 0.1");
        Assert.Equal(0, PlayerPrefs.GetInt("HISCORE"));
        // LANGUAGE is set first so that 0 afterwards proves ResetEverything cleared it. The same
        // reset clears the language flag and turns the tutorial back on.
        PlayerPrefs.SetInt("LANGUAGE", 1);
        Run("click Pause", "click ResetEverything", "wait 0.1");
        Assert.Equal(0, PlayerPrefs.GetInt("LANGUAGE"));
        Assert.Equal(0, PlayerPrefs.GetInt("ISLANGUAGECHOOSEN"));
        Assert.Equal(1, PlayerPrefs.GetInt("SHOW_TUTORIAL"));
    }

    [Fact]
    public void TheTutorialTeachesThreeFruitsAndAHeart()
    {
        // Fresh prefs and no StartGame, so scene 3 opens on the tutorial.
        Start(3);
        Run("wait 1.2");
        Assert.NotNull(Find("TopArrow"));
        string[] praise = { "Good!", "Great!", "Awesome!" };
        for (int i = 0; i < praise.Length; i++)
        {
            BlockMover fruit = WaitFor(b => b.isClickable && b.tag == "Fruit");
            Assert.Equal(LevelManager.newFruit, fruit.idNumber);
            // Each taught fruit carries an arrow parented to it.
            Assert.Contains(Engine.objects, o => o.name == "TutArrow(Clone)" && o.transform.parent == fruit.transform);
            Tap(fruit);
            Assert.Equal(praise[i], Text("GreatText"));
        }
        // A 1UP block ends the lesson and turns the tutorial off in prefs.
        Tap(WaitFor(b => b.isClickable && b.tag == "1UP"));
        Assert.Equal("You got this!", Text("GreatText"));
        Assert.Equal(0, PlayerPrefs.GetInt("SHOW_TUTORIAL"));
        // After TryAgain, normal play resumes: within 5 seconds more than one block is falling.
        Run("click TryAgain");
        Assert.Equal("Try again!", Text("GreatText"));
        Run("wait 5");
        Assert.True(Engine.Live<BlockMover>().Count > 1);
    }

    [Fact]
    public void TheCameraFitsTheScreensAspect()
    {
        try
        {
            // Width stays 1080 and each height must give its orthographic size; finally restores
            // the shared static height.
            foreach ((int height, float size) in new[] { (2340, 5.4f), (1920, 4.8f), (1440, 4.3f) })
            {
                Screen.height = height;
                StartGame();
                Assert.Equal(size, Camera.main.orthographicSize);
            }
        }
        finally
        {
            Screen.height = 1920;
        }
    }

    [Fact]
    public void SpaceCapturesTheNextFrameAsASquareOfTheShorterSide()
    {
        try
        {
            // The shorter side is 1080 in both orientations, so each capture is 1080x1080 and
            // shown at (0, 2).
            foreach ((int width, int height) in new[] { (1080, 1920), (1920, 1080) })
            {
                Screen.width = width;
                Screen.height = height;
                StartGame();
                Run("key Space");
                Assert.Contains("ScreenshotDisplay (0.00, 2.00), sprite capture 1080x1080", Run("show"));
            }
        }
        finally
        {
            Screen.width = 1080;
            Screen.height = 1920;
        }
    }

    [Fact]
    public void ParticlesDespawnAfterTheirTimeAndTheGameOverCanvasCloses()
    {
        StartGame();
        Score(1);
        // The particles from a point stay active at 0.9 seconds and are inactive by 1.1. They are
        // deactivated rather than destroyed, since activeSelf can still be read.
        GameObject particles = Find("Particles(Clone)");
        Run("wait 0.9");
        Assert.True(particles.activeSelf);
        Run("wait 0.2");
        Assert.False(particles.activeSelf);
        LevelManager.lives = 0;
        // Two seconds let the game over canvas appear before Close.
        Run("wait 2", "click Close");
        Assert.Null(Find("GameOverCanvas"));
    }
}
