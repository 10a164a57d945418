/*
 * Describes a wood material: the parameterless constructor gives every strength, stiffness and
 * density property a new physical-quantity object, so none starts null, and the id constructor
 * chains to it before setting Id. MaterialType returns a localized header string, and MaterialIcon
 * returns a fixed WPF pack resource path.
 */
using ParatiePlusLocalization;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModel.Model.ModelObject
{
    public class WoodMaterial : BaseMaterial
    {
        #region Constructor
        public WoodMaterial()
        {
            #region Workspace Construction
            Elastic = new PhysicalPressure();
            UltimateBendingStrength = new PhysicalPressure();
            UltimateTensileStrength = new PhysicalPressure();
            UltimateShearStrength = new PhysicalPressure();
            Density = new PhysicalUnitWeight();
            #endregion
        }

        /// <summary>
        /// Convenience constructor
        /// </summary>
        /// <param name="id"></param>
        public WoodMaterial(int id)
            : this()
        {
            // Runs after this(), so the id is set on an object whose quantity properties already
            // exist.
            this.Id = id;
        }

        #endregion

        #region Object

        /// <summary>
        /// Overrides the base member with an auto-property, so the value is stored in this class's
        /// own backing field.
        /// </summary>
        public override PhysicalPressure Elastic { get; set; }

        public PhysicalPressure UltimateBendingStrength { get; set; }

        public PhysicalPressure UltimateTensileStrength { get; set; }

        public PhysicalPressure UltimateShearStrength { get; set; }

        public PhysicalUnitWeight Density { get; set; }
        #endregion

        #region Methods

        public override string MaterialType
        {
            get
            {
                // Text comes from the localized resource, so it follows the current UI culture.
                return MaterialCatalogRes.TabHeader_Wood;
            }
        }

        public string MaterialIcon
        {
            get
            {
                return "/ParatiePlus;component/UI/Skin/Icon/Material/Wood.png";
            }
        }
        #endregion
    }
}
