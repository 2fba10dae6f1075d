/*
 * Loads one page of a leaderboard from the GameSparks backend, builds a row object for each entry
 * and hands the rows to a LeaderboardsContainerDisplay. Each load is two chained calls. First, a
 * GetPlayersRanks log event returns ScriptData that maps user IDs to rank names and icon keys.
 * Second, a LeaderboardDataRequest fetches the entries themselves, using the window's OffsetAmount
 * as page size and the same offset. A single _isLoadingData flag lets only one load run at a time.
 * Level leaderboards are shown unfiltered, while the rank leaderboard can drop non-VIP players and
 * players outside the local player's country.
 */
using UnityEngine;
using GameSparks.Api.Responses;
using GameSparks.Api.Requests;
using System.Text;
using UnityEngine.Events;

/// <summary>
/// Scene-wide singleton holding the row prefabs and row colours used by leaderboard displays.
/// </summary>
public class LeaderboardRouter : MonoSingleton<LeaderboardRouter> {

    [SerializeField]
    private LevelLeaderboardDisplay _levelLeaderboardDisplayPrefab;
    [SerializeField]
    private RankLeaderboardDisplay _rankLeaderboardDisplayPrefab;

    /// <summary>
    /// Not read in this class; exposed through the read-only properties below. Both colours default
    /// to white.
    /// </summary>
    [SerializeField]
    private Color _backgroundOddColorField = Color.white;
    [SerializeField]
    private Color _backgroundEvenColorField = Color.white;
    [SerializeField]
    private Sprite _backgroundHighlight;

    public LevelLeaderboardDisplay LevelLeaderboardDisplayPrefab { get { return _levelLeaderboardDisplayPrefab; } }
    public RankLeaderboardDisplay RankLeaderboardDisplayPrefab { get { return _rankLeaderboardDisplayPrefab; } }
    public Color _BackgroundOddColorField { get { return _backgroundOddColorField; } }
    public Color _BackgroundEvenColorField { get { return _backgroundEvenColorField; } }
    public Sprite _BackgroundHighlight { get { return _backgroundHighlight; } }
    /// <summary>
    /// User ID of the signed-in player, stored before each load and given to every row as
    /// SelfShortCode.
    /// </summary>
    private string _shortCode;
    /// <summary>
    /// Set when a load starts and cleared on every error branch and after the rows reach the
    /// container; calls that arrive while it is set are dropped, not queued.
    /// </summary>
    private bool _isLoadingData = false;

    /// <summary>
    /// Each row built here is added to the window's EntryItems keyed by rank. The rows are also
    /// passed to the container with parallel arrays of highlight flags, RectTransforms and ranks,
    /// along with scrollDirection and isUpwards.
    /// </summary>
    public void RequestData(int leaderboardPosition, LeaderboardsContainerDisplay leaderboardsContainerDisplay, LeaderboardsContainerDisplay.ScrollDirection scrollDirection, LeaderboardWindowDisplay.LeaderboardType leaderboardType, string levelKeyName, string vehicleName, int offset, bool isUpwards, bool vipSort)
    {
        if (_isLoadingData)
            return;

        _isLoadingData = true;

        // Data Display
        LeaderboardsContainerDisplay.LeaderboardDisplayType leaderboardDisplayType = leaderboardsContainerDisplay._LeaderboardDisplayType;
        switch (leaderboardDisplayType)
        {
            case LeaderboardsContainerDisplay.LeaderboardDisplayType.Level:


                _shortCode = GameSparksAuthenticationController.Instance.UserID;
                // The level board's name is the level key plus "Leaderboard", so key "Canyon"
                // gives "CanyonLeaderboard"; both requests use the same name.
                string leaderboardName = new StringBuilder().Append(levelKeyName).Append("Leaderboard").ToString();
                new LogEventRequest().SetEventKey("GetPlayersRanks")
                    .SetEventAttribute("EntryCount", leaderboardsContainerDisplay.LeaderboardWindowDisplay.OffsetAmount)
                    .SetEventAttribute("Offset", offset)
                    .SetEventAttribute("LeaderboardName", leaderboardName)
                    .Send(
                    (LogEventResponse resp) =>
                    {
                        // On a failed event call, log it, clear the loading flag so a later call
                        // can retry, and skip the entry request.
                        if (resp.HasErrors)
                        {
                            Debug.LogError(resp.Errors.JSON);
                            _isLoadingData = false;
                            return;
                        }
                        // Runs only after the event reply, because each entry's rank name is read
                        // from that reply's ScriptData.
                        new LeaderboardDataRequest().SetEntryCount(leaderboardsContainerDisplay.LeaderboardWindowDisplay.OffsetAmount)
                           .SetLeaderboardShortCode(leaderboardName)
                           .SetOffset(offset).Send((response) =>
                           {
                               if (response.HasErrors)
                               {
                                   Debug.LogError(response.Errors);
                                   _isLoadingData = false;
                                   return;
                               }

                               // This path has no filter, so the arrays get exactly one slot per
                               // returned entry.
                               int entryCount = 0;
                               foreach (LeaderboardDataResponse._LeaderboardData data in response.Data)
                               {
                                   entryCount++;
                               }

                               bool[] isPlayerHighlighted_ = new bool[entryCount];
                               RectTransform[] highlightImageTransforms_ = new RectTransform[entryCount];
                               int[] _rank = new int[entryCount];
                               Component[] _components = new Component[entryCount];
                               var count = 0;


                               // Widens the window's known bounds: MaxRanking only grows from the
                               // ranks in Last and MinRanking only shrinks from those in First, so
                               // loading pages in either direction keeps the whole range seen so
                               // far.
                               foreach (LeaderboardDataResponse._LeaderboardData data in response.Last)
                               {
                                   if (leaderboardsContainerDisplay.LeaderboardWindowDisplay.MaxRanking < (int)data.Rank.Value)
                                   {
                                       leaderboardsContainerDisplay.LeaderboardWindowDisplay.MaxRanking = (int)data.Rank.Value;
                                   }
                               }

                               foreach (LeaderboardDataResponse._LeaderboardData data in response.First)
                               {
                                   if (leaderboardsContainerDisplay.LeaderboardWindowDisplay.MinRanking > (int)data.Rank.Value)
                                   {
                                       leaderboardsContainerDisplay.LeaderboardWindowDisplay.MinRanking = (int)data.Rank.Value;
                                   }
                               }

                               foreach (LeaderboardDataResponse._LeaderboardData data in response.Data)
                               {


                                   Debug.LogError(data.UserId);
                                   // Both lookups go through the Ranks object of the event reply,
                                   // keyed by the entry's user ID.
                                   string _rankName = resp.ScriptData.GetGSData("Ranks").GetGSData(data.UserId).GetString("RankName");
                                   string _rankIconKey = resp.ScriptData.GetGSData("Ranks").GetGSData(data.UserId).GetString("RankIconKey");

                                   LevelLeaderboardDisplay leaderboard = Instantiate(_levelLeaderboardDisplayPrefab);
                                leaderboard.SelfShortCode = _shortCode;

                                   LevelLeaderboardData leaderboardData = new LevelLeaderboardData();
                                   leaderboardData.VehicleName = data.GetStringValue("VehicleName");
                                   leaderboardData.CountryFlagKey = data.Country;
                                   leaderboardData.IsVip = data.GetStringValue("IsVip");
                                   leaderboardData.LeaderboardPosition = (int)data.Rank.Value;
                                   leaderboardData.Nickname = data.UserName;
                                   leaderboardData.RankIconKey = _rankIconKey;
                                   leaderboardData.RankName = _rankName;
                                   leaderboardData.Score = (int)data.GetNumberValue("Score").Value;
                                   leaderboardData.ShortCode = data.UserId;
                                   leaderboard.DisplayData(new LevelLeaderboardDisplay.LevelLeaderboardDisplayData(leaderboardData));

                                    // The parallel arrays share the index count, so entry i's
                                    // component, highlight flag, transform and rank line up for
                                    // the container.
                                    highlightImageTransforms_[count] = leaderboard.GetComponent<RectTransform>();
                                    isPlayerHighlighted_[count] = leaderboard.IsPlayer;
                                    _components[count] = leaderboard;
                                    _rank[count] = (int)data.Rank.Value;
                                    count++;

                                   leaderboardsContainerDisplay.LeaderboardWindowDisplay.EntryItems.Add(leaderboardData.LeaderboardPosition, leaderboard.gameObject);
                               }

                               leaderboardsContainerDisplay.DisplayData(new LeaderboardsContainerDisplay.LeaderboardsContainerDisplayData(_components, scrollDirection, isPlayerHighlighted_, highlightImageTransforms_, isUpwards, _rank));

                                _isLoadingData = false;
                           });
                    });
                break;
            // The rank path uses the fixed RankLeaderboard name. Unlike the level path, it filters
            // entries by StatsDisplay.SortByVIP and by leaderboardType.
            case LeaderboardsContainerDisplay.LeaderboardDisplayType.Rank:


                _shortCode = GameSparksAuthenticationController.Instance.UserID;
                new LogEventRequest().SetEventKey("GetPlayersRanks")
                    .SetEventAttribute("EntryCount", leaderboardsContainerDisplay.LeaderboardWindowDisplay.OffsetAmount)
                    .SetEventAttribute("Offset", offset)
                    .SetEventAttribute("LeaderboardName", "RankLeaderboard")
                    .Send(
                    (LogEventResponse resp) =>
                    {
                        if (resp.HasErrors)
                        {
                            Debug.LogError(resp.Errors.JSON);
                            _isLoadingData = false;
                            return;
                        }
                        new LeaderboardDataRequest().SetEntryCount(leaderboardsContainerDisplay.LeaderboardWindowDisplay.OffsetAmount)
                           .SetLeaderboardShortCode("RankLeaderboard")
                           .SetOffset(offset).Send((response) =>
                           {
                               if (response.HasErrors)
                               {
                                   Debug.LogError(response.Errors.JSON);
                                   _isLoadingData = false;
                                   return;
                               }

                               // This first pass counts only the entries that pass the build
                               // loop's filters, so the arrays are sized exactly. An entry is
                               // skipped when VIP-only is on and its IsVip value is not the string
                               // "true", and for Local its country must also match the player's.
                               // For example, with VIP-only on, 10 entries holding 4 VIPs, 3 of
                               // them local, give 4 slots for Global and 3 for Local.
                               int entryCount = 0;
                               foreach (LeaderboardDataResponse._LeaderboardData data in response.Data)
                               {
                                   if (StatsDisplay.SortByVIP && data.GetStringValue("IsVip") != "true")
                                   {
                                       continue;
                                   }

                                   if (leaderboardType != LeaderboardWindowDisplay.LeaderboardType.Local)
                                   {
                                       entryCount++;
                                   }

                                   if (leaderboardType == LeaderboardWindowDisplay.LeaderboardType.Local)
                                   {
                                       if (data.Country == GamePreferences.Instance.PlayerCountry)
                                       {
                                           entryCount++;
                                       }
                                   }
                               }

                               bool[] isPlayerHighlighted_ = new bool[entryCount];
                               RectTransform[] highlightImageTransforms_ = new RectTransform[entryCount];
                               int[] _rank = new int[entryCount];
                               Component[] _components = new Component[entryCount];

                               int count = 0;

                               foreach (LeaderboardDataResponse._LeaderboardData data in response.Last)
                               {
                                   if (leaderboardsContainerDisplay.LeaderboardWindowDisplay.MaxRanking < (int)data.Rank.Value)
                                   {
                                       leaderboardsContainerDisplay.LeaderboardWindowDisplay.MaxRanking = (int)data.Rank.Value;
                                   }
                               }

                               foreach (LeaderboardDataResponse._LeaderboardData data in response.First)
                               {
                                   if (leaderboardsContainerDisplay.LeaderboardWindowDisplay.MinRanking > (int)data.Rank.Value)
                                   {
                                       leaderboardsContainerDisplay.LeaderboardWindowDisplay.MinRanking = (int)data.Rank.Value;
                                   }
                               }
                               // Must apply the same two filters in the same way as the counting
                               // loop; otherwise count would run past the arrays' end or leave
                               // empty slots.
                               foreach (LeaderboardDataResponse._LeaderboardData data in response.Data)
                               {
                                   if (StatsDisplay.SortByVIP && data.GetStringValue("IsVip") != "true")
                                   {
                                       continue;
                                   }

                                   if (leaderboardType == LeaderboardWindowDisplay.LeaderboardType.Local && data.Country != GamePreferences.Instance.PlayerCountry)
                                   {
                                       continue;
                                   }

                                   string _rankName = resp.ScriptData.GetGSData("Ranks").GetGSData(data.UserId).GetString("RankName");
                                   string _rankIconKey = resp.ScriptData.GetGSData("Ranks").GetGSData(data.UserId).GetString("RankIconKey");

                                   RankLeaderboardDisplay leaderboard = Instantiate(_rankLeaderboardDisplayPrefab);
                                leaderboard.SelfShortCode = _shortCode;

                                   RankLeaderboardData leaderboardData = new RankLeaderboardData();
                                   leaderboardData.CountryFlagKey = data.Country;
                                   leaderboardData.IsVip = data.GetStringValue("IsVip");
                                   // Under VIP-only, the displayed position is the row's order
                                   // among the kept entries of this response, starting at 1: VIPs
                                   // at server ranks 3, 7 and 12 show as 1, 2 and 3. Otherwise the
                                   // server rank is shown. The _rank array and the EntryItems key
                                   // keep the server rank in both cases.
                                   leaderboardData.LeaderboardPosition = StatsDisplay.SortByVIP ? count + 1 : (int)data.Rank.Value;
                                   leaderboardData.Nickname = data.UserName;
                                   leaderboardData.RankIconKey = _rankIconKey;
                                   leaderboardData.RankName = _rankName;
                                   leaderboardData.Score = (int)data.GetNumberValue("Score").Value;
                                   leaderboardData.ShortCode = data.UserId;
                                   leaderboard.DisplayData(new RankLeaderboardDisplay.RankLeaderboardDisplayData(leaderboardData));

                                highlightImageTransforms_[count] = leaderboard.GetComponent<RectTransform>();
                                isPlayerHighlighted_[count] = leaderboard.IsPlayer;
                                _components[count] = leaderboard;
                                _rank[count] =(int)data.Rank.Value;

                                   count++;

                                   leaderboardsContainerDisplay.LeaderboardWindowDisplay.EntryItems.Add((int)data.Rank.Value, leaderboard.gameObject);
                               }

                               leaderboardsContainerDisplay.DisplayData(new LeaderboardsContainerDisplay.LeaderboardsContainerDisplayData(_components, scrollDirection, isPlayerHighlighted_, highlightImageTransforms_, isUpwards, _rank));

                                _isLoadingData = false;
                            });
                    });
                break;
        }
    }

    /// <summary>
    /// Same load with an empty vehicle name.
    /// </summary>
    public void RequestData(int leaderboardPosition, LeaderboardsContainerDisplay leaderboardsContainerDisplay, LeaderboardsContainerDisplay.ScrollDirection scrollDirection, LeaderboardWindowDisplay.LeaderboardType leaderboardType, string levelKeyName, int offset, bool isUpwards, bool vipSort)
    {
        RequestData(leaderboardPosition, leaderboardsContainerDisplay, scrollDirection, leaderboardType, levelKeyName, string.Empty, offset, isUpwards, vipSort);
    }

    /// <summary>
    /// Same load for the level currently selected in GameStateManager; that key affects only Level
    /// displays.
    /// </summary>
    public void RequestData(int leaderboardPosition, LeaderboardsContainerDisplay leaderboardsContainerDisplay, LeaderboardsContainerDisplay.ScrollDirection scrollDirection, LeaderboardWindowDisplay.LeaderboardType leaderboardType, int offset, bool isUpwards, bool vipSort)
    {
        RequestData(leaderboardPosition, leaderboardsContainerDisplay, scrollDirection, leaderboardType, GameStateManager.Instance.SelectedLevel, offset, isUpwards, vipSort);
    }
}
