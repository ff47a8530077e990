// Stands in for the Unity player and the editor's scenes: builds the three scenes in code and drives
// them with typed commands, one a line, in frames of 0.02 s.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host
{
    const float FrameStep = 0.02f;

    public static void Main()
    {
        Start();
        string line;
        // Console.ReadLine gives null at the end of input, which ends the loop.
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine(Run(line));
        }
    }

    // Registers the builders of scenes 0 to 2 and loads scene 0.
    public static void Start()
    {
        // Each entry is an Action that Engine.Step calls after clearing the objects, so every load
        // builds the scene again from nothing.
        Engine.Scenes[0] = () => new GameObject("Title").AddComponent<StartSceneController>();
        Engine.Scenes[1] = BuildGame;
        // The score Text sits on its own object, and View prints its text for the game-over scene.
        Engine.Scenes[2] = () => new GameObject("GameOver").AddComponent<GameOverController>().scoreText = new GameObject("Scores").AddComponent<Text>();
        SceneManager.LoadScene(0);
        // LoadScene only records the index, and Engine builds the scene at a frame's end, so a
        // zero-length frame builds scene 0 and starts its scripts without advancing game time.
        Engine.Step(0);
    }

    static void BuildGame()
    {
        // The "Player" tag is how Run's fall case and View find the ball.
        GameObject ball = new GameObject("Ball") { tag = "Player" };
        ball.transform.position = new Vector3(0, 0.5f, 0);
        ball.AddComponent<Rigidbody>();
        ball.AddComponent<PlayerController>().speed = 10;

        GameController game = new GameObject("GameController") { tag = "GameController" }.AddComponent<GameController>();
        // The rocks are prefabs taken out of the scene, so FindObjectsOfType<Mover> counts only
        // their instantiated copies.
        game.rocks = new[] { Rock("Rock1", 2), Rock("Rock2", 3), Rock("Rock3", 4) };
        game.spawnValues = new Vector3(3, -10, 3);
        game.startWait = 2;
        game.spawnWait = 1;
        game.gameOverButton = new GameObject("GameOverButton");
        game.timerText = new GameObject("Timer").AddComponent<Text>();
        game.background = new GameObject("Background");
        for (int i = 0; i < 2; i++)
        {
            // SetParent links each tile under the background, so GetComponentsInChildren on the
            // background reaches both SpriteRenderers.
            new GameObject("Tile" + i).AddComponent<SpriteRenderer>().transform.SetParent(game.background.transform);
        }
        game.backgroundSprites = Enumerable.Range(0, 3).Select(i => new Sprite("Background" + i)).ToArray();
        game.pauseButton = NewButton("PauseButton");
        game.pauseButtonPause = new Sprite("Pause");
        game.pauseButtonPlay = new Sprite("Play");
        game.playMusicButton = NewButton("MusicButton");
        game.playMusicButtonPause = new Sprite("MusicOff");
        game.playMusicButtonPlay = new Sprite("MusicOn");
    }

    static GameObject Rock(string name, float speed)
    {
        Mover mover = new GameObject(name).AddComponent<Mover>();
        mover.maxY = 0;
        mover.speed = speed;
        return Engine.Prefab(mover.gameObject);
    }

    static Button NewButton(string name)
    {
        GameObject button = new GameObject(name);
        button.AddComponent<Image>();
        return button.AddComponent<Button>();
    }

    // Runs one command and returns what the player would see after it.
    public static string Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Any argument that does not parse becomes NaN and rejects the whole line; "wait abc"
        // gives "bad number: wait abc".
        float[] numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : float.NaN).ToArray();
        if (numbers.Any(float.IsNaN))
        {
            return "bad number: " + line;
        }
        // This is null outside the game scene, so the guarded cases below fall to default there.
        GameController game = Object.FindObjectsOfType<GameController>().FirstOrDefault();
        int frames = 1;
        // The key joins the command word and the argument count: "axis 1 -1" matches "axis/2", and
        // an empty line gives "/0", which is unknown.
        switch (words.FirstOrDefault() + "/" + numbers.Length)
        {
            case "key/0":
                Input.anyKeyDown = true;
                break;
            case "touch/0":
                Input.touchCount = 1;
                break;
            case "axis/2":
                // The device type follows the last movement command, so axis selects Desktop and
                // tilt selects Handheld.
                SystemInfo.deviceType = DeviceType.Desktop;
                Input.axes["Horizontal"] = numbers[0];
                Input.axes["Vertical"] = numbers[1];
                break;
            case "tilt/2":
                SystemInfo.deviceType = DeviceType.Handheld;
                Input.acceleration = new Vector3(numbers[0], numbers[1], 0);
                break;
            case "wait/1":
                // For example, "wait 1.55" gives 77.5, which Math.Round's banker's rounding makes
                // 78 frames, or 1.56 s. A wait of 0 or less steps no frame. Every other command
                // steps exactly one frame.
                frames = (int)Math.Round(numbers[0] / FrameStep);
                break;
            // The on-screen buttons.
            case "pause/0" when game != null:
                game.Pause();
                break;
            case "music/0" when game != null:
                game.Music();
                break;
            case "restart/0" when game != null:
                game.Restart();
                break;
            // The ball rolls off the platform.
            case "fall/0" when game != null:
                Transform ball = GameObject.FindWithTag("Player").transform;
                // Only y changes, so the ball drops to -1 where it stands. The frame stepped after
                // this is when the scripts react to it.
                ball.position = new Vector3(ball.position.x, -1, ball.position.z);
                break;
            default:
                return "unknown here: " + line;
        }
        for (int i = 0; i < frames; i++)
        {
            Engine.Step(FrameStep);
        }
        // Key and touch last only through the frames of their own command. Axes and acceleration
        // stay set until another command changes them.
        Input.anyKeyDown = false;
        Input.touchCount = 0;
        return View();
    }

    static string View()
    {
        string view = "scene " + Application.loadedLevel;
        foreach (GameController game in Object.FindObjectsOfType<GameController>())
        {
            view += $" | {game.timerText.text} | ball {GameObject.FindWithTag("Player").transform.position}"
                + $" | rocks {Object.FindObjectsOfType<Mover>().Length} | paused {game.pause} | music {game.playMusic}";
        }
        foreach (GameOverController gameOver in Object.FindObjectsOfType<GameOverController>())
        {
            // TrimEnd drops the trailing line break of the score list.
            view += "\n" + gameOver.scoreText.text.TrimEnd();
        }
        return view;
    }
}
