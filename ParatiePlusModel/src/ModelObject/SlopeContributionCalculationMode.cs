namespace ParatiePlusModel.Model.ModelObject
{
    /// <summary>
    /// Metodo di calcolo dell'effetto dell'Equivalent slope o Surcharge in Paratie
    /// </summary>
    public enum SlopeContributionCalculationMode
    {
        /// <summary>
        /// SURCHARGE is zero, so it is the default mode.
        /// </summary>
        SURCHARGE,
        EQUIVALENT_SLOPE
    }
}
