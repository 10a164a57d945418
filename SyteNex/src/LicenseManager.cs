/*
 * Coordinates licence checks, acquisition and release, token checks and password resets against a
 * remote service, and keeps the result in one shared static ApplicationModel. Both public entry
 * points first set the UI culture from the request language and rebuild the model from the
 * request. The internal methods then read the model to build remote requests, fold successful
 * responses back into it through GenericUtils, and persist it with RegistryManager.UpdateRegistry.
 * Remote failures go through ManageResponseError, which marks the model Unauthorized and throws an
 * AppException whose numeric code lets LicenceCheck choose the final status. Acquire, Release and
 * ResetPassword turn exceptions into messages in a caller-supplied list, while CheckToken and
 * CheckRefresh rethrow them as AppException.
 */
using System.Threading;
using System.Windows.Forms;
using SyteNex.Dto;
using SyteNex.Model;
using SyteNex.Remote.Request;
using SyteNex.Remote.Response;
using SyteNex.Service;
using SyteNex.Utils;
using Newtonsoft.Json;
using static SyteNex.Resources.ResourceLicenseManage;

namespace SyteNex
{
    public static class LicenseManager
    {
        /// <summary>
        /// State shared by every method here. Several methods reassign this property with the
        /// result of GenericUtils.BuildModel or UpdateModel, so read it afresh after those calls
        /// rather than holding an earlier reference.
        /// </summary>
        internal static ApplicationModel ApplicationModel { get; set; }
            = new ApplicationModel();
        /// <summary>
        /// Grace period in days, counted from LastCheck, during which a network failure (code
        /// -2001) still yields TemporaryAuthorized. LogicUtils compares elapsed TotalDays with a
        /// strict greater-than, so 20.5 days elapsed counts as expired and exactly 20 does not.
        /// </summary>
        public static readonly int MaxDaysOffline = 20;
        /// <summary>
        /// Proceeds with a full check of the software, attempting automatic login
        /// and keep track of the login status and informations
        /// </summary>
        /// <param name="authorizationRequest"></param>
        /// <returns></returns>
        /// <exception cref="AppException"></exception>
        public static AuthorizationResponse LicenceCheck(AuthorizationRequest authorizationRequest)
        {
            // Runs first so that messages read from the resource class afterwards, including those
            // inside thrown AppExceptions, follow the requested language.
            ManageLocalization(authorizationRequest.Lang);
            // Every later check in this method reads the model built here from the request, not
            // any earlier state.
            ApplicationModel = GenericUtils.BuildModel(authorizationRequest);
            // Without a mail or a token, no remote call is made and the response is built straight
            // from an Unauthorized model.
            if (string.IsNullOrEmpty(ApplicationModel.Mail))
            {
                ApplicationModel.Status = Status.Unauthorized;
            }
            else if (string.IsNullOrEmpty(ApplicationModel.Token))
            {
                ApplicationModel.Status = Status.Unauthorized;
            }
            else if (string.IsNullOrEmpty(ApplicationModel.Token))
            {
                ApplicationModel.Status = Status.Unauthorized;
            }
            else
            {
                try
                {
                    // The remote check runs only when a token exists and either a licence ID was
                    // read from the model or none is stored and nothing was read. Otherwise the
                    // status stays as BuildModel left it, and the Logged test below decides the
                    // result.
                    if (LogicUtils.CanProceedWithAutomaticLicenceCheck(ApplicationModel))
                    {
                        PerformTokenLogin();
                    }
                }
                catch (AppException e)
                {
                    // -2001 is the code ManageResponseError raises for network connection, invalid
                    // JSON and network security errors, so these get the offline grace. For
                    // example, a LastCheck 5 days ago gives TemporaryAuthorized, while one 25 days
                    // ago gives Error.
                    if (e.Code == -2001)
                    {
                        if (!LogicUtils.CheckTemporaryOfflineLimitExpiration(ApplicationModel))
                        {
                            ApplicationModel.Status = Status.TemporaryAuthorized;
                        }
                        else
                        {
                            ApplicationModel.Status = Status.Error;
                        }
                    }
                    else
                    {
                        // Any other AppException, such as -1009 for an expired token, ends as
                        // Unauthorized.
                        ApplicationModel.Status = Status.Unauthorized;
                    }
                }
                catch (Exception)
                {
                    // Exceptions that are not AppException are reported as Error rather than
                    // Unauthorized.
                    ApplicationModel.Status = Status.Error;
                }

                // TemporaryAuthorized survives whatever Logged says. In every other case a model
                // that is not logged in is forced to Unauthorized, which also replaces Error,
                // while Error with Logged true is kept.
                if (ApplicationModel.Status != Status.TemporaryAuthorized)
                {
                    if (!ApplicationModel.Logged || ApplicationModel.Status == Status.Unauthorized)
                    {
                        ApplicationModel.Status = Status.Unauthorized;
                    }
                }
            }

            // The response lists only modules that ended this flow with a non-empty Id.
            return BuildAuthResponse(ApplicationModel);
        }

        /// <summary>
        /// Simply opens the License Manager process and return
        /// </summary>
        /// <param name="authorizationRequest"></param>
        /// <returns></returns>
        /// <exception cref="AppException"></exception>
        public static AuthorizationResponse OpenLicenseManager(AuthorizationRequest authorizationRequest)
        {
            ManageLocalization(authorizationRequest.Lang);
            ApplicationModel = GenericUtils.BuildModel(authorizationRequest);
            // ShowDialog blocks until the form closes. BuildAuthResponse reads ApplicationModel
            // only afterwards, so changes made to it while the dialog was open appear in the
            // response.
            OpenManager();
            return BuildAuthResponse(ApplicationModel);
        }

        /// <summary>
        /// Checks whether the process needs to disconnect because the licence ID
        /// has been disassigned
        /// </summary>
        /// <returns></returns>
        internal static bool CheckDisconnect()
        {
            // An empty or null licence ID means the process should disconnect.
            if (string.IsNullOrEmpty(ApplicationModel.LicenseId))
                return true;

            return false;
        }

        /// <summary>
        /// Acquire the license for the main or the module software
        /// </summary>
        /// <param name="nome"></param>
        /// <param name="mainSoftware"></param>
        /// <param name="errors"></param>
        /// <returns></returns>
        internal static bool Acquire(string nome, bool mainSoftware, ref List<string> errors)
        {
            bool ok = true;
            // Cleared first so the list holds only this call's messages.
            errors.Clear();
            IRemoteService remoteService = ServiceLocator.Instance.RemoteService;
            RemoteRequest remoteRequest = RemoteUtils.GetRemoteRequestFromApplicationModel(ApplicationModel);
            // The predicate needs mainSoftware to be false and a matching name. For the main
            // software the module list ends empty; for a module, only the entries named nome are
            // sent.
            remoteRequest.Modules = remoteRequest.Modules.Where(o => !mainSoftware && o.Name == nome).ToList();
            string token = ApplicationModel.Token;
            try
            {
                RemoteResponse remoteResponse = remoteService.AssignLicence(remoteRequest, token);
                if (remoteResponse.Status == "success")
                {
                    // On success the model is rebuilt from the response and written to the
                    // registry before returning true.
                    ApplicationModel = GenericUtils.BuildModel(remoteResponse, ApplicationModel);
                    RegistryManager.Instance.UpdateRegistry(ApplicationModel);
                }
                else if (remoteResponse.Status == "failure")
                {
                    // A not_found failure still updates and persists the model from the server's
                    // answer before ManageResponseError raises -1013.
                    if (remoteResponse.Result == "not_found")
                    {
                        ApplicationModel = GenericUtils.BuildModel(remoteResponse, ApplicationModel);
                        RegistryManager.Instance.UpdateRegistry(ApplicationModel);
                    }
                    ManageResponseError(remoteResponse.Result, remoteResponse.Message);
                }
                else
                {
                    // Any other status, including partial, goes through error handling; here only
                    // success counts as acquired.
                    ManageResponseError(remoteResponse.Result, remoteResponse.Message);
                }
            }
            catch (AppException applicationException)
            {
                // Exceptions never leave this method: each one adds its message to errors and
                // makes the result false.
                Console.WriteLine(applicationException.Message);
                errors.Add(applicationException.Message);
                ok = false;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                errors.Add(e.Message);
                ok = false;
            }

            return ok;
        }

        /// <summary>
        /// Release the license for the main or the module software
        /// </summary>
        /// <param name="id"></param>
        /// <param name="nome"></param>
        /// <param name="mainSoftware"></param>
        /// <param name="errors"></param>
        /// <returns></returns>
        internal static bool Release(string id, string nome, bool mainSoftware, ref List<string> errors)
        {
            // Unlike Acquire, errors is not cleared, so messages are appended to whatever the
            // caller passed in.
            bool ok = true;
            IRemoteService remoteService = ServiceLocator.Instance.RemoteService;
            RemoteRequest remoteRequest = RemoteUtils.GetRemoteRequestFromApplicationModel(ApplicationModel);

            if (!mainSoftware)
            {
                // For a module release the licence ID is blanked and the modules are narrowed to
                // nome, so only that module entry is sent.
                remoteRequest.LicenseId = string.Empty;
                remoteRequest.Modules = remoteRequest.Modules.Where(o => !mainSoftware && o.Name == nome).ToList();
            }

            try
            {
                RemoteResponse remoteResponse = remoteService.ReleaseLicense(remoteRequest, ApplicationModel.Token);
                // Partial with not_found is treated like success, since the server reports the
                // licence as no longer held.
                if (remoteResponse.Status == "success" || (remoteResponse.Status == "partial" && remoteResponse.Result == "not_found"))
                {
                    ok = true;
                    // Releasing the main software clears the licence ID and every module Id, sets
                    // Unauthorized and copies the seat counts from the response.
                    if (mainSoftware)
                    {
                        ApplicationModel.LicenseId = string.Empty;
                        ApplicationModel.Moduli.ForEach(o =>
                        {
                            o.Id = string.Empty;
                        });
                        ApplicationModel.Status = Status.Unauthorized;
                        ApplicationModel.Available = remoteResponse.Available;
                        ApplicationModel.Total = remoteResponse.Total;
                    }
                    else
                    {
                        // FirstOrDefault gives 0 for available and total when the response lacks
                        // an entry named nome.
                        int available = remoteResponse.Modules.Where(o => o.Name == nome).Select(o => o.Available).FirstOrDefault();
                        int total = remoteResponse.Modules.Where(o => o.Name == nome).Select(o => o.Total).FirstOrDefault();
                        ApplicationModel.Moduli.ForEach(o =>
                        {
                            if (o.Name == nome)
                            {
                                o.Id = string.Empty;
                                o.Available = available;
                                o.Total = total;
                            }
                        });
                    }
                    // The registry is written after either branch, so the stored state matches the
                    // cleared Ids.
                    RegistryManager.Instance.UpdateRegistry(ApplicationModel);
                }
                else
                {
                    ManageResponseError(remoteResponse.Result, remoteResponse.Message);
                }
            }
            catch (AppException applicationException)
            {
                ok = false;
                Console.WriteLine(applicationException.Message);
                errors.Add(applicationException.Message);
            }
            catch (Exception e)
            {
                ok = false;
                Console.WriteLine(e.Message);
                errors.Add(e.Message);
            }

            return ok;
        }

        /// <summary>
        /// Starts the procedure for a reset of the software account password
        /// </summary>
        /// <param name="mail"></param>
        /// <param name="errors"></param>
        /// <returns></returns>
        internal static bool ResetPassword(string mail, ref List<string> errors)
        {
            // Starts false. The result becomes response.Success, and any exception resets it to
            // false.
            bool ok = false;
            errors.Clear();
            IRemoteService remoteService = ServiceLocator.Instance.RemoteService;
            // The request carries only the mail address; no token is sent.
            ResetPasswordRequest request = new ResetPasswordRequest
            (){ Mail = mail};
            try
            {
                ResetPasswordResponse response = remoteService.ResetPassword(request);
                ok = response.Success;
                if (!ok)
                {
                    ManageResponseError(response.Code, response.Message);
                }
            }
            catch (AppException applicationException)
            {
                Console.WriteLine(applicationException.Message);
                errors.Add(applicationException.Message);
                ok = false;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                errors.Add(e.Message);
                ok = false;
            }
            return ok;
        }

        /// <summary>
        /// Call remote interface to check the provided token validity.
        /// File Registry is updated if the response returns successfully
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        /// <exception cref="AppException"></exception>
        internal static bool CheckToken(string token)
        {
            // Unlike Acquire, failures propagate. AppException is rethrown unchanged, JSON parse
            // errors become -2002 and anything else becomes -1006.
            bool ok = false;
            IRemoteService remoteService = ServiceLocator.Instance.RemoteService;
            RegistryManager registryManager = RegistryManager.Instance;
            CheckTokenRequest request =
                new()
                {
                    Token = token
                };

            try
            {
                CheckTokenResponse response = remoteService.CheckToken(request, token);
                ok = response.Success;
                if (ok)
                {
                    // Only a successful check rebuilds the model and persists it.
                    ApplicationModel = GenericUtils.BuildModel(response, ApplicationModel);
                    registryManager.UpdateRegistry(ApplicationModel);
                }
                else
                {
                    ManageResponseError(response.Code, response.Message);
                }
            }
            catch (AppException applicationException)
            {
                Console.WriteLine(applicationException.Message);
                throw;
            }
            catch (JsonReaderException jre)
            {
                Console.WriteLine(jre.Message);
                throw new AppException(-2002, jre.Message);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw new AppException(-1006, e.Message);
            }

            return ok;
        }

        /// <summary>
        /// Call remote interface to refresh the token for web applications.
        /// File Registry is updated if the response returns successfully
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        /// <exception cref="AppException"></exception>
        internal static bool CheckRefresh(string token)
        {
            bool ok = false;
            IRemoteService remoteService = ServiceLocator.Instance.RemoteService;
            RegistryManager registryManager = RegistryManager.Instance;
            RemoteRequest request =
                RemoteUtils.GetRemoteRequestFromApplicationModel(ApplicationModel);

            try
            {
                // Success requires Status exactly "success". The response is merged with
                // UpdateModel rather than BuildModel.
                RemoteResponse response = remoteService.RefreshLicense(request, token);
                ok = response.Status == "success";
                if (ok)
                {
                    ApplicationModel = GenericUtils.UpdateModel(response, ApplicationModel);
                    registryManager.UpdateRegistry(ApplicationModel);
                }
                else
                {
                    ManageResponseError(response.Result, response.Message);
                }
            }
            catch (AppException applicationException)
            {
                Console.WriteLine(applicationException.Message);
                throw;
            }
            catch (JsonReaderException jre)
            {
                Console.WriteLine(jre.Message);
                // Same mapping as CheckToken: -2002 for malformed JSON and -1006 for other
                // exceptions.
                throw new AppException(-2002, jre.Message);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw new AppException(-1006, e.Message);
            }

            return ok;
        }

        /// <summary>
        /// Performs a logout by clearing login informations
        /// </summary>
        internal static void Logout()
        {
            // Only the token and the Logged flag are cleared; mail, licence ID and modules stay in
            // the model and in the registry.
            ApplicationModel.Token = string.Empty;
            ApplicationModel.Logged = false;
            RegistryManager.Instance.UpdateRegistry(ApplicationModel);
        }

        internal static void PerformTokenLogin()
        {
            // With no token, the method returns without a remote call and leaves the status
            // untouched.
            if (!string.IsNullOrEmpty(ApplicationModel.Token))
            {
                IRemoteService remoteService = ServiceLocator.Instance.RemoteService;
                RegistryManager registryManager = RegistryManager.Instance;
                string token = ApplicationModel.Token;
                RemoteRequest remoteRequest = RemoteUtils.GetRemoteRequestFromApplicationModel(ApplicationModel);

                RemoteResponse remoteResponse = remoteService.CheckLicense(remoteRequest, token);
                // Partial is accepted here as well as success, unlike in Acquire.
                if (remoteResponse.Status == "success" || remoteResponse.Status == "partial")
                {
                    ApplicationModel = GenericUtils.BuildModel(remoteResponse, ApplicationModel);
                    registryManager.UpdateRegistry(ApplicationModel);
                }
                else if (remoteResponse.Status == "failure")
                {
                    // As in Acquire, a not_found failure is persisted before the error is raised.
                    if (remoteResponse.Result == "not_found")
                    {
                        ApplicationModel = GenericUtils.BuildModel(remoteResponse, ApplicationModel);
                        RegistryManager.Instance.UpdateRegistry(ApplicationModel);
                    }
                    ManageResponseError(remoteResponse.Result, remoteResponse.Message);
                }
                else
                {
                    ManageResponseError(remoteResponse.Result, remoteResponse.Message);
                }
            }
        }

        /// <summary>
        /// Marks the application as unauthorized and translates the remote error code
        /// into the corresponding application exception
        /// </summary>
        /// <param name="code"></param>
        /// <param name="message"></param>
        internal static void ManageResponseError(string code, string message)
        {
            // Status is set before the switch, so the model is Unauthorized even when the method
            // returns without throwing.
            ApplicationModel.Status = Status.Unauthorized;
            // Maps each remote code to a numeric AppException. Credential, token, account and
            // API-key errors also set Logged to false; the other cases leave it as it was unless
            // they set it themselves.
            switch (code)
            {
                case "ERR_GENERIC":
                    throw new AppException(-9999, ERR_GENERIC);

                case "ERR_USER_NO_COMPANY":
                    ApplicationModel.Logged = false;
                    throw new AppException(-1000, ERR_USER_NO_COMPANY);

                case "ERR_MISSING_FIELD":
                    throw new AppException(-1001, ERR_MISSING_FIELD);

                case "ERR_INVALID_SOFTWARE_STRUCTURE":
                    throw new AppException(-1002, ERR_INVALID_SOFTWARE_STRUCTURE);

                case "ERR_USER_NOT_FOUND":
                    ApplicationModel.Logged = false;
                    throw new AppException(-1003, ERR_USER_NOT_FOUND);

                case "ERR_SOFTWARE_NOT_FOUND":
                    ApplicationModel.Logged = false;
                    throw new AppException(-1004, ERR_SOFTWARE_NOT_FOUND);

                case "ERR_NO_LICENSE_AVAILABLE":
                    // The session is kept logged in here: the user is authenticated, but no seat
                    // is free.
                    ApplicationModel.Logged = true;
                    throw new AppException(-1005, ERR_NO_LICENSE_AVAILABLE);

                case "ERR_INTERNAL_SERVER_ERROR":
                    // Server-side failures pass the server's own message through instead of a
                    // resource string.
                    throw new AppException(-1006, message);

                case "ERR_INVALID_CREDENTIALS":
                    ApplicationModel.Logged = false;
                    throw new AppException(-1007, ERR_INVALID_CREDENTIALS);

                case "ERR_INVALID_TOKEN":
                    ApplicationModel.Logged = false;
                    throw new AppException(-1008, ERR_INVALID_TOKEN);

                case "ERR_TOKEN_NOT_FOUND":
                // Both token cases share code -1009 and the expired-token message.
                case "ERR_TOKEN_EXPIRED":
                    ApplicationModel.Logged = false;
                    throw new AppException(-1009, ERR_TOKEN_EXPIRED);

                case "ERR_MISSING_API_KEY":
                    ApplicationModel.Logged = false;
                    throw new AppException(-1010, ERR_MISSING_API_KEY);

                case "ERR_INVALID_API_KEY":
                    ApplicationModel.Logged = false;
                    throw new AppException(-1011, ERR_INVALID_API_KEY);

                // The three -2001 cases are what LicenceCheck treats as offline. Of these, only
                // ERR_INVALID_JSON leaves Logged unchanged, and it reports the network connection
                // message.
                case "ERR_NETWORK_CONNECTION":
                    ApplicationModel.Logged = false;
                    throw new AppException(-2001, ERR_NETWORK_CONNECTION);

                case "ERR_INVALID_JSON":
                    throw new AppException(-2001, ERR_NETWORK_CONNECTION);

                case "ERR_NETWORK_SECURITY":
                    ApplicationModel.Logged = false;
                    throw new AppException(-2001, ERR_NETWORK_SECURITY);

                case "ERR_SOFTWARE_VERSION_NOT_FOUND":
                    throw new AppException(-1012, ERR_SOFTWARE_VERSION_NOT_FOUND);

                // These lowercase codes come from the Result field of licence responses rather
                // than the ERR_ codes.
                case "not_found":
                    throw new AppException(-1013, ERR_NO_LICENSE_ASSIGNED);

                case "unavailable":
                    throw new AppException(-1005, ERR_NO_LICENSE_AVAILABLE);

                case "error":
                    throw new AppException(-1006, message);
            }

            // When neither the code nor this exact message matches, the method returns normally
            // after only setting Status, and the caller carries on.
            if (message == "User has no company associated")
            {
                throw new AppException(-1006, ERR_USER_CONFIGURATION);
            }
        }

        /// <summary>
        /// Calls the encapsulated License Manager software
        /// </summary>
        private static void OpenManager()
        {
            LicenseManagerForm licenseManagerForm = new();
            licenseManagerForm.ShowDialog();
        }

        /// <summary>
        /// Build an AuthorizationResponse from the current application model
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        private static AuthorizationResponse BuildAuthResponse(ApplicationModel model)
        {
            // Module holds only the names of modules with a non-empty Id, meaning those with a
            // licence assigned.
            AuthorizationResponse ar = new()
            {
                Application = model.Software.Name,
                Version = model.Software.Version,
                Message = string.Empty,
                Status = model.Status,
                Module = model.Moduli.Where(o => !string.IsNullOrEmpty(o.Id)).Select(o => o.Name).ToList()
            };
            return ar;
        }

        private static void ManageLocalization(string lang)
        {
            // Only an exact "en" selects en-US; null, "EN" or any other value gives it-IT.
            if (lang == "en")
            {
                Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en-US");
            }
            else
            {
                Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("it-IT");
            }
        }

    }
}
