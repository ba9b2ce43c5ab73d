using UnityEngine;

/// <summary>
/// The Game scene's background effects: the level's, the boss's and the bonus's; one shows at a time.
/// </summary>
public class SFXManager : MonoBehaviour
{
    public GameObject levelFX;
    public GameObject bossFX;
    public GameObject bonusFX;

    public void ShowCurrentFX()
    {
        ShowFX(levelFX);
    }

    public void ShowBossFX()
    {
        ShowFX(bossFX);
    }

    public void ShowBonusFX()
    {
        ShowFX(bonusFX);
    }

    void ShowFX(GameObject fx)
    {
        levelFX.SetActive(fx == levelFX);
        bossFX.SetActive(fx == bossFX);
        bonusFX.SetActive(fx == bonusFX);
    }
}
