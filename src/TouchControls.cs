using UnityEngine;

/// <summary>
/// A tap on the screen during a started game makes the player jump.
/// </summary>
public class TouchControls : MonoBehaviour
{
    public GameManager gameManager;

    void Update()
    {
        if (Input.GetMouseButtonDown(0) && gameManager.isGameStarted)
        {
            gameManager.player.Jump();
        }
    }
}
