/*
 * Holds the input data of a geogrid or soil-nail reinforcement element: geometry, spacing,
 * capacity factors, soil-interface coefficients and catalog labels. Both constructors set
 * NeglectVerticalStress to true and the front-end tensile capacity factor to zero. The other
 * quantity properties stay null until assigned. The static readonly coefficients keep fixed
 * numeric values next to the per-element PhysicalPure coefficients, which are not filled from them
 * here.
 */
using ParatiePlusModel.Model.PhysicalQuantities;
using System;

namespace ParatiePlusModel.Model.ModelObject
{
    public class Geogrid: BaseStructuralElement
    {
        public Geogrid() : base()
        {
            NeglectVerticalStress = true;
            Geogrid_Tensile_Capacity_Factor_FrontEnd = new PhysicalPure(0);
        }

        public Geogrid(int id) : base(id)
        {
            NeglectVerticalStress = true;
            Geogrid_Tensile_Capacity_Factor_FrontEnd = new PhysicalPure(0);
        }

        /// <summary>
        /// Declared with new, so this auto-property has its own backing storage, separate from the
        /// inherited Single member it hides.
        /// </summary>
        public new bool Single { get; set; }

        public GeogridTypeEnum GeogridType { get; set; }

        public PhysicalLength Length { get; set; }

        public PhysicalLength X { get; set; }

        public PhysicalLength X2 { get; set; }

        public PhysicalLength Spacing { get; set; }

        public PhysicalPure Geogrid_Alpha_Factor { get; set; }

        public PhysicalPure Geogrid_Tensile_Capacity_Factor_FrontEnd { get; set; }

        public PhysicalForcePerUnit Geogrid_Tensile_Capacity { get; set; }

        public PhysicalLength SoilNail_Horizontal_Spacing { get; set; }

        public PhysicalLength SoilNail_Dia { get; set; }

        public PhysicalForce SoilNail_Tensile_Capacity { get; set; }

        public PhysicalPressure SoilNail_Bond_Strength { get; set; }
         
        public PhysicalPure Geogrid_friction_coefficient { get; set; }

        public PhysicalPure Geogrid_scale_effect_factor { get; set; }

        public PhysicalPure Geogrid_cohesion_coefficient { get; set; }

        public bool SoilNail_Use_Element_Bond_Strength { get; set; }

        public bool NeglectVerticalStress { get; set; }

        public bool Geogrid_NeglectFrontEnd { get; set; }

        public string CatalogType { get; set; }

        public string CatalogManufacture { get; set; }

        public string CatalogModel { get; set; }

        /// <summary>
        /// Fixed values shared by all instances: 0 for cohesion, 0.667 for friction and 0.8 for the
        /// scale effect.
        /// </summary>
        public static readonly double cohesion_coefficient = 0;
        public static readonly double friction_coefficient = .667;
        public static readonly double scale_effect_factor = .8;

        /// <summary>
        /// Wraps the name and the base text, for example a name of G1 gives "[Geogrid - Name:G1
        /// obj:" followed by the base string and "]".
        /// </summary>
        public override string ToString()
        {
            return "[Geogrid - Name:" + Name + " obj:" + base.ToString() + "]";
        }
    }
}
