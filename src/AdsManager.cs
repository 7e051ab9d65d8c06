using UnityEngine;
using UnityEngine.Advertisements;
using Heyzap;

/// <summary>
/// One per scene; the scripts reach it through Instance to show a Unity Ads video or a Heyzap
/// interstitial.
/// </summary>
public class AdsManager : MonoBehaviour {
    public static AdsManager Instance;
    public static bool IsNextLevelBtnClick;

    void Awake () {
        Instance = this;
    }

    public void ShowUnityAdd () {
        Advertisement.Show();
    }

    public void ShowHeyzappadd () {
        HZInterstitialAd.Show();
    }
}
