/*
 * Simulates a machine with no network: every method throws a bare WebException, with no message or
 * response, before doing anything else. Callers can use it to exercise their network-failure
 * handling. Handlers that catch only AppException do not catch these exceptions.
 */
using SyteNex.Remote.Request;
using SyteNex.Remote.Response;
using System.Net;

namespace SyteNex.Service.Impl
{
    class RemoteServiceNoNetwork : IRemoteService
    {
        public LoginResponse Login(string username, string password)
        {
            throw new WebException();
        }

        public RemoteResponse AssignLicence(RemoteRequest assignLicenceRequest, string token)
        {
            throw new WebException();
        }

        public RemoteResponse CheckLicense(RemoteRequest checkModuleRequest, string token)
        {
            throw new WebException();
        }

        public RemoteResponse RefreshLicense(RemoteRequest refreshRequest, string token)
        {
            throw new WebException();
        }

        public RemoteResponse ReleaseLicense(RemoteRequest  deactivateLicenseRequest, string token)
        {
            throw new WebException();
        }

        public ResetPasswordResponse ResetPassword(ResetPasswordRequest resetPasswordRequest)
        {
            throw new WebException();
        }

        public CheckTokenResponse CheckToken(CheckTokenRequest checkTokenRequest, string token)
        {
            throw new WebException();
        }
    }
}
