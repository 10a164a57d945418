/*
 * JSON body holding only "mail", an empty string until set.
 */
using Newtonsoft.Json;

namespace SyteNex.Remote.Request;

internal class ResetPasswordRequest
{
    [JsonProperty(PropertyName = "mail")]
    public string Mail { get; set; } = string.Empty;
}
