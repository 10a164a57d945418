/*
 * JSON reply read into a success flag and "code" and "message" strings; string keys absent from
 * the JSON stay empty.
 */
using Newtonsoft.Json;

namespace SyteNex.Remote.Response;

internal class CheckTokenResponse
{
    [JsonProperty(PropertyName = "success")]
    public bool Success { get; set; }

    [JsonProperty(PropertyName = "code")]
    public string Code { get; set; } = string.Empty;

    [JsonProperty(PropertyName = "message")]
    public string Message { get; set; } = string.Empty;
}
