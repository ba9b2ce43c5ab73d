/*
 * Completes achievements and lets the player collect their coins. All completed and collected
 * state lives in GameManager, keyed by each entry's index in the achievements array, so reordering
 * the array changes which saved state an entry reads. CheckAchievements completes entries and
 * shows a timed popup. PopulateList rebuilds the list, and Collect pays an entry once and then
 * rebuilds the list.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The achievements: each is completed once its type's score is reached, then its coins can be
/// collected once from the achievements list.
/// </summary>
public class AchievementManager : MonoBehaviour
{
    [System.Serializable]
    public class Achievement
    {
        public string type; // "jumps_arcade" or "jumps_training"
        public int score;
        public int coins;
    }

    public Achievement[] achievements;
    public GameObject itemPrefab;
    public Transform itemsContainer;
    public Text popupText;
    public float popupTime = 2f;

    GameManager gameManager;

    void Awake()
    {
        gameManager = GetComponent<GameManager>();
    }

    public void CheckAchievements(string type, int value)
    {
        for (int i = 0; i < achievements.Length; i++)
        {
            // Every matching entry is tested, so one call can complete several. For example, type
            // "jumps_arcade" with value 50 against scores 10, 50 and 100 completes the first two,
            // and the popup ends up showing the last of them.
            if (achievements[i].type == type && value >= achievements[i].score && !gameManager.IsAchievementCompleted(i))
            {
                gameManager.SetAchievementAsCompleted(i);
                ShowPopup(achievements[i]);
            }
        }
    }

    void ShowPopup(Achievement achievement)
    {
        // The text always says "jumps", whatever the achievement's type.
        popupText.text = "Achievement completed: " + achievement.score + " jumps";
        gameManager.achievementsPopupsCanvas.SetActive(true);
        gameManager.achievementsPopupsCanvas.GetComponent<AnimatedCanvas>().Show();
        // Cancels the pending HidePopup, so the popup stays for popupTime after the latest
        // completion.
        CancelInvoke();
        Invoke("HidePopup", popupTime);
    }

    void HidePopup()
    {
        gameManager.achievementsPopupsCanvas.GetComponent<AnimatedCanvas>().Hide();
    }

    public void PopulateList()
    {
        foreach (Transform item in itemsContainer)
        {
            Destroy(item.gameObject);
        }

        for (int i = 0; i < achievements.Length; i++)
        {
            GameObject item = Instantiate(itemPrefab, itemsContainer.position, Quaternion.identity) as GameObject;
            item.transform.parent = itemsContainer;
            item.name = "AchievementItem" + i;
            item.SetActive(true);

            // An entry is collectable only if it is completed and not yet collected; anything not
            // collected and not collectable shows as locked.
            bool isToCollect = gameManager.IsAchievementCompleted(i) && !gameManager.IsAchievementCollected(i);
            string state = "locked";
            if (gameManager.IsAchievementCollected(i))
                state = "collected";
            else if (isToCollect)
                state = "collect " + achievements[i].coins + " coins";
            item.GetComponentInChildren<Text>(true).text = achievements[i].score + " " + achievements[i].type + ": " + state;

            // A per-iteration copy, because a lambda capturing i would see the loop's final value.
            int index = i;
            item.GetComponent<Button>().interactable = isToCollect;
            item.GetComponent<Button>().onClick.AddListener(() => Collect(index));
        }
    }

    void Collect(int index)
    {
        // The state is checked again at press time, so a second press cannot pay twice.
        if (gameManager.IsAchievementCompleted(index) && !gameManager.IsAchievementCollected(index))
        {
            gameManager.SetAchievementAsCollected(index, achievements[index].coins);
            // Rebuilds the list so the item shows "collected" and its button becomes
            // non-interactable.
            PopulateList();
        }
    }
}
