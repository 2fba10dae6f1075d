/*
 * Defines the GetPlayerRankLeaderboard event request. Its payload type has no fields, its response
 * holds one RankLeaderboardData, and the constructors pass EVENT_KEY to the Request base.
 */
using System;
using GameSparks.Api.Responses;
using GameSparks.Core;

public class GetPlayerRankLeaderboardRequest : Request<
    GetPlayerRankLeaderboardRequest,
    GetPlayerRankLeaderboardRequestData,
    GetPlayerRankLeaderboardResponseData>
{
    public const string EVENT_KEY = "GetPlayerRankLeaderboard";

    public GetPlayerRankLeaderboardRequest() : base(GetPlayerRankLeaderboardRequest.EVENT_KEY)
    {

    }


    public GetPlayerRankLeaderboardRequest(GSInstance gsInstance) : base(gsInstance, GetPlayerRankLeaderboardRequest.EVENT_KEY)
    {

    }


}

[Serializable]
public class GetPlayerRankLeaderboardRequestData
{
    /// <summary>
    /// An empty payload type that still fills the request-data type parameter of Request.
    /// </summary>
    public GetPlayerRankLeaderboardRequestData() { }
}

[Serializable]
public class GetPlayerRankLeaderboardResponseData
{
    public RankLeaderboardData RankLeaderboardData;

    public GetPlayerRankLeaderboardResponseData() { }

    public override string ToString()
    {
        return "GetPlayerRankLeaderboardResponseData: \n\tRankLeaderboardData - " + RankLeaderboardData +

                                                      "\n";
    }
}
