/*
 * Steel reinforcement material with an elastic modulus and a strength. The constructor creates
 * both quantities empty, so they are not null on a new instance. It offers two notions of
 * sameness: EqualsByContent matches Id, Name and both quantities, while the == and != operators
 * match only the two quantities.
 */
using ParatiePlusLocalization;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModel.Model.ModelObject
{
    public class SteelRebarMaterial : BaseMaterial
    {
        public SteelRebarMaterial()
        {
            Elastic = new PhysicalPressure();
            Strength = new PhysicalPressure();
        }

        public SteelRebarMaterial(int id) : this()
        {
            Id = id;
        }

        public override PhysicalPressure Elastic { get; set; }
        public PhysicalPressure Strength { get; set; }

        public override string MaterialType => MaterialCatalogRes.TabHeader_SteelRebar;
        public string MaterialIcon => "/ParatiePlus;component/UI/Skin/Icon/Material/SteelRebar.png";

        /// <summary>
        /// Returns false at the first mismatch, checking Id, then Name, then each quantity through
        /// its own EqualsByContent with false as the second argument. A null argument gives false.
        /// </summary>
        public bool EqualsByContent(SteelRebarMaterial otherObject)
        {
            if (otherObject == null)
            {
                return false;
            }
            if (Id != otherObject.Id)
                return false;
            if (Name != otherObject.Name)
                return false;
            if (!Elastic.EqualsByContent(otherObject.Elastic, false))
                return false;
            if (!Strength.EqualsByContent(otherObject.Strength, false))
                return false;
            return true;
        }

        /// <summary>
        /// Ignores Id and Name. Two rebars with different names but equal Elastic and Strength are
        /// therefore == here, while EqualsByContent reports them as different.
        /// </summary>
        public static bool operator ==(SteelRebarMaterial a, SteelRebarMaterial b)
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

            if (a.Elastic != b.Elastic)
            {
                return false;
            }
            if (a.Strength != b.Strength)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The exact inverse of ==, so both operators must be updated together when a compared
        /// field is added.
        /// </summary>
        public static bool operator !=(SteelRebarMaterial a, SteelRebarMaterial b)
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

            if (a.Elastic != b.Elastic)
            {
                return true;
            }
            if (a.Strength != b.Strength)
            {
                return true;
            }

            return false;
        }
    }
}
