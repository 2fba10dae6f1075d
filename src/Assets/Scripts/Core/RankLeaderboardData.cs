/*
 * Holds one global-rank leaderboard row on top of the inherited player fields. The flag and
 * rank-icon properties ask DataController on every read. DataController falls back to the
 * "Default" sprite, and then to a blank one, when the key has no entry.
 */
using System;
using UnityEngine;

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
        return "RankLeaderboardData: \n\tLeaderboardPosition - " + LeaderboardPosition + "\n\tNickname - " + Nickname +
               "\n\tScore - " + Score + "\n\tRankName - " + RankName + "\n\tShortCode - " + ShortCode;
    }

    #endregion
}
