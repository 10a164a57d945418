using Newtonsoft.Json;
using SyteNex.Dto;

namespace SyteNex.Remote.Response;

/// <summary>
/// Answer to a licence call. Status is "success", "partial" or "failure"; Result carries the
/// outcome or the error code (e.g. "not_found", "ERR_INVALID_TOKEN").
/// </summary>
internal class RemoteResponse
{
    [JsonProperty(PropertyName = "status")]
    public string Status { get; set; } = string.Empty;

    [JsonProperty(PropertyName = "result")]
    public string Result { get; set; } = string.Empty;

    [JsonProperty(PropertyName = "message")]
    public string Message { get; set; } = string.Empty;

    [JsonProperty(PropertyName = "id")]
    public string Id { get; set; } = string.Empty;

    [JsonProperty(PropertyName = "available")]
    public int Available { get; set; }

    [JsonProperty(PropertyName = "total")]
    public int Total { get; set; }

    [JsonProperty(PropertyName = "software")]
    public Software Software { get; set; } = new Software();

    [JsonProperty(PropertyName = "modules")]
    public List<ModuleData> Modules { get; set; } = new List<ModuleData>();
}
