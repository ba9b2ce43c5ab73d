/*
 * Adds one point when something enters this object's 2D trigger while the enemy is moving. It
 * raises the score and the current-attempt counter, then updates the boss eye and the progress bar
 * to match.
 */
using UnityEngine;

public class IncreaseScoreObject : MonoBehaviour
{
    GameManager gameManager;
    GameplayManager gameplayManager;

	void Start ()
	{
		gameplayManager = FindObjectOfType<GameplayManager>();
		gameManager = gameplayManager.gameManager;
	}

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (gameManager.isEnemyMoving)
        {
			if(gameplayManager.levelIndex == 34){
				gameManager.soundManager.PlaySpikyWallsSound();
			}

            gameManager.IncreaseScore();
            gameplayManager.internalCounter++;
            gameplayManager.UpdateBossEye();
            gameManager.UpdateProgressBar(gameplayManager.internalCounter, gameplayManager.changeObstacleNumber, false);
        }
    }
}
