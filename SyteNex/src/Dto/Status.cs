namespace SyteNex.Dto;

/// <summary>
/// Error follows the authorization outcomes at value 4. DllServer (Contract) returns the value to its
/// native caller, so the members added after Error keep every declared value.
/// </summary>
public enum Status
{
    Pending,
    Authorized,
    Unauthorized,
    TemporaryAuthorized,
    Error,
    /// <summary>The server answered without a licence id.</summary>
    NeedUpdate,
    /// <summary>No outcome yet; the manager closes as Unauthorized.</summary>
    Undefined,
    /// <summary>The application is not one the COM server handles.</summary>
    AuthNotFound,
    /// <summary>The authorization is to be removed; the COM server grants no module.</summary>
    AutorizationToDelete,
    /// <summary>No days of use left; the COM server grants no module.</summary>
    NoMoreDays,
}
