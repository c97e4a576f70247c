using Newtonsoft.Json;

namespace RALVONO.Mobile.Models.EndPointModels.ResponseModels
{
    /// <summary>
    /// The token call's answer, kept as JSON in Settings.AuthenticationAccess.
    /// </summary>
    public class AuthTokenData
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("token_type")]
        public string TokenType { get; set; }

        /// <summary>
        /// Seconds from Settings.LastSignInTime until the token stops being accepted.
        /// </summary>
        [JsonProperty("expires_in")]
        public int ExpiresIn { get; set; }
    }
}
