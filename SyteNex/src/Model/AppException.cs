/*
 * Exception that carries a numeric Code alongside its message; the constants group codes by
 * source, with the -1000 range for errors the server reports, the -2000 range for network, JSON
 * and insecure-connection failures, and -9999 for a generic error.
 */
namespace SyteNex.Model;

internal class AppException : Exception
{
    // Errori specifici di server
    public const int ERR_GENERIC = -9999;
    public const int ERR_USER_NO_COMPANY = -1000;
    public const int ERR_MISSING_FIELD = -1001;
    public const int ERR_INVALID_SOFTWARE_STRUCTURE = -1002;
    public const int ERR_USER_NOT_FOUND = -1003;
    public const int ERR_SOFTWARE_NOT_FOUND = -1004;
    public const int ERR_NO_LICENSE_AVAILABLE = -1005;
    public const int ERR_NO_LICENSE_ASSIGNED = -1013;
    public const int ERR_INTERNAL_SERVER_ERROR = -1006;
    public const int ERR_INVALID_CREDENTIALS = -1007;
    public const int ERR_INVALID_TOKEN = -1008;
    public const int ERR_TOKEN_EXPIRED = -1009;
    public const int ERR_MISSING_API_KEY = -1010;
    public const int ERR_INVALID_API_KEY = -1011;
    public const int ERR_SOFTWARE_VERSION_NOT_FOUND = -1012;
    // Errori di rete
    public const int ERR_NETWORK_CONNECTION = -2001;
    // Errori di json
    public const int ERR_INVALID_JSON = -2002;
    // Errori di connessione non protetta
    public const int ERR_NETWORK_SECURITY = -2003;

    /// <summary>
    /// This constructor and the next leave Code at 0, which matches none of the constants above.
    /// </summary>
    public AppException()
    {
    }

    public AppException(string message) : base(message)
    {
    }

    public AppException(int code, string message) : base(message)
    {
        Code = code;
    }

    /// <summary>
    /// The setter is public, so a handler can change the code after the exception is built.
    /// </summary>
    public int Code { get; set; }
}
