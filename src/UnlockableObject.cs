using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A button that can be pressed only once its PlayerPrefs key ("shop", "arcadeMode") is 1.
/// </summary>
public class UnlockableObject : MonoBehaviour
{
    public string key;

    void Start()
    {
        CheckStatus();
    }

    public void CheckStatus()
    {
        GetComponent<Button>().interactable = PlayerPrefs.GetInt(key) == 1;
    }
}
