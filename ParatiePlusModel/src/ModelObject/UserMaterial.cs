/*
 * Defines a material whose elastic modulus is a settable pressure, with a read-only type label
 * taken from localized resources and a fixed icon path.
 */
using ParatiePlusLocalization;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModel.Model.ModelObject
{
    using Log = log4net.ILog;
    using LogMan = log4net.LogManager;

    public class UserMaterial : BaseMaterial
    {
        #region Construction
        /// <summary>
        /// Konstruktor bezparametryczny
        /// </summary>
        public UserMaterial() : base()
        {
            // Elastic starts as a new PhysicalPressure, so it is not null right after
            // construction.
            Elastic = new PhysicalPressure();
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so Elastic is created before Id is
        /// assigned.
        /// </summary>
        public UserMaterial(int id) : this()
        {
            Id = id;
        }

        #endregion Construction
        #region Properties

        /// <summary>
        /// Moduł sprężystości
        /// </summary>
        public override PhysicalPressure Elastic { get; set; }

        /// <summary>
        /// Typ parametrów gruntu.
        /// </summary>
        public override string MaterialType
        {
            // Read-only: the label comes from MaterialCatalogRes and is not stored per instance.
            get { return MaterialCatalogRes.TabHeader_UserMaterial; }
        }

        public string MaterialIcon
        {
            // Returns the same component resource path for every instance.
            get { return @"/ParatiePlus;component/UI/Skin/Icon/Material/User.png"; }
        }

        #endregion Properties
    }
}
