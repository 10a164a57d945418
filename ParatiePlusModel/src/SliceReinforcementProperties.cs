/*
 * Describes a reinforcement that crosses a slice: where it acts, at what angle, and its structural
 * and geotechnical capacities. Load is the smaller of the structural and geotechnical loads.
 * CurrentLoad divides the geotechnical capacities by a factor FS, with an extra internal limit for
 * geogrids.
 */
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Linq;

namespace ParatiePlusModel.Model
{
    public class SliceReinforcementProperties
    {
        public string AncestorName { get; set; }
        public int AncestorId { get; set; }
        public SliceReinforcementTypeEnum Type { get; set; }
        /// <summary>
        /// Computed on every read. For example, structural 120 and geotechnical 80 give 80. Both
        /// loads must be set and hold a value.
        /// </summary>
        public PhysicalLoad Load => new PhysicalLoad(Math.Min(this.StructuralLoad.Value.Value, this.GeotechnicalLoad.Value.Value));
        public PhysicalLoad StructuralLoad { get; set; }
        public PhysicalLoad GeotechnicalLoad { get; set; }
        public PhysicalLoad GeotechnicalInternalLoad { get; set; }
        public PhysicalLoad StructuralFrontLoad { get; set; }
        public PhysicalAngle Angle { get; set; }
        public PointXZ PointOfApplication { get; set; }
        public int Id { get; set; }
        public bool NeglectVerticalStress { get; set; }

        public SliceReinforcementProperties()
        {
            // A new instance has the type NONE, so CurrentLoad takes the non-geogrid branch until
            // Type is changed.
            this.Type = SliceReinforcementTypeEnum.NONE;
        }

        /// <summary>
        /// With the default FS of 1 and a type other than GEOGRID, the result equals Load. FS = 0
        /// makes the double division infinite, so StructuralLoad is returned.
        /// </summary>
        public PhysicalLoad CurrentLoad(double FS = 1)
        {
            double currentLoad = 0;
            if (Type == SliceReinforcementTypeEnum.GEOGRID)
            {
                // For geogrids, the internal capacity is divided by FS and the front capacity is
                // added unchanged.
                var load = GeotechnicalInternalLoad / FS + StructuralFrontLoad;

                // This is the least of three limits. For example, structural 100, geotechnical 90,
                // internal 40, front 20 and FS 2 give min(100, 45, 40) = 40.
                currentLoad = Math.Min(StructuralLoad.Value.Value, Math.Min(GeotechnicalLoad.Value.Value / FS, load));
            }
            else
            {
                currentLoad = Math.Min(StructuralLoad.Value.Value, GeotechnicalLoad.Value.Value / FS);
            }
            return new PhysicalLoad(currentLoad);
        }

    }
}
