// Stand-in for ActiproSoftware's licence registration: the stand-in controls are not Actipro's and need no
// licence, so nothing is checked or kept here.
namespace ActiproSoftware.Products
{
    public static class ActiproLicenseManager
    {
        public static void RegisterLicense(string licensee, string licenseKey)
        {
        }
    }
}
