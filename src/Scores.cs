/*
 * Keeps a five-slot table of best times in PlayerPrefs under keys 0HScore to 4HScore, highest
 * first.
 */
using UnityEngine;

public class Scores : MonoBehaviour {

    public static float GetHighScore()
    {
        return PlayerPrefs.GetFloat("0HScore");
    }

    public static float[] GetHighScores()
    {
        float[] scores = new float[5];
        for (int i = 0; i < scores.Length; i++)
        {
            scores[i] = PlayerPrefs.GetFloat(i + "HScore", 0);
        }
        return scores;
    }

    public static void AddScore(float score)
    {
        // The new score carries down the table, swapping with each smaller entry and filling
        // missing keys: with 50, 30, 10 stored, adding 40 gives 50, 40, 30, 10, 0.
        float cScore = score;
        float lScore;
        for (int i = 0; i < 5; i++)
        {
            if (PlayerPrefs.HasKey(i + "HScore"))
            {
                if (PlayerPrefs.GetFloat(i + "HScore") < cScore)
                {
                    lScore = PlayerPrefs.GetFloat(i + "HScore");
                    PlayerPrefs.SetFloat(i + "HScore", cScore);
                    cScore = lScore;
                }
            }
            else
            {
                PlayerPrefs.SetFloat(i + "HScore", cScore);
                cScore = 0;
            }
        }
    }


}
