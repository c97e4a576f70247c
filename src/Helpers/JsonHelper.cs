using Newtonsoft.Json;

namespace RALVONO.Mobile.Helpers
{
    /// <summary>
    /// Turns the server's JSON and the local files into models and back.
    /// </summary>
    public static class JsonHelper
    {
        public static string Serialize(object value)
        {
            return JsonConvert.SerializeObject(value);
        }

        /// <summary>
        /// Throws on null or malformed text, which callers report in their catch.
        /// </summary>
        public static T Deserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
