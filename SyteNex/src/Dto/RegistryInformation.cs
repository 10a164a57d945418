/*
 * Plain holder of a token, the nullable time of the last check, licence id, mail and modules as
 * one string.
 */
namespace SyteNex.Dto;

public class RegistryInformation
{
    public string Token { get; set; } = string.Empty;
    public DateTime? LastCheck { get; set; }
    public string LicenseId { get; set; } = string.Empty;
    public string Mail { get; set; } = string.Empty;
    public string Modules { get; set; } = string.Empty;
}
