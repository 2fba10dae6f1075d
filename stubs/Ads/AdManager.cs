// Stand-in for the game's AdManager (rewarded-video ads SDK): a video is ready (unless the host clears
// videoReady) and is always watched to the end.
using UnityEngine;

public class AdManager : MonoBehaviour
{
    public interface RewardedVideoCallback
    {
        void OnVideoClosedFinished();
    }

    public const string gameOverPlacement = "GameOver";
    public const string chestGiftPlacement = "ChestGift";
    public const string doubleTicketsTimePlacement = "DoubleTicketsTime";

    public static AdManager instance;

    public bool videoReady = true;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    public bool IsRewardedVideoLoaded(string placement)
    {
        return videoReady;
    }

    // The video "plays" at once; the reward is reported on the caller's (main) thread.
    public void ShowRewardedVideoAd(RewardedVideoCallback callback, string placement)
    {
        callback.OnVideoClosedFinished();
    }
}
