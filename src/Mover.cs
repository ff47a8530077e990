/*
 * Moves a spawned rock upward each frame while the round is not paused, and destroys it once it
 * reaches maxY or is no longer at least 2 units below the player's height.
 */
using UnityEngine;

public class Mover : MonoBehaviour {

    public float maxY;
    public float speed;
    public float lifetime;
    private GameObject player;
    private GameController gameController;

	void Start () {
        player = GameObject.FindGameObjectsWithTag("Player")[0];
        GameObject gameControllerObject = GameObject.FindWithTag("GameController");

        if (gameControllerObject != null)
        {
            gameController = gameControllerObject.GetComponent<GameController>();
        }
        if (gameController == null)
        {
            Debug.Log("Cannot find 'GameController' script");
        }
    }

	void Update () {
        if (gameController.pause == false)
        {
            // A player at y 1 keeps a rock at y -1.5 moving but removes one at y -0.5, since -0.5
            // + 2 is not below 1.
            if (transform.position.y < maxY && transform.position.y + 2 < player.transform.position.y)
            {
                transform.Translate(Vector3.up * speed * Time.deltaTime);
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
}
