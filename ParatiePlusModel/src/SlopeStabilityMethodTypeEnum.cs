namespace ParatiePlusModel.Model
{
    /// <summary>
    /// valori possibili
    /// </summary>
    public enum SlopeStabilityMethodTypeEnum
    {
        /// <summary>
        /// BISHOP is zero, so it is the default value.
        /// </summary>
        BISHOP,

        MORGENSTERN_PRICE,

        JANBU
    }
}
