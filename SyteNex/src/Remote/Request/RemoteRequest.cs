using Newtonsoft.Json;
using SyteNex.Dto;

namespace SyteNex.Remote.Request;

/// <summary>
/// Licence call (resolve, check, release): the licence id, the software and its modules.
/// </summary>
internal class RemoteRequest
{
    [JsonProperty(PropertyName = "licenseId")]
    public string LicenseId { get; set; } = string.Empty;

    [JsonProperty(PropertyName = "software")]
    public Software Software { get; set; } = new Software();

    [JsonProperty(PropertyName = "modules")]
    public List<ModuleDataRequest> Modules { get; set; } = new List<ModuleDataRequest>();
}
