/*
 * Runs the final ending. After a delay a key spins down toward moveTo. Once it arrives, training
 * mode plays a series of fake texts, while arcade mode lets the player jump up a step to touch the
 * key. The first touch triggers the real ending: sounds, a score submission in arcade mode, a
 * white fade in, scene changes behind the white screen, a fade out, and then the good-ending texts
 * with end music. Start hides every text and the scenery that is revealed later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class EndingKey : MonoBehaviour
{
    public GameManager gameManager;
    public GameplayManager gameplayManager;
    public BackgroundMusicManager backgroundMusicManager;
    public float speed = 400f;
    public float direction = 1f;
    public Vector3 moveTo;
    public GameObject canvas;
    public GameObject step;
    public GameObject fakeEndingTextContainer;
    public GameObject goodEndingTextContainer;
    public PlayerController player;
    public LevelController levelController;
    public GameObject endParticle;
    public GameObject canvasWhite;
    public GameObject cages;
    public GameObject freeSquares;
    public GameObject coin;
    public bool hasKeyReachedTheEnd;
    bool isFinished;
    bool isEndStarted;

    GameObject[] fakeEndingTexts;
    GameObject[] goodEndingTexts;

    // Start is called before the first frame update
    void Start()
    {
        // The inspector value is replaced by the gameplay manager's reference.
        gameManager = gameplayManager.gameManager;
        gameManager.HideProgressBar();
        gameManager.adsManager.GetComponent<AdsManager>().HideIronSrcBanner();
        canvas.SetActive(true);

        fakeEndingTexts = new GameObject[fakeEndingTextContainer.transform.GetChildCount()];
        int counter = 0;
        // Every text starts hidden, and the coroutines below turn them on one at a time.
        foreach (Transform child in fakeEndingTextContainer.transform)
        {
            fakeEndingTexts[counter] = child.gameObject;
            child.gameObject.SetActive(false);
            counter++;
        }

        goodEndingTexts = new GameObject[goodEndingTextContainer.transform.GetChildCount()];
        counter = 0;
        foreach (Transform child in goodEndingTextContainer.transform)
        {
            goodEndingTexts[counter] = child.gameObject;
            child.gameObject.SetActive(false);
            counter++;
        }
        step.SetActive(false);
        endParticle.SetActive(false);
        canvasWhite.SetActive(false);
        freeSquares.SetActive(false);
        coin.SetActive(false);
        StartCoroutine(StartEnding());
    }

    public IEnumerator StartEnding()
    {
        // The key stays still for 6 s before it starts moving down.
        yield return new WaitForSeconds(6f);
        isEndStarted = true;
        gameManager.soundManager.PlayKeyGoingDownSound();
        yield return null;
    }

    void Update()
    {
        if (isEndStarted)
        {
            // Moves at 1 unit per second. The spin speed is in degrees per second and grows during
            // the final fade.
            transform.position = Vector3.MoveTowards(transform.position, moveTo, Time.deltaTime);
            transform.Rotate(Vector3.up * Time.deltaTime * speed * direction);

            if (!hasKeyReachedTheEnd)
            {
                // MoveTowards lands exactly on the target, so the exact comparison can succeed.
                // The flag makes sure ShowTexts is scheduled only once.
                if (transform.position.y == moveTo.y)
                {
                    hasKeyReachedTheEnd = true;
                    Invoke("ShowTexts", 2f);
                }
            }
        }
    }

    public void ShowTexts()
    {
        // Training mode only shows the fake texts; arcade mode makes the player jump and shows
        // the step so the key can be reached.
        if (gameManager.gameMode == (int)GameManager.GameMode.TRAINING)
        {
            StartCoroutine(ShowFakeEndingTexts());
        }
        else
        {
            player.Jump();
            levelController.cameraDistanceTo = 10f;
            gameManager.soundManager.PlayBossAppearSound(0.7f, 0.8f);
            // Sets the size directly instead of easing the camera in.
            Camera.main.orthographicSize = 10f;
            step.SetActive(true);
        }
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            RealEnding();
        }
    }

    public void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            RealEnding();
        }
    }

    public IEnumerator ShowFakeEndingTexts()
    {
        int n = fakeEndingTextContainer.transform.childCount;
        int counter = 0;

        foreach (Transform t in fakeEndingTextContainer.transform)
        {
            t.gameObject.SetActive(true);
            // Each child needs an EndingText component for its timings.
            yield return new WaitForSeconds(t.gameObject.GetComponent<EndingText>().timeToShow);

            // Every text except the last is hidden again and followed by its gap, and the last one
            // stays on screen. With three texts the order is: show A, gap, show B, gap, show C.
            if (counter < n - 1)
            {
                t.gameObject.SetActive(false);
                yield return new WaitForSeconds(t.gameObject.GetComponent<EndingText>().timeWithNothingAfter);
            }

            counter++;
        }

        yield return null;
    }

    public void RealEnding()
    {
        // Both the trigger and the collision callbacks lead here, so the flag keeps the ending
        // from running twice.
        if(!isFinished)
        {
            gameManager.soundManager.StopKeyGoingDownSound();
            gameManager.soundManager.PlayTouchKeySound();
            if(gameManager.gameMode == (int)GameManager.GameMode.ARCADE)
            {
                // The score of 500 is submitted only in arcade mode.
                gameManager.gameObject.GetComponent<Leaderboard>().SubmitScore(500);
            }

            isFinished = true;

            FadeIn();
        }
    }

    public void FadeIn()
    {
        canvasWhite.SetActive(true);
        StartCoroutine(FadeInCanvas());
    }

    IEnumerator FadeInCanvas()
    {
        float alpha = 0f;
        do
        {
            // The key's spin speeds up by 800 degrees per second each second while the screen
            // whitens.
            speed += 800f * Time.deltaTime;
            canvasWhite.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha);
            alpha += Time.deltaTime * 0.5f;
            yield return new WaitForFixedUpdate();
            // Once alpha reaches 0.5, the sound call repeats on every remaining step of the fade,
            // which takes about 2 s in all.
            if (alpha >= 0.5f)
            {
                gameManager.soundManager.PlayFinalFadeSound();
            }
        }
        while (alpha < 1f);

        // These changes happen behind a fully white screen, which hides the switch to the freed
        // scene.
        endParticle.SetActive(true);
        cages.SetActive(false);
        GetComponent<SpriteRenderer>().enabled = false;
        GetComponent<Collider2D>().enabled = false;
        GetComponent<ParticleSystem>().Stop();
        gameManager.HideAllCanvases();
        freeSquares.SetActive(true);
        yield return new WaitForSeconds(4f);
        // After 4 s of full white, the camera target distance changes before the 2 s fade out.
        levelController.cameraDistanceTo = 12f;
        StartCoroutine(FadeOutCanvas());

        yield return null;
    }

    IEnumerator FadeOutCanvas()
    {
        float alpha = 1f;
        do
        {
            canvasWhite.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha);
            alpha -= Time.deltaTime * 0.5f;
            yield return new WaitForFixedUpdate();
        }
        while (alpha > 0f);

        // A further 3 s passes before the good-ending texts begin.
        yield return new WaitForSeconds(3f);

        StartCoroutine(ShowEndingTexts());
        yield return null;
    }

    IEnumerator ShowEndingTexts()
    {
        int n = goodEndingTextContainer.transform.childCount;
        int counter = 0;

        // The end music starts together with the first good-ending text.
        backgroundMusicManager.PlayEndMusic();

        foreach (Transform t in goodEndingTextContainer.transform)
        {
            t.gameObject.SetActive(true);
            yield return new WaitForSeconds(t.gameObject.GetComponent<EndingText>().timeToShow);

            if (counter < n - 1)
            {
                t.gameObject.SetActive(false);
                yield return new WaitForSeconds(t.gameObject.GetComponent<EndingText>().timeWithNothingAfter);
            }

            counter++;
        }

        yield return null;
    }
}
