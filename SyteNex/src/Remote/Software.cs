using Newtonsoft.Json;

namespace SyteNex.Remote;

/// <summary>
/// Name and version of the software whose licence is asked for.
/// </summary>
internal class Software
{
    [JsonProperty(PropertyName = "name")]
    public string Name { get; set; } = string.Empty;

    [JsonProperty(PropertyName = "version")]
    public string Version { get; set; } = string.Empty;
}
