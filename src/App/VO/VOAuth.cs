/*
 * Token set from the login response, whose snake_case JSON keys JsonProperty maps onto the fields;
 * RequestRefresh later overwrites two of them.
 */
using Newtonsoft.Json;

namespace App.VO
{
    public class VOAuth
    {
        [JsonProperty("token_type")]
        public string TokenType;

        [JsonProperty("access_token")]
        public string AccessToken;

        [JsonProperty("refresh_token")]
        public string RefreshToken;
    }
}
