using UnityEngine;

/// <summary>
/// The terms of service canvas: shown on the first start only, which PlayerPrefs remembers.
/// </summary>
public class TermsOfService : MonoBehaviour
{
    public void HandleCanvas()
    {
        bool isFirstStart = !PlayerPrefs.HasKey("termsOfServiceShown");
        gameObject.SetActive(isFirstStart);
        if (isFirstStart)
            PlayerPrefs.SetInt("termsOfServiceShown", 1);
    }

    // Called by the canvas's button.
    public void HideCanvas()
    {
        gameObject.SetActive(false);
    }
}
