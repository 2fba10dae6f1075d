/*
 * Defines the GetPlayerData event request. Both the payload and the response wrap a single
 * PlayerData, and the constructors pass EVENT_KEY to the Request base.
 */
using System;
using GameSparks.Api.Responses;
using GameSparks.Core;

public class GetPlayerDataRequest : Request<
    GetPlayerDataRequest,
    GetPlayerDataRequestData,
    GetPlayerDataResponseData>
{
    public const string EVENT_KEY = "GetPlayerData";

    public GetPlayerDataRequest() : base(GetPlayerDataRequest.EVENT_KEY)
    {

    }


    public GetPlayerDataRequest(GSInstance gsInstance) : base(gsInstance, GetPlayerDataRequest.EVENT_KEY)
    {

    }


}

[Serializable]
public class GetPlayerDataRequestData
{
    public PlayerData PlayerData;
    public GetPlayerDataRequestData() { }
    public GetPlayerDataRequestData(PlayerData pData) { this.PlayerData = pData; }
}

[Serializable]
public class GetPlayerDataResponseData
{
    public PlayerData PlayerData;

    public GetPlayerDataResponseData() { }

    public override string ToString()
    {
        // String concatenation calls PlayerData's ToString, and a null PlayerData prints as empty
        // text.
        return "GetPlayerDataResponseData: \n\tPlayerData - " + PlayerData +

                                               "\n";
    }
}
