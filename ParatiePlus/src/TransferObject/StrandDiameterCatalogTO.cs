/*
 * Pairs a UomSystemEnum value with a list of strand diameters, which starts empty so callers can
 * add entries directly.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;

namespace ParatiePlus.TransferObject
{
    public class StrandDiameterCatalogTO
    {
        public StrandDiameterCatalogTO()
        {
            StrandDiameters = new List<StrandDiameter>();
        }

        public UomSystemEnum Uom { get; set; }

        public List<StrandDiameter> StrandDiameters { get; set; }
    }
}
