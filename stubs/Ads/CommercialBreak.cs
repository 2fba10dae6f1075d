// Stand-in for the game's CommercialBreak (interstitial ad gate): no interstitial is ever ready, so none is shown.
using UnityEngine;

public class CommercialBreak : MonoBehaviour
{
    public static bool skipInterstitialAdOnExit;

    // True only when an ad was shown; the caller then stays on its screen.
    public bool Show()
    {
        return false;
    }
}
