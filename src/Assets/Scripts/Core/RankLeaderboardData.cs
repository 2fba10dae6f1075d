using System;

// One row of the global rank leaderboard, as the server sends it.
[Serializable]
public class RankLeaderboardData : PlayerData
{
    #region Fields

    public int LeaderboardPosition;
    public int Score;
    public string RankName;
    public string RankIconKey;
    public string IsVip;

    #endregion

    #region Methods

    public override string ToString()
    {
        return "RankLeaderboardData: \n\tLeaderboardPosition - " + LeaderboardPosition + "\n\tNickname - " + Nickname +
               "\n\tScore - " + Score + "\n\tRankName - " + RankName + "\n\tShortCode - " + ShortCode;
    }

    #endregion
}
