/*
 * Converts the licence model to and from its stored and transmitted forms: tick-based timestamps,
 * module lists as JSON for the registry, and ApplicationModel instances built from an
 * authorization request, a server check response or a token check. The request-based BuildModel
 * overlays saved registry values onto the requested modules. The response-based BuildModel and
 * UpdateModel build their results as copies through the ApplicationModel copy constructor. All
 * module merging goes through IntegrateAppModuleWithRegistered, which matches modules by exact
 * name and updates only modules already in the model.
 */
using SyteNex.Dto;
using SyteNex.Model;
using SyteNex.Remote.Response;
using Newtonsoft.Json;
using System.Net.Mail;

namespace SyteNex.Utils
{
    internal static class GenericUtils
    {
        /// <summary>
        /// Trasforma una data in Timestamp
        /// </summary>
        public static string DateTimeToStamp(DateTime date)
        {
            // Ticks are written as a plain invariant-culture integer so StampToDateTime can parse
            // them back; DateTimeKind is not part of the value and comes back Unspecified.
            return date.Ticks.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Trasforma un Timestamp en Data
        /// </summary>
        public static DateTime? StampToDateTime(string stamp)
        {
            long ticks = 0;
            // A non-numeric or empty stamp gives null; a number outside DateTime's tick range
            // parses, but then the constructor throws ArgumentOutOfRangeException.
            if (long.TryParse(stamp, out ticks))
            {
                return new DateTime(ticks);
            }
            else
            {
                return null;
            }
        }

        public static bool IsValidEmail(string email)
        {
            // email must not be null, since Trim runs before the try block.
            string trimmedEmail = email.Trim();

            if (trimmedEmail.EndsWith(".", StringComparison.Ordinal))
            {
                return false;
            }
            try
            {
                var addr = new MailAddress(email);
                // The untrimmed input is parsed, but the result must equal the trimmed text, so a
                // form with a display name and angle brackets fails because Address holds only the
                // bare address.
                return addr.Address == trimmedEmail;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Estrae la lista di moduli nel formato stringa passato dal registry. Il metodo torna la lista vuota in caso di errore o nel caso in cui non vi siano righe al suo interno
        /// </summary>
        public static List<ModuleData> ExtractModuleDataFromRegistry(string data)
        {
            var result = new List<ModuleData>();
            try
            {
                // A JSON null payload deserializes to null and leaves the empty list; JSON errors
                // are only written to the console.
                var extractedValues = JsonConvert.DeserializeObject<List<ModuleData>>(data);
                if (extractedValues != null)
                {
                    result = extractedValues;
                }
            }
            catch (JsonException ex)
            {
                Console.WriteLine(ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Estrae la lista dei moduli dai dati passati dall'authRequest
        /// </summary>
        public static List<ModuleData> ExtractModuleDataFromAuthRequest(AuthorizationRequest data)
        {
            var result = new List<ModuleData>();
            // Each name becomes a ModuleData with only Name set; Id and counts come later from
            // IntegrateAppModuleWithRegistered in BuildModel.
            foreach (var moduleName in data.Module)
            {
                result.Add(new ModuleData
                {
                    Name = moduleName
                });
            }
            return result;
        }

        /// <summary>
        /// Crea il modello di partenza data la richiesta di autorizzazione
        /// </summary>
        public static ApplicationModel BuildModel(AuthorizationRequest authorizationRequest)
        {
            var result = new ApplicationModel
            {
                Software = new Remote.Software
                {
                    Name = authorizationRequest.Application,
                    Version = authorizationRequest.Version
                },
                Moduli = ExtractModuleDataFromAuthRequest(authorizationRequest),
                Lang = authorizationRequest.Lang
            };

            // Registry data is looked up by application and version; when there is none, the model
            // keeps only the request values and ReadFromModel is not set here.
            var data = RegistryManager.Instance.GetRegistryKey(authorizationRequest.Application, authorizationRequest.Version);
            if (data != null)
            {
                result.LicenseId = data.LicenseId;
                result.Token = data.Token;
                result.Mail = data.Mail;
                result.LastCheck = data.LastCheck;
                result.ReadFromModel = true;
                // Registry modules not named in the request are dropped; a requested module keeps
                // its unset Id unless the registry has an entry with the same name.
                IntegrateAppModuleWithRegistered(result.Moduli, ExtractModuleDataFromRegistry(data.Modules));
            }
            return result;
        }

        /// <summary>
        /// Crea il modello aggiornato data la risposta del server
        /// </summary>
        public static ApplicationModel BuildModel(RemoteResponse checkModuleResponse, ApplicationModel applicationModel)
        {
            // A failure whose result is not_found is treated like success: a not_found reply
            // without an Id gives Status.NeedUpdate with Logged true, and a reply with an Id gives
            // Status.Authorized. Any other status only stamps LastCheck and sets Unauthorized.
            if (checkModuleResponse.Status == "success" || checkModuleResponse.Status == "partial" || (checkModuleResponse.Status == "failure" && checkModuleResponse.Result == "not_found"))
            {
                var result = new ApplicationModel(applicationModel)
                {
                    LastCheck = DateTime.Now,
                    LicenseId = checkModuleResponse.Id,
                    Status = string.IsNullOrEmpty(checkModuleResponse.Id) ? Status.NeedUpdate : Status.Authorized,
                    Logged = true,
                    Available = checkModuleResponse.Available,
                    Total = checkModuleResponse.Total
                };

                // Modules missing from the response keep their current Id and counts.
                if (checkModuleResponse.Modules != null)
                {
                    IntegrateAppModuleWithRegistered(result.Moduli, checkModuleResponse.Modules);
                }

                return result;
            }
            else
            {
                return new ApplicationModel(applicationModel)
                {
                    LastCheck = DateTime.Now,
                    Status = Status.Unauthorized
                };
            }

        }

        /// <summary>
        /// Aggiorna le quantità disponibili del modello data la risposta del server
        /// </summary>
        public static ApplicationModel UpdateModel(RemoteResponse checkModuleResponse, ApplicationModel applicationModel)
        {
            var result = new ApplicationModel(applicationModel);
            // Only success updates the counts; partial or failure return an unchanged copy, and
            // module Ids are never replaced here because updateQuantityOnly is true.
            if (checkModuleResponse.Status == "success") 
            {
                result.Available = checkModuleResponse.Available;
                result.Total = checkModuleResponse.Total;
                if (checkModuleResponse.Modules != null)
                {
                    IntegrateAppModuleWithRegistered(result.Moduli, checkModuleResponse.Modules, true);
                }
            }
         
            return result;
        }
        /// <summary>
        /// Crea il modello in attesa dato il checkToken
        /// </summary>
        public static ApplicationModel BuildModel(CheckTokenResponse checkTokenResponse, ApplicationModel applicationModel)
        {
            // The token response is not read; only the check time, the Pending status and the
            // Logged flag change.
            var result = new ApplicationModel(applicationModel)
            {
                LastCheck = DateTime.Now,
                Status = Status.Pending,
                Logged = true
            };
            return result;
        }

        /// <summary>
        /// Aggiorna l'id del modulo indicato nel modello oppure lo aggiunge se non presente
        /// </summary>
        public static void UpdateModule(string moduleName, string licenseId, ApplicationModel applicationModel)
        {
            //Se contiene il modulo deve aggiornare il modulo con l'id pervenuto, in caso contrario lo aggiunge
            if (applicationModel.Moduli.Where(m => m.Name.Equals(moduleName)).Any())
            {
                // Mutates the given model in place; the name match is case-sensitive, and if names
                // repeat, every module with that name gets the new Id.
                foreach (var module in applicationModel.Moduli)
                {
                    if (module.Name == moduleName)
                    {
                        module.Id = licenseId;
                    }
                }
            }
            else
            {
                applicationModel.Moduli.Add(new ModuleData
                {
                    Id = licenseId,
                    Name = moduleName
                });
            }
        }

        public static string EncodeModulesForRegistry(List<ModuleData> modules)
        {
            // Produces the JSON text that ExtractModuleDataFromRegistry reads back.
            return JsonConvert.SerializeObject(modules);
        }


        /// <summary>
        /// For each model module, the first source module with the same name supplies Available and
        /// Total, and also Id unless updateQuantityOnly is set. Example: model [A, B] with source
        /// [B(Id 7, 3 of 10), C] gives B Id 7 with 3 of 10, leaves A unchanged and ignores C.
        /// </summary>
        private static void IntegrateAppModuleWithRegistered(List<ModuleData> modulesFromModel, List<ModuleData> modulesFromRegistry, bool updateQuantityOnly = false)
        {
            for (int i = 0; i < modulesFromModel.Count; i++)
            {
                var modelFromRegistry = modulesFromRegistry.Where(o => o.Name == modulesFromModel[i].Name).FirstOrDefault();
                if (modelFromRegistry != null)
                {
                    if (!updateQuantityOnly)
                    {
                        modulesFromModel[i].Id = modelFromRegistry.Id;
                    }
                    modulesFromModel[i].Available = modelFromRegistry.Available;
                    modulesFromModel[i].Total = modelFromRegistry.Total;
                }
            }
        }

    }
}
