/*
 * Defines the SetLevelLeaderboardScore event request, which sends a vehicle name, a score and a
 * level key and receives one LevelLeaderboardData back. Both constructors pass EVENT_KEY to the
 * Request base, and the second also takes a specific GSInstance.
 */
using System;
using GameSparks.Api.Responses;
using GameSparks.Core;

public class SetLevelLeaderboardScoreRequest : Request<
    SetLevelLeaderboardScoreRequest,
    SetLevelLeaderboardScoreRequestData,
    SetLevelLeaderboardScoreResponseData>
{
    public const string EVENT_KEY = "SetLevelLeaderboardScore";

    public SetLevelLeaderboardScoreRequest() : base(SetLevelLeaderboardScoreRequest.EVENT_KEY)
    {

    }


    public SetLevelLeaderboardScoreRequest(GSInstance gsInstance) : base(gsInstance, SetLevelLeaderboardScoreRequest.EVENT_KEY)
    {

    }


}

[Serializable]
public class SetLevelLeaderboardScoreRequestData
{
    public string VehicleName;
    /// <summary>
    /// Stored as a long, so scores beyond int range fit, and the long ToCurrencyString extension
    /// can format it.
    /// </summary>
    public long Score;
    public string LevelKeyName;

    public SetLevelLeaderboardScoreRequestData() { }

    /// <summary>
    /// The argument order is vehicle, score, level, and the two strings can be swapped without a
    /// compile error.
    /// </summary>
    public SetLevelLeaderboardScoreRequestData(string vehicleName, long score, string levelKeyName)
    {
        VehicleName = vehicleName;
        Score = score;
        LevelKeyName = levelKeyName;
    }

    public override string ToString()
    {
        return "SetLevelLeaderboardScoreRequestData: \n\tVehicleName - " + VehicleName +
                                                     "\n\tScore - " + Score +
                                                     "\n\tLevelKeyName - " + LevelKeyName +
                                                     "\n";
    }
}

[Serializable]
public class SetLevelLeaderboardScoreResponseData
{
    public LevelLeaderboardData LevelLeaderboardData;

    public SetLevelLeaderboardScoreResponseData() { }

    public override string ToString()
    {
        // Null data concatenates as empty text.
        return "SetLevelLeaderboardScoreResponseData: \n\tLevelLeaderboardData - " + LevelLeaderboardData +

                                                      "\n";
    }
}
