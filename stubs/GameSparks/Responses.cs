// Stand-in for GameSparks.Api.Responses: replies read from the reply JSON GameSparksServer builds ("error", "scriptData" …).
using System.Collections.Generic;
using System.Linq;
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
    public abstract class GSTypedResponse
    {
        internal GSTypedResponse(GSData baseData)
        {
            BaseData = baseData;
        }

        public GSData BaseData { get; }

        public string JSONString
        {
            get { return BaseData.JSON; }
        }

        public GSData Errors
        {
            get { return BaseData.GetGSData("error"); }
        }

        public bool HasErrors
        {
            get { return Errors != null; }
        }
    }

    public class LogEventResponse : GSTypedResponse
    {
        internal LogEventResponse(GSData baseData) : base(baseData)
        {
        }

        public GSData ScriptData
        {
            get { return BaseData.GetGSData("scriptData"); }
        }
    }

    public class AuthenticationResponse : GSTypedResponse
    {
        internal AuthenticationResponse(GSData baseData) : base(baseData)
        {
        }

        public string UserId
        {
            get { return BaseData.GetString("userId"); }
        }

        public GSData ScriptData
        {
            get { return BaseData.GetGSData("scriptData"); }
        }
    }

    public class GetLeaderboardEntriesResponse : GSTypedResponse
    {
        internal GetLeaderboardEntriesResponse(GSData baseData) : base(baseData)
        {
        }
    }

    public class LeaderboardDataResponse : GSTypedResponse
    {
        internal LeaderboardDataResponse(GSData baseData) : base(baseData)
        {
        }

        public IEnumerable<_LeaderboardData> Data
        {
            get { return Entries("data"); }
        }

        public IEnumerable<_LeaderboardData> First
        {
            get { return Entries("first"); }
        }

        public IEnumerable<_LeaderboardData> Last
        {
            get { return Entries("last"); }
        }

        IEnumerable<_LeaderboardData> Entries(string key)
        {
            return BaseData.GetGSDataList(key).Select(entry => new _LeaderboardData(entry)).ToList();
        }

        /// <summary>One leaderboard row: "rank", "userId", "userName", "country" and the board's own fields.</summary>
        public class _LeaderboardData
        {
            internal readonly GSData Fields;

            public _LeaderboardData(GSData fields)
            {
                Fields = fields;
            }

            public long? Rank
            {
                get { return Fields.GetLong("rank"); }
            }

            public string UserId
            {
                get { return Fields.GetString("userId"); }
            }

            public string UserName
            {
                get { return Fields.GetString("userName"); }
            }

            public string Country
            {
                get { return Fields.GetString("country"); }
            }

            public string GetStringValue(string name)
            {
                return Fields.GetString(name);
            }

            public long? GetNumberValue(string name)
            {
                return Fields.GetLong(name);
            }
        }
    }
}
