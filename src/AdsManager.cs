using UnityEngine;

/// <summary>
/// Shows and hides the ad network's banner.
/// </summary>
public class AdsManager : MonoBehaviour
{
    public void LoadIronSrcBanner()
    {
        AdNetwork.LoadBanner();
    }

    public void HideIronSrcBanner()
    {
        AdNetwork.HideBanner();
    }
}
