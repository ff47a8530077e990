/*
 * Loads scene 1 on the first touch or key press.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartSceneController : MonoBehaviour
{
    void Update()
    {
        if (Input.touchCount >= 1 || Input.anyKeyDown)
        {
            SceneManager.LoadScene(1);
        }
    }
}
