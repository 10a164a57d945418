/*
 * Stage-specific data for a soil layer: polygonal profiles, starting empty, and optional
 * replacement soils for the driving and resistant sides on the left and right.
 */
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;

namespace ParatiePlusModel.Model.ModelObject
{
    public class SoilLayerStageDependentData : BaseModelObject
    {
        public SoilLayerStageDependentData() : base()
        {
            // The list exists from construction so profiles can be added directly.
            this.PolygonalProfiles = new List<PolygonXZ>();
        }

        public SoilLayerStageDependentData(int id) : this()
        {
            this.Id = id;
        }

        public List<PolygonXZ> PolygonalProfiles { get; set; }
        public Soil ModifiedSoilLeftDrive { get; set; }
        public Soil ModifiedSoilLeftResistant { get; set; }
        public Soil ModifiedSoilRightDrive { get; set; }
        public Soil ModifiedSoilRightResistant { get; set; }
    }
}
