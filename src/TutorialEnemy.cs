/*
 * Shows an enemy's name label only in training mode until the tutorial is passed. The label
 * follows the enemy at its starting x offset. It hides for good, marking the tutorial passed, once
 * the level path's spline cursor distance ratio goes above 0.4. Outside training, the label is
 * hidden at start.
 */
using UnityEngine;
using BansheeGz.BGSpline.Components;

public class TutorialEnemy : MonoBehaviour
{
    public GameObject player;
    public GameObject levelPath;

    private GameManager gameManager;
    public GameObject tutorialChildText; // tutorial child is the child text that appears that shows the enemy name.
    private bool isEnemyTextDisappeared;

    private float distance;
    private float distanceXWithEnemy;
    void Start()
    {
        gameManager = FindObjectOfType<GameManager>();

        if (gameManager.gameMode != (int)GameManager.GameMode.TRAINING)
        {
            tutorialChildText.SetActive(false);
        }
        // The x offset is captured once, so the label keeps its placed horizontal gap while
        // copying the enemy's y and z.
        distanceXWithEnemy = tutorialChildText.transform.position.x - transform.position.x;
    }

    void Update()
    {
        // Once tutorialPassed is set, labels no longer follow their enemies, including any other
        // enemy still showing its label.
        if (gameManager.gameMode == (int)GameManager.GameMode.TRAINING && !gameManager.tutorialPassed && !isEnemyTextDisappeared)
        {
            tutorialChildText.transform.position = new Vector3(transform.position.x + distanceXWithEnemy, transform.position.y, transform.position.z);
            
            distance = levelPath.GetComponent<BGCcCursor>().DistanceRatio;

            if (distance > 0.4f)
            {
                tutorialChildText.SetActive(false);
                isEnemyTextDisappeared = true;
                gameManager.tutorialPassed = true;
            }
        }
    }
}
