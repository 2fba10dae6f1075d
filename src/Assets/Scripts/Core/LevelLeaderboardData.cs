/*
 * Holds one level-leaderboard row on top of the inherited player fields, adding the score, the
 * rank and the vehicle. Its two sprite properties look up their art through DataController on each
 * read, so a missing key gives the "Default" sprite or else a blank one.
 */
using System;
using UnityEngine;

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

    #region Properties

    public Sprite _CountryFlag
    {
        get { return DataController.Instance.LoadCountryFlag(CountryFlagKey); }
    }

    public Sprite _RankIcon
    {
        get { return DataController.Instance.LoadRankIcon(RankIconKey); }
    }

    #endregion

    #region Methods

    public override string ToString()
    {
        return "LevelLeaderboardData: \n\tLeaderboardPosition - " + LeaderboardPosition + "\n\tNickname - " + Nickname +
               "\n\tScore - " + Score + "\n\tVehicleName - " + VehicleName + "\n\tShortCode - " + ShortCode;
    }

    #endregion
}
