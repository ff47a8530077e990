/*
 * Runs one round: it restores the music and background settings from PlayerPrefs, times the player
 * against the stored best and spawns rocks from a coroutine. Its public pause flag is read by
 * Mover and by the spawn loop, and Pause also freezes the player through PlayerController.
 * GameOver, called by the player once it falls, stops the timer and spawner, records the time
 * through Scores and loads the results scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

public class GameController : MonoBehaviour
{

    public GameObject[] rocks;
    public Vector3 spawnValues;
    public float spawnWait;
    public float startWait;
    public GameObject gameOverButton;
    public Text timerText;
    public GameObject background;
    public Sprite[] backgroundSprites;
    private bool gameOver;
    private float timer;
    private float highScore;
    private PlayerController playerController;
    public bool pause;
    public Button pauseButton;
    public Sprite pauseButtonPause;
    public Sprite pauseButtonPlay;
    public bool playMusic = true;
    public Button playMusicButton;
    public Sprite playMusicButtonPause;
    public Sprite playMusicButtonPlay;

    void Start()
    {
        AdManager.Instance.ShowBanner();

        // The stored flag is 0 or 1 and defaults to 1, so music plays on a first launch; when off,
        // all audio is paused.
        playMusic = System.Convert.ToBoolean(PlayerPrefs.GetInt("playMusic", 1));
        if (!playMusic)
        {
            playMusicButton.GetComponent<Image>().sprite = playMusicButtonPause;
            AudioListener.pause = true;
        }

        GameObject playerObject = GameObject.FindWithTag("Player");
        if (playerObject != null)
        {
            playerController = playerObject.GetComponent<PlayerController>();
        }
        if (playerController == null)
        {
            Debug.Log("Cannot find 'PlayerController' script");
        }

        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // The coroutine's first step waits startWait seconds, so no rock appears in this frame.
        StartCoroutine(SpawnWaves());

        gameOverButton.SetActive(false);

        timerText.text = string.Empty;

        // Each round shows the stored background index on every child renderer, then saves the
        // next index, wrapping to 0: with three sprites and 2 stored, this round uses sprite 2 and
        // the next uses sprite 0.
        int current = PlayerPrefs.GetInt("background");
        SpriteRenderer[] backgrounds = background.GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer spriteRenderer in backgrounds)
        {
            spriteRenderer.sprite = backgroundSprites[current];
        }
        current++;
        if (current == backgroundSprites.Length)
        {
            current = 0;
        }
        PlayerPrefs.SetInt("background", current);

        highScore = PlayerPrefs.GetFloat("0HScore");
    }

    void Update()
    {
        if (!gameOver && !pause)
        {
            timer += Time.deltaTime;

            // The best value rises live with the timer; it is only written to storage through
            // Scores.AddScore at GameOver.
            if (timer > highScore)
            {
                highScore = timer;
            }

            TimeSpan tCurrent = TimeSpan.FromSeconds(timer);
            TimeSpan tBest = TimeSpan.FromSeconds(highScore);

            // Milliseconds can run to three digits despite D2: 65.25 seconds shows as 01:05:250.
            timerText.text = string.Format("{0:D2}:{1:D2}:{2:D2}\tBest: {3:D2}:{4:D2}:{5:D2}", 
                tCurrent.Minutes, tCurrent.Seconds, tCurrent.Milliseconds,
                tBest.Minutes, tBest.Seconds, tBest.Milliseconds);
        }
    }

    IEnumerator SpawnWaves()
    {
        yield return new WaitForSeconds(startWait);

        int current = 0;
        while (true)
        {
            // While paused no rock spawns but the wait still runs, so spawning resumes on the
            // normal rhythm.
            if (!pause)
            {
                Vector3 spawnPosition = new Vector3(
                UnityEngine.Random.Range(-spawnValues.x, spawnValues.x),
                spawnValues.y,
                UnityEngine.Random.Range(-spawnValues.z, spawnValues.z));

                Quaternion spawnRotation = Quaternion.identity;
                Instantiate(rocks[current++], spawnPosition, spawnRotation);
                if (current == rocks.Length)
                {
                    current = 0;
                }
            }

            yield return new WaitForSeconds(spawnWait);

            // Checked after the wait, so the loop ends at most one interval after GameOver.
            if (gameOver)
            {
                break;
            }
        }
    }

    public void GameOver()
    {
        gameOver = true;
        AdManager.Instance.ShowVideo();
        Scores.AddScore(timer);
        // The last run's time is also kept under its own key, apart from the five-slot table.
        PlayerPrefs.SetFloat("score", timer);
        SceneManager.LoadScene(2);
    }

    public void Restart()
    {
        Application.LoadLevel(Application.loadedLevel);
    }

    public void Pause()
    {
        pause = !pause;
        if (pause)
        {
            pauseButton.GetComponent<Image>().sprite = pauseButtonPlay;
            playerController.PauseGame();
        }
        else
        {
            pauseButton.GetComponent<Image>().sprite = pauseButtonPause;
            playerController.ResumeGame();
        }
    }

    public void Music()
    {
        playMusic = !playMusic;
        PlayerPrefs.SetInt("playMusic", Convert.ToInt32(playMusic));
        if (playMusic)
        {
            playMusicButton.GetComponent<Image>().sprite = playMusicButtonPlay;
            AudioListener.pause = false;
        }
        else
        {
            playMusicButton.GetComponent<Image>().sprite = playMusicButtonPause;
            AudioListener.pause = true;
        }
    }
}
