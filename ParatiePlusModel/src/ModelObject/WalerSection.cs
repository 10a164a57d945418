/*
 * Describes a waler cross-section that is either rectangular concrete with rebars and stirrups or
 * a steel profile of type CC, H or HH. AreEqualsByContents compares two sections only by the
 * fields that belong to their shared type.
 */
using System;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModel.Model.ModelObject
{
    public class WalerSection:BaseModelObject
    {
        public WalerSection()
        {
        }
        public WalerSection(Int32 id)
            : this()
        {
            Id = id;
        }
        public String Name { get; set; }

        //Steel
        public SteelMaterial SteelMaterial { get; set; }

        //Concrete
        public ConcreteMaterial ConcreteMaterial { get; set; }
        /// <summary>
        /// Rebar and stirrup data are read only for RECTANGULAR sections.
        /// </summary>
        public SteelRebarMaterial SteelRebarMaterial { get; set; }
        public RebarDiameter RebarDiameter { get; set; }
        public PhysicalPure RebarNumber { get; set; }
        public PhysicalLength RebarCover { get; set; }
        public PhysicalLength StirrupsStep { get; set; }
        public PhysicalLength StirrupsCover { get; set; }
        /// <summary>
        /// Uses RebarDiameter, the same type as the longitudinal rebars, and is compared with that
        /// type's != operator.
        /// </summary>
        public RebarDiameter StirrupsDiameter { get; set; }
        public PhysicalPure StirrupsNumber { get; set; }

        public WalerSectionTypeEnum WalerSectionType { get; set; }

        //Concrete
        public PhysicalLength Width { get; set; }
        /// <summary>
        /// Width and Height are read only for RECTANGULAR sections.
        /// </summary>
        public PhysicalLength Height { get; set; }

        //Steel
        public BeamSection SteelProfile { get; set; }

        /// <summary>
        /// Returns true only when the types match and every field of that type matches; any other
        /// type returns false, so such a section is not equal even to itself.
        /// </summary>
        public Boolean AreEqualsByContents(WalerSection other)
        {
            if (other == null)
                return false;

            if (WalerSectionType != other.WalerSectionType)
                return false;

            // Only the fields of the selected type are dereferenced. For RECTANGULAR, a
            // null Width, Height, rebar or stirrup value throws.
            switch (WalerSectionType)
            {
                case WalerSectionTypeEnum.RECTANGULAR:
                    // Materials, diameters and profiles are compared with !=, which is a reference
                    // test unless their types overload it.
                    if (ConcreteMaterial != other.ConcreteMaterial)
                        return false;
                    // Compares the raw doubles exactly, so 0.30 and 0.3000001 count as different.
                    if (Width.Value.Value != other.Width.Value.Value)
                        return false;
                    if (Height.Value.Value != other.Height.Value.Value)
                        return false;
                    if (SteelRebarMaterial != other.SteelRebarMaterial)
                        return false;
                    if (RebarDiameter != other.RebarDiameter)
                        return false;
                    if (RebarNumber.Value.Value != other.RebarNumber.Value.Value)
                        return false;
                    if (RebarCover.Value.Value != other.RebarCover.Value.Value)
                        return false;
                    if (StirrupsStep.Value.Value != other.StirrupsStep.Value.Value)
                        return false;
                    if (StirrupsCover.Value.Value != other.StirrupsCover.Value.Value)
                        return false;
                    if (StirrupsDiameter != other.StirrupsDiameter)
                        return false;
                    if (StirrupsNumber.Value.Value != other.StirrupsNumber.Value.Value)
                        return false;
                    break;
                // The steel profile sections are compared by their steel fields.
                case WalerSectionTypeEnum.CC:
                case WalerSectionTypeEnum.H:
                case WalerSectionTypeEnum.HH:
                    // Only material and profile matter here, so a rebar or width difference
                    // between two H sections is ignored.
                    if (SteelMaterial != other.SteelMaterial)
                        return false;
                    if (SteelProfile != other.SteelProfile)
                        return false;
                    break;
                default:
                    return false;
            }

            return true;
        }




    }
}
