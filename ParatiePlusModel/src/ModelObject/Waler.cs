using System;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModel.Model.ModelObject
{
    /// <summary>
    /// A waler beam. It hides Angle, Z and HorizontalSpacing from the base element and passes them
    /// through unchanged.
    /// </summary>
    public class Waler:BaseStructuralElement
    {

        public enum CalculationAssumptionTypeEnum
        {
            FIXED_FIXED,
            PINNED_PINNED,
            CUSTOM
        }


        public Waler()
        {
        }

        public Waler(Int32 id)
            : base(id)
        {
        }

        public WalerSection Section { get; set; }
        /// <summary>
        /// True if the Step mean that the Waler internal forces should be cheked
        /// </summary>
        public Boolean ParatieAnalysis { get; set; }
        /// <summary>
        /// True if the Step mean that the section check should be done
        /// </summary>
        public Boolean Verification { get; set; }

        public CalculationAssumptionTypeEnum CalculationAssumption { get; set; }


        /// <summary>
        /// Coefficients set by SetAlphas from the calculation assumption. They are left as they are
        /// for CUSTOM.
        /// </summary>
        public Double Alfa1 { get; set; }
        public Double Alfa2 { get; set; }




        /// <summary>
        /// In the case of waler connected to structural elements (piles/anchors)
        /// it contains the linked structural element
        /// </summary>
        public BaseStructuralElement StructuralElement { get; set; }

        /// <summary>
        /// Inherited orientation flag:
        /// true when identyfied inside a polyline group
        /// </summary>
        public Boolean OrientationInherited { get; set; }

        /// <summary>
        /// Final vector of waler axial forces (beta effect already included)
        /// N parallel
        /// </summary>
        public PhysicalForce AxialForce { get; set; }

        public new PhysicalAngle Angle
        {
            get
            {
                return base.Angle;
            }
            set
            {
                base.Angle = value;
            }
        }

        public new PhysicalLength Z
        {
            get
            {
                return base.Z;
            }
            set
            {
                base.Z = value;
            }
        }

        public new PhysicalLength HorizontalSpacing
        {
            get
            {
                return base.HorizontalSpacing;
            }
            set
            {
                base.HorizontalSpacing = value;
            }
        }

        /// <summary>
        /// The height depends on the section kind: a steel section gives the profile depth D, and a
        /// concrete section gives Width. If neither material is set the result is null. Section
        /// must not be null.
        /// </summary>
        public PhysicalLength Height
        {
            get 
            {
                if (Section.SteelMaterial != null)
                {
                    return new PhysicalLength(Section.SteelProfile.D);
                }
                else if (Section.ConcreteMaterial != null)
                {
                    return new PhysicalLength(Section.Width);
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// PINNED_PINNED sets both coefficients to 0. FIXED_FIXED sets both to -1/12, which is
        /// about -0.0833. CUSTOM and unknown values keep whatever the user entered.
        /// </summary>
        public void SetAlphas(Waler.CalculationAssumptionTypeEnum calculationAssumption)
        {
            switch (calculationAssumption)
            {
                case Waler.CalculationAssumptionTypeEnum.CUSTOM:
                       //Do nothing
                    break;
                case Waler.CalculationAssumptionTypeEnum.PINNED_PINNED:
                    Alfa1 = 0.0;
                    Alfa2 = 0.0;
                    break;
                case Waler.CalculationAssumptionTypeEnum.FIXED_FIXED:
                    Alfa1 = -1.0/12.0;
                    Alfa2 = -1.0/12.0;
                    break;
                default:
                    break;
            }
        }

        public override string ToString()
        {
            return "[Waler - Name:" + Name + " obj:" + base.ToString() + "]";
        }
    }
}
