/*
 * Runs the end-of-run screen. ShowGameOverScreen activates it, fades it in after a realtime delay
 * and fills in the results. Filling the results banks the run's coins and tickets, updates
 * personal and per-vehicle best distances, submits a leaderboard score and saves preferences to
 * the cloud. A rewarded video doubles the coins and sets CommercialBreak.skipInterstitialAdOnExit,
 * so restart and exit skip the interstitial. Both buttons are ignored until one real second after
 * the results are filled in, and both restore normal time settings before handing off to
 * GameStateManager.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameoverController : MonoBehaviour, AdManager.RewardedVideoCallback
{
    /// <summary>
    /// Holds the stored best read before this run is compared with it.
    /// </summary>
    public int personalBestDistance;

    public TextMeshProUGUI bestDistance;
    public TextMeshProUGUI bestVehicleDistance;
    public TextMeshProUGUI vehicleBestText;
    public TextMeshProUGUI currentDistance;

    public TextMeshProUGUI collectedCoins;
    public TextMeshProUGUI trickBonus;
    public TextMeshProUGUI totalCoins;

    public GameObject newVehicleRecord;
    public GameObject newPersonalRecord;

    public GameObject doubleCoinsButton;
    public GameObject doubledCoins;

    public TooltipHint notLoadedHint;

    public CommercialBreak commercialBreak;

    public float showDelay = 0.5f;
    /// <summary>
    /// Starts true so the buttons are ignored until DelayButtons clears it, and is set again after
    /// a restart or exit so a second press does nothing.
    /// </summary>
    private bool isButtonPressed = true;
    /// <summary>
    /// Blocks a second leaderboard submission until the pending request's response callback
    /// re-enables it.
    /// </summary>
    private bool LeaderBoardRequestAllowed = true;

    #region Setup
    private void Start()
    {
        // The screen starts fully transparent; Delay later plays its "Show" animation.
        GetComponent<CanvasGroup>().alpha = 0;
        // The static flag is cleared for each new game-over screen, so a reward doubled in an
        // earlier run does not skip this run's interstitial.
        CommercialBreak.skipInterstitialAdOnExit = false;

        AudioController.instance.PlayGameOverLoop();
    }
    #endregion Setup

    #region Population
    public void ShowGameOverScreen()
    {
        gameObject.SetActive(true);
        // The coroutine only waits before animating, so PopulateValues fills in the values in the
        // same frame, before the screen is shown.
        StartCoroutine(Delay());
        PopulateValues();
    }

    private void PopulateValues()
    {
        // Coins and trick coins are banked together here, e.g. 120 + 30 credits 150.
        GamePreferences.Instance.AddCoins(CoinCollector.collectedCoins + CoinCollector.trickCoins);
        GamePreferences.Instance.AddTickets(TicketCollector.collectedTickets);

        collectedCoins.text = CoinCollector.collectedCoins.FormatToString();
        trickBonus.text = CoinCollector.trickCoins.FormatToString();
        totalCoins.text = (CoinCollector.collectedCoins + CoinCollector.trickCoins).FormatToString();

        VehicleUpgradeManager upgradeManager = GameObject.FindGameObjectWithTag("Vehicle").GetComponent<VehicleUpgradeManager>();
        vehicleBestText.text = LocalizationService.Instance.GetTextByKey("vehicle_name_" + upgradeManager.nonChangeableID) + " " + LocalizationService.Instance.GetTextByKey("sub_best");

        GamePreferences.Instance.AddTotalDistance(DistanceTracker.DistanceReached);

        personalBestDistance = GamePreferences.Instance.GetPersonalBestDistance(GameStateManager.Instance.SelectedLevel);

        // Strictly greater distances only: equalling the stored best shows the stored value and no
        // new-record badge.
        if (personalBestDistance < DistanceTracker.DistanceReached)
        {
            bestDistance.text = DistanceTracker.DistanceReached.FormatToString() + " " + LocalizationService.Instance.GetTextByKey("unit_meters") ;
            newPersonalRecord.SetActive(true);
            GamePreferences.Instance.SetPersonalBestDistance(DistanceTracker.DistanceReached, GameStateManager.Instance.SelectedLevel);
            GamePreferences.Instance.SetPersonalBestVehicle(upgradeManager.vehicle.ToString(), GameStateManager.Instance.SelectedLevel);
        }
        else
        {
            bestDistance.text = personalBestDistance.FormatToString() + " " + LocalizationService.Instance.GetTextByKey("unit_meters");
        }

        // The per-vehicle record is not compared here; it follows NewRecordDistance's flag and
        // stored best.
        if (NewRecordDistance.isNewRecord)
        {
            bestVehicleDistance.text = DistanceTracker.DistanceReached.FormatToString() + " " + LocalizationService.Instance.GetTextByKey("unit_meters");
            newVehicleRecord.SetActive(true);
            GamePreferences.Instance.SetVehicleBestDistance(upgradeManager.nonChangeableID, DistanceTracker.DistanceReached, GameStateManager.Instance.SelectedLevel);
        }
        else
        {
           bestVehicleDistance.text = NewRecordDistance.vehicleBestDistance.FormatToString() + " " + LocalizationService.Instance.GetTextByKey("unit_meters");
        }

        currentDistance.text = DistanceTracker.DistanceReached.FormatToString() + " " + LocalizationService.Instance.GetTextByKey("unit_meters");


        // Submits the score and marks the level as played and driven before the cloud save.
        if (LeaderBoardRequestAllowed)
        {
            LeaderBoardRequestAllowed = false;
            new SetLevelLeaderboardScoreRequest()
                   .Send(new SetLevelLeaderboardScoreRequestData(upgradeManager.vehicle.ToString(), DistanceTracker.DistanceReached, GameStateManager.Instance.SelectedLevel), (response) =>
                   {
                       LeaderBoardRequestAllowed = true;
                   }, true);
        }

        GamePreferences.Instance.SetIsLevelPlayed(GameStateManager.Instance.SelectedLevel);
        GamePreferences.Instance.SetDrivingExperienceForLevel(GameStateManager.Instance.SelectedLevel, DistanceTracker.DistanceReached);
        GamePreferences.Instance.SaveDataToCloud();
        StartCoroutine(DelayButtons());
    }
    #endregion Population

    #region Callbacks
    IEnumerator Delay()
    {
        yield return new WaitForSecondsRealtime(showDelay);
        GetComponent<Animator>().Play("Show");
        // Once the screen is shown, the camera's slowdown is stopped.
        GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraFollower>().StopSlowdown();
    }
    public void OnSharePressed()
    {
        AudioController.instance.PlayButtonClick();
        // Shares the screenshot.png that GameplayStateController writes at the end of the run.
        NativeShare.ShareFile(Application.persistentDataPath + "/screenshot.png", string.Empty);
        print("Should share");
    }
    public void OnWatchVideoAdPressed()
    {
        AudioController.instance.PlayButtonClick();
        // If no rewarded video is ready, a hint is shown instead.
        if (AdManager.instance.IsRewardedVideoLoaded(AdManager.gameOverPlacement))
        {
            notLoadedHint.Hide();
            AdManager.instance.ShowRewardedVideoAd(this, AdManager.gameOverPlacement);
        }
        else
        {
            notLoadedHint.Show();
        }
    }
    /// <summary>
    /// AdManager calls this when the video closes; the coin update runs through
    /// UnityMainThreadDispatcher's queue rather than inside the callback.
    /// </summary>
    public void OnVideoClosedFinished()
    {
        UnityMainThreadDispatcher.Instance().Enqueue(DelayVideoResult());
    }

    IEnumerator DelayVideoResult()
    {
        // Credits the run's coins a second time before doubling the counters. With 120 + 30,
        // PopulateValues banked 150, this adds 150 more, and the counters become 240 and 60, so
        // the displayed total of 300 matches what was credited.
        GamePreferences.Instance.AddCoins(CoinCollector.collectedCoins + CoinCollector.trickCoins);

        CoinCollector.collectedCoins *= 2;
        CoinCollector.trickCoins *= 2;



        collectedCoins.text = CoinCollector.collectedCoins.FormatToString();
        trickBonus.text = CoinCollector.trickCoins.FormatToString();
        totalCoins.text = (CoinCollector.collectedCoins + CoinCollector.trickCoins).FormatToString();
        doubleCoinsButton.gameObject.SetActive(false);
        doubledCoins.SetActive(true);
        // Restart and exit then skip the interstitial for the rest of this screen.
        CommercialBreak.skipInterstitialAdOnExit = true;
        yield return null;
    }

    public void OnRestartPressed()
    {
        if (isButtonPressed)
        {
            return;
        }

        // If the commercial break reports it showed, this call ends there, with no restart and the
        // button lock left open.
        if (!CommercialBreak.skipInterstitialAdOnExit)
        {
            print("Should show interstitial when restarting.");
            if (commercialBreak.Show())
            {
               return;
            }
        }

        print("skipped on restart");

        AudioController.instance.PlayButtonClick();
        // Time values go back to 1 and 0.02 before the level reloads, undoing any time scaling
        // left from the run.
        Time.timeScale = 1;
        Time.fixedDeltaTime = 0.02f;
        GameStateManager.Instance.RestartLevel();
        isButtonPressed = true;
    }

    public void OnExitPressed()
    {
        if (isButtonPressed)
        {
            return;
        }

        if (!CommercialBreak.skipInterstitialAdOnExit)
        {
            print("Should show interstitial when exiting.");
            if (commercialBreak.Show())
            {               
                return;
            }
        }

        print("skipped on exit");

        AudioController.instance.PlayButtonClick();
        Time.timeScale = 1;
        Time.fixedDeltaTime = 0.02f;
        GameStateManager.Instance.OnExitToGarage();
        isButtonPressed = true;
    }
    #endregion Callbacks

    /// <summary>
    /// Called at the end of PopulateValues; the realtime wait still runs if Time.timeScale is zero.
    /// </summary>
    private IEnumerator DelayButtons()
    {
        isButtonPressed = true;
        yield return new WaitForSecondsRealtime(1f);
        isButtonPressed = false;
    }
}
