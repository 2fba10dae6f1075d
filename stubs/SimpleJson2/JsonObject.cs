// Replacement for SimpleJson2.JsonObject: a string->object dictionary whose ToString() is its JSON (System.Text.Json).
using System.Collections.Generic;
using System.Text.Json;

namespace SimpleJson2
{
    public class JsonObject : Dictionary<string, object>
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public override string ToString()
        {
            return JsonSerializer.Serialize<Dictionary<string, object>>(this, options);
        }
    }
}
