/*
 * Authorization result: a Status outcome with the application, modules and version it concerns,
 * the days left and a text message.
 */
namespace SyteNex.Dto;

public class AuthorizationResponse
{
    public Status Status { get; set; }
    public string Application { get; set; } = string.Empty;
    public List<string> Module { get; set; } = new();
    public string Version { get; set; } = string.Empty;
    public int DaysLeft { get; set; }
    public string Message { get; set; } = string.Empty;
}
