using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
namespace ParatiePlus.TransferObject
{
    /// <summary>
    /// Transfer Object per diametri barre di armatura
    /// </summary>
    public class RebarDiameterCatalogTO
    {
        // Constructor
        public RebarDiameterCatalogTO()
        {
            // Starts with an empty list, so code reading the catalogue never gets a null list.
            RebarDiameters = new List<RebarDiameter>();
        }

        /// <summary>
        /// Unit system that the diameters in the list are given in.
        /// </summary>
        public UomSystemEnum Uom { get; set; }
        public List<RebarDiameter> RebarDiameters { get; set; }
    }
}
