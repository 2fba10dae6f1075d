using System;

// One row of a level leaderboard, as the server sends it.
[Serializable]
public class LevelLeaderboardData : PlayerData
{
    #region Fields

    public int LeaderboardPosition;
    public int Score;
    public string RankName;
    public string RankIconKey;
    public string IsVip;
    public string VehicleName;

    #endregion

    #region Methods

    public override string ToString()
    {
        return "LevelLeaderboardData: \n\tLeaderboardPosition - " + LeaderboardPosition + "\n\tNickname - " + Nickname +
               "\n\tScore - " + Score + "\n\tVehicleName - " + VehicleName + "\n\tShortCode - " + ShortCode;
    }

    #endregion
}
