// Example: opens the licence manager of SyteNex the way the COM server (Contract) does with
// modules == -1, under Mono, against the licence server stand-in (../LicenseServer.cs), which refuses
// every login and licence. Run it with ../example.sh.
using System;
using SyteNex;
using SyteNex.Dto;

public static class Program
{
    [STAThread]
    public static int Main(string[] args)
    {
        var request = new AuthorizationRequest
        {
            Application = "ParatiePlus",
            Version = args.Length > 0 ? args[0] : "2024",
            Module = { "VSP", "Seepage", "Flac" },
            Lang = "en"
        };
        AuthorizationResponse response = LicenseManager.OpenLicenseManager(request);
        Console.WriteLine("Licence manager closed: " + response.Status);
        return 0;
    }
}
