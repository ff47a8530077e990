// Part of the Unity stand-in, see UnityEngine.cs.
namespace UnityEngine.SceneManagement;

public static class SceneManager
{
    // The scene is replaced at the end of the frame.
    public static void LoadScene(int sceneBuildIndex) => Engine.sceneToLoad = sceneBuildIndex;
}
