/*
 * Drives one level tile on the level select screen. InitialSetUp, run from Start, picks one of
 * three states: in development; unlocked, which is always true for Battlefield and read from saved
 * preferences for the others; or locked, where a coroutine keeps colouring the cost text by
 * whether the player can afford it. It then fills in the best vehicle icon and the best distance.
 * The leaderboard container is shown only for a positive score, taken from the server when
 * authenticated and from local preferences otherwise. Button presses go to the development
 * preview, the garage or the unlock dialog.
 */
using System.Collections;
using GameSparks.RT;
using TMPro;
using UnityEngine;

public class AdventureLevel : MonoBehaviour
{
    [SerializeField]
    private UnityEngine.UI.Image _vehicleIconImageField;
    [SerializeField]
    private TextMeshProUGUI _levelBestScoreTextField;
    [SerializeField]
    private Transform _leaderboardInfoContainer;
    [SerializeField]
    private TooltipHint _leaderboardOfflineHint;


    public bool isInDevelopment;

    /// <summary>
    /// Read-only accessors that expose the serialized fields to other scripts.
    /// </summary>
    public UnityEngine.UI.Image _VehicleIconImageField => _vehicleIconImageField;

    public TextMeshProUGUI _LevelBestScoreTextField => _levelBestScoreTextField;

    public Transform _LeaderboardInfoContainer => _leaderboardInfoContainer;

    public enum Levels
    {
        Battlefield,
        Italy,
        Jungle,
        Tundra
    }

    public Levels level;

    public int unlockCost;

    public TextMeshProUGUI costText;

    public GameObject lockedState;

    public GameObject unlockedState;

    public GameObject inDevelopmentState;

    public LevelUnlockDialog unlockDialog;

    public StatsDisplay leaderboard;

    /// <summary>
    /// Set by InitialSetUp and OnPurchaseSuccessfull. It decides whether a press opens the garage
    /// or the unlock dialog, and it is passed on to the leaderboard.
    /// </summary>
    private bool isLevelUnlocked;

    private void GetLevelBestScore()
    {
    }

    public void PopulateLevelDisplayValues(LevelLeaderboardData levelLeaderboardData)
    {
        // The server score decides visibility: 0 or less hides the leaderboard info, and any
        // positive score shows it.
        if (levelLeaderboardData.Score <= 0)
        {
            _leaderboardInfoContainer.DeactivateGameObject();
        }
        else
        {
            if (_leaderboardInfoContainer != null)
                _leaderboardInfoContainer.ActivateGameObject();
        }
    }

    /// <summary>
    /// Offline overload fed with the locally saved best distance. It uses the same rule, so 0 or
    /// less hides the info.
    /// </summary>
    public void PopulateLevelDisplayValues(int score)
    {
        if (score <= 0)
        {
            _leaderboardInfoContainer.DeactivateGameObject();
        }
        else
        {
            _leaderboardInfoContainer.ActivateGameObject();
        }
    }
    public void InitializeLevelDisplayValues()
    {
        // Authenticated players get their score from the server asynchronously. The callback can
        // arrive after InitialSetUp returns, and it then overrides the visibility set there.
        // Otherwise the local personal best is used at once.
        if (GameSparksAuthenticationController.Authenticated)
        {
            (new GetPlayerLevelLeaderboardRequest()).Send(new GetPlayerLevelLeaderboardRequestData(level.ToString()), (Response<GetPlayerLevelLeaderboardResponseData> response) =>
            {
                PopulateLevelDisplayValues(response._ResponseData.LevelLeaderboardData);
            }, true);
        }
        else
        {
            PopulateLevelDisplayValues(GamePreferences.Instance.GetPersonalBestDistance(level.ToString()));
        }
    }
    public void Start()
    {
        InitialSetUp();
    }

    public void InitialSetUp()
    {
        // In-development tiles show only their development state and return early, so no icon,
        // best score or leaderboard lookup happens for them.
        if (isInDevelopment)
        {
            inDevelopmentState.gameObject.SetActive(value: true);
            if (unlockedState != null)
            {
                unlockedState.gameObject.SetActive(value: false);
            }
            if (lockedState != null)
            {
                lockedState.gameObject.SetActive(value: false);
            }
            return;
        }
        else
        {
            // Battlefield counts as unlocked without reading preferences, and its state objects
            // are not switched here.
            if (level == Levels.Battlefield)
            {
                isLevelUnlocked = true;
            }
            else
            {
                isLevelUnlocked = GamePreferences.Instance.GetLevelUnlocked(level.ToString());
                if (isLevelUnlocked)
                {
                    unlockedState.gameObject.SetActive(value: true);
                    lockedState.gameObject.SetActive(value: false);
                }
                else
                {
                    lockedState.gameObject.SetActive(value: true);
                    unlockedState.gameObject.SetActive(value: false);
                    // Cost colouring starts only for locked tiles and loops for as long as this
                    // object stays active.
                    StartCoroutine(UpdateCost());
                }
            }
        }


        _vehicleIconImageField.sprite = DataController.Instance.LoadVehicleIcon(GamePreferences.Instance.GetPersonalBestVehicle(level.ToString()));
        // The distance is formatted with FormatToString and followed by the localized meters unit.
        _levelBestScoreTextField.text = GamePreferences.Instance.GetPersonalBestDistance(level.ToString()).FormatToString() + LocalizationService.Instance.GetTextByKey("unit_meters");


        // Hides the leaderboard info early when the best distance is zero. The
        // InitializeLevelDisplayValues call that follows sets the visibility again.
        if (GamePreferences.Instance.GetPersonalBestDistance(level.ToString()) == 0)
        {
            if (_leaderboardInfoContainer != null)
                _leaderboardInfoContainer.DeactivateGameObject();
        }

        InitializeLevelDisplayValues();
    }

    public void OnButtonPressed()
    {
        // Every branch plays the click first. The in-development check takes priority over the
        // unlocked state.
        if (isInDevelopment)
        {
            AudioController.instance.PlayButtonClick();
            unlockDialog.ShowDevelopmentPreview(level);
        }
        else if (isLevelUnlocked)
        {
            AudioController.instance.PlayButtonClick();
            GameStateManager.Instance.OnShowGarage(level.ToString());
        }
        else
        {
            AudioController.instance.PlayButtonClick();
            unlockDialog.ShowPreviewDialog(this, level, unlockCost);
        }
    }

    public void OnLeaderboardPressed()
    {
        // Without authentication the press does nothing.
        if (GameSparksAuthenticationController.Authenticated)
        {
            leaderboard.OnOpenLevelLeaderboardClick(level.ToString(), isLevelUnlocked);
        }
    }

    /// <summary>
    /// Unlocks the level. It saves the flag locally, switches the tile to its unlocked look and
    /// then pushes preferences to the cloud.
    /// </summary>
    public void OnPurchaseSuccessfull()
    {
        AudioController.instance.PlayPurchaseLevel();
        GamePreferences.Instance.SetLevelUnlocked(level.ToString());
        isLevelUnlocked = true;
        unlockedState.gameObject.SetActive(value: true);
        lockedState.gameObject.SetActive(value: false);
        GamePreferences.Instance.SaveDataToCloud();
    }

    /// <summary>
    /// Every 0.5 s of real time it rewrites the cost. The text is white when CoinCounter says the
    /// coins suffice and red otherwise, so the colour follows changes in the coin balance.
    /// </summary>
    private IEnumerator UpdateCost()
    {
        while (true)
        {
            costText.text = unlockCost.FormatToString();
            if (CoinCounter.instance.CanPurchaseWithCoins(unlockCost))
            {
                costText.color = Color.white;
            }
            else
            {
                costText.color = VariableReferences.redTextColor;
            }
            yield return new WaitForSecondsRealtime(0.5f);
        }
    }
}
