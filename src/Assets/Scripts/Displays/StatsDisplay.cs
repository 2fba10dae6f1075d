/*
 * Shows the signed-in player's own leaderboard standing, either their overall rank or their result
 * on one level, and handles opening and refreshing that view. The open handlers store what is
 * being viewed, ask the shared PlayerLeaderboardData for fresh server data and open the window at
 * once. The server reply later calls back into DisplayData, which fills the text and image fields.
 * SortByVIP and DisplayedLeaderboardLevelKeyName_ are static state that other code also reads.
 * Close resets the child LeaderboardWindowDisplay's ranking bounds and entries so the next load
 * starts from nothing.
 */
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class StatsDisplay : Display<StatsDisplay.StatsDisplayData>
{
    /// <summary>
    /// Static, so every StatsDisplay instance reads and refreshes the same player data; a request
    /// started from one instance replaces what the others show on their next DisplayData call.
    /// </summary>
    public static readonly PlayerLeaderboardData PlayerLeaderboardData_ = new PlayerLeaderboardData();

    /// <summary>
    /// Tells DisplayData which layout to fill and, for level views, which level key to use.
    /// </summary>
    public struct StatsDisplayData
    {
        /// <summary>
        /// Chaining to this() zero-initialises the struct so its auto-properties can be assigned
        /// here; LevelKeyName_ stays null, so this form suits the Rank layout, which never reads
        /// the key.
        /// </summary>
        public StatsDisplayData(LeaderboardsContainerDisplay.LeaderboardDisplayType leaderboardDisplayType_)
            : this()
        {
            LeaderboardDisplayType_ = leaderboardDisplayType_;
        }

        /// <summary>
        /// Level form: the key supplies the title, the background and the per-level driving
        /// experience.
        /// </summary>
        public StatsDisplayData(LeaderboardsContainerDisplay.LeaderboardDisplayType leaderboardDisplayType_, string levelKeyName_)
            : this()
        {
            LeaderboardDisplayType_ = leaderboardDisplayType_;
            LevelKeyName_ = levelKeyName_;
        }

        public LeaderboardsContainerDisplay.LeaderboardDisplayType LeaderboardDisplayType_ { get; private set; }
        public string LevelKeyName_ { get; private set; }
    }

    /// <summary>
    /// Chooses which kind of leaderboard OnFilterChange reopens; it is set per instance in the
    /// Inspector and defaults to Rank.
    /// </summary>
    [SerializeField]
    private LeaderboardsContainerDisplay.LeaderboardDisplayType _leaderboardDisplayType = LeaderboardsContainerDisplay.LeaderboardDisplayType.Rank;

    [SerializeField]
    private TextMeshProUGUI _rankTitleTextField;
    [SerializeField]
    private UnityEngine.UI.Image _rankIconImageField;
    [SerializeField]
    private TextMeshProUGUI _highscoreTextField;
    [SerializeField]
    private TextMeshProUGUI _drivingExperienceTextField;
    [SerializeField]
    private UnityEngine.UI.Image _countryIconImageField;
	/// <summary>
	/// Filter toggles; ResetButtons forces Global on and Local off each time a leaderboard is
	/// opened, and this class never changes FriendsToggle.
	/// </summary>
	[SerializeField] private UnityEngine.UI.Toggle GlobalToggle;
	[SerializeField] private UnityEngine.UI.Toggle LocalToggle;
	[SerializeField] private UnityEngine.UI.Toggle FriendsToggle;

    [Header("Leaderboard Specific")]
    [SerializeField]
    private TextMeshProUGUI _titleTextField;
    [SerializeField]
    private UnityEngine.UI.Image _backgroundImageField;
    [SerializeField]
    private TextMeshProUGUI _vehicleFilterText;
    [SerializeField]
    private UnityEngine.UI.Image _duplicateRankImage;
	/// <summary>
	/// Shown only for a level that is both unlocked and already played.
	/// </summary>
	[SerializeField]
	private GameObject levelDetailsObject;
	[SerializeField]
	private GameObject myStandingButton;

	/// <summary>
	/// Static VIP-only switch that LeaderboardRouter's rank path reads to skip non-VIP entries;
	/// opening a level leaderboard clears it.
	/// </summary>
	[HideInInspector]
	public static bool SortByVIP;
	/// <summary>
	/// Must run from a UI click, because it relabels EventSystem's currently selected object. It
	/// flips SortByVIP and writes the mode the next click will select, so the label reads "All
	/// Players" while VIP-only is on. It then reopens the rank leaderboard so the data reloads
	/// under the new setting.
	/// </summary>
	public void ToggleVIPSort(){
		if (SortByVIP) {
			SortByVIP = false;
			UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.GetComponentInChildren<TextMeshProUGUI>().text = "VIP Only";
		}else{
			SortByVIP = true;
			UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.GetComponentInChildren<TextMeshProUGUI>().text = "All Players";

		}
		OnOpenRankLeaderboardClick ();
	}

    /// <summary>
    /// Read-only accessors for other scripts; _ScoreTextField returns the driving-experience field.
    /// </summary>
    public LeaderboardsContainerDisplay.LeaderboardDisplayType _LeaderboardDisplayType { get { return _leaderboardDisplayType; } }
    public TextMeshProUGUI _RankTitleTextField { get { return _rankTitleTextField; } }
    public UnityEngine.UI.Image _RankIconImageField { get { return _rankIconImageField; } }
    public TextMeshProUGUI _HighscoreTextField { get { return _highscoreTextField; } }
    public TextMeshProUGUI _ScoreTextField { get { return _drivingExperienceTextField; } }
    public UnityEngine.UI.Image _CountryIconImageField { get { return _countryIconImageField; } }
    public TextMeshProUGUI _TitleTextField { get { return _titleTextField; } }
    public UnityEngine.UI.Image _BackgroundImageField { get { return _backgroundImageField; } }
    public TextMeshProUGUI _VehicleFilterText { get { return _vehicleFilterText; } }
    public UnityEngine.UI.Image __DuplicateRankImage { get { return _duplicateRankImage; } }

    /// <summary>
    /// Level key of the level leaderboard opened most recently, kept so OnFilterChange can reopen
    /// it and DisplayData can check whether that level was played.
    /// </summary>
    public static string DisplayedLeaderboardLevelKeyName_ { get; private set; }

    /// <summary>
    /// Does nothing unless the player is authenticated. IsValid_ decides between real data and
    /// placeholders. RequestData clears both data sets before each request, so when this runs from
    /// its callback, only the data set of the type last requested can be present.
    /// </summary>
    public override void DisplayData(StatsDisplayData displayData)
    {
        if (!GameSparksAuthenticationController.Authenticated)
            return;

        if (PlayerLeaderboardData_.IsValid_)
        {
            switch (displayData.LeaderboardDisplayType_)
            {
                // Level layout: the score comes from the level leaderboard entry, the driving
                // experience from the locally stored per-level distance, and the title and
                // background from the level key.
                case LeaderboardsContainerDisplay.LeaderboardDisplayType.Level:
                    _rankTitleTextField.text = PlayerLeaderboardData_.LevelLeaderboardData_.RankName;
                    _rankIconImageField.sprite = PlayerLeaderboardData_.LevelLeaderboardData_._RankIcon;
                    _highscoreTextField.text = PlayerLeaderboardData_.LevelLeaderboardData_.Score.ToCurrencyString() + LocalizationService.Instance.GetTextByKey("unit_meters");
                    _drivingExperienceTextField.text = GamePreferences.Instance.GetDrivingExperienceForLevel(displayData.LevelKeyName_).ToCurrencyString() + LocalizationService.Instance.GetTextByKey("unit_meters");
                    _countryIconImageField.sprite = PlayerLeaderboardData_.LevelLeaderboardData_._CountryFlag;
                    _titleTextField.text = displayData.LevelKeyName_;
                    _backgroundImageField.sprite = DataController.Instance.LoadLevelBackground(displayData.LevelKeyName_);
					// The details panel and the my-standing button appear only when the level was
					// unlocked at opening and GamePreferences records it as played; otherwise both
					// are hidden, so neither stays visible from a previous level.
					if(isLevelUnlocked && GamePreferences.Instance.GetIsLevelPlayed(StatsDisplay.DisplayedLeaderboardLevelKeyName_)){
                        levelDetailsObject.SetActive(true);
                        myStandingButton.SetActive(true);
                    }else{
                        levelDetailsObject.SetActive(false);
                        myStandingButton.SetActive(false);
                    }
					break;
                // Rank layout uses the locally stored total distance as driving experience and
                // copies the rank icon into the duplicate image.
                case LeaderboardsContainerDisplay.LeaderboardDisplayType.Rank:
                    _rankTitleTextField.text = PlayerLeaderboardData_.RankLeaderboardData_.RankName;
                    _rankIconImageField.sprite = PlayerLeaderboardData_.RankLeaderboardData_._RankIcon;
                    _highscoreTextField.text = PlayerLeaderboardData_.RankLeaderboardData_.Score.ToCurrencyString() + LocalizationService.Instance.GetTextByKey("unit_meters");
                    _drivingExperienceTextField.text = GamePreferences.Instance.GetTotalDistance().ToCurrencyString() + LocalizationService.Instance.GetTextByKey("unit_meters");
                    _duplicateRankImage.sprite = PlayerLeaderboardData_.RankLeaderboardData_._RankIcon;
                    _countryIconImageField.sprite = PlayerLeaderboardData_.RankLeaderboardData_._CountryFlag;
                    break;
            }
        }
        else
        {
            // No valid entry: show the "No Games" placeholder and default icons, then still fill
            // the score and distance fields for the requested layout.
            _rankTitleTextField.text = "No Games";
            _rankIconImageField.sprite = DataController.Instance.LoadRankIcon("Default");
            _countryIconImageField.sprite = DataController.Instance.LoadCountryFlag("Default");
            switch (displayData.LeaderboardDisplayType_)
            {
                case LeaderboardsContainerDisplay.LeaderboardDisplayType.Level:
                    _highscoreTextField.text = PlayerLeaderboardData_.LevelLeaderboardData_.Score.ToCurrencyString() + LocalizationService.Instance.GetTextByKey("unit_meters");
                    _drivingExperienceTextField.text = GamePreferences.Instance.GetDrivingExperienceForLevel(displayData.LevelKeyName_).ToCurrencyString() + LocalizationService.Instance.GetTextByKey("unit_meters");
                    _titleTextField.text = displayData.LevelKeyName_;
                    _backgroundImageField.sprite = DataController.Instance.LoadLevelBackground(displayData.LevelKeyName_);
                    break;
                case LeaderboardsContainerDisplay.LeaderboardDisplayType.Rank:
                    _highscoreTextField.text = PlayerLeaderboardData_.RankLeaderboardData_.Score.ToCurrencyString() + LocalizationService.Instance.GetTextByKey("unit_meters");
                    _drivingExperienceTextField.text = GamePreferences.Instance.GetTotalDistance().ToCurrencyString() + LocalizationService.Instance.GetTextByKey("unit_meters");
                    break;
            }
        }
    }

    /// <summary>
    /// Requires a LeaderboardWindowDisplay among the children. The bounds are reset to 999999 and 0
    /// so the first page loaded afterwards replaces both, because LeaderboardRouter only lowers
    /// MinRanking and raises MaxRanking. The entry map is cleared before the base close.
    /// </summary>
    public override void Close()
    {
        LeaderboardWindowDisplay leaderboardWindowDisplay = GetComponentInChildren<LeaderboardWindowDisplay>();
        leaderboardWindowDisplay.MinRanking = 999999;
        leaderboardWindowDisplay.MaxRanking = 0;
        leaderboardWindowDisplay.EntryItems.Clear();
        base.Close();
    }
    

    /// <summary>
    /// Requests rank data and opens the window straight away; the fields are filled only when the
    /// server reply invokes the callback, and until then they keep what they last showed.
    /// </summary>
    public void OnOpenRankLeaderboardClick()
    {
        if (!GameSparksAuthenticationController.Authenticated)
            return;

        PlayerLeaderboardData_.RequestData(LeaderboardsContainerDisplay.LeaderboardDisplayType.Rank, () =>
                {
                    DisplayData(new StatsDisplayData(LeaderboardsContainerDisplay.LeaderboardDisplayType.Rank));
                });
		
		Open();
		ResetButtons ();
    }

	public void ResetButtons(){
		GlobalToggle.isOn = true;
		LocalToggle.isOn = false;
	}

    /// <summary>
    /// Records the level key and unlock state for later refreshes and clears the VIP-only flag
    /// before requesting that level's data; as with the rank handler, the window opens before the
    /// reply arrives.
    /// </summary>
    public void OnOpenLevelLeaderboardClick(string levelKeyName, bool isUnlocked)
    {
        DisplayedLeaderboardLevelKeyName_ = levelKeyName;
        isLevelUnlocked = isUnlocked;
		SortByVIP = false;

        PlayerLeaderboardData_.RequestData(LeaderboardsContainerDisplay.LeaderboardDisplayType.Level, () =>
                {
                DisplayData(new StatsDisplayData(LeaderboardsContainerDisplay.LeaderboardDisplayType.Level, levelKeyName));
                }, levelKeyName);

		Open();
		ResetButtons ();
    }

    /// <summary>
    /// Unlock state of the level opened last; DisplayData's level layout reads it and
    /// OnFilterChange reuses it.
    /// </summary>
    bool isLevelUnlocked;

	/// <summary>
	/// Reopens the same leaderboard after a filter toggle changes, which re-requests the data; the
	/// kind comes from the serialized _leaderboardDisplayType, not from what was opened last.
	/// </summary>
	public void OnFilterChange()
	{
		switch (_leaderboardDisplayType)
		{
		case LeaderboardsContainerDisplay.LeaderboardDisplayType.Level:
			OnOpenLevelLeaderboardClick(DisplayedLeaderboardLevelKeyName_, isLevelUnlocked);
			break;
		case LeaderboardsContainerDisplay.LeaderboardDisplayType.Rank:
			OnOpenRankLeaderboardClick();
			break;
		}
	}

    /// <summary>
    /// Holds the latest server result for the player's rank standing or level standing.
    /// </summary>
    [System.Serializable]
    public class PlayerLeaderboardData
    {
        public RankLeaderboardData RankLeaderboardData_ { get; private set; }
        public LevelLeaderboardData LevelLeaderboardData_ { get; private set; }

        /// <summary>
        /// True when either data set is present and has a non-empty ShortCode.
        /// </summary>
        public bool IsValid_
        {
            get
            {
                return ((RankLeaderboardData_ != null && !string.IsNullOrEmpty(RankLeaderboardData_.ShortCode))
                || (LevelLeaderboardData_ != null && !string.IsNullOrEmpty(LevelLeaderboardData_.ShortCode)));
            }
        }

        /// <summary>
        /// Clears both data sets, then sends only the request for the given type; the reply stores
        /// its result and invokes callback when it is non-null. levelKeyName is sent only for Level
        /// requests. Because the old data is cleared at once, IsValid_ reads false until the reply
        /// arrives.
        /// </summary>
        public void RequestData(LeaderboardsContainerDisplay.LeaderboardDisplayType leaderboardDisplayType, UnityAction callback, string levelKeyName = "")
        {
            RankLeaderboardData_ = null;
            LevelLeaderboardData_ = null;

            switch (leaderboardDisplayType)
            {
                case LeaderboardsContainerDisplay.LeaderboardDisplayType.Level:
                    GetPlayerLevelLeaderboardRequest getPlayerLevelLeaderboardRequest = new GetPlayerLevelLeaderboardRequest();
                    getPlayerLevelLeaderboardRequest.Send(new GetPlayerLevelLeaderboardRequestData(levelKeyName), response =>
                    {
                        LevelLeaderboardData_ = response._ResponseData.LevelLeaderboardData;

                        if (callback != null)
						{
                            callback.Invoke();
						}

                    });
                    break;
                case LeaderboardsContainerDisplay.LeaderboardDisplayType.Rank:

                    GetPlayerRankLeaderboardRequest getPlayerRankLeaderboardRequest = new GetPlayerRankLeaderboardRequest();
                    getPlayerRankLeaderboardRequest.Send(new GetPlayerRankLeaderboardRequestData(), response =>
                    {
                        RankLeaderboardData_ = response._ResponseData.RankLeaderboardData;

                        if (callback != null)
						{
                            callback.Invoke();
						}

                    });
                    break;
            }

        }

    }
}
