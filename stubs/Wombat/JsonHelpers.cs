// Stand-in for the maker's SDK JSON helpers: reads the popup texts with System.Text.Json.
using System.Text.Json;

namespace Wombat
{
    public static class JsonHelpers
    {
        public static JsonElement ReadObjectFromValue(string value) => JsonDocument.Parse(value).RootElement;

        public static string ReadNullableStringFromJsonObject(JsonElement obj, string name) => obj.TryGetProperty(name, out var value) ? value.GetString() : null;
    }
}
