namespace SyteNex.Dto;

/// <summary>
/// Error follows the authorization outcomes and sits last, at value 4.
/// </summary>
public enum Status
{
    Pending,
    Authorized,
    Unauthorized,
    TemporaryAuthorized,
    Error,
}
