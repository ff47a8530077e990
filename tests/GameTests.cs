using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The tests share the stand-in's static state, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so this resets before every test the statics that
    /// Host.Start leaves alone. Start's scene-0 load then clears the previous test's objects.
    /// </summary>
    public GameTests()
    {
        PlayerPrefs.DeleteAll();
        Input.axes.Clear();
        SystemInfo.deviceType = DeviceType.Desktop;
        Host.Start();
    }

    static void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Host.Run(command);
        }
    }

    /// <summary>
    /// Single throws unless exactly one GameController exists, so it also checks that a restart
    /// leaves no second one behind.
    /// </summary>
    static GameController Game => Object.FindObjectsOfType<GameController>().Single();
    static Transform Ball => GameObject.FindWithTag("Player").transform;
    /// <summary>
    /// Engine.Prefab took the rock prefabs out of the scene, so only spawned copies are listed.
    /// </summary>
    static Mover[] Rocks => Object.FindObjectsOfType<Mover>();

    static void RiseTo(Mover rock, float y)
    {
        // The wait is the distance to y divided by the rock's speed; for example, from -10 to -2
        // at speed 2 it is "wait 4", or 200 frames.
        Run("wait " + ((y - rock.transform.position.y) / rock.speed).ToString(CultureInfo.InvariantCulture));
    }

    [Fact]
    public void TitleOpensTheGameOnKeyOrTouch()
    {
        Run("key");
        Assert.Equal(1, Application.loadedLevel);
        Host.Start();
        Run("touch");
        Assert.Equal(1, Application.loadedLevel);
    }

    [Fact]
    public void RoundStartsAndTimerShowsElapsedAndBestTime()
    {
        // This seeds the best time as 3 s, so the timer shows "Best: 00:03:00" until the round
        // passes it. The backreference in the later pattern then requires the best to equal the
        // elapsed time.
        PlayerPrefs.SetFloat("0HScore", 3);
        Run("key");
        Assert.False(Game.gameOverButton.activeSelf);
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        Run("wait 1.55");
        Assert.Matches(@"^00:01:5\d\d\tBest: 00:03:00$", Game.timerText.text);
        Run("wait 2");
        Assert.Matches(@"^(00:03:5\d\d)\tBest: \1$", Game.timerText.text);
    }

    [Fact]
    public void WavesSpawnOneRockEachWaitInArrayOrderUnlessPaused()
    {
        Run("key");
        foreach (GameObject rock in Game.rocks)
        {
            // Instantiate copies public fields, so zeroing the prefabs' speed keeps every clone at
            // its spawn point for the position check.
            rock.GetComponent<Mover>().speed = 0;
        }
        Run("wait 1.9");
        Assert.Empty(Rocks);
        // No rock exists at 1.9 s but one does by 2.5 s, and one more comes each second after
        // that, giving four by 5.5 s, with the fourth wrapping back to Rock1.
        Run("wait 0.6", "wait 1", "wait 1", "wait 1");
        Assert.Equal(new[] { "Rock1(Clone)", "Rock2(Clone)", "Rock3(Clone)", "Rock1(Clone)" }, Rocks.Select(r => r.gameObject.name));
        Assert.All(Rocks.Select(r => r.transform.position), p => Assert.True(p.y == -10 && System.Math.Abs(p.x) <= 3 && System.Math.Abs(p.z) <= 3));
        Run("pause", "wait 3");
        Assert.Equal(4, Rocks.Length);
    }

    [Fact]
    public void RocksRiseHoldWhilePausedAndGoNearTheBallOrAtMaxY()
    {
        Run("key", "wait 2.5");
        Mover rock = Rocks.Single();
        float y = rock.transform.position.y;
        Run("pause", "wait 1");
        Assert.Equal(y, rock.transform.position.y);
        Run("pause");
        RiseTo(rock, -1.7f);
        Assert.Contains(rock, Rocks);
        Run("wait 0.2");
        Assert.DoesNotContain(rock, Rocks);

        // With the ball lifted far away, the rock is expected to go only near maxY 0, which Host
        // set on the prefabs.
        Ball.position = new Vector3(0, 50, 0);
        rock = Rocks.First();
        RiseTo(rock, -0.2f);
        Assert.Contains(rock, Rocks);
        Run("wait 0.2");
        Assert.DoesNotContain(rock, Rocks);
    }

    [Fact]
    public void BallIsPushedByKeyboardAxesOnDesktopAndByTiltOnHandheld()
    {
        Run("key", "axis 1 -1", "wait 1");
        Vector3 velocity = Ball.GetComponent<Rigidbody>().velocity;
        Assert.True(velocity.x > 0 && velocity.z < 0);
        // Tilt switches the device to Handheld, and the opposite tilt is expected to turn the
        // velocity back on both axes.
        Run("tilt -1 1", "wait 1");
        Vector3 tilted = Ball.GetComponent<Rigidbody>().velocity;
        Assert.True(tilted.x < velocity.x && tilted.z > velocity.z);
    }

    [Fact]
    public void PauseFreezesTheBallAndTimerAndResumeGivesBackTheVelocity()
    {
        // The axes go back to 0 before pausing, so the velocity is not pushed any further while it
        // is compared.
        Run("key", "axis 1 0", "wait 1", "axis 0 0");
        Rigidbody body = Ball.GetComponent<Rigidbody>();
        Vector3 velocity = body.velocity;
        Run("pause");
        Vector3 position = Ball.position;
        string time = Game.timerText.text;
        Run("wait 1");
        Assert.Equal(position, Ball.position);
        Assert.Equal(time, Game.timerText.text);
        Assert.Same(Game.pauseButtonPlay, Game.pauseButton.GetComponent<Image>().sprite);
        Run("pause");
        Assert.Equal(velocity, body.velocity);
        Assert.Same(Game.pauseButtonPause, Game.pauseButton.GetComponent<Image>().sprite);
    }

    [Fact]
    public void MusicToggleIsStoredAndKeptForTheNextRound()
    {
        Run("key", "music");
        Assert.True(AudioListener.pause);
        Assert.Equal(0, PlayerPrefs.GetInt("playMusic"));
        Run("restart");
        Assert.False(Game.playMusic);
        Assert.Same(Game.playMusicButtonPause, Game.playMusicButton.GetComponent<Image>().sprite);
        Run("music");
        Assert.False(AudioListener.pause);
        Assert.Equal(1, PlayerPrefs.GetInt("playMusic"));
        Assert.Same(Game.playMusicButtonPlay, Game.playMusicButton.GetComponent<Image>().sprite);
    }

    [Fact]
    public void EachRoundShowsTheNextBackgroundWrappingAfterTheLast()
    {
        Run("key");
        string shown = "";
        for (int i = 0; i < 4; i++)
        {
            // The last character of each tile's sprite name gives the background index; two tiles
            // per round over four rounds make "00112200", with the fourth round wrapping to 0.
            shown += string.Concat(Object.FindObjectsOfType<SpriteRenderer>().Select(r => r.sprite.name.Last()));
            Run("restart");
        }
        Assert.Equal("00112200", shown);
    }

    [Fact]
    public void FallEndsTheRoundOnceAndTheGameOverScreenGoesBackOnKeyOrTouch()
    {
        // The score should be about the 2 s waited plus the fall frame, hence the 0.05 tolerance.
        Run("key", "wait 2", "fall");
        Assert.Equal(2, Application.loadedLevel);
        float score = PlayerPrefs.GetFloat("score");
        Assert.Equal(2, score, 0.05);
        Assert.Equal(new[] { score, 0, 0, 0, 0 }, Scores.GetHighScores());
        string[] lines = Object.FindObjectsOfType<GameOverController>().Single().scoreText.text.TrimEnd().Split('\n');
        Assert.Matches(@"^1:\t00:0[12]:\d+$", lines[0]);
        Assert.Equal(Enumerable.Range(2, 4).Select(i => i + ":\t00:00:00"), lines.Skip(1));
        // Without key or touch, the game-over scene stays.
        Run("wait 1");
        Assert.Equal(2, Application.loadedLevel);
        Run("touch");
        Assert.Equal(1, Application.loadedLevel);
        Run("fall", "key");
        Assert.Equal(1, Application.loadedLevel);
    }

    [Fact]
    public void RestartLoadsTheGameAfreshWithTheTimerFromZero()
    {
        // The ball moved along x and time ran before the restart, so the checks show that the
        // reload resets the timer, the ball position and the rocks.
        Run("key", "axis 1 0", "wait 3", "axis 0 0", "restart", "wait 1.25");
        Assert.StartsWith("00:01:2", Game.timerText.text);
        Assert.Empty(Rocks);
        Assert.Equal(0f, Ball.position.x);
    }

    [Fact]
    public void TableKeepsTheFiveBestInDescendingOrder()
    {
        Scores.AddScore(9);
        Assert.Equal(new float[] { 9, 0, 0, 0, 0 }, Scores.GetHighScores());
        // The key for the fifth slot exists after a single score, so all five slots are written,
        // with zeros for the empty ones.
        Assert.True(PlayerPrefs.HasKey("4HScore"));

        Scores.AddScore(5);
        Scores.AddScore(7);
        Assert.Equal(new float[] { 9, 7, 5, 0, 0 }, Scores.GetHighScores());

        Scores.AddScore(3);
        Scores.AddScore(4);
        Scores.AddScore(8);
        Assert.Equal(new float[] { 9, 8, 7, 5, 4 }, Scores.GetHighScores());

        // A score below the fifth best leaves the table unchanged.
        Scores.AddScore(1);
        Assert.Equal(new float[] { 9, 8, 7, 5, 4 }, Scores.GetHighScores());
        Assert.Equal(9, Scores.GetHighScore());
    }
}
