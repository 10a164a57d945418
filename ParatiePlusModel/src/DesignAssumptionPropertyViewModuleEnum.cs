using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlusModel.Model
{
    /// <summary>
    /// ALL comes before the three condition modules, so it is zero and is the default.
    /// </summary>
    public enum DesignAssumptionPropertyViewModuleEnum
    {
        ALL,

        /// <summary>
        /// Paratie document
        /// </summary>
        PARATIE,

        /// <summary>
        /// Condition A
        /// </summary>
        TYPE_A,

        /// <summary>
        /// Condition M
        /// </summary>
        TYPE_M,

        /// <summary>
        /// Condition R
        /// </summary>
        TYPE_R
    }
}
