using UnityEngine;
using Xunit;

// The tests share the stand-in's static state, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    public GameTests()
    {
        PlayerPrefs.DeleteAll();
    }

    [Fact]
    public void TableKeepsTheFiveBestInDescendingOrder()
    {
        Scores.AddScore(9);
        Assert.Equal(new float[] { 9, 0, 0, 0, 0 }, Scores.GetHighScores());
        Assert.True(PlayerPrefs.HasKey("4HScore"));

        Scores.AddScore(5);
        Scores.AddScore(7);
        Assert.Equal(new float[] { 9, 7, 5, 0, 0 }, Scores.GetHighScores());

        Scores.AddScore(3);
        Scores.AddScore(4);
        Scores.AddScore(8);
        Assert.Equal(new float[] { 9, 8, 7, 5, 4 }, Scores.GetHighScores());

        Scores.AddScore(1);
        Assert.Equal(new float[] { 9, 8, 7, 5, 4 }, Scores.GetHighScores());
        Assert.Equal(9, Scores.GetHighScore());
    }
}
