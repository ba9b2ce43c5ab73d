/*
 * Spawns a burst of bonus coins along a randomly chosen path and tells the gameplay manager how
 * many to expect. SpawnGroupOfCoins picks the path and the count, then SpawnCoin is invoked
 * repeatedly until that many coins have been spawned.
 */
using UnityEngine;

public class BonusManager : MonoBehaviour
{
    public GameplayManager gameplayManager;
    public GameManager gameManager;
    public GameObject coinsContainer;
    int pathContainerIndex;
    float timeInterval;
    int spawnedQuantity;
    int quantityToSpawn = 5;

    // Start is called before the first frame update
    void Start()
    {
        gameManager = gameplayManager.gameManager;
    }

    public void RemoveAllCoins()
    {
        // Destroy is deferred to the end of the frame, so every child is still visited by this
        // loop.
        foreach (Transform coin in coinsContainer.transform)
        {
            Destroy(coin.gameObject);
        }
    }

    public void SpawnGroupOfCoins()
    {
        // The integer Random.Range excludes its upper bound, so the chosen child is 1 to
        // childCount-1 and child 0 is never used as a path.
        pathContainerIndex = Random.Range(1, transform.childCount);

        spawnedQuantity = 0;

        // Random.Range(-1, 10) gives -1 to 9, so a group holds 12 to 22 coins.
        quantityToSpawn = 13 + Random.Range(-1, 10);

        gameplayManager.bonusCoinsToCollect = quantityToSpawn;
        gameplayManager.bonusCoinsCollected = 0;
        gameplayManager.bonusCoinsDisappeared = 0;

        timeInterval = Random.Range(0.2f, 0.4f);
        // The 0.1 s delay and the interval are fixed per group; a group left unfinished is stopped
        // before the new one starts, and CancelInvoke in SpawnCoin stops a finished one.
        CancelInvoke();
        InvokeRepeating("SpawnCoin", 0.1f, timeInterval);
    }

    public void PlaySpawnSound()
    {
        gameManager.soundManager.PlayCoinsAppearSound();
    }

    public void SpawnCoin()
    {
        // Outside bonus mode a call spawns nothing and the count does not advance, but the
        // repeating invoke keeps running.
        if (gameplayManager.isInBonusMode)
        {
            PlaySpawnSound();

            spawnedQuantity++;

            GameObject pathContainer = transform.GetChild(pathContainerIndex).gameObject;
            Vector3 spawnPosition = pathContainer.transform.GetChild(0).position;

            GameObject coin = Instantiate(Resources.Load("Prefabs/Coin"), spawnPosition, Quaternion.identity) as GameObject;
            coin.transform.parent = coinsContainer.transform;

            coin.GetComponent<Coin>().Initialize(1, pathContainer, 10f, gameManager, gameplayManager);
            
            if (spawnedQuantity == quantityToSpawn)
            {
                CancelInvoke();
            }
        }
    }
}
