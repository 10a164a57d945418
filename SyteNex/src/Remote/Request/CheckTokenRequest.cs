/*
 * JSON body holding a token under the key "token", empty until set.
 */
using Newtonsoft.Json;

namespace SyteNex.Remote.Request;

internal class CheckTokenRequest
{
    [JsonProperty(PropertyName = "token")]
    public string Token { get; set; } = string.Empty;
}
