namespace ParatiePlus.Settings
{
    /// <summary>
    /// Setting.AutoSave holds "No" or an interval such as "5 min"; No is the value that turns
    /// automatic saving off.
    /// </summary>
    public enum SaveEnum
    {
        No
    }
}
