/*
 * Fills the main menu's rank, total-distance and best-distance widgets. Start first writes the
 * locally stored distances and opens the gem shop if GameStateManager asked for it. Open then
 * requests rank leaderboard data. When that request calls back, animationDelay fades the
 * connection logo out, waits, and calls DisplayData. DisplayData reads
 * StatsDisplay.PlayerLeaderboardData_ and fades the logo back in. It also writes the leaderboard
 * position into GamePreferences and ends the first-launch state.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Use this class to display main menu data.
/// </summary>
public partial class MainMenuDisplay : DisplaySingleton<MainMenuDisplay, MainMenuDisplay.MainMenuDisplayData>
{
    #region Fields
    
    [SerializeField]
    private TextMeshProUGUI _rankTitleTextField;
    
    /// <summary>
    /// Holds the rank icon key from the latest valid leaderboard data. It is hidden in the
    /// inspector because DisplayData writes it at runtime.
    /// </summary>
    [HideInInspector]
    public string RankKey;

    [SerializeField]
    private TextMeshProUGUI _rankTextField;

    [SerializeField]
    private Image _rankIconImageField;

    [SerializeField]
    private TextMeshProUGUI _highscoreTextField;

    [SerializeField]
    private TextMeshProUGUI _drivingExperienceTextField;

    [SerializeField]
    private GameObject _gemShop;
    #endregion

    #region Properties
    
    /// <summary>
    /// Get rank's title(Leader, Challenger ...) text field. Assign while editing.
    /// </summary>
    public TextMeshProUGUI _RankTitleTextField {
        get {
            return _rankTitleTextField;
        }
    }

    /// <summary>
    /// Get rank's position text field. Assign while editing.
    /// </summary>
    public TextMeshProUGUI _RankTextField {
        get {
            return _rankTextField;
        }
    }

    /// <summary>
    /// Get the main menu rank icon image. Assign while editing.
    /// </summary>
    public Image _RankIconImageField {
        get {
            return _rankIconImageField;
        }
    }

    /// <summary>
    /// Get level highscore text field. Assign while editing.
    /// </summary>
    public TextMeshProUGUI _HighscoreTextField {
        get {
            return _highscoreTextField;
        }
    }

    /// <summary>
    /// Get driving experience text field(Total distance). Assign while editing.
    /// </summary>
    public TextMeshProUGUI _ScoreTextField {
        get {
            return _drivingExperienceTextField;
        }
    }

	#endregion

	#region Methods
	
    public override void DisplayData(MainMenuDisplayData displayData)
    {
        // When not authenticated, only the two rank fields change, and the logo is not faded back
        // in.
        if (GameSparksAuthenticationController.Authenticated)
        {
            var connectionVerification = GameSparksConnectionVerificationDisplay.Instance;

            // Valid leaderboard data fills every field. Without it, the rank fields show localized
            // offline text.
            if (StatsDisplay.PlayerLeaderboardData_.IsValid_)
            {
                // For example, a position of 42 is shown as "#42" with currency-style digit
                // grouping.
                _rankTextField.text = '#' +StatsDisplay.PlayerLeaderboardData_.RankLeaderboardData_.LeaderboardPosition.ToCurrencyString() ;
                GamePreferences.Instance.LeaderboardPosition = StatsDisplay.PlayerLeaderboardData_.RankLeaderboardData_.LeaderboardPosition ;
                _rankTitleTextField.text = StatsDisplay.PlayerLeaderboardData_.RankLeaderboardData_.RankName;
                // When no icon is supplied, the sprite set earlier is kept.
                if (StatsDisplay.PlayerLeaderboardData_.RankLeaderboardData_._RankIcon != null)
                {
                    _rankIconImageField.sprite = StatsDisplay.PlayerLeaderboardData_.RankLeaderboardData_._RankIcon;
                }

                RankKey = StatsDisplay.PlayerLeaderboardData_.RankLeaderboardData_.RankIconKey;

                _drivingExperienceTextField.text = GamePreferences.Instance.GetTotalDistance().FormatToString() + LocalizationService.Instance.GetTextByKey("unit_meters");
                _highscoreTextField.text = GamePreferences.Instance.GetEveryLevelBest().FormatToString() + LocalizationService.Instance.GetTextByKey("unit_meters");
                // This runs only after valid data has arrived. IsFirstLaunch therefore stays true
                // until the first successful leaderboard load.
                GamePreferences.Instance.SetFirstLaunchOver();
            }
            else
            {
                _rankTextField.text = LocalizationService.Instance.GetTextByKey("offline_rank_position");

                _rankTitleTextField.text = LocalizationService.Instance.GetTextByKey("offline_state");

                // After the first launch, the offline branch leaves the distance texts as Start
                // filled them from GamePreferences.
                if (GamePreferences.Instance.IsFirstLaunch())
                {
                    _drivingExperienceTextField.text = "0" + LocalizationService.Instance.GetTextByKey("unit_meters");
                    _highscoreTextField.text = "0" + LocalizationService.Instance.GetTextByKey("unit_meters");
                }
                print("not valid");
            }

            connectionVerification.LogoFadeIn();

        }
        else
        {
            _rankTextField.text = "...";
            _rankTitleTextField.text = "Offline";
        }
    }

    private IEnumerator animationDelay()
    {
        var gameSparksConnectionVerificationInstance = GameSparksConnectionVerificationDisplay.Instance;
        gameSparksConnectionVerificationInstance.LogoFadeOut();

        // The wait gives LogoFadeOut time to play before DisplayData triggers LogoFadeIn.
        yield return new WaitForSeconds(0.34f);

        DisplayData(new MainMenuDisplayData());
    }

    private void Start()
    {
        _drivingExperienceTextField.text = GamePreferences.Instance.GetTotalDistance().FormatToString() + LocalizationService.Instance.GetTextByKey("unit_meters");
        _highscoreTextField.text = GamePreferences.Instance.GetEveryLevelBest().FormatToString() + LocalizationService.Instance.GetTextByKey("unit_meters");
        // The flag is cleared before the shop opens, so each request shows the gem shop once.
        if (GameStateManager.Instance.shouldShowGemShop)
        {
            GameStateManager.Instance.shouldShowGemShop = false;
            _gemShop.SetActive(true);
        }
    }

    public override void Open()
    {
        base.Open();
        // The delegate runs when the rank request completes, and only then is the display
        // refreshed.
        StatsDisplay.PlayerLeaderboardData_.RequestData(
            LeaderboardsContainerDisplay.LeaderboardDisplayType.Rank,
            delegate ()
            {
                StartCoroutine(animationDelay());
            },
            string.Empty
        );
    }

    #endregion
}
