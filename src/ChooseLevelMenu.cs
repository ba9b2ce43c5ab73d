using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The training levels to choose from: one item a level reached, starting the game at that level.
/// </summary>
public class ChooseLevelMenu : MonoBehaviour
{
    public GameManager gameManager;
    public GameObject itemPrefab;
    public Transform itemsContainer;

    public void GenerateItems(int maxLevel)
    {
        foreach (Transform item in itemsContainer)
        {
            Destroy(item.gameObject);
        }

        for (int i = 0; i <= maxLevel; i++)
        {
            GameObject item = Instantiate(itemPrefab, itemsContainer.position, Quaternion.identity) as GameObject;
            item.transform.parent = itemsContainer;
            item.name = "LevelItem" + i;
            item.SetActive(true);
            item.GetComponentInChildren<Text>(true).text = "" + (i + 1);

            int level = i;
            item.GetComponent<Button>().onClick.AddListener(() => gameManager.LoadTrainingLevel(level));
        }
    }
}
