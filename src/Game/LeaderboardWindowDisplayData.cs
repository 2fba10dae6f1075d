// The leaderboard window's data: its rows come through its LeaderboardsContainerDisplay instead.
public partial class LeaderboardWindowDisplay
{
    public struct LeaderboardWindowDisplayData
    {
    }
}
