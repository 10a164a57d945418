/*
 * Mutable state of one application's licence session: credentials, licence id, status outcome,
 * modules and counts, plus a copy constructor for taking a separate snapshot.
 */
using SyteNex.Dto;
using SyteNex.Remote;

namespace SyteNex.Model;

internal class ApplicationModel
{
    public ApplicationModel()
    {
        
    }

    public ApplicationModel(ApplicationModel model)
    {
        LastCheck = model.LastCheck;
        LicenseId = model.LicenseId;
        Logged = model.Logged;
        Mail = model.Mail;
        // The copy gets a new list, so adding or removing modules on it leaves the source list
        // unchanged, though both lists hold the same ModuleData objects.
        Moduli = new List<ModuleData>(model.Moduli);
        ReadFromModel = model.ReadFromModel;
        Software = model.Software;
        Status = model.Status;
        Token = model.Token;
        Available = model.Available;
        Total = model.Total;
        Lang = model.Lang;
    }

    public string Mail { get; set; } = string.Empty;
    public string Token { get; set; } = string.Empty;
    public string LicenseId { get; set; } = string.Empty;
    public Status Status { get; set; }
    public Software Software  { get; set; }
    public List<ModuleData> Moduli { get; set; } = new();
    public int Available  { get; set; }
    public int Total  { get; set; }
    public DateTime? LastCheck { get; set; }
    public bool Logged { get; set; }
    public bool ReadFromModel { get; set; }
    /// <summary>
    /// Lang has no initializer, so unlike the other strings it stays null until set.
    /// </summary>
    public string Lang { get; set; }
}
