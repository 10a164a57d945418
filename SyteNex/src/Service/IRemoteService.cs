/*
 * Contract for remote licensing calls: Login and ResetPassword take no token, while the four
 * licence operations and CheckToken each pass a token string with their request.
 */
using SyteNex.Remote.Request;
using SyteNex.Remote.Response;

namespace SyteNex.Service;

internal interface IRemoteService
{
    LoginResponse Login(string username, string password);
    RemoteResponse AssignLicence(RemoteRequest assignLicenceRequest, string token);
    RemoteResponse CheckLicense(RemoteRequest checkModuleRequest, string token);
    RemoteResponse RefreshLicense(RemoteRequest refreshcheckModuleRequest, string token);
    RemoteResponse ReleaseLicense(RemoteRequest deactivateLicenseRequest, string token);

    ResetPasswordResponse ResetPassword(ResetPasswordRequest resetPasswordRequest);

    CheckTokenResponse CheckToken(CheckTokenRequest checkTokenRequest, string token);
}
