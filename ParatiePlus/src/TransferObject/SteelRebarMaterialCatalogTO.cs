/*
 * Pairs a UomSystemEnum value with a list of rebar steel materials, which starts empty so callers
 * can add entries directly.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;

namespace ParatiePlus.TransferObject
{
    public class SteelRebarMaterialCatalogTO
    {
        public SteelRebarMaterialCatalogTO()
        {
            Materials = new List<SteelRebarMaterial>();
        }

        public UomSystemEnum Uom { get; set; }

        public List<SteelRebarMaterial> Materials { get; set; }
    }
}
