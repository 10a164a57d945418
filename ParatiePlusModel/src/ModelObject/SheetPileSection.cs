/*
 * Describes a catalogued sheet pile section. Descriptive fields such as manufacturer, shape and
 * interlock are plain strings, while mass, area, dimensions, inertia and section moduli are
 * physical quantity types, several of them per unit. Separate CombiWall inertia, area and distance
 * values are kept alongside. No equality members are overridden, so instances compare by
 * reference.
 */
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModel.Model.ModelObject
{
    public class SheetPileSection
    {
        public string Code { get; set; }

        public string Manufacturer { get; set; }

        public string Country { get; set; }

        public string Shape { get; set; }

        public string Interlock { get; set; }

        public string HotRolled { get; set; }

        public PhysicalMassDensity W { get; set; }

        public PhysicalAreaPerUnit A { get; set; }

        public PhysicalLength B { get; set; }

        public PhysicalLength H { get; set; }

        public PhysicalLength Tf { get; set; }

        public PhysicalLength S { get; set; }

        public PhysicalMomentOfInertiaPerUnit Ix { get; set; }

        public PhysicalSectionModulusPerUnit Welx { get; set; }

        public PhysicalSectionModulusPerUnit Wplx { get; set; }

        public PhysicalPure Alpha { get; set; }

        public PhysicalMomentOfInertiaPerUnit CombiWallInertia { get; set; }

        public PhysicalAreaPerUnit CombiWallArea { get; set; }

        public PhysicalLength CombiWallDistance { get; set; }
    }
}
