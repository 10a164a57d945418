/*
 * Persists a chosen subset of the licence model under the current user's registry hive, as one
 * encrypted string value per application name and version. UpdateRegistry selects the fields and
 * WriteRegistryKey opens or creates the product\version subkey. SerializeEntry joins the fields
 * with '|' and encrypts them with CryptoUtils, and GetRegistryKey reverses this through
 * DeserializeEntry. Callers reach it through the Instance property.
 */
using System;
using Microsoft.Win32;
using SyteNex.Model;
using SyteNex.Dto;
using SyteNex.Utils;

namespace SyteNex
{
    public class RegistryManager
    {
        private RegistryManager() { }

        private static RegistryManager instance;

        /// <summary>
        /// The single instance is created on first access and reused afterwards.
        /// </summary>
        public static RegistryManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new RegistryManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// Base path under HKEY_CURRENT_USER. Product and version become nested subkeys beneath it,
        /// for example Root + name\1.0.
        /// </summary>
        private static string Root = @"SOFTWARE\HC_LICENSE\";
        /// <summary>
        /// Field separator in the stored string. Field values must not contain it, or the split on
        /// reading shifts the fields.
        /// </summary>
        private static char MainSeparator = '|';
        static RegistryKey TopKey = Registry.CurrentUser;
        /// <summary>
        /// All data for one product and version is kept in this single value name.
        /// </summary>
        private static string DataEntry = "data";

        public bool WriteRegistryKey(string application, string version, RegistryInformation registryInformation)
        {
            var registryKey = GetKey(application, version);

            // An existing key is reused; only when none exists is it created.
            registryKey ??= CreateKey(application, version);

            var serialized = SerializeEntry(registryInformation);

            // The null-conditional call skips the write when neither the lookup nor the creation
            // produced a key.
            registryKey?.SetValue(DataEntry, serialized);

            return true;
        }
        
        public RegistryInformation GetRegistryKey(string product, string version)
        {
            var registryKey = GetKey(product, version);

            if (registryKey == null)
            {
                return null;
            }

            // A key without the data value yields null, as does a missing key.
            var serialized = registryKey.GetValue(DataEntry) != null ? registryKey.GetValue(DataEntry).ToString() : null;

            if (serialized == null)
            {
                return null;
            }

            return DeserializeEntry(serialized);
        }

        public bool DeleteRegistryKey(string product, string version)
        {
            try
            {
                var registryKey = GetKey(product, version);

                if (registryKey != null)
                {
                    // Only the data value is removed; the subkey stays. DeleteValue throws for a
                    // missing value, which the catch turns into false.
                    registryKey.DeleteValue(DataEntry);
                    return true;
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Update Registry with the required informations
        /// not useful to store everything
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        internal bool UpdateRegistry(ApplicationModel model)
        {
            // Modules are flattened to one string by GenericUtils so they fit a single field of
            // the entry.
            var encodedModules = GenericUtils.EncodeModulesForRegistry(model.Moduli);
            RegistryInformation r = new RegistryInformation()
            {
                LastCheck = model.LastCheck,
                LicenseId = model.LicenseId,
                Token = model.Token,
                Mail = model.Mail,
                Modules = encodedModules
            };
            return WriteRegistryKey(model.Software.Name, model.Software.Version, r);
        }

        #region Private

        private RegistryKey GetKey(string product, string version)
        {
            // Opened writable because the same handle serves SetValue and DeleteValue.
            var root = TopKey.OpenSubKey(Root, true);
            if (root != null)
            {
                var registryKey = root.OpenSubKey(product + "\\" + version, true);
                if (registryKey != null)
                    return registryKey;
            }
            return null;
        }

        private RegistryKey CreateKey(string product, string version)
        {
            RegistryKey registryKey = TopKey;
            try
            {
                RegistryKey root = registryKey.OpenSubKey(Root, true);
                // When the root path is missing, it is created and then reopened writable, because
                // the handle returned by CreateSubKey is closed at once.
                if (root == null)
                {
                    TopKey.CreateSubKey(Root).Close();
                    root = registryKey.OpenSubKey(Root, true);
                }

                // Set the registry path for HKCU\SOFTWARE\App\Product\Version               
                root = root?.CreateSubKey(product ?? "");
                root = root?.CreateSubKey(version ?? "");

                return root;
            }
            catch (Exception e)
            {
                // Creation errors are only logged; null is returned and WriteRegistryKey then
                // writes nothing.
                Console.WriteLine(e.Message);
                return null;
            }
        }

        private string SerializeEntry(RegistryInformation registryInformation)
        {
            // A missing LastCheck is stored as the stamp "0".
            string stamp = registryInformation.LastCheck.HasValue ? GenericUtils.DateTimeToStamp(registryInformation.LastCheck.Value) : "0";
            string[] values =
            {
                registryInformation.Token,
                registryInformation.Mail,
                registryInformation.Modules,
                registryInformation.LicenseId,
                stamp
            };
            // Field order is Token, Mail, Modules, LicenseId, stamp; DeserializeEntry reads the
            // same indices, so the two methods must change together.
            var decodedString = string.Join(MainSeparator.ToString(), values);
            return CryptoUtils.Encrypt(decodedString);
        }

        private RegistryInformation DeserializeEntry(string serialized)
        {
            if (string.IsNullOrEmpty(serialized))
                return null;

            string decodedString = CryptoUtils.Decrypt(serialized);

            // A decrypted string with no separator is not in this format and yields null.
            if (!decodedString.Contains(MainSeparator))
                return null;

            string[] values = decodedString.Split(MainSeparator);
            if (values.Length < 4)
                return null;

            // The stamp is read from the fifth field. Any exception while building the object,
            // including from StampToDateTime, is logged and yields null.
            try
            {
                RegistryInformation r = new()
                {
                    Token = values[0],
                    Mail = values[1],
                    Modules = values[2],
                    LicenseId = values[3],
                    LastCheck = GenericUtils.StampToDateTime(values[4])
                };
                return r;
            }
            catch(Exception e)
            {
                Console.WriteLine(e.Message);
                return null;
            }
        }

        #endregion Private

    }
}
