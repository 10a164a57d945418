namespace ParatiePlus.TransferObject
{
    /// <summary>
    /// An enum defining the type of slope stability wall.
    /// </summary>
    public enum SlopeStabWizardEnum
    {
        /// <summary>
        /// Unknown field
        /// </summary>
        UNKNOWN,
        /// <summary>
        /// Complex embankment
        /// </summary>
        EMBANKMENT,
        /// <summary>
        /// Sample embankment
        /// </summary>
        SIMPLE_EMBANKMENT,
        /// <summary>
        /// Sample slope
        /// </summary>
        SLOPE,
        /// <summary>
        /// Levee
        /// </summary>
        LEVEE
    }
}
