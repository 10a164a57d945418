/*
 * Declares the COM interface, under a fixed GUID, that license checks go through.
 */
using System.Runtime.InteropServices;

[ComVisible(true), Guid(Contract.Constants.ServerInterface)]
public interface IServer
{
    int LicenseCheck(ref int moduleId, string application, string version, string language);
}
