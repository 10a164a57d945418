namespace SyteNex.Remote;

/// <summary>
/// Addresses and keys of the licence server. The sources name no server: the address is taken from
/// the setting SYTENEX_LICENSE_SERVER (an environment variable), which defaults to this machine,
/// where stubs/LicenseServer answers and always refuses.
/// </summary>
internal static class RemoteConstants
{
    public const string ServerSetting = "SYTENEX_LICENSE_SERVER";
    public const string DefaultServer = "http://127.0.0.1:47123/";

    /// <summary>
    /// The product's key is not in the sources; none is made here, so the header is sent empty.
    /// </summary>
    public static readonly string ApiKey = string.Empty;

    /// <summary>
    /// Base64 public keys of the pinned root CAs; none is known, so no root passes the pin.
    /// </summary>
    public static readonly string[] PinnedCaKeys = new string[0];

    public static readonly Uri ServerUri = new Uri(string.IsNullOrEmpty(Environment.GetEnvironmentVariable(ServerSetting))
        ? DefaultServer : Environment.GetEnvironmentVariable(ServerSetting));

    public static readonly Uri LoginUri = new Uri(ServerUri, "api/login");
    public static readonly Uri ResolveLicenseUri = new Uri(ServerUri, "api/license/resolve");
    public static readonly Uri CheckLicenseUris = new Uri(ServerUri, "api/license/check");
    public static readonly Uri ReleaseLicenseUri = new Uri(ServerUri, "api/license/release");
    public static readonly Uri ResetPasswordUri = new Uri(ServerUri, "api/password/reset");
    public static readonly Uri CheckTokenUri = new Uri(ServerUri, "api/token/check");
}
