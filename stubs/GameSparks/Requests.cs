// Stand-in for GameSparks.Api.Requests: the four requests the game sends; Send has GameSparksServer answer at once.
using System;
using System.Collections.Generic;
using GameSparks.Api.Responses;
using GameSparks.Core;

namespace GameSparks.Api.Requests
{
    public class LogEventRequest
    {
        readonly Dictionary<string, object> attributes = new Dictionary<string, object>();

        public string EventKey { get; private set; }

        /// <summary>The attributes sent: string, long or GSData values.</summary>
        public IReadOnlyDictionary<string, object> Attributes
        {
            get { return attributes; }
        }

        public LogEventRequest SetEventKey(string eventKey)
        {
            EventKey = eventKey;
            return this;
        }

        public LogEventRequest SetEventAttribute(string key, string value)
        {
            attributes[key] = value;
            return this;
        }

        public LogEventRequest SetEventAttribute(string key, long value)
        {
            attributes[key] = value;
            return this;
        }

        public LogEventRequest SetEventAttribute(string key, GSData value)
        {
            attributes[key] = value;
            return this;
        }

        /// <summary>
        /// The flag is ignored here, while in the GameSparks SDK a durable request is kept and sent
        /// again once the connection returns.
        /// </summary>
        public LogEventRequest SetDurable(bool durable)
        {
            return this;
        }

        /// <summary>
        /// GameSparksServer answers and runs the callback before Send returns, unlike the SDK,
        /// whose reply arrives later from the network.
        /// </summary>
        public void Send(Action<LogEventResponse> callback)
        {
            GameSparksServer.Answer(this, callback);
        }
    }

    public class LeaderboardDataRequest
    {
        public long EntryCount { get; private set; }
        public string LeaderboardShortCode { get; private set; }
        public long Offset { get; private set; }

        public LeaderboardDataRequest SetEntryCount(long entryCount)
        {
            EntryCount = entryCount;
            return this;
        }

        public LeaderboardDataRequest SetLeaderboardShortCode(string shortCode)
        {
            LeaderboardShortCode = shortCode;
            return this;
        }

        public LeaderboardDataRequest SetOffset(long offset)
        {
            Offset = offset;
            return this;
        }

        public void Send(Action<LeaderboardDataResponse> callback)
        {
            GameSparksServer.Answer(this, callback);
        }
    }

    public class GetLeaderboardEntriesRequest
    {
        public List<string> Leaderboards { get; private set; }

        public GetLeaderboardEntriesRequest SetLeaderboards(List<string> leaderboards)
        {
            Leaderboards = leaderboards;
            return this;
        }

        public void Send(Action<GetLeaderboardEntriesResponse> callback)
        {
            GameSparksServer.Answer(this, callback);
        }
    }

    public class DeviceAuthenticationRequest
    {
        /// <summary>
        /// The flag is ignored here too, as in LogEventRequest.
        /// </summary>
        public DeviceAuthenticationRequest SetDurable(bool durable)
        {
            return this;
        }

        public void Send(Action<AuthenticationResponse> callback)
        {
            GameSparksServer.Answer(this, callback);
        }
    }
}
