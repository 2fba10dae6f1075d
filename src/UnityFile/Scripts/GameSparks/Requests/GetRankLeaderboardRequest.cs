/*
 * Defines the GetRankLeaderboard event request. The payload carries paging, leaderboard type,
 * score thresholds and a VIP sort switch, and the response holds an array of RankLeaderboardData.
 * Both constructors pass EVENT_KEY to the Request base.
 */
using System;
using GameSparks.Api.Responses;
using GameSparks.Core;

public class GetRankLeaderboardRequest : Request<
    GetRankLeaderboardRequest,
    GetRankLeaderboardRequestData,
    GetRankLeaderboardResponseData>
{
    public const string EVENT_KEY = "GetRankLeaderboard";

    public GetRankLeaderboardRequest() : base(GetRankLeaderboardRequest.EVENT_KEY)
    {

    }


    public GetRankLeaderboardRequest(GSInstance gsInstance) : base(gsInstance, GetRankLeaderboardRequest.EVENT_KEY)
    {

    }


}

[Serializable]
public class GetRankLeaderboardRequestData
{
    public int PositionIndex;
    public int ScrollDirection;
    public int ResponseDataQuantity;
    public string LeaderboardType;

    public int LowerThreshold;
    public int UpperThreshold;

    public bool VipSort;

    public GetRankLeaderboardRequestData() { }

    /// <summary>
    /// Seven positional arguments, several of them adjacent ints, so every call site must keep this
    /// exact order; positionIndex, scrollDirection and responseDataQuantity are easy to transpose.
    /// </summary>
    public GetRankLeaderboardRequestData(
        int positionIndex,
        int scrollDirection,
        int responseDataQuantity,
        string leaderboardType, 
        int lowerThreshold, 
        int upperThreshold,
        bool vipSort)
    {
        PositionIndex = positionIndex;
        ScrollDirection = scrollDirection;
        ResponseDataQuantity = responseDataQuantity;
        LeaderboardType = leaderboardType;
        LowerThreshold = lowerThreshold;
        UpperThreshold = upperThreshold;
        VipSort = vipSort;
    }

    /// <summary>
    /// Only the first four fields are logged; the thresholds and VipSort are left out.
    /// </summary>
    public override string ToString()
    {
        return "GetRankLeaderboardRequestData: \n\tPositionIndex - " + PositionIndex +
                                             "\n\tScrollDirection - " + ScrollDirection +
                                             "\n\tResponseDataQuantity - " + ResponseDataQuantity +
                                             "\n\tLeaderboardType - " + LeaderboardType +
                                             "\n";
    }
}

[Serializable]
public class GetRankLeaderboardResponseData
{
    public RankLeaderboardData[] RankLeaderboardData;

    public GetRankLeaderboardResponseData() { }

    public override string ToString()
    {
        // Limits logging to seven entries plus "...", and throws on a null array.
        return "GetRankLeaderboardResponseData: \n\tRankLeaderboardData - " + RankLeaderboardData.ToElementsString(7) + 
                                                "\n";
    }

}
