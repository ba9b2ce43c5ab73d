using UnityEngine;

/// <summary>
/// The terms of service canvas: shown on each start until the player accepts them, which PlayerPrefs
/// remembers.
/// </summary>
public class TermsOfService : MonoBehaviour
{
    public void HandleCanvas()
    {
        gameObject.SetActive(!PlayerPrefs.HasKey("termsOfServiceShown"));
    }

    // Called by the canvas's button.
    public void HideCanvas()
    {
        PlayerPrefs.SetInt("termsOfServiceShown", 1);
        gameObject.SetActive(false);
    }
}
