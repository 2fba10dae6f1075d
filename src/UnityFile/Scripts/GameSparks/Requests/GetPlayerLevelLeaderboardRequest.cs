/*
 * Defines the GetPlayerLevelLeaderboard event request. The payload names one level by key, and the
 * response carries a single LevelLeaderboardData rather than an array. Both constructors pass
 * EVENT_KEY to the Request base, and the second also takes a specific GSInstance.
 */
using System;
using GameSparks.Api.Responses;
using GameSparks.Core;

public class GetPlayerLevelLeaderboardRequest : Request<
    GetPlayerLevelLeaderboardRequest,
    GetPlayerLevelLeaderboardRequestData,
    GetPlayerLevelLeaderboardResponseData>
{
    public const string EVENT_KEY = "GetPlayerLevelLeaderboard";

    public GetPlayerLevelLeaderboardRequest() : base(GetPlayerLevelLeaderboardRequest.EVENT_KEY)
    {

    }


    public GetPlayerLevelLeaderboardRequest(GSInstance gsInstance) : base(gsInstance, GetPlayerLevelLeaderboardRequest.EVENT_KEY)
    {

    }


}

[Serializable]
public class GetPlayerLevelLeaderboardRequestData
{
    public string LevelKeyName;

    public GetPlayerLevelLeaderboardRequestData() { }

    public GetPlayerLevelLeaderboardRequestData(string levelKeyName)
    {
        LevelKeyName = levelKeyName;
    }

    public override string ToString()
    {
        return "GetPlayerLevelLeaderboardRequestData: \n\tLevelKeyName - " + LevelKeyName +

                                                      "\n";
    }
}

[Serializable]
public class GetPlayerLevelLeaderboardResponseData
{
    public LevelLeaderboardData LevelLeaderboardData;

    public GetPlayerLevelLeaderboardResponseData() { }

    public override string ToString()
    {
        // A null LevelLeaderboardData concatenates as empty text, so a default-constructed
        // response logs without throwing.
        return "GetPlayerLevelLeaderboardResponseData: \n\tLevelLeaderboardData - " + LevelLeaderboardData +

                                                       "\n";
    }
}
