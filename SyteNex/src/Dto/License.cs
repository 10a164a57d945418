using Newtonsoft.Json;
using SyteNex.Remote;

namespace SyteNex.Dto;

/// <summary>
/// Licence as read from the server; the JsonProperty names must match the server's field names
/// exactly.
/// </summary>
internal class License
{
    [JsonProperty(PropertyName = "id")]
    public string Id { get; set; } = string.Empty;

    [JsonProperty(PropertyName = "software")]
    public Software Software { get; set; } = new Software();

    /// <summary>
    /// Data di scadenza da mostrare come data locale.
    /// In realtà il valore arriva in UTC.
    /// </summary>
    [JsonProperty(PropertyName = "dataScadenza")]
    public string ExpirationDate { get; set; } = string.Empty;

    [JsonProperty(PropertyName = "modules")]
    public List<ModuleData> Modules { get; set; } = new List<ModuleData>();

    /// <summary>
    /// Licence seat counts for this software.
    /// </summary>
    [JsonProperty(PropertyName = "available")]
    public int Available { get; set; }

    [JsonProperty(PropertyName = "total")]
    public int Total { get; set; }
}
