using Newtonsoft.Json;
using SyteNex.Remote;

namespace SyteNex.Dto;

/// <summary>
/// Same shape as License, but modules carry only id and name and there are no seat counts.
/// </summary>
internal class LicenseRequest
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
    public List<ModuleDataRequest> Modules { get; set; } = new List<ModuleDataRequest>();
}
