// Host side of the GameSparks stand-in, for the example and the tests only: whoever plays the server sets a
// handler per request type or LogEvent key; a request without one answers {"error":"timeout"} (server unreachable).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using UnityEngine;

namespace GameSparks.Core
{
    public static class GameSparksServer
    {
        /// <summary>Thrown by a handler to answer with an error reply; the JSON becomes the response's Errors.</summary>
        public class ServerError : Exception
        {
            public ServerError(string errorsJson) : base(errorsJson)
            {
            }
        }

        static readonly Dictionary<string, Func<LogEventRequest, GSData>> events = new Dictionary<string, Func<LogEventRequest, GSData>>();
        static Func<DeviceAuthenticationRequest, (string UserId, GSData ScriptData)> authentication;
        static Func<LeaderboardDataRequest, IEnumerable<LeaderboardDataResponse._LeaderboardData>> leaderboardData;
        static Func<GetLeaderboardEntriesRequest, GSData> leaderboardEntries;

        public static bool Available
        {
            get { return events.Count > 0 || authentication != null || leaderboardData != null || leaderboardEntries != null; }
        }

        /// <summary>The handler returns the reply's ScriptData (null: empty).</summary>
        public static void OnLogEvent(string eventKey, Func<LogEventRequest, GSData> handler)
        {
            Set(() => events[eventKey] = handler);
        }

        /// <summary>The handler returns the signed-in user's id and the reply's ScriptData.</summary>
        public static void OnDeviceAuthentication(Func<DeviceAuthenticationRequest, (string UserId, GSData ScriptData)> handler)
        {
            Set(() => authentication = handler);
        }

        /// <summary>The handler returns the page of rows; First and Last are its first and last row.</summary>
        public static void OnLeaderboardData(Func<LeaderboardDataRequest, IEnumerable<LeaderboardDataResponse._LeaderboardData>> handler)
        {
            Set(() => leaderboardData = handler);
        }

        /// <summary>The handler returns the reply's BaseData (an object per leaderboard short code).</summary>
        public static void OnLeaderboardEntries(Func<GetLeaderboardEntriesRequest, GSData> handler)
        {
            Set(() => leaderboardEntries = handler);
        }

        /// <summary>The server goes away: every handler is dropped and GS.GameSparksAvailable(false) is raised.</summary>
        public static void Clear()
        {
            bool wasAvailable = Available;
            Forget();
            if (wasAvailable)
            {
                GS.GameSparksAvailable?.Invoke(false);
            }
        }

        /// <summary>A fresh start: no handlers and no listeners on GS, nothing raised.</summary>
        public static void Reset()
        {
            Forget();
            GS.GameSparksAvailable = null;
            GS.GameSparksAuthenticated = null;
        }

        internal static void Answer(LogEventRequest request, Action<LogEventResponse> callback)
        {
            events.TryGetValue(request.EventKey, out Func<LogEventRequest, GSData> handler);
            Deliver(new LogEventResponse(Reply(handler == null ? null : () => new JsonObject
            {
                ["scriptData"] = Node(handler(request))
            })), callback);
        }

        internal static void Answer(DeviceAuthenticationRequest request, Action<AuthenticationResponse> callback)
        {
            AuthenticationResponse response = new AuthenticationResponse(Reply(authentication == null ? null : () =>
            {
                (string userId, GSData scriptData) = authentication(request);
                return new JsonObject { ["userId"] = userId, ["scriptData"] = Node(scriptData) };
            }));
            if (!response.HasErrors)
            {
                Deliver(response.UserId, GS.GameSparksAuthenticated);
            }
            Deliver(response, callback);
        }

        internal static void Answer(LeaderboardDataRequest request, Action<LeaderboardDataResponse> callback)
        {
            Deliver(new LeaderboardDataResponse(Reply(leaderboardData == null ? null : () =>
            {
                List<JsonNode> rows = leaderboardData(request).Select(row => Node(row.Fields)).ToList();
                return new JsonObject
                {
                    ["leaderboardShortCode"] = request.LeaderboardShortCode,
                    ["data"] = new JsonArray(rows.ToArray()),
                    ["first"] = new JsonArray(rows.Take(1).Select(row => row.DeepClone()).ToArray()),
                    ["last"] = new JsonArray(rows.TakeLast(1).Select(row => row.DeepClone()).ToArray())
                };
            })), callback);
        }

        internal static void Answer(GetLeaderboardEntriesRequest request, Action<GetLeaderboardEntriesResponse> callback)
        {
            Deliver(new GetLeaderboardEntriesResponse(Reply(leaderboardEntries == null ? null : () =>
                Node(leaderboardEntries(request)).AsObject())), callback);
        }

        static void Set(Action change)
        {
            bool wasAvailable = Available;
            change();
            if (!wasAvailable && Available)
            {
                GS.GameSparksAvailable?.Invoke(true);
            }
        }

        static void Forget()
        {
            events.Clear();
            authentication = null;
            leaderboardData = null;
            leaderboardEntries = null;
        }

        static GSData Reply(Func<JsonObject> handle)
        {
            JsonObject reply;
            try
            {
                reply = handle == null ? ErrorReply("{\"error\":\"timeout\"}") : handle();
            }
            catch (ServerError error)
            {
                reply = ErrorReply(error.Message);
            }
            return new GSData(reply.ToJsonString());
        }

        static JsonObject ErrorReply(string errorsJson)
        {
            return new JsonObject { ["error"] = JsonNode.Parse(errorsJson) };
        }

        static JsonNode Node(GSData data)
        {
            return JsonNode.Parse(data == null ? "{}" : data.JSON);
        }

        // The game's callback runs as the SDK's would: an exception in it is logged, not thrown at the sender.
        static void Deliver<T>(T response, Action<T> callback)
        {
            try
            {
                callback?.Invoke(response);
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
            }
        }
    }
}
