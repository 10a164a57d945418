/*
 * Sends each login, licence and account request to a remote server as a JSON POST and turns the
 * JSON reply into a typed response. Every method follows the same path: serialize the request with
 * Json.NET, post it through RemoteUtils.GetPOSTResponse to a fixed URI from RemoteConstants,
 * deserialize the reply's Content, and throw AppException -1006 when that yields null. The class
 * keeps no state, so the caller passes the token on every call. Login and ResetPassword pass an
 * empty token. CheckLicense is the only method that changes its request before sending it.
 */
using SyteNex.Dto;
using SyteNex.Model;
using SyteNex.Remote;
using SyteNex.Remote.Request;
using SyteNex.Remote.Response;
using SyteNex.Utils;
using Newtonsoft.Json;
using System;
using System.Linq;

namespace SyteNex.Service.Impl
{
    class RemoteService : IRemoteService
    {
        public LoginResponse Login(string username, string password)
        {
            var requestData = new LoginRequest
            {
                Mail = username,
                Password = password,
            };

            var serializedRequestData = JsonConvert.SerializeObject(requestData);
            // Login has no token yet, so an empty string is passed as the token argument.
            var webResp = RemoteUtils.GetPOSTResponse(RemoteConstants.LoginUri, serializedRequestData, "");
            var content = webResp.Content;
            var dateTimeOffset = webResp.DateTimeOffset;
            // Json.NET returns null for a body that is the literal null. The check below turns
            // that into AppException -1006 instead of returning null.
            var resp = JsonConvert.DeserializeObject<LoginResponse>(content);
            if (resp == null)
                throw new AppException(-1006, "Errore interno del server");
            return resp;
        }

        /// <summary>
        /// Posts to the same ResolveLicenseUri as CheckLicense, but sends the request unchanged,
        /// without dropping modules that lack an Id.
        /// </summary>
        public RemoteResponse AssignLicence(RemoteRequest assignLicenceRequest, string token)
        {
            var serializedRequestData = JsonConvert.SerializeObject(assignLicenceRequest);
            var webResp = RemoteUtils.GetPOSTResponse(RemoteConstants.ResolveLicenseUri, serializedRequestData, token);
            var resp = JsonConvert.DeserializeObject<RemoteResponse>(webResp.Content);
            if (resp == null)
                throw new AppException(-1006, "Errore interno del server");
            return resp;
        }

        public RemoteResponse RefreshLicense(RemoteRequest refreshRequest, string token)
        {
            var serializedRequestData = JsonConvert.SerializeObject(refreshRequest);
            // Refresh posts to CheckLicenseUris, not to ResolveLicenseUri.
            var webResp = RemoteUtils.GetPOSTResponse(RemoteConstants.CheckLicenseUris, serializedRequestData, token);
            var resp = JsonConvert.DeserializeObject<RemoteResponse>(webResp.Content);
            if (resp == null)
                throw new AppException(-1006, "Errore interno del server");
            return resp;
        }

        public RemoteResponse CheckLicense(RemoteRequest checkModuleRequest, string token)
        {
            // The filtering runs only when the request already carries a LicenseId; with no
            // LicenseId, modules are sent as given. When it runs, Modules must not be null, or
            // Where throws ArgumentNullException. The caller's request object is changed in place.
            // Example: modules with Ids "a", "" and null become a list holding only "a".
            if (!string.IsNullOrEmpty(checkModuleRequest.LicenseId))
            {
                //rimuovo eventuali moduli senza id
                checkModuleRequest.Modules = checkModuleRequest.Modules.Where(o => !string.IsNullOrEmpty(o.Id)).ToList();
            }
            var serializedRequestData = JsonConvert.SerializeObject(checkModuleRequest);
            var webResp = RemoteUtils.GetPOSTResponse(RemoteConstants.ResolveLicenseUri, serializedRequestData, token);
            var resp = JsonConvert.DeserializeObject<RemoteResponse>(webResp.Content);
            if (resp == null)
                throw new AppException(-1006, "Errore interno del server");
            return resp;
        }

        public RemoteResponse ReleaseLicense(RemoteRequest  deactivateLicenseRequest, string token)
        {
            var serializedRequestData = JsonConvert.SerializeObject(deactivateLicenseRequest);
            var webResp = RemoteUtils.GetPOSTResponse(RemoteConstants.ReleaseLicenseUri, serializedRequestData, token);
            var resp = JsonConvert.DeserializeObject<RemoteResponse>(webResp.Content);
            if (resp == null)
                throw new AppException(-1006, "Errore interno del server");
            return resp;
        }

        /// <summary>
        /// No token is sent, so a password reset can be requested before logging in.
        /// </summary>
        public ResetPasswordResponse ResetPassword(ResetPasswordRequest  resetPasswordRequest)
        {
            var serializedRequestData = JsonConvert.SerializeObject(resetPasswordRequest);
            var webResp = RemoteUtils.GetPOSTResponse(RemoteConstants.ResetPasswordUri, serializedRequestData, "");
            var resp = JsonConvert.DeserializeObject<ResetPasswordResponse>(webResp.Content);
            if (resp == null)
                throw new AppException(-1006, "Errore interno del server");
            return resp;
        }

        public CheckTokenResponse CheckToken(CheckTokenRequest checkTokenRequest, string token)
        {
            var serializedRequestData = JsonConvert.SerializeObject(checkTokenRequest);
            var webResp = RemoteUtils.GetPOSTResponse(RemoteConstants.CheckTokenUri, serializedRequestData, token);
            var resp = JsonConvert.DeserializeObject<CheckTokenResponse>(webResp.Content);
            if (resp == null)
                throw new AppException(-1006, "Errore interno del server");
            return resp;
        }
    }
}
