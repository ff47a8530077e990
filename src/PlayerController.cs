/*
 * Drives the player's rigidbody with keyboard axes on desktop or the accelerometer elsewhere, and
 * reports to GameController, once, when the body drops below y 0. PauseGame and ResumeGame, called
 * by GameController's Pause, store and restore its motion around a kinematic freeze.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour {

    public float speed;
    private Rigidbody rb;
    private GameController gameController;
    private float moveHorizontal;
    private float moveVertical;
    private bool gameOver;
    private Vector3 savedVelocity;
    private Vector3 savedAngularVelocity;

    void Start()
    {
        gameOver = false;
        GameObject gameControllerObject = GameObject.FindWithTag("GameController");
        if (gameControllerObject != null)
        {
            gameController = gameControllerObject.GetComponent<GameController>();
        }
        if (gameController == null)
        {
            Debug.Log("Cannot find 'GameController' script");
        }
        rb = this.GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        if (SystemInfo.deviceType == DeviceType.Desktop)
        {
            moveHorizontal = Input.GetAxis("Horizontal");
            moveVertical = Input.GetAxis("Vertical");
        }
        else
        {
            moveHorizontal = Input.acceleration.x;
            moveVertical = Input.acceleration.y;
        }

        Vector3 movement = new Vector3(moveHorizontal, 0, moveVertical);

        // Input becomes a force in the x-z plane only; height changes come from physics alone.
        rb.AddForce(movement * speed);

        if (this.transform.position.y < 0 && !gameOver)
        {
            gameController.GameOver();
            // The flag stops GameOver from firing again on later physics steps while the scene
            // loads.
            gameOver = true;
        }
    }

    public void PauseGame()
    {
        savedVelocity = rb.velocity;
        savedAngularVelocity = rb.angularVelocity;
        rb.isKinematic = true;
    }

    public void ResumeGame()
    {
        rb.isKinematic = false;
        // VelocityChange applies the saved velocities at once, regardless of mass.
        rb.AddForce(savedVelocity, ForceMode.VelocityChange);
        rb.AddTorque(savedAngularVelocity, ForceMode.VelocityChange);
    }
}
