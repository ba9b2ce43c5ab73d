/*
 * Moves a block through a list of positions. At each position it shows faintly, turns solid and
 * harmful for a moment, then vanishes, and after the last position it asks the gameplay manager
 * for the next level. StartMoving launches the sequence. When the player touches the block, it
 * turns red and Reset sends it back to the first position and restarts the sequence. Reset and the
 * coroutine share the index and isResetting, so Reset has to stop every running coroutine before
 * starting them again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BansheeGz.BGSpline.Components;

public class BlockEnemy : MonoBehaviour
{
    /// <summary>
    /// An entry with z equal to -1 is an empty slot that only adds an extra timeToHide pause. Any
    /// other entry is copied whole into transform.position.
    /// </summary>
    public Vector3[] positions;
    GameManager gameManager;
    GameplayManager gameplayManager;
    /// <summary>
    /// -2 means not started. The first loop pass only moves it to -1, so two 0.25 s waits pass
    /// before positions[0] is previewed.
    /// </summary>
    int index = -2;
    bool isMoving;
    bool isResetting;
    float timeToCharge = 0.4f;
    float timeToHit = 0.05f;
    float timeToHide = 0.25f;

    // Start is called before the first frame update
    void Start()
    {
        gameManager = FindObjectOfType<GameManager>();
        gameplayManager = FindObjectOfType<GameplayManager>();
        GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.3f);
    }

    public IEnumerator BlocksCoroutine()
    {
        while (index >= -2 && index < positions.Length)
        {
            yield return new WaitForSeconds(timeToHide);

            if (index == -1)
            {
                // Index -1 is only seen at the top of the second pass, so the Reset guard clears
                // about 0.5 s after a Reset and only then can another touch restart the sequence.
                isResetting = false;
            }

            index += 1;

            // Example with three positions: index runs -1, 0, 1, 2, then reaches 3 and leaves the
            // loop for LoadNextLevel.
            if (index == positions.Length)
            {
                break;
            }

            if (index >= 0 && index < positions.Length)
            {
                if (positions[index].z != -1)
                {
                    Preview();

                    yield return new WaitForSeconds(timeToCharge);

                    Hit();

                    yield return new WaitForSeconds(timeToHit);

                    Hide();
                }
                else
                {
                    yield return new WaitForSeconds(timeToHide);
                }
            }
        }

        LoadNextLevel();

        yield return null;
    }

    void Hide()
    {
        GetComponent<SpriteRenderer>().color = new Color(0f, 0f, 0f, 0f);
        GetComponent<Collider2D>().enabled = false;
    }

    void Preview()
    {
        gameManager.soundManager.PlayBossBlockSound1();
        transform.position = positions[index];
        GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.3f);
        // The collider stays off during the preview, so the faint block cannot be touched until
        // Hit turns it on.
        GetComponent<Collider2D>().enabled = false;
    }

    void Hit()
    {
        gameManager.soundManager.PlayBossBlockSound2();
        transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z);
        GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
        GetComponent<Collider2D>().enabled = true;
        // Arcade mode makes the block solid, training a trigger; both collision callbacks call
        // Reset, so either way a touch restarts the sequence.
        if (gameManager.gameMode == (int)GameManager.GameMode.ARCADE)
        {
            GetComponent<Collider2D>().isTrigger = false;
        }
        else
        {
            GetComponent<Collider2D>().isTrigger = true;
        }
        transform.GetChild(0).gameObject.SetActive(true);
    }

    public void StartMoving()
    {
        StartCoroutine(BlocksCoroutine());
    }

    public void LoadNextLevel()
    {
        gameplayManager.LoadNextLevel(false, -1);
    }

    IEnumerator BackToStartPosition()
    {
        yield return new WaitForSeconds(0.5f);
        do
        {
            // Moves at 50 units per second. The loop checks only x and y, so z plays no part in
            // deciding that the block has arrived.
            transform.position = Vector3.MoveTowards(transform.position, positions[0], 50f * Time.deltaTime);
            yield return new WaitForFixedUpdate();
        }
        while (transform.position.x != positions[0].x || transform.position.y != positions[0].y);
        gameManager.isEnemyMoving = true;
        yield return null;
    }

    public void Reset()
    {
        if (!isResetting)
        {
            isResetting = true;
            // Stops both the block sequence and any earlier return trip, so only one copy of each
            // runs after the restart.
            StopAllCoroutines();
            index = -2;
            gameManager.isEnemyMoving = true;
            StartCoroutine(BackToStartPosition());
            StartCoroutine(BlocksCoroutine());
        }
    }

    private void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.tag == "Player")
        {
            GetComponent<SpriteRenderer>().color = new Color(1f, 0f, 0f, 1f);
            Reset();
        }
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.tag == "Player")
        {
            GetComponent<SpriteRenderer>().color = new Color(1f, 0f, 0f, 1f);
            Reset();
        }
    }
}
