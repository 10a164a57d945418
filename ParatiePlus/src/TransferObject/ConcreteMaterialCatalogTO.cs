using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;

namespace ParatiePlus.TransferObject
{
    /// <summary>
    /// Holds the concrete materials loaded for one unit-of-measure system; Uom records which system
    /// the values in Materials belong to.
    /// </summary>
    public class ConcreteMaterialCatalogTO
    {
        public ConcreteMaterialCatalogTO()
        {
            // Starts with an empty list so callers can add materials without a null check.
            Materials = new List<ConcreteMaterial>();
        }

        /// <summary>
        /// Sistema di unita di misura che carica la lista.
        /// </summary>
        public UomSystemEnum Uom { get; set; }

        /// <summary>
        /// Lista di ConcreteMaterial.
        /// </summary>
        public List<ConcreteMaterial> Materials { get; set; }
    }
}
