using DefaultNamespace;
using Services.Ads;
using UnityEngine;

// The bridge to the YAds SDK, on the "AndroidCallUnity" object that SplashScreenView creates and that lives across
// scenes: interstitials ("insert"), rewarded videos and the SDK's exit.
public class YAdsController : MonoBehaviour
{
    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public static void ShowInsert(int type, string place)
    {
        if (AdvertiseShow.IsDisabled || !AdNetwork.IsReady("Insert"))
        {
            return;
        }

        AdNetwork.Show("Insert", type + ":" + place);
    }

    public static void Exit()
    {
        Application.Quit();
    }
}
