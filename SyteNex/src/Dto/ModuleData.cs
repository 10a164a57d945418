/*
 * Per-module licence entry read from the JSON keys id, name, result, available and total through
 * Newtonsoft.Json attributes; unlike ModuleDataRequest it also carries the result and both counts.
 */
using Newtonsoft.Json;

namespace SyteNex.Dto;

internal class ModuleData
{
    [JsonProperty(PropertyName = "id")]
    public string Id { get; set; } = string.Empty;

    [JsonProperty(PropertyName = "name")]
    public string Name { get; set; } = string.Empty;

    [JsonProperty(PropertyName = "result")]
    public string Result { get; set; } = string.Empty;

    [JsonProperty(PropertyName = "available")]
    public int Available { get; set; }

    [JsonProperty(PropertyName = "total")]
    public int Total { get; set; }
}
