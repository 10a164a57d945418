namespace ParatiePlusModel.Model
{
    /// <summary>
    /// VALID is zero, so a default value reads as valid even when no surface was calculated.
    /// </summary>
    public enum SlopeStabilityCriticalSurfaceClassification
    {
        /// <summary>
        /// The critical surface is valid
        /// </summary>
        VALID,

        /// <summary>
        /// The critical surface is NOT valid
        /// </summary>
        NOT_VALID,

        /// <summary>
        /// The critical surface was not calculated
        /// </summary>
        NOT_AVAILABLE,

        /// <summary>
        /// The critical surface has some flaws
        /// </summary>
        POOR_TOLERANCE
    }
}
