namespace ParatiePlus.TransferObject
{
    /// <summary>
    /// An enum defining the type of retaining wall created by the wizard.
    /// </summary>
    public enum RetainingWallWizardEnum
    {
        /// <summary>
        /// Unknown field
        /// </summary>
        UNKNOWN,
        /// <summary>
        /// Multilevel tieback retaining wall
        /// </summary>
        MULTILEVEL_TIEBACK_EXCAVATION,
        /// <summary>
        /// Multilevel strutted retaining wall
        /// </summary>
        MULTILEVEL_STRUTTED_EXCAVATION,
        /// <summary>
        /// Cantilever retaining wall
        /// </summary>
        CANTILEVER_WALL, 
        /// <summary>
        /// Undrained analysis - History dependent retaining wall
        /// </summary>
        UNDRAINED_MODEL
    }
    /// <summary>
    /// An enum defining the available option of waler layout.
    /// </summary>
    public enum RetainingWallWizardWalerOptionEnum
    {
        /// <summary>
        /// All waler layouts
        /// </summary>
        ALL,
        /// <summary>
        /// Double H waler
        /// </summary>
        DOUBLEH,
        /// <summary>
        /// Double channel waler
        /// </summary>
        DOUBLEC,
        /// <summary>
        /// Single H waler
        /// </summary>
        H
    }
}
