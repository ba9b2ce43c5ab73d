using UnityEngine;

/// <summary>
/// The player: wears the equipped skin, jumps, and hands a touch of an enemy to the GameplayManager.
/// </summary>
public class PlayerController : MonoBehaviour
{
    public Sprite[] skins;
    GameManager gameManager;

    void Start()
    {
        EquipSkin();
    }

    public void EquipSkin()
    {
        gameManager = FindObjectOfType<GameManager>();
        GetComponent<SpriteRenderer>().sprite = skins[gameManager.GetCurrentEquipped()];
    }

    /// <summary>
    /// The first jump of a game hides the tutorial text and loads the current level, whose enemies
    /// then start.
    /// </summary>
    public void Jump()
    {
        GetComponent<Animator>().Play("Jump");

        GameplayManager gameplayManager = FindObjectOfType<GameplayManager>();
        if (gameplayManager != null && !gameplayManager.isFirstJumpDone)
        {
            gameplayManager.isFirstJumpDone = true;
            gameManager.HideTutorialText1();
            gameplayManager._LoadLevel();
        }
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.CompareTag("Enemy"))
            FindObjectOfType<GameplayManager>().HandlePlayerAndEnemyCollision();
    }

    private void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.CompareTag("Enemy"))
            FindObjectOfType<GameplayManager>().HandlePlayerAndEnemyCollision();
    }
}
