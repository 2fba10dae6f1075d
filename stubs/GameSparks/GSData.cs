// Stand-in for GameSparks.Core.GSData: a read-only JSON object (System.Text.Json) with the typed getters the game calls.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameSparks.Core
{
    public class GSData
    {
        static readonly JsonSerializerOptions WithFields = new JsonSerializerOptions { IncludeFields = true };
        readonly JsonElement data;

        public GSData(string json) : this(JsonSerializer.Deserialize<JsonElement>(json))
        {
        }

        GSData(JsonElement data)
        {
            this.data = data;
        }

        /// <summary>The JSON of an object's public properties and fields, e.g. <c>GSData.From(new { Version = 3 })</c>.</summary>
        public static GSData From(object value)
        {
            return new GSData(JsonSerializer.SerializeToElement(value, WithFields));
        }

        public string JSON
        {
            get { return data.GetRawText(); }
        }

        public GSData GetGSData(string key)
        {
            return Get(key, JsonValueKind.Object) is JsonElement e ? new GSData(e) : null;
        }

        public string GetString(string key)
        {
            return Get(key, JsonValueKind.String)?.GetString();
        }

        public int? GetInt(string key)
        {
            return Get(key, JsonValueKind.Number) is JsonElement e && e.TryGetInt32(out int value) ? value : null;
        }

        internal long? GetLong(string key)
        {
            return Get(key, JsonValueKind.Number) is JsonElement e && e.TryGetInt64(out long value) ? value : null;
        }

        internal IEnumerable<GSData> GetGSDataList(string key)
        {
            return Get(key, JsonValueKind.Array) is JsonElement e
                ? e.EnumerateArray().Select(item => new GSData(item)).ToList()
                : new List<GSData>();
        }

        public override string ToString()
        {
            return JSON;
        }

        JsonElement? Get(string key, JsonValueKind kind)
        {
            return data.TryGetProperty(key, out JsonElement e) && e.ValueKind == kind ? e : null;
        }
    }
}
