namespace ParatiePlus.TransferObject
{
    /// <summary>
    /// An enum with all the messages passed in general sniffer
    /// </summary>
    public enum SystemMessageEnum
    {
        /// <summary>
        /// Guids defining stratigraphy and pressure lines are correctly aligned
        /// </summary>
        GUID_ALIGNED
    }
}
