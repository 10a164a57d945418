namespace VerificationModule.Utils
{
    /// <summary>
    /// Type of material: steel beam, reinforced concrete, rebars (used as property of reinforced concrete material).
    /// </summary>
    public enum MaterialType
    {
        /// <summary>
        /// UNDEFINED is 0, so it is the value a field holds when no material is set.
        /// </summary>
        UNDEFINED = 0,
        STEEL_BEAM = 1,
        CONCRETE_REINFORCED = 2
    }
}
