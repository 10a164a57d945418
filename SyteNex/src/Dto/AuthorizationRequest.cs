/*
 * Names the application, modules and version to authorize; Lang defaults to "it" unless the caller
 * sets it.
 */
namespace SyteNex.Dto;

public class AuthorizationRequest
{
    public string Application { get; set; } = string.Empty;
    
    public List<string> Module { get; set; } = new();
    public string Version { get; set; } = string.Empty;
    public string Lang { get; set; } = "it"; // Lingua dei messaggi di errore
}
