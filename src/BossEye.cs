/*
 * Animates a boss eye built from a bulb, an eyeball and two lids, found as fixed children. The
 * eyeball follows the player's height, the lids open and close by scaling, and a hit briefly tints
 * the bulb and squeezes the eyeball. UpdateSize, CloseEye and OpenEye each stop every running
 * coroutine before starting their own. Explode closes the eye and shows one ray per child of
 * raysContainer with quickening timing. It then fades the screen to white, hides the eye, calls
 * LoadEnding and fades back out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BossEye : MonoBehaviour
{
    GameObject player;
    GameObject eyeBulb;
    GameObject eyeBall;
    GameObject eyeLidTop;
    GameObject eyeLidBottom;
    Vector3 eyeBallStartPosition;
    float startDistanceWithPlayer;
    float distanceWithPlayer;

    public GameObject lookAtObject;
    public Color hitColor;
    public GameObject raysContainer;
    public GameplayManager gameplayManager;
    public GameObject canvasWhite;

    bool isMoving;

    // Start is called before the first frame update
    void Start()
    {
        player = FindObjectOfType<PlayerController>().gameObject;
        FindChildren();

        foreach (Transform ray in raysContainer.transform)
        {
            ray.gameObject.SetActive(false);
        }
        raysContainer.SetActive(false);
        canvasWhite.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (isMoving && gameplayManager.gameManager.isEnemyMoving)
        {
            // Maps the player's height relative to the eyeball's start height into a small local
            // offset. For example, a start y of -2 and a player y of 0 give -(2)/(2.1)*0.2, about
            // -0.19.
            float yPercentage = -(player.transform.position.y - eyeBallStartPosition.y) / (0.1f - eyeBallStartPosition.y) * 0.2f;
            Vector3 newPosition = eyeBall.transform.localPosition;
            newPosition.y = yPercentage;
            // Eases toward that height at 1 unit per second instead of snapping to it.
            eyeBall.transform.localPosition = Vector3.MoveTowards(eyeBall.transform.localPosition, newPosition, Time.deltaTime * 1f);
        }
        else
        {
            // Whenever tracking is off, the eyeball snaps back to its local origin.
            eyeBall.transform.localPosition = new Vector3(0f, 0f, 0f);
        }
    }

    IEnumerator MoveLidsToSize(float newScale, float speed)
    {
        float direction = 1;
        if (newScale < eyeLidTop.transform.localScale.y)
        {
            direction = -1f;
        }
        // The direction comes from the top lid only. The do-while always takes at least one step
        // and stops only after passing the target, so both lids can overshoot by up to one step.
        do
        {
            eyeLidTop.transform.localScale += new Vector3(0f, direction * Time.deltaTime * speed, 0f);
            eyeLidBottom.transform.localScale += new Vector3(0f, direction * Time.deltaTime * speed, 0f);
            yield return new WaitForFixedUpdate();
        }
        while (eyeLidTop.transform.localScale.y < newScale && direction == 1f || eyeLidTop.transform.localScale.y > newScale && direction == -1f);

        yield return null;
    }

    IEnumerator ScaleBulb(float scaleTo, float speed, float timeToWaitAfter)
    {
        eyeBulb.GetComponent<SpriteRenderer>().color = hitColor;
        // OpenEye starts this coroutine right after setting isMoving, so the eye does not follow
        // the player until the eyeball has grown back to 0.7.
        isMoving = false;
        do
        {
            eyeBall.transform.localScale -= new Vector3(Time.deltaTime * speed, 0f, 0f);
            yield return new WaitForFixedUpdate();
        }
        while (eyeBall.transform.localScale.x > scaleTo);

        yield return new WaitForSeconds(timeToWaitAfter);

        eyeBulb.GetComponent<SpriteRenderer>().color = Color.white;
        do
        {
            eyeBall.transform.localScale += new Vector3(Time.deltaTime * speed * 2f, 0f, 0f);
            yield return new WaitForFixedUpdate();
        }
        while (eyeBall.transform.localScale.x < 0.7f);
        // Snaps x to exactly 0.7 because the growing loop can overshoot. This line also sets y to
        // 0.7.
        eyeBall.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
        isMoving = true;

        yield return null;
    }

    public void UpdateSize(int number_of_current_hits)
    {
        // Lid height grows with the hit count, so 3 hits give 0.555. The closed height used
        // elsewhere is 2.5.
        float new_y_scale = number_of_current_hits * 0.185f;

        StopAllCoroutines();

        StartCoroutine(MoveLidsToSize(new_y_scale, 1f));
    }

    void FindChildren()
    {
        eyeBulb = transform.GetChild(0).gameObject;
        eyeBall = transform.GetChild(1).gameObject;
        eyeLidTop = eyeBulb.transform.GetChild(0).gameObject;
        eyeLidBottom = eyeBulb.transform.GetChild(1).gameObject;

        // This world position, captured on each FindChildren call, is the reference height for
        // Update's tracking.
        eyeBallStartPosition = eyeBall.transform.position;
    }

    public void MakeEyeVisible()
    {
        FindChildren();
        eyeBulb.GetComponent<SpriteRenderer>().enabled = true;
        eyeBall.GetComponent<SpriteRenderer>().enabled = true;
        // 2.5 matches CloseEye's target, so the eye starts closed.
        eyeLidTop.transform.localScale = new Vector3(1f, 2.5f, 1f);
        eyeLidBottom.transform.localScale = new Vector3(1f, 2.5f, 1f);
        isMoving = false;
    }

    public void CloseEye()
    {
        isMoving = false;
        StopAllCoroutines();
        StartCoroutine(MoveLidsToSize(2.5f, 5f));
    }

    public void OpenEye(float timeToStayOpen)
    {
        isMoving = true;
        GetComponent<ParticleSystem>().Play();
        StopAllCoroutines();
        StartCoroutine(MoveLidsToSize(0f, 5f));
        StartCoroutine(ScaleBulb(0.3f, 3f, timeToStayOpen));
    }

    public void Explode()
    {
        CloseEye();
        // Started after CloseEye, so CloseEye's StopAllCoroutines does not cancel it.
        StartCoroutine(RaysAppearAnimation());
    }

    public IEnumerator RaysAppearAnimation()
    {
        yield return new WaitForSeconds(2f);
        float pitch = 1f;
        gameplayManager.gameManager.soundManager.PlayLastBossExplosionSound();
        float time = 1.5f;
        raysContainer.SetActive(true);
        foreach (Transform t in raysContainer.transform)
        {
            gameplayManager.gameManager.soundManager.PlayBossAppearSound(pitch, 1f);
            pitch += 0.05f;
            t.gameObject.SetActive(true);

            if (time > 0f)
            {
                // Each ray waits 1/1.2 of the previous delay: 1.25, 1.04, 0.87 s and so on. The
                // 13th delay, about 0.14 s, is the first at or below 0.16, and it starts the white
                // fade.
                time /= 1.2f;
            }
            else
            {
                time = 0.1f;
            }

            if (time <= 0.16f)
            {
                FadeIn();
            }

            yield return new WaitForSeconds(time);
        }

        yield return null;
    }

    public void FadeIn()
    {
        // The active check means the fade starts only once, even though later rays keep calling
        // FadeIn.
        if (!canvasWhite.activeInHierarchy)
        {
            canvasWhite.SetActive(true);
            StartCoroutine(FadeInCanvas());
        }
    }

    IEnumerator FadeInCanvas()
    {
        float alpha = 0f;
        do
        {
            canvasWhite.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha);
            // At 1.5 per second the fade to white takes about 0.67 s. The fade out at 0.25 per
            // second takes about 4 s.
            alpha += Time.deltaTime * 1.5f;
            yield return new WaitForFixedUpdate();
        }
        while (alpha < 1f);

        yield return new WaitForSeconds(4f);

        raysContainer.SetActive(false);
        eyeBall.SetActive(false);
        eyeBulb.SetActive(false);
        eyeLidBottom.SetActive(false);
        eyeLidTop.SetActive(false);
        gameplayManager.LoadEnding();
        GetComponent<SpriteRenderer>().enabled = false;
        StartCoroutine(FadeOutCanvas());

        yield return null;
    }

    IEnumerator FadeOutCanvas()
    {
        float alpha = 1f;
        do
        {
            canvasWhite.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha);
            alpha -= Time.deltaTime * 0.25f;
            yield return new WaitForFixedUpdate();
        }
        while (alpha > 0f);

        yield return null;
    }
}
