/*
 * Defines the GetLevelLeaderboard event request with its payload and response types. Both
 * constructors pass EVENT_KEY to the generic Request base, and the second also takes a GSInstance.
 * The payload carries paging, leaderboard type, level, vehicle and threshold values, and the
 * response holds an array of LevelLeaderboardData.
 */
using System;
using GameSparks.Api.Responses;
using GameSparks.Core;

public class GetLevelLeaderboardRequest : Request<
    GetLevelLeaderboardRequest,
    GetLevelLeaderboardRequestData,
    GetLevelLeaderboardResponseData>
{
    public const string EVENT_KEY = "GetLevelLeaderboard";

    public GetLevelLeaderboardRequest() : base(GetLevelLeaderboardRequest.EVENT_KEY)
    {

    }


    public GetLevelLeaderboardRequest(GSInstance gsInstance) : base(gsInstance, GetLevelLeaderboardRequest.EVENT_KEY)
    {

    }


}

[Serializable]
public class GetLevelLeaderboardRequestData
{
    public int PositionIndex;
    public int ScrollDirection;
    public int ResponseDataQuantity;
    public string LeaderboardType;
    public string LevelKeyName;
    public string VehicleName;

    public int LowerThreshold;
    public int UpperThreshold;

    public GetLevelLeaderboardRequestData() { }

    /// <summary>
    /// Arguments are positional and several share a type, so swapping positionIndex and
    /// scrollDirection, or levelKeyName and vehicleName, still compiles without warning.
    /// </summary>
    public GetLevelLeaderboardRequestData(
        int positionIndex,
        int scrollDirection,
        int responseDataQuantity,
        string leaderboardType,
        string levelKeyName,
        string vehicleName,
        int lowerThreshold,
        int upperThreshold)
    {
        PositionIndex = positionIndex;
        ScrollDirection = scrollDirection;
        ResponseDataQuantity = responseDataQuantity;
        LeaderboardType = leaderboardType;
        LevelKeyName = levelKeyName;
        VehicleName = vehicleName;
        LowerThreshold = lowerThreshold;
        UpperThreshold = upperThreshold;

    }



    /// <summary>
    /// The log text covers the first six fields; LowerThreshold and UpperThreshold are not printed.
    /// </summary>
    public override string ToString()
    {
        return "GetLevelLeaderboardRequestData: \n\tPositionIndex - " + PositionIndex +
                                             "\n\tScrollDirection - " + ScrollDirection +
                                             "\n\tResponseDataQuantity - " + ResponseDataQuantity +
                                             "\n\tLeaderboardType - " + LeaderboardType +
                                             "\n\tLevelKeyName - " + LevelKeyName +
                                             "\n\tVehicleName - " + VehicleName +
                                             "\n";
    }
}

[Serializable]
public class GetLevelLeaderboardResponseData
{
    public LevelLeaderboardData[] LevelLeaderboardData;

    public GetLevelLeaderboardResponseData() { }

    public override string ToString()
    {
        // Prints at most seven entries, then "..." if more exist. A null array throws, because
        // ToElementsString reads its Length.
        return "GetLevelLeaderboardResponseData: \n\tLevelLeaderboardData - " + LevelLeaderboardData.ToElementsString(7) +
                                                "\n";
    }
}
