using UnityEngine;

/// <summary>
/// Reports completed purchases to the attribution service.
/// </summary>
public class TenjinManager : MonoBehaviour
{
    public void CompletedPurchase(string productId, string currencyCode, int quantity, double unitPrice)
    {
        Attribution.Transaction(productId, currencyCode, quantity, unitPrice);
    }
}
