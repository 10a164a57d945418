namespace ParatiePlus.TransferObject
{
    /// <summary>
    /// Custom is the only member that is not a standard use class.
    /// </summary>
    public enum NTC_ClasseUsoEnum
    {
        I,
        II,
        III,
        IV,
        Custom
    }
}
