/*
 * Runs one scrollable leaderboard window that loads entries in pages starting at a moving rank
 * offset. Open resets Offset, asks the container display for the first page (filtered by vehicle
 * when a filter controller is set) and hooks Scroller to the scroll rect. Scroller,
 * GetAdditionalEntries and RefreshToPlayersPosition then move Offset and request further pages,
 * while ClearOffscreenEntries prunes EntryItems to keep the row count bounded. MinRanking and
 * MaxRanking hold the loaded rank range and EntriesLoading blocks overlapping loads. Close and
 * Toggle reset the range and the entry map, and the static CurrentActiveLeaderboard is shared by
 * every window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class LeaderboardWindowDisplay : Display<LeaderboardWindowDisplay.LeaderboardWindowDisplayData>
{
    /// <summary>
    /// Shared by all instances; Open and Toggle set it, and Toggle compares against it so that it
    /// can skip showing a window whose type is already active.
    /// </summary>
    public static LeaderboardType CurrentActiveLeaderboard;

    [SerializeField]
    private LeaderboardType _leaderboardType;
    [Tooltip("Leave null if isn't filtered")]
    [SerializeField]
    private FilterControllerString _vehicleFilterController;
    [SerializeField]
    private LeaderboardsContainerDisplay _leaderboardsContainerDisplay;

    [Header("Rank Limits")]
    public int Offset;
    [HideInInspector]
    public int MaxRanking;

    [SerializeField] private ScrollRect _scrollRect;
    /// <summary>
    /// Overlap guard checked by Scroller and RefreshDelay before they request entries.
    /// </summary>
    [HideInInspector] public bool EntriesLoading;
    /// <summary>
    /// Lowest loaded rank; 999999 is also the value Close and Toggle reset it to, and upward paging
    /// only runs while it is above 1.
    /// </summary>
    [HideInInspector] public int MinRanking = 999999;
    private PlayerLocationCallBack _callBack;
    [HideInInspector] public bool HasToCenter;

    [Header("Dynamic Leaderboard Settings")]
    public int OffsetAmount = 100;
    public int DecrementAmountWhenUp = 101;
    public int BoardOffsetWhenPlayerLoaded = 50;
    public int DeleteThreshold = 100;
    public int MaximumEntries = 1000;

    /// <summary>
    /// Entry objects keyed by leaderboard rank; ClearOffscreenEntries compares these keys with
    /// MinRanking and MaxRanking.
    /// </summary>
    public Dictionary<int, GameObject> EntryItems = new Dictionary<int, GameObject>();

    public enum LeaderboardType
    {
        Global,
        Local,
        Friends
    }
    public delegate void PlayerLocationCallBack();

    #region Properties
    public LeaderboardType _LeaderboardType
    {
        get { return _leaderboardType; }
    }
    public FilterControllerString _VehicleFilterController
    {
        get { return _vehicleFilterController; }
    }
    #endregion

    /// <summary>
    /// Keeps the dependent settings in step with OffsetAmount whenever the inspector changes:
    /// OffsetAmount 100 gives 101, 50 and 100, and 101 gives 102, 50 and 101 because of integer
    /// division.
    /// </summary>
    private void OnValidate()
    {
        DecrementAmountWhenUp = OffsetAmount + 1;
        BoardOffsetWhenPlayerLoaded = OffsetAmount / 2;
        DeleteThreshold = OffsetAmount;
    }

    public override void Open()
    {
        Offset = 0;
        base.Open();

        _leaderboardsContainerDisplay.Open();

        // With a vehicle filter the request also carries the filter's current value; both branches
        // start at rank Offset with isUpward false.
        if (_vehicleFilterController != null)
        {
            _leaderboardsContainerDisplay.RequestData(-1, LeaderboardsContainerDisplay.ScrollDirection.Down, _leaderboardType, StatsDisplay.DisplayedLeaderboardLevelKeyName_, _vehicleFilterController.Filter_.FilteringValue, Offset, this, false, StatsDisplay.SortByVIP);
        }
        else
        {
            _leaderboardsContainerDisplay.RequestData(-1, LeaderboardsContainerDisplay.ScrollDirection.Down, _leaderboardType, StatsDisplay.DisplayedLeaderboardLevelKeyName_, Offset, this, false, StatsDisplay.SortByVIP);
        }

        // Removing before adding leaves exactly one Scroller listener even when the window is
        // opened more than once.
        _scrollRect.onValueChanged.RemoveListener(Scroller);
        _scrollRect.onValueChanged.AddListener(Scroller);
        CurrentActiveLeaderboard = _leaderboardType;
    }

    public void GetAdditionalEntries(bool isUpward, PlayerLocationCallBack callBack = null)
    {
        // Upward paging subtracts DecrementAmountWhenUp and centring subtracts
        // BoardOffsetWhenPlayerLoaded, so Offset can go negative: MinRanking 50 gives 50 - 101 =
        // -51, which is sent as 0.
        if (Offset < 0)
        {
            Offset = 0;
        }

        if (_vehicleFilterController != null)
        {
            _leaderboardsContainerDisplay.RequestData(-1, LeaderboardsContainerDisplay.ScrollDirection.Down, _leaderboardType, StatsDisplay.DisplayedLeaderboardLevelKeyName_, _vehicleFilterController.Filter_.FilteringValue, Offset, this, isUpward, StatsDisplay.SortByVIP);
        }
        else
        {
            _leaderboardsContainerDisplay.RequestData(-1, LeaderboardsContainerDisplay.ScrollDirection.Down, _leaderboardType, StatsDisplay.DisplayedLeaderboardLevelKeyName_, Offset, this, isUpward, StatsDisplay.SortByVIP);
        }

        // Stored after the request is sent, replacing any earlier callback.
        _callBack = callBack;
    }

    /// <summary>
    /// Fetches the player's own entry from a single leaderboard and appends it as one row;
    /// RefreshDelay calls this when the player's position is beyond MaximumEntries.
    /// </summary>
    public void GetAndAddPlayerEntry()
    {
        var keySwitch = new List<string>();

        // Level boards query the displayed level key plus "Leaderboard"; every other board type
        // queries the fixed rank board key.
        if (_leaderboardsContainerDisplay._LeaderboardDisplayType == LeaderboardsContainerDisplay.LeaderboardDisplayType.Level)
        {
            keySwitch.Add(StatsDisplay.DisplayedLeaderboardLevelKeyName_ + "Leaderboard");
        }
        else
        {
            keySwitch.Add("RankLeaderboard");
        }

        new GameSparks.Api.Requests.GetLeaderboardEntriesRequest().SetLeaderboards(keySwitch).Send((response) =>
        {
            // On errors the error JSON is logged and no row is added.
            if (response.HasErrors)
            {
                Debug.LogError(response.Errors.JSON);
                return;
            }

            Debug.LogError(response.BaseData.GetGSData(keySwitch[0]).JSON);

            if (_leaderboardsContainerDisplay._LeaderboardDisplayType == LeaderboardsContainerDisplay.LeaderboardDisplayType.Level)
            {
                // The container takes parallel arrays with one slot per new row; here each has
                // length one.
                bool[] newHasToCenterResults = { false };
                RectTransform[] newRectTransform = { null };
                int[] newPosition = { 0 };
                Component[] newEntries = new Component[1];

                var display = Instantiate(MonoSingleton<LeaderboardRouter>.Instance.LevelLeaderboardDisplayPrefab);
                // SelfShortCode gets the same userId as ShortCode, so DisplayData highlights the
                // row and sets IsPlayer, which then fills the row's centring flag.
                display.SelfShortCode = response.BaseData.GetGSData(keySwitch[0]).GetString("userId");
                var levelData = new LevelLeaderboardData();
                levelData.VehicleName = response.BaseData.GetGSData(keySwitch[0]).GetString("VehicleName");
                levelData.CountryFlagKey = response.BaseData.GetGSData(keySwitch[0]).GetString("country");
                levelData.IsVip = response.BaseData.GetGSData(keySwitch[0]).GetString("IsVip");
                levelData.LeaderboardPosition = response.BaseData.GetGSData(keySwitch[0]).GetInt("rank").Value;
                levelData.Nickname = response.BaseData.GetGSData(keySwitch[0]).GetString("userName");
                levelData.RankIconKey = response.BaseData.GetGSData(keySwitch[0]).GetString("RankIconKey");
                levelData.RankName = response.BaseData.GetGSData(keySwitch[0]).GetString("RankName");
                levelData.Score = response.BaseData.GetGSData(keySwitch[0]).GetInt("Score").Value;
                levelData.ShortCode = response.BaseData.GetGSData(keySwitch[0]).GetString("userId");
                display.DisplayData(new LevelLeaderboardDisplay.LevelLeaderboardDisplayData(levelData));

                newRectTransform[0] = display.GetComponent<RectTransform>();
                newHasToCenterResults[0] = display.IsPlayer;
                newEntries[0] = display;
                newPosition[0] = levelData.LeaderboardPosition;

                _leaderboardsContainerDisplay.DisplayData(new LeaderboardsContainerDisplay.LeaderboardsContainerDisplayData(newEntries, LeaderboardsContainerDisplay.ScrollDirection.Down, newHasToCenterResults, newRectTransform, false, newPosition));
            }
            else
            {
                bool[] newHasToCenterResults = { false };
                RectTransform[] newRectTransform = { null };
                int[] newPosition = { 0 };
                Component[] newEntries = new Component[1];

                var display = Instantiate(MonoSingleton<LeaderboardRouter>.Instance.RankLeaderboardDisplayPrefab);
                // Built the same way as the level row, without the vehicle name; the literal key
                // is the same as keySwitch[0] in this branch.
                display.SelfShortCode = response.BaseData.GetGSData("RankLeaderboard").GetString("userId");
                var rankData = new RankLeaderboardData();
                rankData.CountryFlagKey = response.BaseData.GetGSData("RankLeaderboard").GetString("country");
                rankData.IsVip = (response.BaseData.GetGSData("RankLeaderboard").GetString("IsVip"));
                rankData.LeaderboardPosition = response.BaseData.GetGSData("RankLeaderboard").GetInt("rank").Value;
                rankData.Nickname = response.BaseData.GetGSData("RankLeaderboard").GetString("userName");
                rankData.RankIconKey = response.BaseData.GetGSData("RankLeaderboard").GetString("RankIconKey");
                rankData.RankName = response.BaseData.GetGSData("RankLeaderboard").GetString("RankName");
                rankData.Score = response.BaseData.GetGSData("RankLeaderboard").GetInt("Score").Value;
                rankData.ShortCode = response.BaseData.GetGSData("RankLeaderboard").GetString("userId");
                display.DisplayData(new RankLeaderboardDisplay.RankLeaderboardDisplayData(rankData));

                newRectTransform[0] = display.GetComponent<RectTransform>();
                newHasToCenterResults[0] = display.IsPlayer;
                newEntries[0] = display;
                newPosition[0] = rankData.LeaderboardPosition;

                _leaderboardsContainerDisplay.DisplayData(new LeaderboardsContainerDisplay.LeaderboardsContainerDisplayData(newEntries, LeaderboardsContainerDisplay.ScrollDirection.Down, newHasToCenterResults, newRectTransform, false, newPosition));
            }
        });
    }

    /// <summary>
    /// Empties the rank map only; unlike ClearOffscreenEntries it does not destroy the entry
    /// objects.
    /// </summary>
    public void ClearEntryList()
    {
        EntryItems.Clear();
    }

    //isGoingDown is used cause when up, it just needs to delete direct next 100 entries
    //Clear out excess entries
    public void ClearOffscreenEntries(bool isGoingDown = true)
    {
        if (isGoingDown)
        {
            // Keys are copied first because removing from a Dictionary while enumerating it
            // throws.
            var list = new List<int>(EntryItems.Keys);
            var newMinRanking = 0;

            foreach (var item in list)
            {
                // Going down drops each rank below MinRanking + DeleteThreshold and moves
                // MinRanking past the largest one dropped: with MinRanking 1, threshold 100 and
                // ranks 1-200 loaded, ranks 1-100 go and MinRanking becomes 101; if nothing is
                // dropped MinRanking becomes 1.
                if (item < (MinRanking + DeleteThreshold))
                {
                    if (item > newMinRanking)
                    {
                        newMinRanking = item;
                    }
                    Destroy(EntryItems[item]);
                    EntryItems.Remove(item);
                }
            }

            MinRanking = newMinRanking + 1;
        }
        else
        {
            var list = new List<int>(EntryItems.Keys);
            var newMaxRanking = MaxRanking;

            foreach (var item in list)
            {
                // Going up drops each rank above MaxRanking - DeleteThreshold and sets MaxRanking
                // just below the smallest one dropped: MaxRanking 300 with ranks 101-300 drops
                // 201-300 and leaves 200; if nothing is dropped MaxRanking falls by one.
                if (item > (MaxRanking - DeleteThreshold))
                {
                    if (item < newMaxRanking)
                    {
                        newMaxRanking = item;
                    }
                    Destroy(EntryItems[item]);
                    EntryItems.Remove(item);
                }
            }

            MaxRanking = newMaxRanking - 1;
        }
    }

    /// <summary>
    /// Picks an Offset that brings the player's rank into view: position 420 with
    /// BoardOffsetWhenPlayerLoaded 50 starts at 370, while a position beyond MaximumEntries (1000
    /// by default) starts at 1000 - 101 = 899.
    /// </summary>
    public void RefreshToPlayersPosition()
    {
        if (GamePreferences.Instance.LeaderboardPosition <= MaximumEntries)
        {
            HasToCenter = true;
            Offset = GamePreferences.Instance.LeaderboardPosition - BoardOffsetWhenPlayerLoaded;
            StartCoroutine(RefreshDelay());
        }
        else
        {
            HasToCenter = true;
            Offset = MaximumEntries - DecrementAmountWhenUp;
            StartCoroutine(RefreshDelay());
        }
    }

    /// <summary>
    /// Returns at once if a load is running; otherwise hides the container for 1.5 seconds,
    /// requests the page at Offset with RefreshToPlayersPosition as callback, and adds the player's
    /// own row when it lies beyond MaximumEntries.
    /// </summary>
    IEnumerator RefreshDelay()
    {
        if (EntriesLoading)
            yield break;

        EntriesLoading = true;
        _leaderboardsContainerDisplay.Toggle(false);
        yield return new WaitForSeconds(1.5f);
        _leaderboardsContainerDisplay.Toggle(true);

        GetAdditionalEntries(false, RefreshToPlayersPosition);

        if (GamePreferences.Instance.LeaderboardPosition > MaximumEntries)
        {
            GetAndAddPlayerEntry();
        }

        // EntriesLoading is cleared here, once the requests have been sent.
        EntriesLoading = false;
    }

    /// <summary>
    /// Receives the scroll rect's normalized position, where y 0 is the bottom and 1 the top;
    /// loading starts only while the primary mouse button is held and no load is running.
    /// </summary>
    public void Scroller(Vector2 pos)
    {
        if (pos.y <= 0 && Input.GetMouseButton(0) && !EntriesLoading)
        {
            // Downward paging stops once MaxRanking exceeds MaximumEntries; otherwise the next
            // page starts at MaxRanking.
            if(MaxRanking <= MaximumEntries)
            {
                Debug.LogError("Down");
                EntriesLoading = true;
                Offset = MaxRanking;

                GetAdditionalEntries(false, null);

                // Pruning waits until twice DeleteThreshold rows exist (200 by default) and runs
                // after the request has been sent.
                if (EntryItems.Count >= DeleteThreshold * 2)
                {
                    ClearOffscreenEntries();
                }

            }
        }
        else if(pos.y >= 1 && Input.GetMouseButton(0) && !EntriesLoading && MinRanking > 1)
        {
            // Upward paging needs MinRanking above 1; with MinRanking 201 and the default 101, the
            // page starts at rank 100.
            Debug.LogError("Up");
            EntriesLoading = true;
            Offset = MinRanking - DecrementAmountWhenUp;

            GetAdditionalEntries(true, null);

            if (EntryItems.Count >= DeleteThreshold * 2)
            {
                ClearOffscreenEntries(false);
            }

        }
    }

    /// <summary>
    /// Does nothing with its data; rows are requested by Open and the paging methods.
    /// </summary>
    public override void DisplayData(LeaderboardWindowDisplayData displayData)
    {

    }

    /// <summary>
    /// Resets the loaded range and rank map so that the next Open starts from an empty state.
    /// </summary>
    public override void Close()
    {
        MinRanking = 999999;
        MaxRanking = 0;
        EntryItems.Clear();
        base.Close();
    }

    public override void Toggle(bool state)
    {
        // The range and map are reset even when the early return below skips base.Toggle.
        MinRanking = 999999;
        MaxRanking = 0;
        EntryItems.Clear();

        // Turning on a window whose type is already current returns without toggling; any other
        // call records this type as current and toggles.
        if (state && CurrentActiveLeaderboard == _leaderboardType)
        {
            Debug.LogError("Is the same type");
            return;
        }

        CurrentActiveLeaderboard = _leaderboardType;
        base.Toggle(state);
    }
}
