/*
 * Steel material record that holds an elastic modulus, a unit weight and a list of strengths by
 * thickness, with value-style equality operators. The parameterless constructor creates empty
 * quantity objects and an empty list. The id constructor chains to it before setting Id, so a new
 * instance starts with no null members. The == and != operators each do their own null checks,
 * then compare Name, Elastic, Density and the strength list in that order, and return at the first
 * difference. Id takes no part in either operator.
 */
using ParatiePlusLocalization;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;

namespace ParatiePlusModel.Model.ModelObject
{
    public class SteelMaterial : BaseMaterial
    {
        public SteelMaterial()
        {
            Elastic = new PhysicalPressure();
            Density = new PhysicalUnitWeight();
            StrengthByThickness = new List<SteelStrengthByThickness>();
        }

        public SteelMaterial(int id) : this()
        {
            Id = id;
        }

        public override PhysicalPressure Elastic { get; set; }
        public PhysicalUnitWeight Density { get; set; }
        public List<SteelStrengthByThickness> StrengthByThickness { get; set; }

        /// <summary>
        /// The display text for the material kind is read from the localization resources rather
        /// than stored on the instance.
        /// </summary>
        public override string MaterialType => MaterialCatalogRes.TabHeader_Steel;
        /// <summary>
        /// Pack URI of the icon inside the ParatiePlus assembly; it is a fixed string shared by
        /// every instance.
        /// </summary>
        public string MaterialIcon => "/ParatiePlus;component/UI/Skin/Icon/Material/Steel.png";

        /// <summary>
        /// Two nulls are equal and a single null is unequal. Otherwise each field is compared with
        /// its own type's != operator, so the result depends on how PhysicalPressure and
        /// PhysicalUnitWeight define it.
        /// </summary>
        public static bool operator ==(SteelMaterial a, SteelMaterial b)
        {
            if (a is null && b is not null)
            {
                return false;
            }
            if (a is not null && b is null)
            {
                return false;
            }
            if (a is null && b is null)
            {
                return true;
            }

            if (a.Name != b.Name)
            {
                return false;
            }
            if (a.Elastic != b.Elastic)
            {
                return false;
            }
            if (a.Density != b.Density)
            {
                return false;
            }

            if (a.StrengthByThickness is null && b.StrengthByThickness is not null)
            {
                return false;
            }
            if (a.StrengthByThickness is not null && b.StrengthByThickness is null)
            {
                return false;
            }
            // Two null lists end the comparison as equal, because every scalar field has already
            // matched above.
            if (a.StrengthByThickness is null && b.StrengthByThickness is null)
            {
                return true;
            }
            if (a.StrengthByThickness.Count != b.StrengthByThickness.Count)
            {
                return false;
            }

            // Entries are compared position by position, so lists with the same entries in another
            // order count as different. Lists with counts of 2 and 3 have already failed at the
            // count check.
            for (int i = 0; i < a.StrengthByThickness.Count; i++)
            {
                if (a.StrengthByThickness[i] != b.StrengthByThickness[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Mirrors == step by step with inverted results, so the two operators must be changed
        /// together to stay consistent.
        /// </summary>
        public static bool operator !=(SteelMaterial a, SteelMaterial b)
        {
            if (a is null && b is not null)
            {
                return true;
            }
            if (a is not null && b is null)
            {
                return true;
            }
            if (a is null && b is null)
            {
                return false;
            }

            if (a.Name != b.Name)
            {
                return true;
            }
            if (a.Elastic != b.Elastic)
            {
                return true;
            }
            if (a.Density != b.Density)
            {
                return true;
            }

            if (a.StrengthByThickness is null && b.StrengthByThickness != null)
            {
                return true;
            }
            if (a.StrengthByThickness is not null && b.StrengthByThickness is null)
            {
                return true;
            }
            // Reached only when both lists are non-null or both are null. In the both-null case
            // the condition is false, and the method falls through to report no difference.
            if (a.StrengthByThickness is not null || b.StrengthByThickness is not null)
            {
                if (a.StrengthByThickness.Count != b.StrengthByThickness.Count)
                {
                    return true;
                }
                for (int i = 0; i < a.StrengthByThickness.Count; i++)
                {
                    if (a.StrengthByThickness[i] != b.StrengthByThickness[i])
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
