using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.TransferObject
{
    /// <summary>
    ///     <see cref="SteelMaterial"/> catalog transfer object
    /// </summary>
    public class SteelMaterialCatalogTO
    {
        #region constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public SteelMaterialCatalogTO()
        {
            // Materials starts as an empty list, so a new catalog has no materials but can be read
            // without a null check until the property is reassigned.
            this.Materials = new List<SteelMaterial>();
        }
        #endregion

        #region property

        /// <summary>
        /// Uom System
        /// </summary>
        public UomSystemEnum Uom { get; set; }

        /// <summary>
        /// Materials List
        /// </summary>
        public List<SteelMaterial> Materials { get; set; }

        #endregion
    }
}
