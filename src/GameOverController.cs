/*
 * Lists the five stored best times, highest first, numbered from 1 and formatted like the in-game
 * timer; any touch or key press then loads scene 1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

public class GameOverController : MonoBehaviour
{
    public Text scoreText;

    void Start()
    {
        scoreText.text = string.Empty;
        DisplayScores();
    }

    void DisplayScores()
    {
        float[] scores = Scores.GetHighScores();
        for (int i = 0; i < scores.Length; i++)
        {
            TimeSpan ts = TimeSpan.FromSeconds(scores[i]);
            string s = string.Format("{0:D2}:{1:D2}:{2:D2}", ts.Minutes, ts.Seconds, ts.Milliseconds);
            scoreText.text += (i+1) + ":\t" + s + "\n";
        }
    }

    void Update()
    {
        if (Input.touchCount >= 1 || Input.anyKeyDown)
        {
            SceneManager.LoadScene(1);
        }
    }
}
