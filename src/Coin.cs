/*
 * Runs a spinning pickup coin in one of two modes that share the show and hide logic, with the
 * renderer, collider, particles and isActive always switched together. A road coin (behaviour 0)
 * is hidden by Start and reappears after a random 20–40 second delay. After a pickup it starts a
 * new delay. A bonus coin is set up through Initialize, which sets behaviour to 1. It then walks
 * its path nodes and hides for good after reaching an end node maxCounter times. Bonus pickups and
 * disappearances are counted on GameplayManager, which is asked after each one whether bonus mode
 * should end.
 */
using UnityEngine;

public class Coin : MonoBehaviour
{
    public int behaviour; // 0 = found in road; 1 = bonus (free on area);
    public int value = 1;
    public GameObject nodesContainer;
    public Transform[] pathNodes;

    private GameManager gameManager;

    private bool isActive;
    /// <summary>
    /// Bounds in seconds for the random hidden time of a road coin, drawn again on every ResetCoin.
    /// </summary>
    private float coinTimerMinRange = 20f, coinTimerMaxRange = 40f;
    float coinCurrentTime, coinCurrentTimeOut;
    float walkingSpeed = 15f;
    int numberOfNodes;
    bool changeDirection;
    int nodeIndex;
    int currentDirection = 1;
    int internalCounter;
    int maxCounter = 3;

    public GameplayManager gameplayManager;

    void Start()
    {
        // Only road coins reset here, so a coin whose behaviour is already 1 is not hidden by
        // Start.
        if (behaviour == 0)
        {
            gameManager = gameplayManager.gameManager;
            ResetCoin();
        }
    }

    public void Initialize(int newValue, GameObject newPathContainer, float newWalkingSpeed, GameManager newGameManager, GameplayManager newGameplayManager)
    {
        value = newValue;
        walkingSpeed = newWalkingSpeed;
        nodesContainer = newPathContainer;
        gameManager = newGameManager;
        gameplayManager = newGameplayManager;

        // Path order is the container's child order. At least one child is needed, because Update
        // indexes pathNodes[nodeIndex].
        numberOfNodes = nodesContainer.transform.childCount;
        pathNodes = new Transform[numberOfNodes];
        for (int i = 0; i < numberOfNodes; i++)
        {
            pathNodes[i] = nodesContainer.transform.GetChild(i);
        }

        changeDirection = false;
        // A container tagged ChangeDirection makes the coin bounce between the ends instead of
        // wrapping back to the first node.
        if (nodesContainer.CompareTag("ChangeDirection"))
        {
            changeDirection = true;
        }
        // Resets the walk so a reused coin starts again at node 0, moving forward, with no end
        // visits counted.
        nodeIndex = 0;
        currentDirection = 1;
        internalCounter = 0;

        behaviour = 1;
        ActivateCoin();
    }

    void Update()
    {
        // Spin rate grows with walking speed: the default 15 gives 15 × 30 = 450 degrees per
        // second.
        transform.Rotate(Vector3.up * walkingSpeed * 30f * Time.deltaTime);

        if (behaviour == 0)
        {
            if (!isActive)
            {
                // The hidden timer only advances while the coin is inactive. A collected road coin
                // is hidden again by ResetCoin and counts up to a fresh timeout.
                if (coinCurrentTime < coinCurrentTimeOut)
                {
                    
                    coinCurrentTime += Time.deltaTime;
                }
                else
                {
                    ActivateCoin();
                }
            }
                
        }
        else if (behaviour == 1)
        {
            if (isActive)
            {
                // MoveTowards lands exactly on the target once it is within one step, so the exact
                // x/y comparisons below do fire.
                transform.position = Vector3.MoveTowards(transform.position, pathNodes[nodeIndex].position, walkingSpeed * Time.deltaTime);

                if (transform.position.x == pathNodes[nodeIndex].position.x)
                {
                    if (transform.position.y == pathNodes[nodeIndex].position.y)
                    {
                        // execute
                        // first and last coin, depending if it's a change direction node 
                        if ((!changeDirection && nodeIndex == pathNodes.Length - 1) ||
                            (changeDirection && (nodeIndex == 0 || nodeIndex == pathNodes.Length - 1)))
                        {
                            // A looping path counts only arrivals at the last node, so with
                            // maxCounter 3 the coin vanishes after three laps. A bouncing path
                            // counts both ends, and node 0 counts on the first arrival, so it
                            // vanishes at node 0, then the last node, then node 0 again.
                            internalCounter++;
                            if (internalCounter == maxCounter)
                            {
                                MakeCoinUnactive();

                                // A coin that runs out counts toward the same end-of-bonus check
                                // as one that is collected.
                                gameplayManager.bonusCoinsDisappeared++;
                                if (gameplayManager.AreAllCoinsCollectedOrDisappeared())
                                {
                                    gameplayManager.EndBonusMode();
                                }
                            }
                        }

                        // next in range
                        if (changeDirection)
                        {
                            // Direction flips before the step at each end, so 4 nodes visit
                            // 0,1,2,3,2,1,0,1…
                            if (nodeIndex == 0 && currentDirection == -1 ||
                                nodeIndex == pathNodes.Length - 1 && currentDirection == 1)
                            {
                                currentDirection *= -1;
                            }
                            nodeIndex += currentDirection;
                        }
                        else
                        {
                            // Wraps after the last node: with 4 nodes, 0,1,2,3,0,1…
                            nodeIndex = (nodeIndex + 1) % pathNodes.Length;
                        }

                    }
                }
            }
        }


    }

    private void OnTriggerEnter2D(Collider2D coll)
    {

        if (isActive && coll.tag == "Player")
        {
            // Fetched here if it is still unset.
            if (gameManager == null)
            {
                gameManager = gameplayManager.gameManager;
            }
            PlayCoinSound();
            gameManager.AddCoins(value);
            // A bonus coin stays hidden until Initialize is called again. A road coin instead
            // restarts its hidden timer.
            if (behaviour == 1)
            {
                MakeCoinUnactive();
                gameplayManager.bonusCoinsCollected++;
                if (gameplayManager.AreAllCoinsCollectedOrDisappeared()) {
                    gameplayManager.EndBonusMode();
                }
            }
            else
            {
                ResetCoin();
            }
        }
    }

    private void PlayCoinSound()
    {
        gameManager.soundManager.PlayCoinsCollectedSound();
    }

    private void ActivateCoin()
    {
        isActive = true;
        GetComponent<SpriteRenderer>().enabled = true;
        GetComponent<BoxCollider2D>().enabled = true;
        GetComponent<ParticleSystem>().Play();
    }

    private void MakeCoinUnactive()
    {
        isActive = false;
        GetComponent<BoxCollider2D>().enabled = false;
        GetComponent<SpriteRenderer>().enabled = false;
        GetComponent<ParticleSystem>().Stop();
    }

    private void ResetCoin()
    {
        MakeCoinUnactive();
        coinCurrentTime = 0f;
        // Each reset draws a new delay, for example 27.3 s, so road coins do not reappear in step.
        coinCurrentTimeOut = Random.Range(coinTimerMinRange, coinTimerMaxRange);
    }
}
