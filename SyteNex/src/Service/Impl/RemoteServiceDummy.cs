/*
 * Stands in for the server by returning fixed, hard-coded responses without any network call.
 * AssignLicence, CheckLicense and RefreshLicense each build a new response with identical values
 * on every call, so a caller that changes one result does not affect the next. The other four
 * methods throw NotSupportedException. That is not an AppException, so handlers that only catch
 * AppException let it propagate.
 */
using SyteNex.Dto;
using SyteNex.Remote;
using SyteNex.Remote.Request;
using SyteNex.Remote.Response;
using System;
using System.Collections.Generic;

namespace SyteNex.Service.Impl
{
    class RemoteServiceDummy : IRemoteService
    {
        /// <summary>
        /// Login is not simulated. Any path that logs in through this implementation ends in
        /// NotSupportedException.
        /// </summary>
        public LoginResponse Login(string username, string password)
        {
            throw new NotSupportedException();
        }

        public RemoteResponse AssignLicence(RemoteRequest assignLicenceRequest, string token)
        {
            // The request and token are ignored. The reply reports success with Available 2 of
            // Total 4 and a single module, so licence logic sees an assigned licence.
            return new RemoteResponse
            {
                Available = 2,
                Total = 4,
                Result = "assigned",
                Status = "success",
                Id = "dmclnksnkld",
                Software = new Software { Name = "Paratie Plus 2024", Version = "2024" },
                Modules = new List<ModuleData> { new ModuleData { Id = "nflaleifm", Name = "VSP" } }
            };
        }

        /// <summary>
        /// Returns the same values as AssignLicence, without filtering modules or reading the
        /// request.
        /// </summary>
        public RemoteResponse CheckLicense(RemoteRequest checkModuleRequest, string token)
        {
            return new RemoteResponse
            {
                Available = 2,
                Total = 4,
                Result = "assigned",
                Status = "success",
                Id = "dmclnksnkld",
                Software = new Software { Name = "Paratie Plus 2024", Version = "2024" },
                Modules = new List<ModuleData> { new ModuleData { Id = "nflaleifm", Name = "VSP" } },
            };
        }

        public RemoteResponse RefreshLicense(RemoteRequest refreshRequest, string token)
        {
            return new RemoteResponse
            {
                Available = 2,
                Total = 4,
                Result = "assigned",
                Status = "success",
                Id = "dmclnksnkld",
                Software = new Software { Name = "Paratie Plus 2024", Version = "2024" },
                Modules = new List<ModuleData> { new ModuleData { Id = "nflaleifm", Name = "VSP" } },
            };
        }

        /// <summary>
        /// Release, password reset and token check are not simulated and throw.
        /// </summary>
        public RemoteResponse ReleaseLicense(RemoteRequest deactivateLicenseRequest, string token)
        {
            throw new NotSupportedException();
        }

        public ResetPasswordResponse ResetPassword(ResetPasswordRequest resetPasswordRequest)
        {
            throw new NotSupportedException();
        }

        public CheckTokenResponse CheckToken(CheckTokenRequest checkTokenRequest, string token)
        {
            throw new NotSupportedException();
        }
    }
}
