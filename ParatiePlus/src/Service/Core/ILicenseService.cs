/*
 * Declares the contract for license checks on the whole license and on a module chosen by integer
 * number. It also releases the license, detects a hardware key and shows a license manager.
 */
namespace ParatiePlus.Service.Core
{
    public interface ILicenseService
    {
        bool CheckLicense();

        bool CheckModule(int module);

        void ReleaseLicense();

        void enableVSPcheck();

        bool JustVspExe();

        bool IsLicensed();

        void ShowLicenseManager();

        bool HardwareKeyPresent();
    }
}
