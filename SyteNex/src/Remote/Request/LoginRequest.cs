/*
 * JSON body with the keys "mail" and "password", both empty strings until set.
 */
using Newtonsoft.Json;

namespace SyteNex.Remote.Request;

internal class LoginRequest
{
    [JsonProperty(PropertyName = "mail")]
    public string Mail { get; set; } = string.Empty;

    [JsonProperty(PropertyName = "password")]
    public string Password { get; set; } = string.Empty;
}
