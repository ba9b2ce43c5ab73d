/*
 * Update finds the GameplayManager lazily and then watches it every frame. It starts the enemies
 * once after the first jump, asks for the next level when a normal level's counter is reached, and
 * eases the camera size. Die freezes every enemy. BackToStartPosition rewinds the paths and
 * bosses, and after timeBeforeMovingAgain it sets GameManager's isEnemyMoving again. MoveAgain
 * uses the manager that Update found.
 */
using UnityEngine;
using BansheeGz.BGSpline.Components;

/// <summary>
/// One level under the levelsContainer. Once the first jump is done it starts its enemies; a normal
/// level ends when its score counter reaches changeObstacleNumber. When cameraDistanceTo is above 0,
/// the camera size eases to it.
/// </summary>
public class LevelController : MonoBehaviour
{
    public enum LevelType { Normal, Boss, Ending }

    public LevelType levelType;
    public float cameraDistanceTo;
    public float cameraSpeed = 5f;
    public float timeBeforeMovingAgain = 0.5f;

    GameplayManager gameplayManager;
    bool areEnemiesStarted;

    void OnEnable()
    {
        // Cleared on each enable, so a level that is reactivated starts its enemies again after
        // the first jump.
        areEnemiesStarted = false;
    }

    void Update()
    {
        // Found at most once, the first time Update runs with it still null.
        if (gameplayManager == null)
            gameplayManager = FindObjectOfType<GameplayManager>();

        if (!areEnemiesStarted && gameplayManager.isFirstJumpDone)
        {
            areEnemiesStarted = true;
            StartEnemies();
        }

        // Tested every frame, so LoadNextLevel is called again each frame until the counter drops
        // below changeObstacleNumber or this level stops updating.
        if (levelType == LevelType.Normal && gameplayManager.internalCounter >= gameplayManager.changeObstacleNumber)
        {
            gameplayManager.LoadNextLevel();
        }

        if (cameraDistanceTo > 0f)
        {
            // The size changes by at most cameraSpeed per second. For example, going from 5 to 8
            // at speed 5 takes 0.6 seconds.
            Camera.main.orthographicSize = Mathf.MoveTowards(Camera.main.orthographicSize, cameraDistanceTo, Time.deltaTime * cameraSpeed);
        }
    }

    void StartEnemies()
    {
        foreach (BGCcCursorChangeLinear cursorChanger in GetComponentsInChildren<BGCcCursorChangeLinear>())
        {
            cursorChanger.enabled = true;
        }
        foreach (BlockEnemy blockEnemy in GetComponentsInChildren<BlockEnemy>())
        {
            blockEnemy.StartMoving();
        }
        foreach (LaserEnemy laserEnemy in GetComponentsInChildren<LaserEnemy>())
        {
            laserEnemy.StartMoving();
        }
        foreach (RotatingBoss rotatingBoss in GetComponentsInChildren<RotatingBoss>())
        {
            rotatingBoss.StartMoving();
        }
    }

    public void Die()
    {
        foreach (BGCcCursorChangeLinear cursorChanger in GetComponentsInChildren<BGCcCursorChangeLinear>())
        {
            cursorChanger.enabled = false;
        }
        // Only BlockEnemy, LaserEnemy and RotatingBoss components are stopped. Disabling them also
        // stops their Update.
        foreach (MonoBehaviour boss in GetComponentsInChildren<MonoBehaviour>())
        {
            if (boss is BlockEnemy || boss is LaserEnemy || boss is RotatingBoss)
            {
                boss.StopAllCoroutines();
                boss.CancelInvoke();
                boss.enabled = false;
            }
        }
    }

    public void BackToStartPosition()
    {
        foreach (BGCcCursorChangeLinear cursorChanger in GetComponentsInChildren<BGCcCursorChangeLinear>())
        {
            // A distance of 0 puts each moved object back at the start of its path.
            cursorChanger.Cursor.Distance = 0f;
        }
        foreach (RotatingBoss rotatingBoss in GetComponentsInChildren<RotatingBoss>())
        {
            rotatingBoss.Reset();
            rotatingBoss.StartMoving();
        }
        // The enemies wait timeBeforeMovingAgain seconds before the flag lets them move again.
        Invoke("MoveAgain", timeBeforeMovingAgain);
    }

    void MoveAgain()
    {
        gameplayManager.gameManager.isEnemyMoving = true;
    }
}
