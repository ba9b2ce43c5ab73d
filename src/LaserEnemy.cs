/*
 * Sweeps a laser through the positions and rotations arrays in order. For each entry
 * LasersCoroutine previews it, growing and faint with no collider, while Update raises the y
 * scale, then hits with a solid, colliding beam, then hides it. The steps are separated by
 * timeToCharge, timeToHit and timeToHide waits. After the last entry, GameplayManager loads the
 * next level. If the player touches the live beam, Reset stops everything and starts two
 * coroutines: BackToStartPosition glides the laser back to the first position, and a new
 * LasersCoroutine starts at index -2. The index and status fields are shared by both coroutines
 * and Update.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LaserEnemy : MonoBehaviour
{

    public Vector3[] positions;
    public Vector3[] rotations;
    int status; // 0 = off; 1 = preview; 2 = hit; 3 = hided
    /// <summary>
    /// -1 means before the first position, because the coroutine increments before each use.
    /// </summary>
    int index = -1;
    public GameObject lastGroupContainer;
    public GameObject laserCannons;
    /// <summary>
    /// Seconds between the preview, hit and hide steps.
    /// </summary>
    private float timeToCharge = 0.7f;
    private float timeToHit = 0.145f;
    private float timeToHide = 0.4f;
    private GameManager gameManager;
    private GameplayManager gameplayManager;
    private bool isResetting = false;

    private void Start()
    {
        gameManager = FindObjectOfType<GameManager>();
        gameplayManager = FindObjectOfType<GameplayManager>();
        lastGroupContainer.SetActive(false);
        // Fully transparent until the first preview.
        GetComponent<SpriteRenderer>().color = new Color(0f, 0f, 0f, 0f);
    }

    public IEnumerator LasersCoroutine()
    {
        // After Reset sets index to -2, the first pass only moves it to -1. The second pass clears
        // isResetting and previews position 0, so the laser waits two hide intervals before
        // restarting. After the last hide, one more wait moves index to positions.Length, ending
        // the loop.
        while (index >= -2 && index < positions.Length)
        {
            // wait
            yield return new WaitForSeconds(timeToHide);
            if (index == -1)
            {
                isResetting = false;
            }
            index++;
            // Preview of the position
            if (index >= 0 && index < positions.Length)
            {
                Preview();
                yield return new WaitForSeconds(timeToCharge);
                // Hit
                Hit();
                yield return new WaitForSeconds(timeToHit);
                // Hide
                Hide();
            }
        }
        LoadNextLevel();
        yield return null;
    }

    void Hide()
    {
        // The last group container is visible only while the last position runs.
        if (index == positions.Length - 1)
        {
            lastGroupContainer.SetActive(false);
        }
        status = 3;
        GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0);
        GetComponent<Collider2D>().enabled = false;
        transform.GetChild(0).gameObject.SetActive(false); // particles

    }

    void Preview()
    {
        gameManager.soundManager.PlayBossLaserSound1();
        status = 1; 
        if (index == positions.Length - 1)
        {
            lastGroupContainer.SetActive(true);
        }
        transform.position = positions[index];
        transform.localEulerAngles = rotations[index];
        laserCannons.transform.position = positions[index];
        laserCannons.transform.localEulerAngles = rotations[index];
        // Starts flat. Update adds 1.25 per second, so by the end of the 0.7 s charge the y scale
        // is about 0.875, and Hit then sets it to 1.
        transform.localScale = new Vector3(transform.localScale.x, 0f, transform.localScale.z); // preview
        GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.2f);
        GetComponent<Collider2D>().enabled = false;
        transform.GetChild(0).gameObject.SetActive(false); // particles

    }

    void Hit()
    {
        gameManager.soundManager.PlayBossLaserSound2();
        status = 2;
        // The last position turns the group's children fully opaque, while position 0 sets them
        // back to 0.2 alpha.
        if (index == positions.Length - 1)
        {
            foreach (Transform child in lastGroupContainer.transform)
            {
                child.gameObject.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1); // hit
            }
        } 
        else if (index == 0)
        {
            foreach (Transform child in lastGroupContainer.transform)
            {
                child.gameObject.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.2f);
            }
        }
        
        transform.localScale = new Vector3(transform.localScale.x, 1f, transform.localScale.z); // hit
        GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1); // hit
        GetComponent<Collider2D>().enabled = true;

        // Arcade mode makes the laser solid, training a trigger
        if (gameManager.gameMode == (int)GameManager.GameMode.ARCADE)
        {
            // A solid collider reports contact through OnCollisionEnter2D and a trigger through
            // OnTriggerEnter2D. Both handlers react the same way.
            GetComponent<Collider2D>().isTrigger = false;
        } else
        {
            GetComponent<Collider2D>().isTrigger = true;
        }

        transform.GetChild(0).gameObject.SetActive(true); // particles
    }

    public void StartMoving()
    {
        StartCoroutine(LasersCoroutine());
    }

    public void LoadNextLevel()
    {
        gameplayManager.LoadNextLevel(false, -1);
    }

    private IEnumerator BackToStartPosition()
    {
        yield return new WaitForSeconds(0.5f);
        
        Hide();
        // Cannons are dimmed while returning and restored to full alpha once back in place.
        laserCannons.transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.2f);
        laserCannons.transform.GetChild(1).GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.2f);

        do
        {
            // Moves 25 units per second, stepping on fixed updates, until x and y match the first
            // position. z is not compared.
            transform.position = Vector3.MoveTowards(transform.position, positions[0], 25f * Time.deltaTime);
            laserCannons.transform.position = transform.position;
            // Each step multiplies the z angle by deltaTime. For example, 90 degrees at a 0.02 s
            // step becomes 1.8, so the angle collapses toward 0 almost at once.
            transform.localEulerAngles = new Vector3(0, 0, transform.localEulerAngles.z * Time.deltaTime);
            laserCannons.transform.localEulerAngles = transform.localEulerAngles;
            yield return new WaitForFixedUpdate();

        } while (transform.position.x != positions[0].x || transform.position.y != positions[0].y);

        lastGroupContainer.SetActive(false);

        laserCannons.transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
        laserCannons.transform.GetChild(1).GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);

        gameManager.isEnemyMoving = true;

        yield return null;
    }


    public void Reset()
    {
        // Blocks repeated touches during the return. The flag is cleared only when the restarted
        // LasersCoroutine reaches index -1.
        if (!isResetting)
        {
            isResetting = true;
            // Stops the running sequence and any earlier return before both coroutines restart.
            StopAllCoroutines();
            index = -2;
            status = 3;
            GetComponent<Collider2D>().enabled = false;
            gameManager.isEnemyMoving = true;
            StartCoroutine(BackToStartPosition());
            StartCoroutine(LasersCoroutine());
        }
    }

    private void OnTriggerEnter2D(Collider2D coll)
    {
        // A negative index means the laser is resetting, so contacts are ignored then.
        if (coll.tag == "Player" && index >= 0)
        {

            GetComponent<Collider2D>().enabled = false;
            GetComponent<SpriteRenderer>().color = new Color(1, 0, 0, 1); // hit
            Reset();
        }
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.tag == "Player" && index >= 0)
        {
            GetComponent<Collider2D>().enabled = false;
            GetComponent<SpriteRenderer>().color = new Color(1, 0, 0, 1); // hit
            Reset();
        }
    }

    private void Update()
    {
        if (status == 1) // Preview
        {
            // Growth stops once the y scale passes 1.
            if (transform.localScale.y <= 1f)
            {
                transform.localScale = new Vector3(transform.localScale.x,
                                       transform.localScale.y + (Time.deltaTime * 1.25f),
                                       transform.localScale.z);
            }
        }
    }


}
