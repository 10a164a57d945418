using SyteNex.Model;

namespace SyteNex
{
    /// <summary>
    /// Class that contains all the utilities functions for the logic of the software process
    /// </summary>
    internal class LogicUtils
    {
        /// <summary>
        /// Check if it's possible to proceed in checking/acquiring licence
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static bool CanProceedWithAutomaticLicenceCheck(ApplicationModel model)
        {
            // Re-checks the token even though LicenceCheck already requires it, because the method
            // is public and callable on its own.
            bool tokenPresent = !string.IsNullOrEmpty(model.Token);
            //If it's a re-login in a software for which is aware to have a Licence Id
            bool licenseIdPresent =
                !string.IsNullOrEmpty(model.LicenseId)
                && model.ReadFromModel;
            //None stored information about the licence
            bool licenseNull =
                string.IsNullOrEmpty(model.LicenseId)
                && !model.ReadFromModel;
            // The check goes ahead only when the stored license id and ReadFromModel agree: both
            // present, or both absent.
            return tokenPresent && (licenseIdPresent || licenseNull);
        }

        /// <summary>
        /// Check if the " offline only" operation limit is expired
        /// </summary>
        /// <param name="applicationModel"></param>
        /// <returns></returns>
        public static bool CheckTemporaryOfflineLimitExpiration(ApplicationModel applicationModel)
        {
            // A missing LastCheck is taken as DateTime.MinValue, so the limit counts as expired
            // and no grace applies. For example, a check 21 days ago is more than 20, so it is
            // expired.
            return (DateTime.Now - applicationModel.LastCheck.GetValueOrDefault()).TotalDays > LicenseManager.MaxDaysOffline;
        }
    }
}
