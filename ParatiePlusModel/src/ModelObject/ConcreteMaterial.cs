/*
 * Concrete material with its own stiffness, strength, unit weight and tensile strength objects
 * created per instance, a resource string as type label and a fixed resource path as icon. Its ==
 * and != compare those four objects by reference and ignore Id and Name, while the inherited
 * Equals compares Id only. So two materials built separately are unequal under == even with
 * identical numbers, unless they share the same quantity objects.
 */
using ParatiePlusLocalization;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModel.Model.ModelObject
{
    public class ConcreteMaterial : BaseMaterial
    {
        public ConcreteMaterial() : base()
        {
            // Each instance gets fresh quantity objects, which the reference-based operators below
            // rely on.
            Elastic = new PhysicalPressure();
            Strength = new PhysicalPressure();
            Density = new PhysicalUnitWeight();
            CharacteristicTensionStrength = new PhysicalPressure();
        }

        public ConcreteMaterial(int id) : this()
        {
            this.Id = id;
        }

        public override PhysicalPressure Elastic { get; set; }
        public PhysicalPressure Strength { get; set; }
        public PhysicalUnitWeight Density { get; set; }
        public PhysicalPressure CharacteristicTensionStrength { get; set; }

        public override string MaterialType
        {
            get
            {
                // The label comes from the MaterialCatalogRes resources rather than a fixed
                // string.
                return MaterialCatalogRes.TabHeader_Concrete;
            }
        }

        public string MaterialIcon
        {
            get
            {
                return "/ParatiePlus;component/UI/Skin/Icon/Material/Concrete.png";
            }
        }

        public static bool operator ==(ConcreteMaterial a, ConcreteMaterial b)
        {
            // If one is null, but not both, return false.
            if (((object)a == null && (object)b != null) || ((object)a != null && (object)b == null))
            {
                return false;
            }
            if (((object)a == null && (object)b == null))
            {
                return true;
            }
            // Reference comparison: equal numbers held in different objects still fail here, so
            // new ConcreteMaterial(1) == new ConcreteMaterial(1) is false because each constructor
            // made its own Elastic.
            if (!ReferenceEquals(a.Elastic, b.Elastic))
                return false;
            if (!ReferenceEquals(a.Density, b.Density))
                return false;
            if (!ReferenceEquals(a.Strength, b.Strength))
                return false;
            if (!ReferenceEquals(a.CharacteristicTensionStrength, b.CharacteristicTensionStrength))
                return false;
            return true;
        }

        public static bool operator !=(ConcreteMaterial a, ConcreteMaterial b)
        {
            // If one is null, but not both, return true.
            if ((object)a == null && (object)b != null || (object)a != null && (object)b == null)
            {
                return true;
            }
            if ((object)a == null && (object)b == null)
            {
                return false;
            }
            // Exact negation of ==, step for step; a property added to one operator has to be
            // added to the other.
            if (!ReferenceEquals(a.Elastic, b.Elastic))
                return true;
            if (!ReferenceEquals(a.Density, b.Density))
                return true;
            if (!ReferenceEquals(a.Strength, b.Strength))
                return true;
            if (!ReferenceEquals(a.CharacteristicTensionStrength, b.CharacteristicTensionStrength))
                return true;
            return false;
        }
    }
}
