/*
 * Spins the object about z at speed × direction, starting 0.6 s after StartMoving. While it spins,
 * a match between GameplayManager's internalCounter and changeObstacleNumber starts
 * LoadNextLevelCoroutine, which loads the next level after 0.4 s. Reset stops the spin and turns
 * the collider off. 0.4 s later BackToStartRotation restores the start speed and zero rotation and
 * turns the collider back on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RotatingBoss : MonoBehaviour
{
    private GameplayManager gameplayManager;
    private GameManager gameManager;
    public float speed;

    public float startSpeed = 10f;
    public float direction = 1;

    private bool isRotating;

    private int counter;

    // Start is called before the first frame update
    void Start()
    {
        gameplayManager = FindObjectOfType<GameplayManager>();
        Reset();
    }

    void Update()
    {
        if (isRotating)
        {
            transform.Rotate(Vector3.forward * Time.deltaTime * speed * direction);

            if (gameplayManager.internalCounter == gameplayManager.changeObstacleNumber)
            {
                // The check runs only while rotating, so it does nothing before StartMoving's
                // delay or after Reset.
                StartCoroutine("LoadNextLevelCoroutine");
            }
        }
      
    }

    public void Reset()
    {
        counter = 0;
        isRotating = false;
        GetComponent<Collider2D>().enabled = false;
        // Invoke and StartCoroutine look methods up by their string names, so renaming those
        // methods breaks these calls.
        Invoke("BackToStartRotation", 0.4f);
    }

    public void BackToStartRotation()
    {
        speed = startSpeed;
        transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        GetComponent<Collider2D>().enabled = true;
    }


    public void LoadNextLevel()
    {
        gameplayManager.LoadNextLevel(false, -1);
    }

    public void StartMoving()
    {
        Invoke("_StartMoving", 0.6f);
    }

    private void _StartMoving()
    {
        isRotating = true;
    }

    public IEnumerator LoadNextLevelCoroutine()
    {
        yield return new WaitForSeconds(0.4f);

        gameplayManager.LoadNextLevel(false, -1);

        yield return null;
    }
}
