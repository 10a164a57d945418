/*
 * Module reference sent inside a LicenseRequest, serialized with only the JSON id and name fields.
 */
using Newtonsoft.Json;

namespace SyteNex.Dto;

internal class ModuleDataRequest
{
    [JsonProperty(PropertyName = "id")]
    public string Id { get; set; } = string.Empty;

    [JsonProperty(PropertyName = "name")]
    public string Name { get; set; } = string.Empty;
}
