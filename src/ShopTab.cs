using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The skins shop: one item a skin, showing whether it is equipped, owned, or its price. Pressing an
/// owned skin equips it, pressing one the coins cover buys it, and any other press does nothing.
/// </summary>
public class ShopTab : MonoBehaviour
{
    public GameManager gameManager;
    public int[] prices;
    public GameObject itemPrefab;
    public Transform itemsContainer;
    public ScrollRect scrollRect;

    public void GenerateItems()
    {
        foreach (Transform item in itemsContainer)
        {
            Destroy(item.gameObject);
        }

        for (int i = 0; i < prices.Length; i++)
        {
            GameObject item = Instantiate(itemPrefab, itemsContainer.position, Quaternion.identity) as GameObject;
            item.transform.parent = itemsContainer;
            item.name = "SkinItem" + i;
            item.SetActive(true);

            string state = "" + prices[i];
            if (gameManager.GetCurrentEquipped() == i)
                state = "Equipped";
            else if (gameManager.ItemIsAlreadyBought(i))
                state = "Owned";
            item.GetComponentInChildren<Text>(true).text = state;

            int index = i;
            item.GetComponent<Button>().onClick.AddListener(() => PressItem(index));
        }
    }

    void PressItem(int index)
    {
        if (gameManager.ItemIsAlreadyBought(index) || gameManager.playerSavedData.coins >= prices[index])
        {
            gameManager.SetItemAsBought(index, prices[index]);
            GenerateItems();
        }
    }

    public void StopScrollRectInertia()
    {
        scrollRect.StopMovement();
    }
}
